/*
 * Defines the node and state records that networks are built from, each compared by ID alone. A
 * Node keeps its threshold, excitation flag, a three-component position and lists of incoming and
 * outgoing edge IDs; edges are referenced only by integer ID. A State links to its successor and
 * predecessors by ID and records its attractor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CCNet_NET3_5
{
    [Serializable]
    class Node : IEquatable<Node>
    {
        public int ID;
        CCNetwork.NetType MyType;

        public List<int> InPort;
        public List<int> OutPort;
        
        public bool IsExcited;
        public int Threshold;
        public float[] Position;

        #region Functions

        public Node(int iID, CCNetwork.NetType iMyType, int iThreshold = 1)
        {
            ID = iID;
            MyType = iMyType;
            Threshold = iThreshold;
            IsExcited = false;
            Position = new float[3];
            InPort = new List<int>();
            OutPort = new List<int>();
        }

        /// <summary>
        /// The port lists and position array are copied, so editing the clone's edges or position
        /// leaves this node unchanged.
        /// </summary>
        public Node CloneMe()
        {
            Node NewNode = new Node(ID, MyType, Threshold);
            NewNode.IsExcited = IsExcited;
            NewNode.Position = (float[])Position.Clone();
            NewNode.InPort = new List<int>(InPort);
            NewNode.OutPort = new List<int>(OutPort);

            return NewNode;
        }

        /// <summary>
        /// The Contains check keeps each edge ID at most once in a port, so adding the same edge
        /// twice has no effect.
        /// </summary>
        public void AddIn(Edge NewEdge)
        {
            if (!InPort.Contains(NewEdge.ID))
                InPort.Add(NewEdge.ID);
        }

        public void AddOut(Edge NewEdge)
        {
            if (!OutPort.Contains(NewEdge.ID))
                OutPort.Add(NewEdge.ID);
        }

        /// <summary>
        /// List.Remove drops only the first match, which is enough while AddIn keeps IDs unique.
        /// </summary>
        public void RemoveIn(Edge OldEdge)
        {
            if (InPort.Contains(OldEdge.ID))
                InPort.Remove(OldEdge.ID);
        }

        public void RemoveOut(Edge OldEdge)
        {
            if (OutPort.Contains(OldEdge.ID))
                OutPort.Remove(OldEdge.ID);
        }

        public bool Equals(Node Other)
        {
            return this.ID == Other.ID;
        }
        #endregion
    }

    [Serializable]
    class State : IEquatable<State>
    {
        public int ID;
        public List<int> PreviousStates;
        public int NextState;

        public int AttractorID;
        public bool BelongsInCycle;

        public State(int iID)
        {
            ID = iID;
            this.PreviousStates = new List<int>();
        }

        /// <summary>
        /// Sets the attractor and successor to -1 as "unassigned" and drops every predecessor; ID
        /// and BelongsInCycle keep their values.
        /// </summary>
        public void Reset()
        {
            AttractorID = -1;
            NextState = -1;
            PreviousStates = new List<int>();
        }

        public bool Equals(State Other)
        {
            return this.ID == Other.ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
