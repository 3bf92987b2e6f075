/*
 * Simulates small directed networks of threshold nodes joined by excitatory or inhibitory edges,
 * and sorts every on/off pattern of the nodes into attractors by the loop it falls into. A state
 * is an int whose bit i is node i's excitation. StepOnce advances the nodes' current pattern, and
 * CheckAttractorsExistence lazily builds the state table and attractors that the state and cycle
 * getters read. Networks are built at random, cloned, mutated, ranked by several comparers and
 * saved to or loaded from binary files. Nodes and edges are referred to by list index, so removals
 * renumber IDs and port lists to keep them matching.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CCNet
{
    [Serializable]
    public class CCNetwork : IComparable<CCNetwork>, IEquatable<CCNetwork>
    {
        // Classes
        public class CompareBigCycle : IComparer<CCNetwork>
        {
            /// <summary>
            /// Sorts the longest biggest cycle first, then more attractors, then higher mean energy
            /// (the negation makes these descending), then fewer nodes and fewer edges. For biggest
            /// cycles of 4 and 2, -(4.CompareTo(2)) = -1, so Left sorts first. Both nets run
            /// attractor analysis. A net that can't be analysed reports -1 for cycle and energy and
            /// so sorts last. Any exception makes the pair compare equal.
            /// </summary>
            public int Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    int LeftCycle = Left.GetBiggestCycle();
                    int RightCycle = Right.GetBiggestCycle();
                    float LeftEnergy = Left.GetMeanEnergy();
                    float RightEnergy = Right.GetMeanEnergy();

                    if (LeftCycle != RightCycle)
                        return -LeftCycle.CompareTo(RightCycle);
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
                    return 0;                    
                }
            }
        }

        // Classes
        public class CompareEnergy : IComparer<CCNetwork>
        {
            /// <summary>
            /// Uses the same keys as CompareBigCycle, with mean energy ranked first (descending),
            /// then biggest cycle and attractor count (descending), then node and edge count
            /// (ascending).
            /// </summary>
            public int Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    int LeftCycle = Left.GetBiggestCycle();
                    int RightCycle = Right.GetBiggestCycle();
                    float LeftEnergy = Left.GetMeanEnergy();
                    float RightEnergy = Right.GetMeanEnergy();

                    if (LeftEnergy != RightEnergy)
                        return -LeftEnergy.CompareTo(RightEnergy);
                    else if (LeftCycle != RightCycle)
                        return -LeftCycle.CompareTo(RightCycle);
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
            /// <summary>
            /// Ranks the higher GetScore first, then the longer biggest cycle; pairs equal on both
            /// compare as 0, and so do pairs that throw.
            /// </summary>
            public int Compare(CCNetwork Left, CCNetwork Right)
            {
                try
                {
                    int LeftCycle = Left.GetBiggestCycle();
                    int RightCycle = Right.GetBiggestCycle();
                    float LeftScore = GetScore(Left);
                    float RightScore = GetScore(Right);

                    if (LeftScore != RightScore)
                        return -LeftScore.CompareTo(RightScore);
                    else
                        return -LeftCycle.CompareTo(RightCycle);
                }
                catch (Exception)
                {
                    return 0;
                }
            }

            /// <summary>
            /// Scores each cycle from its lowest state onward. A step up adds 1/(step), using integer
            /// division, so only a step of 1 adds anything. A step down, such as the wrap back to the
            /// minimum, subtracts 1. Example: the cycle 3,4,9 gives 1 + 0 − 1 = 0.
            /// </summary>
            private float GetScore(CCNetwork CurrNet)
            {
                float Score = 0;
                // GetAllCyclesInList hands back the attractors' own lists, which are only read
                // here.
                foreach (List<int> CurrCycle in CurrNet.GetAllCyclesInList())
                {
                    // Fixed points score nothing.
                    if (CurrCycle.Count > 1)
                    {
                        // Scoring starts at the smallest state. Each member is visited once, and
                        // the last step wraps back to that minimum, which is a step down.
                        int CycleStart = CurrCycle.IndexOf(CurrCycle.Min());
                        int LastState = CurrCycle[CycleStart];

                        for (int CurrMember = 0; CurrMember < CurrCycle.Count; CurrMember++)
                        {
                            CycleStart++;
                            if (CycleStart == CurrCycle.Count)
                            {
                                CycleStart = 0;
                            }

                            if (LastState < CurrCycle[CycleStart])
                            {
                                Score += 1 / (CurrCycle[CycleStart] - LastState);
                            }
                            else
                            {
                                Score -= 1;
                            }
                            LastState = CurrCycle[CycleStart];
                        }
                    }
                }
                return Score;
            }
        }

        //Restricts what an imported net file may contain
        private sealed class NetFileBinder : SerializationBinder
        {
            /// <summary>
            /// Names from this program's own assembly are resolved inside it; all other names are
            /// resolved by assembly-qualified name. An unresolved or disallowed type throws
            /// SerializationException, which aborts Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Assembly OwnAssembly = typeof(CCNetwork).Assembly;
                Type FoundType = (new AssemblyName(assemblyName).Name == OwnAssembly.GetName().Name)
                    ? OwnAssembly.GetType(typeName)
                    : Type.GetType(typeName + ", " + assemblyName);

                if (FoundType == null || !IsAllowedType(FoundType))
                {
                    throw new SerializationException("Unexpected type in net file: " + typeName);
                }
                return FoundType;
            }

            /// <summary>
            /// Allowed are arrays of allowed elements (checked recursively), any type in this
            /// assembly, primitives, string, and System.Collections.Generic generics whose type
            /// arguments are all allowed. List&lt;int&gt; and Dictionary&lt;int, State&gt; pass;
            /// Dictionary&lt;int, object&gt; fails on object.
            /// </summary>
            private static bool IsAllowedType(Type CheckType)
            {
                if (CheckType.IsArray)
                    return IsAllowedType(CheckType.GetElementType());
                if (CheckType.Assembly == typeof(CCNetwork).Assembly || CheckType.IsPrimitive || CheckType == typeof(string))
                    return true;
                if (CheckType.IsGenericType && CheckType.Namespace == "System.Collections.Generic")
                    return CheckType.GetGenericArguments().All(IsAllowedType);
                return false;
            }
        }

        // Enums
        public enum NetType
        {
            /// <summary>
            /// Copied into every Node and Edge created; this class only passes it along.
            /// </summary>
            FirstKind, SecondType
        }

        // Fields
        //Structures
        private List<Node> AllNodes;
        /// <summary>
        /// An edge's index here is its ID, which is the number stored in the nodes' port lists;
        /// RemoveEdge keeps the two in step.
        /// </summary>
        private List<Edge> AllEdges;

        // Constants
        public int NodeLimit = 8;

        // Set values
        NetType MyType;

        // Flagging
        State[] AllStates;
        /// <summary>
        /// An empty list means no analysis yet. Once filled it stays until
        /// CheckAttractorsExistence(true) rebuilds it; the structural setters here do not reset it.
        /// </summary>
        List<Attractor> AllAttractors;

        // Constructors
        private CCNetwork()
        {
            // Used by CloneMe, which fills the lists itself.
            AllNodes = new List<Node>();
            AllEdges = new List<Edge>();
            // With no nodes yet this is 2^0 = 1 slot, a placeholder until RedefineStates sizes the
            // table.
            AllStates = new State[(int)Math.Pow(2, AllNodes.Count)];
            AllAttractors = new List<Attractor>();
            MyType = NetType.FirstKind;
        }

        /// <summary>
        /// Nodes beyond NodeLimit are refused by AddNode. Random distinct directed edges, all
        /// excitatory, are then added until NumEdges is reached or the graph is complete. With 4
        /// nodes and 20 edges requested, it stops at 4·4−4 = 12.
        /// </summary>
        public CCNetwork(int NumNodes, int NumEdges, Random MyRandom, NetType iMyType = NetType.FirstKind)
        {
            AllNodes = new List<Node>();
            AllEdges = new List<Edge>();
            AllStates = new State[(int)Math.Pow(2, AllNodes.Count)];
            AllAttractors = new List<Attractor>();

            MyType = iMyType;

            for (int CurrNodeCount = 0; CurrNodeCount < NumNodes; CurrNodeCount++)
            {
                AddNode();
            }
            // The n·n−n cap also keeps FindUnconnectedNodesSlot from hitting its full-graph case
            // here.
            while (AllEdges.Count < NumEdges && AllEdges.Count < (AllNodes.Count * AllNodes.Count - AllNodes.Count) )
            {
                int[] ConnectedNodes = FindUnconnectedNodesSlot(MyRandom);
                AddEdge(ConnectedNodes[0], ConnectedNodes[1]);
            }

        }

        // Getters
        //Structures
        public int GetNodesCount()
        {
            return AllNodes.Count;
        }

        public bool IsNodeExcited(int MyNode)
        {
            return AllNodes[MyNode].IsExcited;
        }
        public int GetNodeThreshold(int MyNode)
        {
            return AllNodes[MyNode].Threshold;
        }

        internal bool SetNodeThreshold(int MyNode, int NewThreshold)
        {
            AllNodes[MyNode].Threshold = NewThreshold;
            return true;
        }

        public List<int> GetNodeOutPort(int MyNode)
        {
            // A copy, so callers can't change the node's port list.
            return new List<int>(AllNodes[MyNode].OutPort);          
        }

        public List<int> GetNodeInPort(int MyNode)
        {
            return new List<int>(AllNodes[MyNode].InPort);
        }

        public float[] GetPosition(int MyNode)
        {
            // Computes positions for every node, not only this one.
            if (AllNodes[MyNode].Position == null)
            {
                CalculatePositions();
            }

            return AllNodes[MyNode].Position;
        }

        public int GetEdgesCount()
        {
            return AllEdges.Count;
        }
        
        public int GetEdgeInConnection(int MyEdge)
        {
            return AllEdges[MyEdge].InConnection;
        }

        public int GetEdgeOutConnection(int MyEdge)
        {
            return AllEdges[MyEdge].OutConnection;
        }

        public bool IsEdgeExcitatory(int MyEdge)
        {
            return AllEdges[MyEdge].Excitatory;
        }

        internal bool SetEdgeExcitatory(int MyEdge, bool iExcitatory)
        {
            AllEdges[MyEdge].Excitatory = iExcitatory;
            return true;
        }

        public bool IsEdgeExcited(int MyEdge)
        {
            return AllEdges[MyEdge].Excited;
        }

        public int GetEdgeID(int iIn, int iOut)
        {
            // Edge equality compares only the endpoints, so a probe with ID -1 finds the edge from
            // iIn to iOut; the result is its list index, or -1.
            Edge TempEdge = new Edge(-1, iIn, iOut);
            if (AllEdges.Contains(TempEdge))
            {
                return AllEdges.IndexOf(TempEdge);
            }

            return -1;
        }

        //States and Attractors
        public int GetStatesCount()
        {
            // 2^n after analysis, or -1 when there are no nodes or more than NodeLimit.
            if (CheckAttractorsExistence())
            {
                return AllStates.Length;
            }

            return -1;
        }

        public int GetStateAttractorID(int MyState)
        {
            if (CheckAttractorsExistence())
            {                
                return AllStates[MyState].AttractorID;
            }

            return -1;
        }
        
        public bool BelongsStateInCycle(int MyState)
        {
            if (CheckAttractorsExistence())
            {                
                return AllStates[MyState].BelongsInCycle;
            }

            return false;
        }

        public int GetStateNextState(int MyState)
        {
            if (CheckAttractorsExistence())
            {
                // The next state is computed by simulation rather than read from the table. This
                // overwrites the nodes' current excitation and the edges' Excited flags.
                SetNetToState(MyState);
                StepOnce();
                return GetNetState();
            }

            return -1;
        }

        public int GetAttractorsCount()
        {
            if (CheckAttractorsExistence())
            {
                return AllAttractors.Count;
            }

            return -1;
        }

        public int GetAttractorStatesCount(int MyAttractor)
        {
            if (CheckAttractorsExistence())
            {
                return AllAttractors[MyAttractor].AllStates.Count;
            }

            return -1;
        }

        public string GetAttractorSequenceString(int MyAttractor)
        {
            if (CheckAttractorsExistence())
            {
                return AllAttractors[MyAttractor].GetSequenceString(false);
            }

            return "";
        }

        public string GetAttractorCycleString(int MyAttractor)
        {
            if (CheckAttractorsExistence())
            {
                return AllAttractors[MyAttractor].GetSequenceString(true);
            }

            return "";
        }

        public string GetAllCyclesInString()
        {
            if (CheckAttractorsExistence())
            {
                // Each cycle string ends in a comma, so the attractors' cycles run together in one
                // list.
                string CyclesInText = "";

                for (int CurrAttractor = 0; CurrAttractor < AllAttractors.Count; CurrAttractor++)
                {
                    CyclesInText += GetAttractorCycleString(CurrAttractor);
                }

                return CyclesInText;
            }
            return "";
        }

        public List<List<int>> GetAllCyclesInList()
        {
            // Holds the attractors' live Cycle lists, not copies; it is empty when the net can't
            // be analysed.
            List<List<int>> CyclesInText = new List<List<int>>();
            if (CheckAttractorsExistence())
            {
                for (int CurrAttractor = 0; CurrAttractor < AllAttractors.Count; CurrAttractor++)
                {
                    CyclesInText.Add(AllAttractors[CurrAttractor].Cycle);
                }

                return CyclesInText;
            }
            return CyclesInText;
        }

        public string GetAllCycleLengthsString()
        {
            if (CheckAttractorsExistence())
            {
                string CyclesInText = "";

                for (int CurrAttractor = 0; CurrAttractor < AllAttractors.Count; CurrAttractor++)
                {
                    // Lengths are joined with no separator, so cycles of 1, 4 and 2 give "142".
                    CyclesInText += AllAttractors[CurrAttractor].Cycle.Count.ToString();
                }

                return CyclesInText;
            }
            return "";
        }

        public float[] GetCycleTrace(int AttractorID)
        {
            if (CheckAttractorsExistence())
            {
                // Each entry is the share of cycle states in which that node's bit is set. For the
                // cycle [1, 3] on 2 nodes, node 0 gives 2/2 = 1.0 and node 1 gives 1/2 = 0.5.
                float[] CycleTrace = new float[AllNodes.Count];
                List<int> CurrCycle = AllAttractors[AttractorID].Cycle;

                for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
                {
                    for (int CurrState = 0; CurrState < CurrCycle.Count; CurrState++)
                    {
                        CycleTrace[CurrNode] += (CurrCycle[CurrState] >> CurrNode) & 1;
                    }
                    CycleTrace[CurrNode] /= CurrCycle.Count;
                }
                return CycleTrace;
            }
            return new float[0];
        }

        public float GetCycleEnergy(int AttractorID)
        {
            if (CheckAttractorsExistence())
            {
                // The mean of the trace over nodes, which is 0.75 in the example above.
                return GetCycleTrace(AttractorID).Average();
            }
            return -1;
        }

        public int GetBiggestCycle()
        {
            if (CheckAttractorsExistence())
            {
                int MaxBig = 0;
                foreach (Attractor CurrAttractor in AllAttractors)
                {
                    if (MaxBig < CurrAttractor.Cycle.Count)
                    {
                        MaxBig = CurrAttractor.Cycle.Count;
                    }
                }

                return MaxBig;
            }
            return -1;
        }

        //More Usefull Methods
        public CCNetwork CloneMe()
        {
            // Nodes and edges are deep-copied along with type and limit, but no state table or
            // attractors, so the clone runs its own analysis on first query.
            CCNetwork NewNet = new CCNetwork();
            NewNet.MyType = MyType;
            NewNet.NodeLimit = NodeLimit;
            foreach (Node CurrNode in AllNodes)
            {
                NewNet.AllNodes.Add(CurrNode.CloneMe());
            }

            foreach (Edge CurrEdge in AllEdges)
            {
                NewNet.AllEdges.Add(CurrEdge.CloneMe());
            }
            return NewNet;
        }

        //Mutation
        public CCNetwork MutateMe(Random MyRandom, int DefaultEdges, float MutationRate = 0.3f)
        {
            // Works on a clone, so this net stays unchanged.
            CCNetwork MutatedNet = CloneMe();

            // 10 edges at rate 0.3 give ceil(3.0) = 3 edge changes; 8 nodes give ceil(2.4) = 3
            // threshold changes.
            int ChangesRange = (int)Math.Ceiling(AllEdges.Count * MutationRate);
            int ThreshChangesRange = (int)Math.Ceiling(AllNodes.Count * MutationRate);

            for (int CurrChange = 0; CurrChange < ChangesRange; CurrChange++)
            {
                // Each branch draws a fresh number. Reconnect has odds of about 0.67, sign change
                // about 0.22, add about 0.05 (only below DefaultEdges+2), and the rest removes
                // (only above DefaultEdges−2). A rejected or skipped change still uses up its
                // turn.
                if (MyRandom.NextDouble() > 0.33f)
                {
                    MutatedNet.ReconnectEdge(MyRandom.Next(MutatedNet.AllEdges.Count), MyRandom.Next(MutatedNet.AllNodes.Count), MyRandom.Next(MutatedNet.AllNodes.Count));
                }
                else if (MyRandom.NextDouble() > 0.33f)
                {
                    // The new sign is excitatory with odds of about 0.7.
                    MutatedNet.SetEdgeExcitatory(MyRandom.Next(MutatedNet.AllEdges.Count), (MyRandom.NextDouble() > 0.3f));
                }
                else if (MyRandom.NextDouble() > 0.5 && MutatedNet.GetEdgesCount() < (DefaultEdges + 2))
                {
                    int[] ConnectedNodes = MutatedNet.FindUnconnectedNodesSlot(MyRandom);
                    // The added edge is inhibitory with odds of about 0.3.
                    MutatedNet.AddEdge(ConnectedNodes[0], ConnectedNodes[1], (MyRandom.NextDouble() <= 0.3f));
                }
                else if (MutatedNet.GetEdgesCount() > (DefaultEdges - 2))
                {
                    MutatedNet.RemoveEdge(MyRandom.Next(MutatedNet.AllEdges.Count));
                }
            }

            for (int CurrThreshChange = 0; CurrThreshChange < ThreshChangesRange; CurrThreshChange++)
            {
                int iNode = MyRandom.Next(MutatedNet.AllNodes.Count);
                // The new threshold is drawn from 0 to in-degree−1; a node with no inputs gets 0.
                MutatedNet.SetNodeThreshold(iNode, MyRandom.Next(MutatedNet.AllNodes[iNode].InPort.Count));
            }

            return MutatedNet;
        }

        // Setters
        //Structures
        internal bool AddNode(bool ForceOver8 = false)
        {
            // Adding is refused only when the count is exactly NodeLimit and not forced. The new
            // node's ID equals its index. Positions are recomputed for all nodes because the
            // layout depends on the count.
            if (AllNodes.Count == NodeLimit && !ForceOver8)
            {
                return false;
            }
            AllNodes.Add(new Node(AllNodes.Count, MyType));            
            CalculatePositions();

            return true;
        }

        internal bool RemoveNode(int NodeID)
        {
            if (AllNodes.Count <= NodeID)
            {
                return false;                
            }

            //start eulogy
            List<int> DeletedEdges = AllNodes[NodeID].InPort;
            // Sorted so that removal goes from the highest ID down, since RemoveEdge only
            // renumbers IDs at or above the one removed.
            DeletedEdges.AddRange(AllNodes[NodeID].OutPort);
            DeletedEdges.Sort();
            for (int CurrEdge = DeletedEdges.Count - 1; CurrEdge >= 0; CurrEdge--)
            {
                RemoveEdge(DeletedEdges[CurrEdge]);
            }

            // Endpoints above the removed node shift down by one, to match node indices once it
            // leaves the list.
            foreach (Edge CurrEdge in AllEdges)
            {
                if (CurrEdge.InConnection >= NodeID)
                {
                    CurrEdge.InConnection -= 1;
                }

                if (CurrEdge.OutConnection >= NodeID)
                {
                    CurrEdge.OutConnection -= 1;
                }
            }

            AllNodes.Remove(AllNodes[NodeID]);
            // Node IDs are kept equal to list index.
            foreach (Node CurrNode in AllNodes)
            {
                if (CurrNode.ID >= NodeID)
                {
                    CurrNode.ID -= 1;
                }
            }

            CalculatePositions();
            return true;
        }

        public bool EdgeExists(int iIn, int iOut)
        {
            // Only the endpoints take part in the match; the ID and sign of the probe don't
            // matter.
            return AllEdges.Contains(new Edge(AllEdges.Count, iIn, iOut, MyType));
        }

        internal bool AddEdge(int iIn, int iOut, bool Inhibitory = false)
        {
            // The edge's ID is the current count, and its sign is the inverse of Inhibitory.
            Edge TempEdge = new Edge(AllEdges.Count, iIn, iOut, MyType, !Inhibitory);
            // Self-loops and repeats of the same ordered pair are refused; the reverse direction
            // counts as a different edge.
            if(iIn == iOut || AllEdges.Contains(TempEdge))
            {
                return false;
            }            

            AllNodes[iIn].OutPort.Add(AllEdges.Count);
            AllNodes[iOut].InPort.Add(AllEdges.Count);
            AllEdges.Add(TempEdge);

            return true;
        }

        /// <summary>
        /// The edge is unregistered from both endpoints, then every port entry and edge ID at or
        /// above EdgeID drops by one. Removing edge 2 of 5 turns edges 3 and 4 into 2 and 3. There
        /// is no range check, so a bad ID throws.
        /// </summary>
        internal bool RemoveEdge(int EdgeID)
        {
            AllNodes[AllEdges[EdgeID].InConnection].OutPort.Remove(EdgeID);
            AllNodes[AllEdges[EdgeID].OutConnection].InPort.Remove(EdgeID);

            foreach (Node CurrNode in AllNodes)
            {
                for (int CurrInPort = 0; CurrInPort < CurrNode.InPort.Count; CurrInPort++)
                {
                    if (CurrNode.InPort[CurrInPort] >= EdgeID)
                    {
                        CurrNode.InPort[CurrInPort]--;
                    }
                }

                for (int CurrOutPort = 0; CurrOutPort < CurrNode.OutPort.Count; CurrOutPort++)
                {
                    if (CurrNode.OutPort[CurrOutPort] >= EdgeID)
                    {
                        CurrNode.OutPort[CurrOutPort]--;
                    }
                }
            }

            foreach(Edge CurrEdge in AllEdges)
            {
                if(CurrEdge.ID >= EdgeID)
                {
                    CurrEdge.ID--;
                }
            }

            AllEdges.RemoveAt(EdgeID);
            return true;
        }

        internal bool ReconnectEdge(int EdgeID, int NewIn, int NewOut)
        {
            // Refuses self-loops and any pair that already exists, including the edge's own
            // unchanged pair. Otherwise the endpoints move and the node port lists are updated,
            // while ID and sign stay.
            if (EdgeExists(NewIn, NewOut) || NewIn == NewOut)
            {
                return false;
            }

            int OldIn = AllEdges[EdgeID].InConnection;
            int OldOut = AllEdges[EdgeID].OutConnection;

            if (OldIn != NewIn)
            {
                AllNodes[OldIn].RemoveOut(AllEdges[EdgeID]);
                AllNodes[NewIn].AddOut(AllEdges[EdgeID]);

                AllEdges[EdgeID].SetInConection(NewIn);
            }

            if (OldOut != NewOut)
            {
                AllNodes[OldOut].RemoveIn(AllEdges[EdgeID]);
                AllNodes[NewOut].AddIn(AllEdges[EdgeID]);

                AllEdges[EdgeID].SetOutConection(NewOut);
            }

            return true;
        }

        //States and Attractors
        public float GetMeanEnergy()
        {
            if(CheckAttractorsExistence())
            {
                // Each cycle's energy is weighted by its length, so this is the share of excited
                // node bits over all cycle states together. A fixed point at 0 and a 3-cycle at
                // 0.5 give (0·1 + 0.5·3)/4 = 0.375.
                float TotalEnergy = 0;
                int TotalCount = 0;
                for(int CurrAttr=0; CurrAttr < AllAttractors.Count; CurrAttr++)
                {
                    TotalEnergy += GetCycleEnergy(CurrAttr) * AllAttractors[CurrAttr].Cycle.Count;
                    TotalCount += AllAttractors[CurrAttr].Cycle.Count;
                }

                return TotalEnergy/TotalCount;
            }
            return -1;
        }

        public string GetNetNameCode()
        {
            // For example "N04_E06_A02_C13_En0.37500". The decimal separator follows the current
            // culture.
            return "N" + GetNodesCount().ToString("D2") + "_E" + GetEdgesCount().ToString("D2") + "_A" + //Nodes and edges lenght
                GetAttractorsCount().ToString("D2") + "_C" + GetAllCycleLengthsString() +   //Attractor info
                "_En" + GetMeanEnergy().ToString("F5");   //Energy
        }

        public List<int> GetAttractorCycle(int AttractorID)
        {
            if (CheckAttractorsExistence())
            {
                // The attractor's live list; null when the net can't be analysed.
                return AllAttractors[AttractorID].Cycle;
            }

            return null;
        }

        public int GetNetState()
        {
            int CurrState = 0;
            for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
            {
                // With nodes 0 and 2 excited, this gives 0b101 = 5.
                CurrState |= (AllNodes[CurrNode].IsExcited ? 1 : 0) << CurrNode;
            }

            return CurrState;            
        }

        public void SetNetToState(int StateID)
        {
            for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
            {
                // Bits at and above the node count are ignored.
                AllNodes[CurrNode].IsExcited = ((StateID >> CurrNode) & 1) == 1;
            }
        }

        public void StepOnce()
        {
            // Each source's excitation is first copied onto its edges, so every node reads values
            // from before the step even though nodes are overwritten in the loop below.
            for (int CurrEdge = 0; CurrEdge < AllEdges.Count; CurrEdge++)
            {
                AllEdges[CurrEdge].Excited = AllNodes[AllEdges[CurrEdge].InConnection].IsExcited;
            }

            for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
            {
                int TempExitation = 0;
                for (int CurrInPort = 0; CurrInPort < AllNodes[CurrNode].InPort.Count; CurrInPort++)
                {
                    if (AllEdges[AllNodes[CurrNode].InPort[CurrInPort]].Excited && AllEdges[AllNodes[CurrNode].InPort[CurrInPort]].Excitatory)
                    {
                        TempExitation++;
                    }
                    else if (AllEdges[AllNodes[CurrNode].InPort[CurrInPort]].Excited && !AllEdges[AllNodes[CurrNode].InPort[CurrInPort]].Excitatory)
                    {
                        TempExitation--;
                    }
                }

                // A node fires when active excitatory inputs minus active inhibitory inputs reach
                // its threshold. With threshold 1, two active excitatory inputs and one inhibitory
                // input give 1 ≥ 1, so it fires. A node with threshold 0 and no inputs always
                // fires.
                AllNodes[CurrNode].IsExcited = (TempExitation >= AllNodes[CurrNode].Threshold);
            }
        }

        public int CalcDistance(CCNetwork OtherNet)
        {
            if (AllNodes.Count != OtherNet.AllNodes.Count)
            {
                // Nets of different sizes score 100 per node of difference.
                return (100 * Math.Abs(AllNodes.Count - OtherNet.AllNodes.Count));
            }
            int Flag = 0;

            for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
                Flag += (AllNodes[CurrNode].Threshold == OtherNet.AllNodes[CurrNode].Threshold) ? 0 : 1;

            // Edges are matched by endpoints in both directions. An unmatched edge costs 1, or 2
            // if inhibitory. A shared pair with opposite signs is counted by both loops, so 0→1
            // excitatory here and inhibitory there gives 2. A result of 0 means equal thresholds
            // by index and the same signed edges.
            for (int CurrEdge = 0; CurrEdge < AllEdges.Count; CurrEdge++)
            {
                if (OtherNet.AllEdges.Contains(AllEdges[CurrEdge]))
                {
                    int OtherEdgeIndex = OtherNet.AllEdges.IndexOf(AllEdges[CurrEdge]);
                    Flag += (OtherNet.AllEdges[OtherEdgeIndex].Excitatory == AllEdges[CurrEdge].Excitatory) ? 0 : 1;
                }
                else if(!AllEdges[CurrEdge].Excitatory)
                {
                    Flag += 1 * 2;
                }                    
                else
                    Flag += 1;
            }

            for (int CurrEdge = 0; CurrEdge < OtherNet.AllEdges.Count; CurrEdge++)
            {
                if (AllEdges.Contains(OtherNet.AllEdges[CurrEdge]))
                {
                    int OtherEdgeIndex = AllEdges.IndexOf(OtherNet.AllEdges[CurrEdge]);
                    Flag += (AllEdges[OtherEdgeIndex].Excitatory == OtherNet.AllEdges[CurrEdge].Excitatory) ? 0 : 1;
                }
                else if (!OtherNet.AllEdges[CurrEdge].Excitatory)
                {
                    Flag += 1 * 2;
                }
                else
                    Flag += 1;
            }
            return Flag;
        }

        //Auxiliar
        private int[] FindUnconnectedNodesSlot(Random MyRandom)
        {                    
            // A complete graph of n(n−1) directed edges has no free slot, so {-1, -1} is returned.
            if (AllEdges.Count == AllNodes.Count * AllNodes.Count - AllNodes.Count)
            {
                return new int[2] { -1, -1 };
            }            
            int[] ConnectedNodes = new int[2] { MyRandom.Next(AllNodes.Count), MyRandom.Next(AllNodes.Count) };
            // Random ordered pairs are redrawn until they are distinct and unused. With at least
            // one slot free, this ends with probability 1.
            while (AllEdges.Contains(new Edge(-1,ConnectedNodes[0], ConnectedNodes[1])) || ConnectedNodes[0] == ConnectedNodes[1])
            {
                ConnectedNodes = new int[2] { MyRandom.Next(AllNodes.Count), MyRandom.Next(AllNodes.Count) };
            }

            return ConnectedNodes;
        }

        //State and Attractors
        public bool CheckAttractorsExistence(bool Force = false)
        {
            // The state table holds 2^n entries, so analysis is refused with no nodes or more than
            // NodeLimit nodes.
            if (AllNodes.Count == 0 || AllNodes.Count > NodeLimit)
            {
                return false;
            }
            // Results are cached: any net with at least one node yields at least one attractor, so
            // later calls skip the rebuild unless forced.
            if (AllAttractors.Count == 0 || Force)
            {                
                RedefineStates();  
                FindAttractors();                
            }

            return true;
        }
        
        private void RedefineStates()
        {
            // One State per node pattern: 256 at the default limit of 8.
            AllStates = new State[(int)Math.Pow(2, AllNodes.Count)];
            for (int CurrState = 0; CurrState < AllStates.Length; CurrState++)
            {
                AllStates[CurrState] = new State(CurrState);
            }
        }

        /// <summary>
        /// Each state not yet labelled starts a trajectory, and the states it steps through are
        /// labelled with a new attractor ID until it reaches a labelled state. If that state
        /// belongs to the new attractor, the walk closed a new loop; otherwise it ran into an
        /// existing attractor, which absorbs these states. For 2 nodes where 0→3 and 3→3, starting
        /// at 0 labels 0 and 3, steps to 3 again, and forms attractor 0.
        /// </summary>
        private void FindAttractors()
        {
            AllAttractors = new List<Attractor>();

            for (int CurrState = 0; CurrState < AllStates.Length; CurrState++)
            {
                AllStates[CurrState].Reset();
            }

            for (int CurrState = 0; CurrState < AllStates.Length; CurrState++)
            {
                //skip if already scanned
                if (AllStates[CurrState].AttractorID == -1)
                {
                    Attractor NewAttractor = new Attractor(AllAttractors.Count);

                    SetNetToState(CurrState);
                    int TempState = CurrState;
                    int? PreviousState = null;

                    while (AllStates[TempState].AttractorID == -1)
                    {
                        NewAttractor.AddNewState(AllStates[TempState], PreviousState);
                        AllStates[TempState].AttractorID = NewAttractor.ID;
                        PreviousState = TempState;

                        StepOnce();
                        TempState = GetNetState();
                    }

                    if (PreviousState != null)
                    {
                        // AddNewState skipped this last link because the state reached was already
                        // labelled.
                        AllStates[TempState].PreviousStates.Add((int)PreviousState);
                        AllStates[(int)PreviousState].NextState = TempState;
                    }

                    //start merge
                    if (NewAttractor.AllStates.ContainsKey(TempState))
                    {
                        AllAttractors.Add(NewAttractor);
                    }
                    else
                    {
                        //get attractor of the state it merged to
                        int MergeAttractor = AllStates[TempState].AttractorID;
                        // Attractor IDs match list indices because IDs are taken from the list
                        // count and only new loops are appended. An absorbed attractor is
                        // discarded, and the next new one reuses its number.
                        AllAttractors[MergeAttractor].Merge(NewAttractor);
                    }
                }
            }

            // GetAttractorsCount passes through CheckAttractorsExistence, which now sees a
            // non-empty list and returns without rebuilding.
            for (int CurrAttract = 0; CurrAttract < GetAttractorsCount(); CurrAttract++)
            {
                AllAttractors[CurrAttract].FindCycle();
                //with all states set, cycles can be defined
            }
        }

        public void CalculatePositions()
        {
            //solved coordonates based on polar coords for N = 4 and 6
            if (AllNodes.Count == 4)
            {
                AllNodes[0].Position = new float[] { -0.5F, 0.87F, 0 };
                AllNodes[1].Position = new float[] { -0.5F, -0.87F, 0 };
                AllNodes[2].Position = new float[] { 0.87F, 0, -0.5F };
                AllNodes[3].Position = new float[] { 0.87F, 0, 0.5F };
                return;
            }

            if (AllNodes.Count == 6)
            {
                AllNodes[0].Position = new float[] { 0.87F, 0, 0 };
                AllNodes[1].Position = new float[] { -0.87F, 0, 0 };
                AllNodes[2].Position = new float[] { 0, 0.87F, 0 };
                AllNodes[3].Position = new float[] { 0, -0.87F, 0 };
                AllNodes[4].Position = new float[] { 0, 0, 0.87F };
                AllNodes[5].Position = new float[] { 0, 0, -0.87F };
                return;
            }


            // Points are spread on a Fibonacci sphere. Heights run evenly from −1+1/n to 1−1/n,
            // the ring radius is √(1−y²), and the angle advances by the golden angle π(3−√5) ≈ 2.4
            // rad. For n = 5, node 0 sits at height −1 + 0.2 = −0.8, and the (CurrNode+1) % n term
            // gives the last node angle 0.
            float NodeCount = AllNodes.Count;
            float InverseGolden = (float)(Math.PI * (3 - Math.Sqrt(5)));
            for (int CurrNode = 0; CurrNode < NodeCount; CurrNode++)
            {
                float[] NewPoint = new float[3];

                NewPoint[1] = ((CurrNode * 2) / NodeCount) - 1 + (1 / NodeCount);
                float CurrDist = (float)Math.Sqrt(1 - Math.Pow(NewPoint[1], 2));
                float CurrAngle = ((CurrNode + 1) % NodeCount) * InverseGolden;

                NewPoint[0] = (float)Math.Cos(CurrAngle) * CurrDist;
                NewPoint[2] = (float)Math.Sin(CurrAngle) * CurrDist;

                AllNodes[CurrNode].Position = NewPoint;
            }
            return;
        }

        //Other auxiliar
        public void ExportNet(string NetFileName)
        {
            // ".ccnet" is appended, and an existing file is overwritten. BinaryFormatter writes
            // the whole object graph, including the state table and attractors.
            using (Stream PathFileStream = File.Create(NetFileName + ".ccnet"))
            {
                BinaryFormatter BinFormatter = new BinaryFormatter();
                BinFormatter.Serialize(PathFileStream, this);

                PathFileStream.Close();
            }
        }

        /// <summary>
        /// Returns null when the file is missing or holds something other than a CCNetwork.
        /// NetFileBinder throws on types it does not allow, and read errors propagate.
        /// </summary>
        public static CCNetwork ImportNet(string NetFileName)
        {
            if (File.Exists(NetFileName + ".ccnet"))
            {
                using (Stream PathFileStream = File.OpenRead(NetFileName + ".ccnet"))
                {
                    BinaryFormatter BinFormatter = new BinaryFormatter();
                    BinFormatter.Binder = new NetFileBinder();
                    CCNetwork RetNet = BinFormatter.Deserialize(PathFileStream) as CCNetwork;
                    PathFileStream.Close();

                    return RetNet;
                }
            }
            else
            {
                return null;
            }
        }

        // Strightfoward implementation of IComparable<CCNetwork>
        public int CompareTo(CCNetwork Other)
        {
            // Ranks more attractors first, then longer biggest cycle and higher energy, then fewer
            // nodes and edges; an exception makes the pair equal.
            try
            {
                int LeftCycle = GetBiggestCycle();
                int RightCycle = Other.GetBiggestCycle();
                float LeftEnergy = GetMeanEnergy();
                float RightEnergy = Other.GetMeanEnergy();

                if (AllAttractors.Count != Other.AllAttractors.Count)
                    return -AllAttractors.Count.CompareTo(Other.AllAttractors.Count);
                else if (LeftCycle != RightCycle)
                    return -LeftCycle.CompareTo(RightCycle);
                else if (LeftEnergy != RightEnergy)
                    return -LeftEnergy.CompareTo(RightEnergy);
                else if (GetNodesCount() != Other.GetNodesCount())
                    return GetNodesCount().CompareTo(Other.GetNodesCount());
                else
                    return GetEdgesCount().CompareTo(Other.GetEdgesCount());
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Nets with the same hash are equal only if their nodes and edges match as well. This also
        /// triggers attractor analysis.
        /// </summary>
        public bool Equals(CCNetwork Other)
        {
            // The hash is checked first, and the exact distance is computed only when the hashes
            // agree.
            return this.GetHashCode() == Other.GetHashCode() && CalcDistance(Other) == 0;
        }

        private int GetThreshAndTypeForHadsh()
        {
            // Thresholds weighted by node index and in-port IDs are summed into one running value,
            // which each out-port ID then multiplies; a port 0 zeroes it. Node 0 with threshold 2,
            // in-port [1] and out-port [0] gives 0·2 + 1 = 1, then 1·0 = 0. Overflow wraps in the
            // default unchecked context.
            int HashCode = 0;
            for (int CurrNode = 0; CurrNode < AllNodes.Count; CurrNode++)
            {
                HashCode += (CurrNode * AllNodes[CurrNode].Threshold);
                foreach(int InPort in AllNodes[CurrNode].InPort)
                {
                    HashCode += InPort; 
                }
                foreach(int OutPort in AllNodes[CurrNode].OutPort)
                {
                    HashCode *= OutPort;
                }
            }

            for (int CurrEdge = 0; CurrEdge < AllEdges.Count; CurrEdge++)
            {
                // Each inhibitory edge multiplies the value by itself times the edge's index.
                if (!AllEdges[CurrEdge].Excitatory) //will presume all starting edges are excitatory
                {
                    HashCode *= (HashCode * CurrEdge);
                }
            }
            return HashCode;
        }

        // Overrides
        public override int GetHashCode()
        {
            // Runs attractor analysis, then mixes size, attractor count times mean energy, a
            // rolling value over all cycle states, and the structural value.
            int ThreshTypeHash = GetThreshAndTypeForHadsh();
            int AllCyclesHash = 0;
            var AllCycles = GetAllCyclesInList();
            for (int CurrAttract = 0; CurrAttract < AllCycles.Count; CurrAttract++)
            {
                for (int CurrState = 0; CurrState < AllCycles[CurrAttract].Count; CurrState++)
                {
                    AllCyclesHash = (AllCyclesHash * 33 * CurrAttract) ^ (AllCycles[CurrAttract][CurrState] * 11);
                }
            }

            // With 6 edges, 4 nodes, 2 attractors and energy 0.375, the left side is 6 + 4000 +
            // (int)75000 = 79006, before the XOR.
            return (GetEdgesCount() + (GetNodesCount() * 1000) + (int)(GetAttractorsCount() * 100000 * GetMeanEnergy())) ^ (AllCyclesHash * ThreshTypeHash);
        }

    }
}
