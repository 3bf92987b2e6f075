/*
 * A serializable network node that holds its ID, threshold, excitation flag, a three-float
 * position and the IDs of its incoming and outgoing edges. The add and remove methods keep each
 * port list free of duplicate edge IDs.
 */
using System;
using System.Collections.Generic;

namespace CCNet
{
    [Serializable]
    internal class Node : IEquatable<Node>
    {
        public int ID;
        private CCNetwork.NetType MyType;
        public List<int> InPort;
        public List<int> OutPort;
        public bool IsExcited;
        public int Threshold;
        public float[] Position;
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
        public Node CloneMe()
        {
            // The clone gets its own position array and port lists, so editing the copy leaves the
            // original unchanged.
            return new Node(ID, MyType, Threshold) { IsExcited = this.IsExcited, Position = (float[])this.Position.Clone(), InPort = new List<int>(this.InPort), OutPort = new List<int>(this.OutPort) };
        }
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
            // Nodes are equal by ID alone, whatever their threshold, position or edges.
            return this.ID == Other.ID;
        }
    }
}
