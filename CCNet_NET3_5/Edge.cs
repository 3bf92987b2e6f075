using System;

namespace CCNet_NET3_5
{
    /// <summary>
    /// An edge represents how the two nodes are connected and if they are connected 
    /// using an inhibitory connection or an excitatory connection.
    /// </summary>
    [Serializable]
    class Edge : IEquatable<Edge>
    {
        #region DEFINITIONS

        public Int32 ID;
        private CCNetwork.NetType MyType;
        public Int32 InConnection;
        public Int32 OutConnection;
        public Boolean Excitatory;
        /// <summary>
        /// This is set during StepOnce to the source node's excitation from the previous step.
        /// </summary>
        public Boolean Excited;


        #endregion DEFINITIONS


        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="Edge"/> class.
        /// </summary>
        /// <param name="iID">the ID of the edge.</param>
        /// <param name="In">the index of the input node.</param>
        /// <param name="Out">the index of the output node.</param>
        /// <param name="iMyType">Type of the edge</param>
        /// <param name="iExcitatory">a value indicating wether the connection is excitatory.</param>
        public Edge(Int32 iID, Int32 In, Int32 Out, CCNetwork.NetType iMyType = CCNetwork.NetType.FirstKind, Boolean iExcitatory = true)
        {
            this.ID = iID;
            this.MyType = iMyType;
            this.InConnection = In;
            this.OutConnection = Out;
            this.Excitatory = iExcitatory;
        }
        #endregion CONSTRUCTORS

        #region METHODS
        /// <summary>
        /// creates a clone of this edge.
        /// </summary>
        public Edge CloneMe()
        {
            return new Edge(this.ID, this.InConnection, this.OutConnection, this.MyType, this.Excitatory);
        }

        /// <summary>
        /// Sets the in connection to a new ID.
        /// </summary>
        /// <param name="NewID">The new ID.</param>
        public void SetInConection(Int32 NewID)
        {
            this.InConnection = NewID;
        }

        /// <summary>
        /// Sets the out conection to a new ID.
        /// </summary>
        /// <param name="NewID">The new ID.</param>
        public void SetOutConection(Int32 NewID)
        {
            this.OutConnection = NewID;
        }

        /// <summary>
        /// Flips the Inconnection and OutConnecion.
        /// </summary>
        public void Flip()
        {
            // Flip swaps only this edge's fields. The port lists of the nodes are not changed.
            Int32 Temp = InConnection;
            InConnection = OutConnection;
            OutConnection = Temp;
        }

        #endregion METHODS

        /// <summary>
        /// Only the endpoints count toward equality. ID, type and excitatory kind are ignored, and
        /// List.Contains and IndexOf rely on this.
        /// </summary>
        public Boolean Equals(Edge Other)
        {
            return ((this.InConnection == Other.InConnection) && (this.OutConnection == Other.OutConnection));
        }

    }
}
