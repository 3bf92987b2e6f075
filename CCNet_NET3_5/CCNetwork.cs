/*
 * Models a Boolean threshold network of nodes joined by directed excitatory or inhibitory edges.
 * It enumerates every node-excitation state, follows each state's synchronous successor under
 * StepOnce, and groups the states into attractors with their cycles. Nodes and edges are addressed
 * by list index, and port lists, edge endpoints and IDs are renumbered whenever an edge or node is
 * removed, so those indices stay aligned. State and attractor data are built lazily by
 * CheckAttractorsExistence, which the state and attractor queries call first, and stay cached
 * until rebuilt; a clone starts without them. The random constructor and MutateMe produce
 * candidate nets, the comparers rank them by cycle length, attractor count, mean energy or a
 * cycle-ordering score, and nets can be written to and read from binary .ccnet files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

namespace CCNet_NET3_5
{
    /// <summary>
    /// Marked serializable so that ExportNet can hand the whole object, with its node, edge, state
    /// and attractor lists, to BinaryFormatter.
    /// </summary>
    [Serializable]
    public class CCNetwork : IComparable<CCNetwork>, IEquatable<CCNetwork>
    {
        #region DEFINITIONS

        #region NETWORK PARAMETERS
        /// <summary>
        /// The type is passed on to every node and edge, but Edge equality ignores it, so probe
        /// edges built with FirstKind still match edges of either type.
        /// </summary>
        public enum NetType { FirstKind = 0, SecondType = 1 }
        #endregion NETWORK PARAMETERS

        #region NETWORK ELEMENTS
        /// <summary>
        /// A node's position in this list is both the index that edges store as endpoints and the
        /// bit that node occupies in a state number.
        /// </summary>
        private List<Node> AllNodes;
        /// <summary>
        /// An edge's position in this list is the number stored in node InPort and OutPort lists,
        /// so removing an edge renumbers both sides.
        /// </summary>
        private List<Edge> AllEdges;
        #endregion NETWORK ELEMENTS

        #region COMPUTED PROPERTIES
        /// <summary>
        /// Indexed by state number from 0 to 2^n − 1 and rebuilt by RedefineStates whenever
        /// attractors are recomputed.
        /// </summary>
        private State[] AllStates;
        /// <summary>
        /// An empty list means "not computed yet"; CheckAttractorsExistence rebuilds states and
        /// attractors when it finds it empty.
        /// </summary>
        private List<Attractor> AllAttractors;
        #endregion COMPUTED PROPERTIES

        #region HIDDEN PROPERTIES
        private NetType MyType;
        /// <summary>
        /// Caps the node count, so at most 2^8 = 256 states are enumerated. AddNode refuses nodes
        /// past this limit unless forced, and CheckAttractorsExistence gives up on larger nets.
        /// </summary>
        public Int32 NodeLimit = 8;
        #endregion HIDDEN PROPERTIES

        #endregion DEFINITIONS

        #region INTERFACE

        #region CONSTRUCTORS

        /// <summary>
        /// Used only by CloneMe, which fills the empty lists itself; no edges are generated here.
        /// </summary>
        private CCNetwork()
        {
            this.AllNodes = new List<Node>();
            this.AllEdges = new List<Edge>();
            // AllNodes is still empty at this point, so the array has 2^0 = 1 slot; RedefineStates
            // replaces it once the nodes exist.
            this.AllStates = new State[(Int32)Math.Pow(2, this.AllNodes.Count)];
            this.AllAttractors = new List<Attractor>();
            this.MyType = NetType.FirstKind;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CCNetwork"/> class.
        /// </summary>
        /// <param name="NumNodes">The num number of nodes.</param>
        /// <param name="NumEdges">The num number of edges.</param>
        /// <param name="MyRandom">My random number generator.</param>
        /// <param name="iMyType">Type of my net.</param>
        public CCNetwork(Int32 NumNodes, Int32 NumEdges, Random MyRandom, NetType iMyType = NetType.FirstKind)
        {
            this.AllNodes = new List<Node>();
            this.AllEdges = new List<Edge>();
            this.AllStates = new State[(Int32)Math.Pow(2, this.AllNodes.Count)];
            this.AllAttractors = new List<Attractor>();
            this.MyType = iMyType;

            // Create new nodes
            for (int i = 0; i < NumNodes; i++)
                this.AddNode();

            // Create new edges and connect them
            while ((this.AllEdges.Count < NumEdges) && (this.AllEdges.Count < this.AllNodes.Count * this.AllNodes.Count - this.AllNodes.Count))
            {
                // The loop condition keeps the edge count below n² − n, the number of ordered
                // pairs of distinct nodes, so a free slot always exists here and AddEdge accepts
                // it. Example: with 4 nodes at most 12 edges fit, so asking for 20 yields 12.
                Int32[] RandomSlot = this.FindUnconnectedNodesSlot(MyRandom);
                this.AddEdge(RandomSlot[0], RandomSlot[1]);
            }
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES 

        #region NODE PROPERTIES
        public Int32 GetNodesCount()
        {
            return this.AllNodes.Count;
        }

        public Boolean IsNodeExcited(Int32 MyNode)
        {
            return this.AllNodes[MyNode].IsExcited;
        }

        public Int32 GetNodeThreshold(Int32 MyNode)
        {
            return this.AllNodes[MyNode].Threshold;
        }

        internal Boolean SetNodeThreshold(Int32 MyNode, Int32 NewThreshold)
        {
            this.AllNodes[MyNode].Threshold = NewThreshold;
            return true;
        }

        public List<Int32> GetNodeOutPort(Int32 MyNode)
        {
            // Returns a copy, so callers can't change the node's port list through it.
            return new List<int>(this.AllNodes[MyNode].OutPort);
        }

        public List<Int32> GetNodeInPort(Int32 MyNode)
        {
            return new List<int>(this.AllNodes[MyNode].InPort);
        }

        public Single[] GetPosition(Int32 MyNode)
        {
            // Positions are normally set by AddNode and RemoveNode; this recomputes them for a
            // node whose position was never set.
            if (this.AllNodes[MyNode].Position == null)
                this.CalculatePositions();

            return this.AllNodes[MyNode].Position;
        }
        #endregion NODE PROPERTIES

        #region EDGE PROPERTIES
        public Int32 GetEdgesCount()
        {
            return this.AllEdges.Count;
        }

        public Int32 GetEdgeInConnection(Int32 MyEdge)
        {
            return this.AllEdges[MyEdge].InConnection;
        }

        public Int32 GetEdgeOutConnection(Int32 MyEdge)
        {
            return this.AllEdges[MyEdge].OutConnection;
        }

        public Boolean IsEdgeExcitatory(Int32 MyEdge)
        {
            return this.AllEdges[MyEdge].Excitatory;
        }

        internal Boolean SetEdgeExcitatory(Int32 MyEdge, Boolean iExcitatory)
        {
            this.AllEdges[MyEdge].Excitatory = iExcitatory;
            return true;
        }

        public Boolean IsEdgeExcited(Int32 MyEdge)
        {
            return this.AllEdges[MyEdge].Excited;
        }

        public Int32 GetEdgeID(Int32 iIn, Int32 iOut)
        {
            // A probe edge whose ID doesn't matter: Edge.Equals compares only the two endpoints,
            // so Contains and IndexOf find the edge with the same direction regardless of its
            // sign.
            Edge TempEdge = new Edge(-1, iIn, iOut, NetType.FirstKind);
            if (this.AllEdges.Contains(TempEdge))
                return this.AllEdges.IndexOf(TempEdge);
            else
                return -1;
        }
        #endregion EDGE PROPERTIES

        #region STATES PROPERTIES
        public Int32 GetStatesCount()
        {
            // With n nodes this is 2^n, for example 16 for a 4-node net.
            if (this.CheckAttractorsExistence())
                return this.AllStates.Length;
            else
                return -1;
        }

        public Int32 GetStateAttractorID(Int32 MyState)
        {
            if (this.CheckAttractorsExistence())
                return this.AllStates[MyState].AttractorID;
            else
                return -1;
        }

        public Boolean BelongsStateInCycle(Int32 MyState)
        {
            if (this.CheckAttractorsExistence())
                return this.AllStates[MyState].BelongsInCycle;
            else
                return false;
        }

        public Int32 GetStateNextState(Int32 MyState)
        {
            if (this.CheckAttractorsExistence())
            {
                // Computes the successor by actually loading the state and stepping once, so the
                // net's current node excitations are overwritten with the successor state.
                this.SetNetToState(MyState);
                this.StepOnce();
                return this.GetNetState();
            }
            else
                return -1;
        }
        #endregion STATES PROPERTIES

        #region ATTRACTORS PROPERTIES
        public Int32 GetAttractorsCount()
        {
            if (this.CheckAttractorsExistence())
                return this.AllAttractors.Count;
            else
                return -1;
        }

        public Int32 GetAttractorStatesCount(Int32 MyAttractor)
        {
            if (this.CheckAttractorsExistence())
                return this.AllAttractors[MyAttractor].AllStates.Count;
            else
                return -1;
        }

        public String GetAttractorSequenceString(Int32 MyAttractor)
        {
            if (this.CheckAttractorsExistence())
                return this.AllAttractors[MyAttractor].GetSequenceString(false);
            else
                return "";
        }

        public String GetAttractorCycleString(Int32 MyAttractor)
        {
            if (this.CheckAttractorsExistence())
                return this.AllAttractors[MyAttractor].GetSequenceString(true);
            else
                return "";
        }

        public String GetAllCyclesInString()
        {
            if (this.CheckAttractorsExistence())
            {
                // Each attractor's cycle string ends with a comma, so cycles {1} and {2,3} give
                // "0001,0002,0003," with no boundary between attractors.
                String sCycles = "";
                for (int i = 0; i < AllAttractors.Count; i++)
                    sCycles += this.GetAttractorCycleString(i);
                return sCycles;
            }
            else
                return "";
        }

        public List<List<Int32>> GetAllCyclesInList()
        {
            List<List<Int32>> lCycles = new List<List<int>>();
            if (this.CheckAttractorsExistence())
            {
                // Adds each attractor's own Cycle list rather than a copy.
                for (int i = 0; i < AllAttractors.Count; i++)
                    lCycles.Add(AllAttractors[i].Cycle);
                return lCycles;
            }
            else
                return lCycles;
        }

        public String GetAllCycleLengthsString()
        {
            if (this.CheckAttractorsExistence())
            {
                String sCycles = "";
                // The lengths are concatenated with no separator, so cycle lengths 1, 4 and 12
                // give "1412".
                for (int i = 0; i < AllAttractors.Count; i++)
                    sCycles += this.AllAttractors[i].Cycle.Count.ToString();
                return sCycles;
            }
            else
                return "";
        }

        /// <summary>
        /// Gets the cycle trace.
        /// </summary>
        /// <param name="AttractorID">The attractor ID.</param>
        public Single[] GetCycleTrace(Int32 AttractorID)
        {
            if (this.CheckAttractorsExistence())
            {
                // Each entry is the fraction of the cycle's states in which that node is excited.
                Single[] Trace = new Single[this.AllNodes.Count];
                List<Int32> Cycle = this.AllAttractors[AttractorID].Cycle;

                for (int i = 0; i < this.AllNodes.Count; i++)
                {
                    for (int j = 0; j < Cycle.Count; j++)
                    {
                        // Bit i of the state number is node i's excitation. Example with 2 nodes
                        // and cycle [1, 3]: node 0 has bits 1 and 1, giving a trace of 1.0; node 1
                        // has bits 0 and 1, giving 0.5.
                        Trace[i] = Trace[i] + ((Cycle[j] >> i) & 1);
                    }

                    Trace[i] = Trace[i] / Cycle.Count;
                }

                return Trace;
            }
            else
                return new Single[0];
        }

        public Single GetCycleEnergy(Int32 AttractorID)
        {
            if (this.CheckAttractorsExistence())
            {
                // The cycle's energy is the average trace over all nodes; for the cycle [1, 3]
                // above this is (1.0 + 0.5) / 2 = 0.75.
                return this.GetCycleTrace(AttractorID).Average();
            }
            else
                return -1f;
        }

        public Int32 GetBiggestCycle()
        {
            if (this.CheckAttractorsExistence())
            {
                // Starts at 0 and keeps the longest Cycle list seen over all attractors.
                Int32 Biggest = 0;
                foreach (var Attractor in AllAttractors)
                {
                    if (Biggest < Attractor.Cycle.Count)
                        Biggest = Attractor.Cycle.Count;
                }
                return Biggest;
            }
            else
                return -1;

        }
        #endregion ATTRACTORS PROPERTIES

        #endregion PROPERTIES 

        #region METHODS

        /// <summary>
        /// Clones this net.
        /// </summary>
        /// <returns>the clone of this the net.</returns>
        public CCNetwork CloneMe()
        {
            // Only the type, limit, nodes and edges are copied. The clone's state and attractor
            // data start empty and are rebuilt on its first query.
            CCNetwork HisClone = new CCNetwork();
            HisClone.MyType = this.MyType;
            HisClone.NodeLimit = this.NodeLimit;

            foreach (Node HisNode in this.AllNodes)
                HisClone.AllNodes.Add(HisNode.CloneMe());

            foreach (Edge HisEdge in this.AllEdges)
                HisClone.AllEdges.Add(HisEdge.CloneMe());

            return HisClone;
        }

        public CCNetwork MutateMe(Random MyRandom, Int32 DefaultEdges, Single MutationRate = 0.3f)
        {
            CCNetwork Mutant = this.CloneMe();
            // Example: 10 edges at rate 0.3 give Ceiling(3.0) = 3 edge mutations, and 4 nodes give
            // Ceiling(1.2) = 2 threshold mutations.
            Int32 MutatedEdgesNum = (Int32)Math.Ceiling(this.AllEdges.Count * MutationRate);
            Int32 MutatedNodesNum = (Int32)Math.Ceiling(this.AllNodes.Count * MutationRate);

            // Each round draws a fresh random number per test. About two thirds of rounds
            // reconnect an edge, about 22% set an edge's sign (excitatory with 70% chance), and
            // the remaining 11% add or remove an edge. Rejected reconnects are ignored silently.
            for (int i = 0; i < MutatedEdgesNum; i++)
            {
                /* order of mutations
                 * 1. reconnect existing edges
                 * 2. toggle existing edge
                 * 3. add new edges or remove existing edges
                 */
                if (MyRandom.NextDouble() > 0.33f)
                    Mutant.ReconnectEdge(MyRandom.Next(Mutant.AllEdges.Count), MyRandom.Next(Mutant.AllNodes.Count), MyRandom.Next(Mutant.AllNodes.Count));
                else if (MyRandom.NextDouble() > 0.33f)
                    Mutant.SetEdgeExcitatory(MyRandom.Next(Mutant.AllEdges.Count), MyRandom.NextDouble() > 0.3f);
                else
                {
                    // Adding is allowed only while the count stays below DefaultEdges + 2, and
                    // removing only while it stays above DefaultEdges − 2. This keeps the edge
                    // count near DefaultEdges.
                    if (MyRandom.NextDouble() > 0.5 && Mutant.GetEdgesCount() < DefaultEdges + 2)
                    {
                        Int32[] RandomSlot = Mutant.FindUnconnectedNodesSlot(MyRandom);
                        // The new edge is inhibitory with probability 0.3.
                        Mutant.AddEdge(RandomSlot[0], RandomSlot[1], MyRandom.NextDouble() <= 0.3f);
                    }
                    else if (Mutant.GetEdgesCount() > DefaultEdges - 2)
                        Mutant.RemoveEdge(MyRandom.Next(Mutant.AllEdges.Count));
                }
            }

            // Mutate nodes threholds
            for (int i = 0; i < MutatedNodesNum; i++)
            {
                Int32 ToMutate = MyRandom.Next(Mutant.AllNodes.Count);
                // The new threshold is drawn from 0 up to the node's in-degree minus one. For a
                // node with no inputs Random.Next(0) returns 0.
                Mutant.SetNodeThreshold(ToMutate, MyRandom.Next(Mutant.AllNodes[ToMutate].InPort.Count));
            }

            return Mutant;
        }

        #region NODES

        /// <summary>
        /// Adds a new node to the current net.
        /// </summary>
        /// <param name="ForceOver8">a bool that force adding nodes more than 8.</param>
        /// <returns>a value indicating that the new node was added.</returns>
        internal Boolean AddNode(Boolean ForceOver8 = false)
        {
            // Once the net holds NodeLimit nodes, further nodes are refused unless ForceOver8 is
            // set.
            if (this.AllNodes.Count == this.NodeLimit && !ForceOver8)
                return false;

            // The new node's ID equals its index, that is the count before it is added. Adding a
            // node changes the layout of every node, so all positions are recomputed.
            this.AllNodes.Add(new Node(this.AllNodes.Count, this.MyType));
            this.CalculatePositions();
            return true;
        }

        /// <summary>
        /// Removes a node from the net.
        /// </summary>
        /// <param name="NodeID">the node to remove.</param>
        /// <returns>
        /// A value indicating that the node was successfully removed.
        /// </returns>
        internal Boolean RemoveNode(Int32 NodeID)
        {
            if (this.AllNodes.Count <= NodeID)
                return false;

            List<Int32> lstAllEdges = this.AllNodes[NodeID].InPort;
            lstAllEdges.AddRange(this.AllNodes[NodeID].OutPort);
            lstAllEdges.Sort();

            for (int i = lstAllEdges.Count - 1; i >= 0 ; i--)
                this.RemoveEdge(lstAllEdges[i]);

            // Nodes after the removed one shift down by one index, so every edge endpoint pointing
            // past it is decremented to match.
            foreach (Edge EdgeCounter in this.AllEdges)
            {
                if (EdgeCounter.InConnection >= NodeID)
                    EdgeCounter.InConnection--;
                if (EdgeCounter.OutConnection >= NodeID)
                    EdgeCounter.OutConnection--;
            }

            // After the list removal, node IDs are decremented the same way so that ID keeps equal
            // to list index.
            this.AllNodes.Remove(this.AllNodes[NodeID]);
            foreach (Node NodeCounter in this.AllNodes)
                if (NodeCounter.ID >= NodeID)
                    NodeCounter.ID--;

            CalculatePositions();

            return true;
        }
        #endregion NODES

        #region EDGES

        public Boolean EdgeExists(Int32 iIn, Int32 iOut)
        {
            // Edge equality compares only endpoints, so the ID and type given to the probe edge
            // don't affect the result.
            return this.AllEdges.Contains(new Edge(this.AllEdges.Count, iIn, iOut, MyType));
        }

        /// <summary>
        /// Adds a new edge to the net.
        /// </summary>
        /// <param name="iIn">The input node's index.</param>
        /// <param name="iOut">The output node's index.</param>
        /// <param name="Inhibitory">the inhibition value of the connection.</param>
        /// <returns>A value indicating that the edge was created successfully.</returns>
        internal Boolean AddEdge(Int32 iIn, Int32 iOut, Boolean Inhibitory = false)
        {
            // The edge stores Excitatory, the inverse of the Inhibitory flag. Its ID is the
            // current count, which becomes its index once it is added.
            Edge MyNewEdge = new Edge(this.AllEdges.Count, iIn, iOut, MyType, !Inhibitory);
            // Self-loops are refused. Any existing edge with the same source and target is refused
            // too, whatever its sign, so at most one edge exists per ordered pair.
            if ((iIn == iOut) || (this.AllEdges.Contains(MyNewEdge)))
                return false;

            // The same number, the edge's future index, goes into the source node's OutPort and
            // the target node's InPort before the edge itself is appended.
            this.AllNodes[iIn].OutPort.Add(this.AllEdges.Count);
            this.AllNodes[iOut].InPort.Add(this.AllEdges.Count);
            this.AllEdges.Add(MyNewEdge);

            return true;
        }

        /// <summary>
        /// Removes the edge.
        /// </summary>
        /// <param name="EdgeID">The edge ID.</param>
        /// <returns>
        /// a value indicating that the edge was successfully removed.
        /// </returns>
        internal Boolean RemoveEdge(Int32 EdgeID)
        {
            // Detaches the edge from both endpoint nodes first, while its endpoints can still be
            // read.
            this.AllNodes[this.AllEdges[EdgeID].InConnection].OutPort.Remove(EdgeID);
            this.AllNodes[this.AllEdges[EdgeID].OutConnection].InPort.Remove(EdgeID);

            // Shift all of the IDs back by one for all the connnected channels
            foreach (Node NodeCounter in this.AllNodes)
            {
                // Every port entry above the removed ID refers to an edge that moves down one slot
                // in AllEdges, so each is decremented. Example: removing edge 2 of 5 turns
                // references to 3 and 4 into 2 and 3.
                for (int i = 0; i < NodeCounter.InPort.Count; i++)
                    if (NodeCounter.InPort[i] >= EdgeID)
                        NodeCounter.InPort[i]--;
                for (int i = 0; i < NodeCounter.OutPort.Count; i++)
                    if (NodeCounter.OutPort[i] >= EdgeID)
                        NodeCounter.OutPort[i]--;
            }

            // Keeps each edge's ID equal to its index after the removal below.
            foreach (Edge EdgeCounter in this.AllEdges)
                if (EdgeCounter.ID >= EdgeID)
                    EdgeCounter.ID--;

            // Removed last, because the steps above read this edge's endpoints and then renumber
            // the edges by index.
            this.AllEdges.RemoveAt(EdgeID);
            return true;
        }

        internal bool ReconnectEdge(Int32 EdgeID, Int32 NewIn, Int32 NewOut)
        {
            // Refuses a target pair that already has an edge, which includes the edge's current
            // pair, and refuses self-loops.
            if ((this.EdgeExists(NewIn, NewOut)) || (NewIn == NewOut))
                return false;

            // Only the endpoint that actually changes is moved. The old node is read from the edge
            // before SetInConection overwrites it, so the port update must come first.
            if (this.AllEdges[EdgeID].InConnection != NewIn)
            {
                this.AllNodes[this.AllEdges[EdgeID].InConnection].RemoveOut(this.AllEdges[EdgeID]);
                this.AllNodes[NewIn].AddOut(this.AllEdges[EdgeID]);
                this.AllEdges[EdgeID].SetInConection(NewIn);
            }
            // Same order for the target end: update the old and new node ports, then store the new
            // endpoint in the edge.
            if (this.AllEdges[EdgeID].OutConnection != NewOut)
            {
                this.AllNodes[this.AllEdges[EdgeID].OutConnection].RemoveIn(this.AllEdges[EdgeID]);
                this.AllNodes[NewOut].AddIn(this.AllEdges[EdgeID]);
                this.AllEdges[EdgeID].SetOutConection(NewOut);
            }

            return true;
        }
        #endregion EDGES

        #endregion METHODS

        #region HELPER METHODS

        public Single GetMeanEnergy()
        {
            if (this.CheckAttractorsExistence())
            {
                // Each cycle's energy is weighted by its length. Example: cycles of length 1 with
                // energy 0 and length 3 with energy 0.5 give (0 × 1 + 0.5 × 3) / 4 = 0.375.
                Single TotalCycleEnergy = 0;
                Int32 TotalCycleSum = 0;
                for (int i = 0; i < AllAttractors.Count; i++)
                {
                    TotalCycleEnergy += this.GetCycleEnergy(i) * AllAttractors[i].Cycle.Count;
                    TotalCycleSum += AllAttractors[i].Cycle.Count;
                }
                return TotalCycleEnergy / TotalCycleSum;
            }
            else
                return -1f;
        }

        public String GetNetNameCode()
        {
            // Example: 4 nodes, 6 edges, 2 attractors with cycle lengths 1 and 3, and mean energy
            // 0.375 give "N04_E06_A02_C13_En0.37500".
            return "N" + this.GetNodesCount().ToString("D2")
                + "_E" + this.GetEdgesCount().ToString("D2")
                + "_A" + this.GetAttractorsCount().ToString("D2")
                + "_C" + this.GetAllCycleLengthsString()
                + "_En" + this.GetMeanEnergy().ToString("F5");
        }

        public List<Int32> GetAttractorCycle(Int32 AttractorID)
        {
            if (this.CheckAttractorsExistence())
                return this.AllAttractors[AttractorID].Cycle;
            else
                return null;
        }

        public Int32 GetNetState()
        {
            // Node i sets bit i of the state number. Example: nodes 0 and 2 excited and node 1 not
            // gives binary 101 = 5.
            Int32 MyState = 0;
            for (int i = 0; i < this.AllNodes.Count; i++)
                MyState |= ((this.AllNodes[i].IsExcited) ? 1 : 0) << i;

            return MyState;
        }

        public void SetNetToState(Int32 StateID)
        {
            // The inverse of GetNetState. Bits at or above the node count are ignored.
            for (int i = 0; i < this.AllNodes.Count; i++)
                this.AllNodes[i].IsExcited = ((StateID >> i) & 1) == 1;
        }

        public void StepOnce()
        {
            // The first phase copies each source node's excitation into its edges before any node
            // changes. All nodes therefore update from the same previous state, which makes the
            // step synchronous; updating nodes directly would let later nodes see earlier nodes'
            // new values.
            for (int i = 0; i < this.AllEdges.Count; i++)
                this.AllEdges[i].Excited = this.AllNodes[this.AllEdges[i].InConnection].IsExcited;

            for (int i = 0; i < this.AllNodes.Count; i++)
            {
                Int32 Excitation = 0;
                // Each excited incoming edge adds 1 if excitatory and subtracts 1 if inhibitory.
                // Edges that are not excited contribute nothing.
                for (int j = 0; j < this.AllNodes[i].InPort.Count; j++)
                    if (this.AllEdges[this.AllNodes[i].InPort[j]].Excited && this.AllEdges[this.AllNodes[i].InPort[j]].Excitatory)
                        Excitation++;
                    else if (this.AllEdges[this.AllNodes[i].InPort[j]].Excited && !this.AllEdges[this.AllNodes[i].InPort[j]].Excitatory)
                        Excitation--;

                // Example: threshold 1 with two excited excitatory inputs and one excited
                // inhibitory input gives 2 − 1 = 1 ≥ 1, so the node becomes excited. A threshold
                // of 0 or less excites a node even with no active input.
                this.AllNodes[i].IsExcited = Excitation >= this.AllNodes[i].Threshold;
            }
        }

        public Int32 CalcDistance(CCNetwork OtherNet)
        {
            // Nets of different size are not compared in detail; for example 4 nodes against 6
            // gives 200.
            if (this.AllNodes.Count != OtherNet.AllNodes.Count)
                return 100 * Math.Abs(this.AllNodes.Count - OtherNet.AllNodes.Count);

            Int32 DistanceCounter = 0;
            // Thresholds are compared node by node by index, adding 1 per mismatch.
            for (int i = 0; i < AllNodes.Count; i++)
                DistanceCounter += ((AllNodes[i].Threshold == OtherNet.AllNodes[i].Threshold) ? 0 : 1);

            // Edges are matched by source and target only. A matched edge of opposite sign adds 1,
            // and it adds 1 again in the second loop. An edge missing from the other net adds 1 if
            // excitatory and 2 if inhibitory.
            for (int i = 0; i < this.AllEdges.Count; i++)
                if (OtherNet.AllEdges.Contains(this.AllEdges[i]))
                {
                    Int32 OtherEdgeIndex = OtherNet.AllEdges.IndexOf(this.AllEdges[i]);
                    DistanceCounter += (OtherNet.AllEdges[OtherEdgeIndex].Excitatory == this.AllEdges[i].Excitatory) ? 0 : 1;
                }
                else
                    DistanceCounter += (!this.AllEdges[i].Excitatory) ? 2 : 1;

            // The same scoring from the other net's side. Example: one differing threshold (1), a
            // shared edge of opposite sign (1 + 1) and an extra inhibitory edge (2) give a
            // distance of 5.
            for (int i = 0; i < OtherNet.AllEdges.Count; i++)
                if (this.AllEdges.Contains(OtherNet.AllEdges[i]))
                {
                    Int32 OtherEdgeIndex = this.AllEdges.IndexOf(OtherNet.AllEdges[i]);
                    DistanceCounter += (this.AllEdges[OtherEdgeIndex].Excitatory == OtherNet.AllEdges[i].Excitatory) ? 0 : 1;
                }
                else
                    DistanceCounter += (!OtherNet.AllEdges[i].Excitatory) ? 2 : 1;

            return DistanceCounter;
        }
        #endregion HELPER METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Finds unconnected nodes slot.
        /// </summary>
        /// <param name="MyRandom">the random number generator instance/.</param>
        /// <returns>
        /// A random pair of unconnected nodes. If no such pair was found then the
        /// function returns [-1;-1].
        /// </returns>
        private Int32[] FindUnconnectedNodesSlot(Random MyRandom)
        {
            // n² − n is the number of ordered pairs of distinct nodes, so when that many edges
            // exist no free slot remains.
            if (this.AllEdges.Count == (this.AllNodes.Count * this.AllNodes.Count - this.AllNodes.Count))
                return new int[] { -1, -1 };

            // Draws random pairs until it finds one with no edge in that direction and two
            // different nodes. Edge equality ignores the probe's ID and type.
            Int32[] NodeSlot = { MyRandom.Next(this.AllNodes.Count), MyRandom.Next(this.AllNodes.Count) };

            while (this.AllEdges.Contains(new Edge(-1, NodeSlot[0], NodeSlot[1], NetType.FirstKind)) || NodeSlot[0] == NodeSlot[1])
                NodeSlot = new Int32[] { MyRandom.Next(this.AllNodes.Count), MyRandom.Next(this.AllNodes.Count) };

            return NodeSlot;
        }

        public Boolean CheckAttractorsExistence(Boolean Force = false)
        {
            // An empty net, or one forced past NodeLimit, has no state table, and callers then
            // return their fallback values such as −1 or "".
            if (this.AllNodes.Count == 0 || this.AllNodes.Count > this.NodeLimit)
                return false;

            // Rebuilds when nothing was computed yet or when Force is set. Otherwise the cached
            // data stay as they are, even after thresholds or edges changed; pass Force = true to
            // recompute.
            if(this.AllAttractors.Count == 0 | Force)
            {
                this.RedefineStates();
                this.FindAttractors();
            }
            return true;
        }

        /// <summary>
        /// Redefines the states.
        /// </summary>
        private void RedefineStates()
        {
            // One State per state number, 2^n in all; for example 8 nodes give 256.
            this.AllStates = new State[(Int32)Math.Pow(2, this.AllNodes.Count)];
            for (int i = 0; i < this.AllStates.Length; i++)
                this.AllStates[i] = new State(i);
        }

        /// <summary>
        /// Finds the attractors based on the current net itteration.
        /// </summary>
        private void FindAttractors()
        {
            // Clears earlier assignments so every state starts unassigned, with AttractorID −1,
            // before the walks below.
            this.AllAttractors = new List<Attractor>();
            for (int i = 0; i < this.AllStates.Length; i++)
                this.AllStates[i].Reset();

            for (int StartState = 0; StartState < this.AllStates.Length; StartState++)
            {
                // Each unassigned state starts a walk. States reached by an earlier walk are
                // skipped, so each state is walked once.
                if (this.AllStates[StartState].AttractorID == -1)
                {
                    Attractor CurrentAttractor = new Attractor(this.AllAttractors.Count);
                    this.SetNetToState(StartState);
                    Int32 CurrentState = StartState;
                    Int32? PreviousState = null;
                    // Follows successors, adding and tagging each new state, until it reaches a
                    // state that already has an attractor ID. The state space is finite, so the
                    // walk always ends.
                    while (this.AllStates[CurrentState].AttractorID == -1)
                    {
                        CurrentAttractor.AddNewState(this.AllStates[CurrentState], PreviousState);
                        this.AllStates[CurrentState].AttractorID = CurrentAttractor.ID;
                        PreviousState = CurrentState;
                        this.StepOnce();
                        CurrentState = this.GetNetState();
                    }

                    // The walk body runs at least once, so PreviousState is set here. AddNewState
                    // links only states it adds, so this records the last step into an already
                    // known state; FindCycle depends on that NextState link.
                    if (PreviousState != null)
                    {
                        this.AllStates[CurrentState].PreviousStates.Add((Int32)PreviousState);
                        this.AllStates[(Int32)PreviousState].NextState = CurrentState;
                    }

                    // If the walk ended on one of its own states, it closed a new cycle and
                    // becomes a new attractor. Otherwise it is a transient path into an older
                    // attractor and is merged into it. Example: with 0→1, 1→1, 2→1 and 3→3, the
                    // walk from 0 creates attractor 0, the walk from 2 merges into it, and the
                    // walk from 3 creates attractor 1.
                    if (CurrentAttractor.AllStates.ContainsKey(CurrentState))
                        this.AllAttractors.Add(CurrentAttractor);
                    else
                    {
                        // Merge re-tags the walked states with the older attractor's ID and clears
                        // its Cycle. Cycles are recomputed below.
                        Int32 OtherAttractor = this.AllStates[CurrentState].AttractorID;
                        this.AllAttractors[OtherAttractor].Merge(CurrentAttractor);
                    }
                }
            }

            // The first walk always creates an attractor, so the list is non-empty and this count
            // does not trigger another rebuild.
            for (int i = 0; i < this.GetAttractorsCount(); i++)
                AllAttractors[i].FindCycle();
        }
        #endregion PRIVATE METHODS

        #region Position Calculations

        /// <summary>
        /// Calculates the positions of all nodes in the net using the Fibonacci sphere method, or Golden ratio hack.
        /// </summary>
        public void CalculatePositions()
        {
            // Four and six nodes use fixed layouts instead of the spiral below.
            if (this.AllNodes.Count == 4)
            {
                this.AllNodes[0].Position = new Single[] { -0.5f, 0.87f, 0 };
                this.AllNodes[1].Position = new Single[] { -0.5f, -0.87f, 0 };
                this.AllNodes[2].Position = new Single[] { 0.87f, 0, -0.5f };
                this.AllNodes[3].Position = new Single[] { 0.87f, 0, 0.5f };
                return;
            }
            else if (this.AllNodes.Count == 6)
            {
                this.AllNodes[0].Position = new Single[] { 0.87f, 0, 0 };
                this.AllNodes[1].Position = new Single[] { -0.87f, 0, 0 };
                this.AllNodes[2].Position = new Single[] { 0, 0.87f, 0 };
                this.AllNodes[3].Position = new Single[] { 0, -0.87f, 0 };
                this.AllNodes[4].Position = new Single[] { 0, 0, 0.87f };
                this.AllNodes[5].Position = new Single[] { 0, 0, -0.87f };
                return;
            }

            // Fibonacci sphere: points are spread evenly in height from −1 + 1/n to 1 − 1/n, and
            // each is turned by the golden angle π(3 − √5) ≈ 2.39996 rad from the previous one.
            Single numPoints = this.AllNodes.Count;
            Double incrementAngle = Math.PI * (3 - Math.Sqrt(5));

            for (Int32 i = 0; i < numPoints; i++)
            {
                Single coordinateY;
                coordinateY = (i * 2f) / numPoints - 1f + (1f / numPoints);

                // The radius of the circle at that height keeps the point on the unit sphere.
                // Example with n = 5 and i = 0: y = −0.8 and the radius is 0.6.
                Single currRadius = (Single)Math.Sqrt(1 - Math.Pow(coordinateY, 2));
                // The (i + 1) mod n term gives the last point a phase of 0. A single node lands at
                // (1, 0, 0).
                Single StepPhase = ((i + 1) % numPoints) * (float)incrementAngle;

                Single[] CurrentPosition = new Single[3];
                CurrentPosition[0] = (Single)Math.Cos(StepPhase) * currRadius;
                CurrentPosition[1] = coordinateY;
                CurrentPosition[2] = (Single)Math.Sin(StepPhase) * currRadius;

                this.AllNodes[i].Position = CurrentPosition;
            }
        }
        #endregion Position Calculations

        #region Export and Import to/from Files

        public void ExportNet(String NetFileName)
        {
            // The ".ccnet" extension is always appended to the given name, and an existing file is
            // overwritten.
            using (FileStream FS = File.Create(NetFileName + ".ccnet"))
            {
                BinaryFormatter BF = new BinaryFormatter();
                BF.Serialize(FS, this);
                FS.Close();
            }
        }

        public static CCNetwork ImportNet(String NetFileName)
        {
            // Returns null when no file exists with the same appended extension.
            if (File.Exists(NetFileName + ".ccnet"))
            {
                using (FileStream FS = File.OpenRead(NetFileName + ".ccnet"))
                {
                    BinaryFormatter BF = new BinaryFormatter();
                    // Every type named in the file must pass NetFileBinder before it is created.
                    BF.Binder = new NetFileBinder();
                    // The as-cast yields null if the file holds some other top-level type.
                    CCNetwork ReadNet = BF.Deserialize(FS) as CCNetwork;
                    FS.Close();
                    return ReadNet;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Restricts reading of net files to the types a net is made of.
        /// </summary>
        private sealed class NetFileBinder : SerializationBinder
        {
            public override Type BindToType(String assemblyName, String typeName)
            {
                // A type that can't be resolved, or that fails IsAllowed, stops deserialization
                // with a SerializationException.
                Type Found = Type.GetType(typeName + ", " + assemblyName, false);
                if (Found == null || !IsAllowed(Found))
                    throw new SerializationException("Type not allowed in a net file: " + typeName);
                return Found;
            }

            private static Boolean IsAllowed(Type Candidate)
            {
                // An array is judged by its element type, for example State[] by State.
                if (Candidate.IsArray)
                    return IsAllowed(Candidate.GetElementType());

                // A generic type passes only if every type argument passes and then its open
                // definition passes. Example: Dictionary<Int32, State> needs Int32, State and
                // Dictionary`2.
                if (Candidate.IsGenericType)
                {
                    foreach (Type Argument in Candidate.GetGenericArguments())
                        if (!IsAllowed(Argument))
                            return false;
                    Candidate = Candidate.GetGenericTypeDefinition();
                }

                // Any type defined in this program's own assembly passes.
                if (Candidate.Assembly == typeof(CCNetwork).Assembly)
                    return true;
                if (Candidate.IsPrimitive || Candidate == typeof(String))
                    return true;
                // Otherwise only collection types in System.Collections.Generic of the core
                // library pass, which covers List and Dictionary.
                return Candidate.Assembly == typeof(Object).Assembly && Candidate.Namespace == "System.Collections.Generic";
            }
        }
        #endregion Export and Import to/from Files

        #region Operators and Comparators

        #region LessThan

        #region Different Comparers for different measures
        /// <summary>
        /// This compares networks based on the biggest cycle
        /// </summary>
        public class CompareBigCycle : IComparer<CCNetwork>
        {
            /// <summary>
            /// Orders by descending biggest cycle, then descending attractor count, then descending
            /// mean energy, then ascending node count and finally ascending edge count. Sorting
            /// therefore puts the longest cycles first. The getters run first and build attractors,
            /// so the AllAttractors counts read afterwards are filled.
            /// </summary>
            public Int32 Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    Int32 LeftBigCycle = Left.GetBiggestCycle();
                    Int32 RightBigCycle = Right.GetBiggestCycle();
                    Single LeftEnergy = Left.GetMeanEnergy();
                    Single RightEnergy = Right.GetMeanEnergy();

                    if (LeftBigCycle != RightBigCycle)
                        return -LeftBigCycle.CompareTo(RightBigCycle);
                    else if (Left.AllAttractors.Count != Right.AllAttractors.Count)
                        return -Left.AllAttractors.Count.CompareTo(Right.AllAttractors.Count);
                    else if (LeftEnergy != RightEnergy)
                        return -LeftEnergy.CompareTo(RightEnergy);
                    else if (Left.GetNodesCount() != Right.GetNodesCount())
                        return Left.GetNodesCount().CompareTo(Right.GetNodesCount());
                    else
                        return Left.GetEdgesCount().CompareTo(Right.GetEdgesCount());
                }
                catch (Exception)
                {
                    // Any exception during the comparison makes the two nets count as equal.
                    return 0;
                }

            }
        }

        public class CompareEnergy : IComparer<CCNetwork>
        {
            /// <summary>
            /// The same keys as CompareBigCycle, but with descending mean energy checked first.
            /// </summary>
            public Int32 Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    Int32 LeftBigCycle = Left.GetBiggestCycle();
                    Int32 RightBigCycle = Right.GetBiggestCycle();
                    Single LeftEnergy = Left.GetMeanEnergy();
                    Single RightEnergy = Right.GetMeanEnergy();

                    if (LeftEnergy != RightEnergy)
                        return -LeftEnergy.CompareTo(RightEnergy);
                    else if (LeftBigCycle != RightBigCycle)
                        return -LeftBigCycle.CompareTo(RightBigCycle);
                    else if (Left.AllAttractors.Count != Right.AllAttractors.Count)
                        return -Left.AllAttractors.Count.CompareTo(Right.AllAttractors.Count);
                    else if (Left.GetNodesCount() != Right.GetNodesCount())
                        return Left.GetNodesCount().CompareTo(Right.GetNodesCount());
                    else
                        return Left.GetEdgesCount().CompareTo(Right.GetEdgesCount());
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareCounter : IComparer<CCNetwork>
        {
            public Int32 Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    Int32 LeftBigCycle = Left.GetBiggestCycle();
                    Int32 RightBigCycle = Right.GetBiggestCycle();
                    // The score comes first, descending, and the biggest cycle, descending, only
                    // breaks ties.
                    Single LeftScore = GetScore(Left);
                    Single RightScore = GetScore(Right);

                    if (LeftScore != RightScore)
                        return -LeftScore.CompareTo(RightScore);
                    else
                        return -LeftBigCycle.CompareTo(RightBigCycle);
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            private Single GetScore(CCNetwork CurrNet)
            {
                Single Score = 0;
                List<List<Int32>> Cycles = CurrNet.GetAllCyclesInList();
                foreach (var Cycle in Cycles)
                {
                    // Single-state cycles add nothing. In longer cycles the last step wraps back
                    // to the minimum, so every such cycle adds at least one −1.
                    if (Cycle.Count > 1)
                    {
                        // The scan starts at the smallest state in the cycle. Each upward step by
                        // d adds 1/d and each non-increasing step subtracts 1. For example, the
                        // cycle 1,3,2 scores 0.5 − 1 − 1 = −1.5.
                        Int32 startPoint = Cycle.IndexOf(Cycle.Min());
                        // lastStep starts at the minimum, and the loop takes Count steps, so every
                        // transition of the cycle, including the one back to the start, is scored
                        // once.
                        Int32 lastStep = Cycle[startPoint];
                        for (int j = 0; j < Cycle.Count; j++)
                        {

                            startPoint++;
                            if (startPoint == Cycle.Count)
                                startPoint = 0;

                            if (lastStep < Cycle[startPoint])
                                Score += 1f / (Cycle[startPoint] - lastStep);
                            else
                                Score -= 1;
                            lastStep = Cycle[startPoint];
                        }
                    }
                }


                return Score;
            }
        }

        #endregion

        /// <summary>
        /// Default order: descending attractor count, then descending biggest cycle, descending
        /// mean energy, ascending node count and ascending edge count. Any exception gives 0.
        /// </summary>
        public Int32 CompareTo(CCNetwork Other)
        {
            try
            {
                Int32 LeftBigCycle = this.GetBiggestCycle();
                Int32 RightBigCycle = Other.GetBiggestCycle();
                Single LeftEnergy = this.GetMeanEnergy();
                Single RightEnergy = Other.GetMeanEnergy();

                if (this.AllAttractors.Count != Other.AllAttractors.Count)
                    return -this.AllAttractors.Count.CompareTo(Other.AllAttractors.Count);
                else if (LeftBigCycle != RightBigCycle)
                    return -LeftBigCycle.CompareTo(RightBigCycle);
                else if (LeftEnergy != RightEnergy)
                    return -LeftEnergy.CompareTo(RightEnergy);
                else if (this.GetNodesCount() != Other.GetNodesCount())
                    return this.GetNodesCount().CompareTo(Other.GetNodesCount());
                else
                    return this.GetEdgesCount().CompareTo(Other.GetEdgesCount());
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion LessThan

        #region Equality

        public Boolean Equals(CCNetwork Other)
        {
            // Nets with the same hash are equal only if their nodes and edges match as well.
            return (this.GetHashCode() == Other.GetHashCode()) && this.CalcDistance(Other) == 0;
        }

        private int GetThreshAndTypeForHadsh()
        {
            int temp = 0;

            for (int i = 0; i < this.AllNodes.Count; i++)
            {
                // Thresholds are weighted by node index. Each in-port edge ID is then added, and
                // each out-port edge ID multiplies the running value, so an out-port containing
                // edge 0 resets it to 0.
                temp += i * this.AllNodes[i].Threshold;
                foreach (var item in this.AllNodes[i].InPort)
                    temp += item;
                foreach (var item in this.AllNodes[i].OutPort)
                    temp *= item;
            }

            // Each inhibitory edge at index i replaces the value with value² × i. Overflow wraps
            // in the default unchecked context.
            for (int i = 0; i < this.AllEdges.Count; i++)
            {
                if (!this.AllEdges[i].Excitatory)
                    temp *= temp * i;
            }

            return temp;
        }

        public override Int32 GetHashCode()
        {
            Int32 currHash = this.GetThreshAndTypeForHadsh();

            // Since * binds before + and + before ^, this is (edges + nodes × 1000 +
            // (Int32)(attractors × 100000 × meanEnergy)) XOR (cycle-length string hash × structure
            // value). Example: 6 edges, 4 nodes, 2 attractors and energy 0.375 give 6 + 4000 +
            // 75000 = 79006 on the left. Attractors are built if missing.
            return (this.GetEdgesCount() + (this.GetNodesCount() * 1000)) + (Int32)(this.GetAttractorsCount() * 100000 * this.GetMeanEnergy()) ^ this.GetAllCycleLengthsString().GetHashCode() * currHash;
        }

        #endregion Equality


        #endregion Operators and Comparators

        #endregion INTERFACE
    }
}
