/*
 * Turns a pack of saved networks into an environment for choosing edits. It takes one network at a
 * time, lists the edits that can be made to it as flat float action vectors, applies a chosen edit
 * and returns the new input vector with a reward. The constructor loads the pack and picks which
 * networks to use. It then runs short random walks from them to collect reachable future networks,
 * and only after that loads the first network, because the walks overwrite CurrentLevel.
 * TakeAction records the score, runs a NetworkCommand, and scores again against the best collected
 * future network. Per-node and per-edge flag arrays in CurrentLevel decide which edits are still
 * offered, and they are cleared as edits are made.
 */
using CCNet;
using CNTK;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace CCNet
{
    /// <summary>
    /// Keeps one current network being edited, in CurrentLevel, drawn from a pool; the public
    /// methods act on CurrentLevel, so LoadNextNet or Test_NextInSeries must have run before them.
    /// </summary>
    public class CNTKInterface
    {
        LevelsPack MyLevelsPack;
        /// <summary>
        /// Networks to train on, keyed by the ids the pack returns; NetTrainingOnIndex counts
        /// through this dictionary in its enumeration order.
        /// </summary>
        Dictionary<int, CCNetwork> AllNets;

        /// <summary>
        /// Networks reached by random edits in FindAllFutureNets, keyed by the network's hash code
        /// so a state reached twice is stored once; GetRewards scores against the best of them.
        /// </summary>
        Dictionary<int, CCNetwork> AllFutureNets;
        System.Random MyRandom;
        string NetsPath;

        bool OnEnergy;
        int NodesCount;
        bool IsGeneric;
        /// <summary>
        /// Score of the current network just before the last action, written by GetRewards(true)
        /// and read by GetRewards(false).
        /// </summary>
        float RecordedValue;

        /// <summary>
        /// Position, in AllNets enumeration order, of the network loaded by LoadNextNet; it wraps
        /// to 0 after the last one.
        /// </summary>
        int NetTrainingOnIndex;
        LevelsPack.LevelParams CurrentLevel;

        /// <summary>
        /// An iNodesCount of 0 means generic mode, where every network in the pack is used and the
        /// input layout is sized for 8 nodes. Otherwise a NetSelected of 0 takes all networks with
        /// that node count, and any other value takes only that one network.
        /// </summary>
        public CNTKInterface(int iNodesCount, bool iOnEnergy, int NetSelected)
        {
            MyRandom = new System.Random();
            OnEnergy = iOnEnergy;
            if(iNodesCount == 0)
            {
                IsGeneric = true;
                NodesCount = 8;
            }
            else
            {
                NodesCount = iNodesCount;
            }
            
            // Any failure in loading, the future-net search or the first load is rethrown as a new
            // exception whose message is just the path.
            try
            {
                NetsPath = Path.GetFullPath(@"D:/VisualWork/Projects/CogniChessTest/OutNets/");
                MyLevelsPack = LevelsPack.LoadMe(NetsPath, true);
                if (IsGeneric)
                {
                    AllNets = MyLevelsPack.GetNetworksCopies(-1);
                }
                else if (NetSelected == 0)
                {
                    AllNets = MyLevelsPack.GetNetworksCopies(NodesCount);
                }
                else
                {
                    AllNets = new Dictionary<int, CCNetwork>();
                    AllNets.Add( NetSelected, MyLevelsPack.GetNetwork(NetSelected));
                }   
                
                // Must run before LoadNextNet: the walks replace CurrentLevel and then set it to
                // null, so LoadNextNet starts at index 0 without advancing.
                FindAllFutureNets();
                LoadNextNet();
            }
            catch (Exception)
            {
                throw new System.Exception("Path : " + NetsPath);
            }
        }

        /// <summary>
        /// Reports the path, the network count and the pack's level count, one per line.
        /// </summary>
        public string CheckData()
        {
            string ret = "";
            ret += "Net Path : " + NetsPath + "\n";
            ret += "NumberNets : " + AllNets.Count + "\n";
            ret += "NumberLevels : " + MyLevelsPack.GetSortedLevels(false, false, false, LevelsPack.CompareType.Nodes).Count + "\n";
            return ret;
        }

        /// <summary>
        /// Input vector length is 7 slots per node, then 4 slots for each ordered pair of distinct
        /// nodes. For 8 nodes: 56 + 8*7*4 = 280.
        /// </summary>
        public int GetInputsCount()
        {
            return NodesCount * 7 + NodesCount * (NodesCount - 1) * 4;
        }

        List<int> TestNetsList;
        /// <summary>
        /// Returns ids of networks whose node count equals NodesCount, so in generic mode only the
        /// 8-node ones; the list is also kept in TestNetsList.
        /// </summary>
        public List<int> Test_GetNetsIDs()
        {
            List<int> ret = new List<int>();
            foreach(var Net in AllNets)
            {
                if(Net.Value.GetNodesCount() == NodesCount)
                {
                    ret.Add(Net.Key);
                }
            }
            TestNetsList = ret;
            return ret;
        }

        /// <summary>
        /// Raw score of the current network, the same quantity GetRewards uses, as text.
        /// </summary>
        public string GetTrueScore()
        {
            if (OnEnergy)
            {
                return CurrentLevel.NetPointer.GetMeanEnergy().ToString();
            }
            else
            {
                return CurrentLevel.NetPointer.GetAttractorsCount().ToString();
            }
        }
            
        /// <summary>
        /// Each action starts with a slot index into the input vector. [-1] is skip, [node*7, t]
        /// sets a threshold t from 1 to 7, [port, 0, v] sets excitatory to v, [port, 1] removes,
        /// [port, 2, target] reroutes to a free port and [port, 3] adds at a free port. GetThemAll
        /// ignores the flags.
        /// </summary>
        public List<List<float>> GetAllPossibleActions(bool GetThemAll = false, bool Test = false)
        {
            List<List<float>> ret = new List<List<float>>();
            List<List<float>> CurrentState = CurrentLevel.NetState2CNTKInputs(IsGeneric);

            int OffSet = 7 * NodesCount;

            // Skip is always offered, so the list is never empty.
            ret.Add(new List<float>() { -1 });
            
            for (int i = 0; i < CurrentLevel.NetPointer.GetNodesCount(); i++)
            {
                // Flag [1] of a node allows threshold edits; a slot already at 1 in the node's
                // block of seven is not offered again.
                if (CurrentLevel.GetNodesParamRef()[i][1] || GetThemAll)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        if (CurrentState[0][7 * i + j] != 1)
                        {
                            ret.Add(new List<float>() { i * 7, j + 1 });
                        }
                    }
                }
            }
           
            for (int i = 0; i < CurrentLevel.NetPointer.GetEdgesCount(); i++)
            {
                int InNode = CurrentLevel.NetPointer.GetEdgeInConnection(i);
                int OutNode = CurrentLevel.NetPointer.GetEdgeOutConnection(i);
                // Port of the edge's ordered pair, skipping the self pair. For 8 nodes, edge 2 to
                // 5 gives 56 + (2*7 + 5 - 1)*4 = 128, and edge 5 to 2 needs no shift, giving 56 +
                // (5*7 + 2)*4 = 204.
                int PortInd = OffSet + (InNode * (NodesCount - 1) + OutNode + (OutNode < InNode ? 0 : -1)) * 4;

                if (CurrentLevel.GetEdgesParamRef()[i][2] || GetThemAll)
                {
                    // The offered value is the opposite of slot +2: a 1 there offers 0, anything
                    // else offers 1.
                    if(CurrentState[1][PortInd - OffSet + 2] == 1)
                    {
                        ret.Add(new List<float>() { PortInd, 0, 0 });
                    }
                    else
                    {
                        ret.Add(new List<float>() { PortInd, 0, 1 });
                    }
                }

                // Edge flags: [0] allows removal, [1] rerouting and [2] the excitatory toggle.
                if (CurrentLevel.GetEdgesParamRef()[i][0] || GetThemAll)
                {
                    ret.Add(new List<float>() { PortInd, 1 });
                }

                if (CurrentLevel.GetEdgesParamRef()[i][1] || GetThemAll)
                {
                    // A port whose four slots are all -1 has no edge, so it can be a reroute
                    // target.
                    for(int j = 0; j < CurrentState[1].Count; j += 4)
                    {
                        if(CurrentState[1].GetRange(j, 4).SequenceEqual(new List<float> { -1, -1, -1, -1 }))
                        {
                            ret.Add(new List<float>() { PortInd, 2, (OffSet + j)});
                        }
                    }
                }
            }

            // Adding is only offered while the edge count is below MaxEdges, which LoadNextNet
            // raises by 2.
            if (CurrentLevel.NetPointer.GetEdgesCount() < CurrentLevel.MaxEdges)
            {
                for (int j = 0; j < CurrentState[1].Count; j += 4)
                {
                    if (CurrentState[1].GetRange(j, 4).SequenceEqual(new List<float> { -1, -1, -1, -1 }))
                    {
                        ret.Add(new List<float>() { (OffSet + j), 3});
                    }
                }
            }

            // If only skip was found, outside test mode the next network is loaded and the search
            // repeated until some network offers an edit.
            if (ret.Count == 1)
            {
                if (!Test)
                {
                    LoadNextNet();
                    return GetAllPossibleActions(GetThemAll, Test);
                }
                else
                {
                    return ret;
                }
            }
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Uniform pick over all offered actions, skip included; GetAllPossibleActions may switch
        /// to the next network on the way.
        /// </summary>
        public List<float> GetRandomAction()
        {
            var ActionsList = GetAllPossibleActions();
            return ActionsList[MyRandom.Next(0, ActionsList.Count)];
        }

        /// <summary>
        /// Applies one action from GetAllPossibleActions and clears flags so the same edit is not
        /// offered again. Without SilenceRewards it returns the new state's two input lists plus a
        /// list of reward, previous score and new score; with it, an empty list. A command that
        /// fails to execute throws.
        /// </summary>
        public List<List<float>> TakeAction(List<float> Action, bool OverReducing, bool SilenceRewards = false)
        {   
            var CurrentState = CurrentLevel.NetState2CNTKInputs(IsGeneric);

            NetworkCommand MyCommand;
            int OffSet = NodesCount * 7;
            int PortRate = (NodesCount - 1) * 4;
            List<List<float>> ret;

            // An index at or past the node slots is an edge action, and the pair is decoded from
            // the port. For 8 nodes, 128 gives (128-56)/28 = 2, so InNode is 2; 72 % 28 = 16 and
            // 16/4 = 4, which is not below 2, so OutNode becomes 5.
            if (Action[0] >= OffSet)
            {
                int InNode = (int)Math.Floor((Action[0] - OffSet) / PortRate);
                int OutNode = (int)((Action[0] - OffSet) % PortRate / 4f);
                OutNode += OutNode < InNode ? 0 : 1;

                // In the add branch this id is replaced below.
                int EdgeID = CurrentLevel.NetPointer.GetEdgeID(InNode, OutNode);
                if (Action[1] == 0)
                {
                    MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, EdgeID, (int)Action[2], -1);
                    CurrentLevel.GetEdgesParamRef()[EdgeID][2] = false;
                    if (OverReducing)
                    {
                        CurrentLevel.GetNodesParamRef()[InNode] = new bool[2];
                        CurrentLevel.GetNodesParamRef()[OutNode] = new bool[2];
                    }
                }
                else if (Action[1] == 1)
                {
                    MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, EdgeID, -1, -1);
                    CurrentLevel.GetEdgesParamRef().RemoveAt(EdgeID);
                    if (OverReducing)
                    {
                        CurrentLevel.GetNodesParamRef()[InNode] = new bool[2];
                        CurrentLevel.GetNodesParamRef()[OutNode] = new bool[2];
                    }
                }
                else if (Action[1] == 2)
                {
                    // The target port is decoded like the source above, with the self pair shift.
                    int InRec = (int)Math.Floor((Action[2] - OffSet) / PortRate);
                    int OutRec = (int)((Action[2] - OffSet) % PortRate / 4f);
                    OutRec += OutRec < InRec ? 0 : 1;
                    MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.RerouteEdge, EdgeID, InRec, OutRec);
                    CurrentLevel.GetEdgesParamRef()[EdgeID][0] = false;
                    CurrentLevel.GetEdgesParamRef()[EdgeID][1] = false;
                    if (OverReducing)
                    {
                        CurrentLevel.GetNodesParamRef()[InRec] = new bool[2];
                        CurrentLevel.GetNodesParamRef()[OutRec] = new bool[2];
                    }
                }
                else
                {
                    MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, InNode, OutNode, -1);
                    // A new edge starts with only the excitatory toggle allowed.
                    CurrentLevel.GetEdgesParamRef().Add(new bool[] { false, false, true });
                    // The new edge takes the next ID.
                    EdgeID = CurrentLevel.NetPointer.GetEdgesCount();
                    if (OverReducing)
                    {
                        CurrentLevel.GetNodesParamRef()[InNode] = new bool[2];
                        CurrentLevel.GetNodesParamRef()[OutNode] = new bool[2];
                    }
                }
                if (OverReducing && Action[1] != 1)
                {
                    // With OverReducing every flag on the touched edge is cleared, and the touched
                    // nodes above lose their flags, so none of them is offered again. A removed
                    // edge has no flags left to clear.
                    CurrentLevel.GetEdgesParamRef()[EdgeID] = new bool[3] ;
                }
            }

            else if(Action[0] >= 0)
            {
                // Node slots come in blocks of 7, so the node is the slot index divided by 7;
                // Action[1] is the threshold value from 1 to 7.
                int NodeID = (int)(Action[0] / 7);
                MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, NodeID, (int)Action[1], -1);
                CurrentLevel.GetNodesParamRef()[NodeID][1] = false;
                // Here OverReducing clears the flags of every edge into and out of the node, so
                // those edges are not offered again.
                if (OverReducing)
                {
                    var AdInList = CurrentLevel.NetPointer.GetNodeInPort(NodeID);
                    var AdOutList = CurrentLevel.NetPointer.GetNodeOutPort(NodeID);
                    for (int i = 0; i < AdInList.Count; i++)
                    {
                        CurrentLevel.GetEdgesParamRef()[AdInList[i]] = new bool[3];
                    }
                    for (int i = 0; i < AdOutList.Count; i++)
                    {
                        CurrentLevel.GetEdgesParamRef()[AdOutList[i]] = new bool[3];
                    }
                }
            }
            else
            {
                //No action
                MyCommand = new NetworkCommand(NetworkCommand.CommandTypes.SkipTurn, -1, -1, -1);
            }

            //Rewards and next state;
            ret = new List<List<float>>();
            // The score is recorded before the command runs, so the reward measures the change the
            // command caused.
            if (!SilenceRewards){
                GetRewards(true);
                if (!MyCommand.ExecuteMe(CurrentLevel.NetPointer))
                {
                    throw new Exception("Did not work...");
                }
                ret.AddRange(CurrentLevel.NetState2CNTKInputs(IsGeneric));
                ret.Add(GetRewards(false));
                return ret;
            }
            else {
                if (!MyCommand.ExecuteMe(CurrentLevel.NetPointer))
                {
                    throw new Exception("Did not work...");
                }
                return ret;
            } 
        }

        /// <summary>
        /// Builds the input vector as it would look after the action by writing into the current
        /// inputs, without executing anything on the network. Skip returns the inputs unchanged, as
        /// does an edge action type outside 0 to 3.
        /// </summary>
        public List<List<float>> Action2Inputs(List<float> Action)
        {
            var CurrentState = CurrentLevel.NetState2CNTKInputs(IsGeneric);

            //State mask
            int OffSet = NodesCount * 7;
            
            if (Action[0] >= OffSet)
            {
                if (Action[1] == 0)
                {
                    // Slots +2 and +3 hold the excitatory value as a pair: 1, -1 for v of 1, and
                    // -1, 1 otherwise.
                    CurrentState[1][(int)Action[0] - OffSet + 2] = Action[2] == 1 ? 1 : -1;
                    CurrentState[1][(int)Action[0] - OffSet + 3] = Action[2] == 1 ? -1 : 1;
                }
                else if (Action[1] == 1)
                {
                    CurrentState[1][(int)Action[0] - OffSet + 1] = -1;
                }
                else if (Action[1] == 2)
                {
                    // Reroute marks the old port's slot +1 and fills the target port, copying the
                    // excitatory pair across.
                    CurrentState[1][(int)Action[0] - OffSet + 1] = -1;
                    CurrentState[1][(int)Action[2] - OffSet] = -1;
                    CurrentState[1][(int)Action[2] - OffSet + 1] = 0;
                    CurrentState[1][(int)Action[2] - OffSet + 2] = CurrentState[1][(int)Action[0] - OffSet + 2];
                    CurrentState[1][(int)Action[2] - OffSet + 3] = CurrentState[1][(int)Action[0] - OffSet + 3];
                }
                else if (Action[1] == 3)
                {
                    // A new edge's port is written as -1, 0, 1, 0.
                    CurrentState[1][(int)Action[0] - OffSet] = -1;
                    CurrentState[1][(int)Action[0] - OffSet + 1] = 0;
                    CurrentState[1][(int)Action[0] - OffSet + 2] = 1;
                    CurrentState[1][(int)Action[0] - OffSet + 3] = 0;
                }
            }
            else if(Action[0] >= 0)
            {
                // Marks the chosen threshold's slot in the node's block; node 2 with t 3 gives
                // slot 14 + 3 - 1 = 16.
                CurrentState[0][(int)Action[0] + (int)Action[1] - 1] = -1;
            }

            return CurrentState;
        }

        /// <summary>
        /// Moves to the next network in AllNets order, wrapping around, and rebuilds CurrentLevel
        /// with fresh flags. While CurrentLevel is null, as after FindAllFutureNets, it stays at
        /// the current index.
        /// </summary>
        public void LoadNextNet()
        {
            if(CurrentLevel != null)
            {
                NetTrainingOnIndex++;
            }
            if (NetTrainingOnIndex == AllNets.Count)
            {
                NetTrainingOnIndex = 0;
            }
                
            int Cntr = 0;
            // This network is kept if, outside generic mode, the network at the index is passed
            // over because its node count differs.
            CCNetwork MinNet = new CCNetwork(0, 0, MyRandom, CCNetwork.NetType.FirstKind);
            foreach (var Net in AllNets)
            {
                if (NetTrainingOnIndex == Cntr)
                {
                    if (IsGeneric || NodesCount == Net.Value.GetNodesCount())
                    {
                        MinNet = Net.Value.CloneMe();
                        break;
                    }
                }
                Cntr++;
            }
             
            CurrentLevel = new LevelsPack.LevelParams(MinNet, false);
            CurrentLevel.MaxEdges += 2;

            // Nodes start with only threshold edits allowed, and edges start with every edit
            // allowed.
            for (int i = 0; i < CurrentLevel.NetPointer.GetNodesCount(); i++)
            {
                CurrentLevel.GetNodesParamRef().Add(new bool[] { false, true});
            }

            for (int i = 0; i < CurrentLevel.NetPointer.GetEdgesCount(); i++)
            {
                CurrentLevel.GetEdgesParamRef().Add(new bool[] { true, true, true });
            }
        }

        /// <summary>
        /// Loads the network with the given key from AllNets, such as an id from Test_GetNetsIDs,
        /// and sets it up as LoadNextNet does without moving NetTrainingOnIndex.
        /// </summary>
        public void Test_NextInSeries(int CrossCheckHash)
        {
            CCNetwork MinNet = AllNets[CrossCheckHash].CloneMe();

            CurrentLevel = new LevelsPack.LevelParams(MinNet, false);
            CurrentLevel.MaxEdges += 2;

            for (int i = 0; i < CurrentLevel.NetPointer.GetNodesCount(); i++)
            {
                CurrentLevel.GetNodesParamRef().Add(new bool[] { false, true });
            }

            for (int i = 0; i < CurrentLevel.NetPointer.GetEdgesCount(); i++)
            {
                CurrentLevel.GetEdgesParamRef().Add(new bool[] { true, true, true });
            }
        }

        /// <summary>
        /// With PreRecord true, stores the current score and returns null; otherwise returns the
        /// reward, the recorded score and the current score.
        /// </summary>
        List<float> GetRewards(bool PreRecord)
        {
            List<float> ret = new List<float>();
            
            float ThisNetsValue;
            if (OnEnergy)
            {
                ThisNetsValue = CurrentLevel.NetPointer.GetMeanEnergy(); 
            }
            else
            {
                ThisNetsValue = CurrentLevel.NetPointer.GetAttractorsCount();
            }

            if (PreRecord)
            {
                RecordedValue = ThisNetsValue;
            }
            else
            { 
                List<int[]> OutFutureNetList = new List<int[]>();
                
                foreach (var FutureState in AllFutureNets)
                {
                    // Each entry holds the key, the distance from the current network and the
                    // score truncated to int.
                    OutFutureNetList.Add(new int[] { FutureState.Key, CurrentLevel.NetPointer.CalcDistance(FutureState.Value),
                        ( OnEnergy ? (int)FutureState.Value.GetMeanEnergy() : (int)FutureState.Value.GetAttractorsCount())});
                }
                // Sorted by score descending, then distance ascending, so entry 0 is the
                // highest-scoring future net and the nearest one among ties; ties are judged on
                // the truncated score.
                OutFutureNetList.Sort(delegate (int[] x, int[] y)
                {
                    if (y[2] != x[2]) return y[2].CompareTo(x[2]);
                    return x[1].CompareTo(y[1]);
                });

                float BestFutureStateValue;
                if (OnEnergy)
                {
                    // Requires at least one future network.
                    BestFutureStateValue = AllFutureNets[OutFutureNetList[0][0]].GetMeanEnergy();
                }
                else
                {
                    BestFutureStateValue = AllFutureNets[OutFutureNetList[0][0]].GetAttractorsCount();
                }

                // Reward is the change since the recorded value plus the gap to the best future
                // net divided by its distance. For example, from 2 to 3 with the best at 5 and 2
                // steps away: 1 + (5-3)/2 = 2. A distance of 0 counts as 1; that net is this one.
                float ThisFurureValue = ThisNetsValue - RecordedValue + (BestFutureStateValue - ThisNetsValue) / Math.Max(1, OutFutureNetList[0][1]);

                ret.Add(ThisFurureValue);
                ret.AddRange(new List<float> { RecordedValue, ThisNetsValue });
                return ret;
            }

            return null;
        }


        /// <summary>
        /// Collects future networks by random walks of 8 steps with every action allowed and
        /// rewards silenced. Each walk takes 3 from MinStepsToAdd and each new network adds 1, and
        /// walks repeat while the counter stays above 0; the counter is set to 1 once, before the
        /// loop over networks.
        /// </summary>
        private void FindAllFutureNets()
        {
            AllFutureNets = new Dictionary<int, CCNetwork>();
            
            int MinStepsToAdd = 1;

            foreach (var Net in AllNets)
            {
                while (MinStepsToAdd > 0)
                {
                    CCNetwork ThisNet = Net.Value.CloneMe();
                    CurrentLevel = new LevelsPack.LevelParams(ThisNet, false);
                    MinStepsToAdd -= 3;

                    for (int j = 0; j < 8; j++)
                    {
                        // Test mode keeps GetAllPossibleActions from switching networks mid-walk.
                        var ActionList = GetAllPossibleActions(true, true);
                        TakeAction(ActionList[(MyRandom.Next(0, ActionList.Count))], false, true);
                        // Only states with a new hash code are stored and counted.
                        if (!AllFutureNets.ContainsKey(CurrentLevel.NetPointer.GetHashCode()))
                        {
                            AllFutureNets.Add(CurrentLevel.NetPointer.GetHashCode(), CurrentLevel.NetPointer.CloneMe());
                            MinStepsToAdd += 1;
                        }
                    }

                }
            }
            // The walks used CurrentLevel, so LoadNextNet starts again at the first net.
            CurrentLevel = null;
        }
        
    }

    /// <summary>
    /// Equality and hash code use only ID, so two records with the same ID match in hashed
    /// collections whatever their other fields hold.
    /// </summary>
    [Serializable]
    class State : System.IEquatable<State>
    {
        public int ID;
        public List<int> PreviousStates;
        public int NextState;
        public int AttractorID;
        public bool BelongsInCycle;

        public State(int iID)
        {
            ID = iID;
            PreviousStates = new List<int>();
        }

        /// <summary>
        /// Sets AttractorID and NextState to -1 and clears PreviousStates; the constructor leaves
        /// those two at 0, and neither touches BelongsInCycle.
        /// </summary>
        public void Reset()
        {
            AttractorID = -1;
            NextState = -1;
            PreviousStates = new List<int>();
        }

        public bool Equals(State Other) { return (this.ID == Other.ID); }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
