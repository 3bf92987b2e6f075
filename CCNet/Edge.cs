/*
 * A directed link between two nodes given by index, carrying its sign and the excitation it passed
 * on in the last StepOnce. Equality compares only the endpoints, in order, so the network finds
 * edges using throw-away probe instances, and ID, sign and type play no part.
 */
using System;

namespace CCNet
{
    [Serializable]
    class Edge : IEquatable<Edge>
    {
        /// <summary>
        /// Kept equal to the edge's list index by the network's RemoveEdge.
        /// </summary>
        public int ID;
        CCNetwork.NetType MyType;
        public int InConnection;
        public int OutConnection;
        public bool Excitatory;
        /// <summary>
        /// Set at the start of each StepOnce from the source node's excitation.
        /// </summary>
        public bool Excited;

        public Edge(int iID, int In, int Out, CCNetwork.NetType iMyType = CCNetwork.NetType.FirstKind, bool iExcitatory=true)
        {
            ID = iID;
            MyType = iMyType;
            InConnection = In;
            OutConnection = Out;
            Excitatory = iExcitatory;
        }

        public Edge CloneMe()
        {
            // Excited is not copied and starts false in the clone.
            return new Edge(ID, InConnection, OutConnection, MyType, Excitatory);
        }

        public void SetInConection(int NewID)
        {
            InConnection = NewID;
        }

        public void SetOutConection(int NewID)
        {
            OutConnection = NewID;
        }

        /// <summary>
        /// Swaps direction without touching any node port lists.
        /// </summary>
        public void Flip()
        {
            int Temp = InConnection;
            InConnection = OutConnection;
            OutConnection = Temp;
        }

        public bool Equals(Edge Other)
        {
            // Order matters here, so 0→1 and 1→0 are not equal.
            return (InConnection == Other.InConnection && OutConnection == Other.OutConnection); 
        }
    }
}
