/*
 * Keeps a game's levels and the networks they are played on in two dictionaries keyed by hash
 * codes, and saves or loads the whole collection with BinaryFormatter, optionally through GZip.
 * Each LevelParams ties one CCNetwork to a GameType and a play state. Its key mixes the network's
 * hash with the type, so one network can back several levels, while Networks holds each network
 * once under its own hash. Callers add, filter, sort and re-key levels through the pack by key.
 * For the AI path, a level's network is encoded as flat float vectors, a CNTK model is loaded from
 * a file named after the network hash, and each candidate move's encoding is scored to pick the
 * best one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using CNTK;
using Unity.IO.Compression;

namespace CCNet
{
    /// <summary>
    /// Marked serializable because SaveMe hands the whole pack to BinaryFormatter, including both
    /// dictionaries and every LevelParams and CCNetwork they hold, so all of those types need to be
    /// serializable too.
    /// </summary>
    [Serializable]
    public class LevelsPack
    {
        #region	class LevelParams
        //	This is the class that defines and stores the Levels for our game
        [Serializable]
        public class LevelParams : IEquatable<LevelParams>
        {
            //	The type of the game that we are playing.
            public GameType MyGameType;
            //	The state of our game as in if we did or did not solve it, how long ago we solved it etc.
            public GameState MyGameState;
            /// <summary>
            /// Starts at DateTime.MinValue. SetLevelState can overwrite it, and
            /// ResetOldSeenSolutions compares it with the current time, so a WonWithSolution level
            /// still at MinValue is always demoted there.
            /// </summary>
            public DateTime RelativeDate;
            //	These two, together with the above, determine which instance of this game we will play.
            public int NetHashID;
            /// <summary>
            /// Shared with the pack's Networks dictionary and with every clone of this level,
            /// because CloneMe passes the same reference on. NetHashID above is only a snapshot of
            /// this network's hash, which FixPAckage refreshes from here.
            /// </summary>
            public CCNetwork NetPointer;
            //	This is what defines us ok?
            private List<bool[]> NodesParams;
            /// <summary>
            /// One entry of three flags per edge, while NodesParams holds two flags per node, all
            /// true at construction. This class only creates, copies and exposes these flags.
            /// </summary>
            private List<bool[]> EdgesParams;
            //	Scratch Space
            public float ValueA;
            public float ValueB;
            public int Moves;
            public int MaxNodes;
            public int MaxEdges;
            public string Solution;
            //	Initializer - by default we are an unplayed sandbox, but if the user requests us to not be so
            //	we are a SetAttractors level.
            public LevelParams(CCNetwork iNetPointer, bool SandBox)
            {
                // The hash is captured once. If the network's hash later changes, this level keeps
                // its old key until FixPAckage reassigns NetHashID.
                NetHashID = iNetPointer.GetHashCode();
                NetPointer = iNetPointer;
                NodesParams = new List<bool[]>();
                //	All are enabled by default
                for (int i = 0; i < NetPointer.GetNodesCount(); i++)
                {
                    // Sized to the node count at construction; CloneMe later indexes these lists
                    // by the network's counts at clone time.
                    NodesParams.Add(new bool[] { true, true });
                }
                EdgesParams = new List<bool[]>();
                //	All are enabled by default
                for (int i = 0; i < NetPointer.GetEdgesCount(); i++)
                {
                    EdgesParams.Add(new bool[] { true, true, true });
                }

                ValueA = 0;
                ValueB = 0;
                Moves = -1;
                Solution = "";
                MyGameState = GameState.NotPlayed;
                RelativeDate = DateTime.MinValue;

                // For example, a 4-node, 5-edge network gives a SetAttractors level with MaxNodes
                // 4 and MaxEdges 5, while as a sandbox it gets MaxNodes equal to NodeLimit and
                // MaxEdges -1.
                if (SandBox)
                {
                    MyGameType = GameType.SandBox;
                    MaxNodes = NetPointer.NodeLimit;
                    MaxEdges = -1;
                }
                else
                {
                    MyGameType = GameType.SetAttractors;
                    MaxNodes = NetPointer.GetNodesCount();
                    MaxEdges = NetPointer.GetEdgesCount();
                }
            }
            //	Creates a clone of this Level Param
            public LevelParams CloneMe()
            {
                // The constructor builds fresh lists and default fields; the sandbox flag only
                // shapes those defaults, since type, state, limits and values are copied over
                // below.
                LevelParams NewLevelParam = new LevelParams(NetPointer, MyGameType == GameType.SandBox);
                // Copying flag by flag gives the clone its own bool arrays. The loops run to the
                // network's current counts, which must not exceed the list lengths built when this
                // level was created.
                for (int i = 0; i < NetPointer.GetNodesCount(); i++)
                {
                    NewLevelParam.NodesParams[i][0] = this.NodesParams[i][0];
                    NewLevelParam.NodesParams[i][1] = this.NodesParams[i][1];
                }
                for (int i = 0; i < NetPointer.GetEdgesCount(); i++)
                {
                    NewLevelParam.EdgesParams[i][0] = this.EdgesParams[i][0];
                    NewLevelParam.EdgesParams[i][1] = this.EdgesParams[i][1];
                    NewLevelParam.EdgesParams[i][2] = this.EdgesParams[i][2];
                }
                NewLevelParam.MyGameType = this.MyGameType;
                NewLevelParam.MyGameState = this.MyGameState;
                NewLevelParam.RelativeDate = this.RelativeDate;
                NewLevelParam.ValueA = this.ValueA;
                NewLevelParam.ValueB = this.ValueB;
                NewLevelParam.Moves = this.Moves;
                NewLevelParam.MaxNodes = this.MaxNodes;
                NewLevelParam.MaxEdges = this.MaxEdges;
                NewLevelParam.Solution = this.Solution;
                return NewLevelParam;
            }
            //	Returns a copy of our nodes params
            public List<bool[]> GetNodesParamCopy()
            {
                List<bool[]> Copy = new List<bool[]>();
                for (int i = 0; i < NodesParams.Count; i++)
                {
                    // ToArray creates a new array, so callers can change the copy without touching
                    // this level's flags.
                    Copy.Add(NodesParams[i].ToArray());
                }
                return Copy;
            }
            //	Returns a copy of our Edges params
            public List<bool[]> GetEdgesParamCopy()
            {
                List<bool[]> Copy = new List<bool[]>();
                for (int i = 0; i < EdgesParams.Count; i++)
                {
                    Copy.Add(EdgesParams[i].ToArray());
                }
                return Copy;
            }
            //	Returns a reference to our nodes params
            public List<bool[]> GetNodesParamRef()
            {
                // Returns the live list, so changes made by the caller alter this level directly.
                return NodesParams;
            }
            //	Returns a reference to our edges params
            public List<bool[]> GetEdgesParamRef()
            {
                return EdgesParams;
            }
            //	Preparing our network for input to CNTK:
            //	NODE: 7 digit one-hot representation of the threshold, all -1 for a missing node.
            //	EDGE: 4 digit representation, last two are excitatory/inhibitory, all -1 for a missing edge.
            public List<List<float>> NetState2CNTKInputs(bool IsGeneric)
            {
                List<List<float>> Inputs = new List<List<float>>();

                List<float> NodesEncoding = new List<float>();
                List<float> EdgesEncoding = new List<float>();

                //	Sanity Check
                if (NetPointer.GetNodesCount() > 8)
                    throw new Exception("A network for AI cannot have more than 8 nodes.");

                int FinalRange = 0;
                List<float> NodeTemp;
                if (IsGeneric)
                    FinalRange = 8;
                else
                    FinalRange = NetPointer.GetNodesCount();

                for (int i = 0; i < FinalRange; i++)
                {
                    // Slots beyond the network's node count occur only in the generic layout and
                    // are filled with -1.
                    if (i < NetPointer.GetNodesCount())
                    {
                        NodeTemp = new List<float>() { 0.0f, 0.0f, 0, 0, 0, 0, 0 };
                        // A threshold t sets slot t-1, so thresholds have to lie between 1 and 7.
                        // For example, threshold 3 yields 0,0,1,0,0,0,0.
                        NodeTemp[NetPointer.GetNodeThreshold(i) - 1] = 1.0f;
                    }
                    else
                        NodeTemp = new List<float>() { -1.0f, -1.0f, -1, -1, -1, -1, -1 };
                    NodesEncoding.AddRange(NodeTemp);
                }

                List<float> EdgeTemp;
                for (int i = 0; i < FinalRange; i++)
                {
                    for (int j = 0; j < FinalRange; j++)
                    {
                        // Self-pairs are skipped, so a range of n gives n(n-1) edge slots in row
                        // order: (0,1), (0,2) and so on.
                        if (i != j)
                        {
                            if (NetPointer.EdgeExists(i, j))
                            {
                                int EdgeID = NetPointer.GetEdgeID(i, j);
                                // For an existing edge the first two slots are always 0, and the
                                // last two one-hot the sign: 0,0,1,0 for excitatory and 0,0,0,1
                                // for inhibitory.
                                EdgeTemp = new List<float>() { 0.0f, 0.0f, NetPointer.IsEdgeExcitatory(EdgeID) ? 1 : 0, NetPointer.IsEdgeExcitatory(EdgeID) ? 0 : 1 };
                            }
                            else
                                EdgeTemp = new List<float>() { -1.0f, -1.0f, -1.0f, -1.0f };
                            EdgesEncoding.AddRange(EdgeTemp);
                        }
                    }
                }
                Inputs.Add(NodesEncoding);
                Inputs.Add(EdgesEncoding);
                return Inputs;
            }
            public bool Equals(LevelParams Other)
            {
                // Equality uses the key alone. Two levels with the same stored network hash and
                // the same type are equal even when their states, moves or flags differ.
                return this.GetHashCode() == Other.GetHashCode();
            }
            public override int GetHashCode()
            {
                // The shift leaves the low 12 bits for the type, which fits because every GameType
                // value is below 0x1000. For example, NetHashID 5 as SandBox gives 5*4096 + 0x0807
                // = 20480 + 2055 = 22535. The top 12 bits of the network hash are shifted out.
                return (this.NetHashID << 12) + (int)MyGameType;
            }
        }
        /// <summary>
        /// Each value's low nibble is a running index from 0 to 7, and the other bits hold one
        /// category flag. GetLevelsFiltered masks these flags: 0x0070 for the three Set types,
        /// 0x0780 for the four Op types and 0x0800 for SandBox. The values also rise in declaration
        /// order, which CompareLevelType sorts by.
        /// </summary>
        public enum GameType
        {
            SetAttractors = 0x0010,
            SetCycleLength = 0x0021,
            SetEnergy = 0x0042,
            OpUPOnEnergy = 0x0083,
            OpDOWNOnEnergy = 0x0104,
            OpUPOnAttractors = 0x0205,
            OpDOWNOnAttractors = 0x0406,
            SandBox = 0x0807
        }
        /// <summary>
        /// CompareLevelState sorts by these numbers, so unplayed levels come first and Won levels
        /// last.
        /// </summary>
        public enum GameState
        {
            NotPlayed = 0,
            TriedNFailed = 1,
            WonWithSolution = 2,
            Won = 3
        }
        #endregion

        #region	Compare Classes + Ref to Levels/Networks Dictionaries
        //	We store all our levels and their networks in the levels dictionary based on a key defined by
        //	netpointer.gethashcode() -> Net's Hash, MyGameType -> Type of Game.
        private Dictionary<int, LevelParams> Levels;
        //	ALl Networks of our levels in a dictionary for quick reference of the same network in other levels
        private Dictionary<int, CCNetwork> Networks;
        //	Path the CNTK models are loaded from
        private string ResourcesPath;
        //	Classes for sorting LevelParams
        //	via a call to our levels pack object.
        private class CompareNodes : IComparer<LevelParams>
        {
            /// <summary>
            /// Sorts by node count in ascending order. Like the other comparers here, it reads the
            /// network through NetPointer. List.Sort is not stable, so levels with equal keys may
            /// come out in any order.
            /// </summary>
            public int Compare(LevelParams Left, LevelParams Right)
            { return Left.NetPointer.GetNodesCount().CompareTo(Right.NetPointer.GetNodesCount()); }
        }
        private class CompareEnergy : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            { return Left.NetPointer.GetMeanEnergy().CompareTo(Right.NetPointer.GetMeanEnergy()); }
        }
        private class CompareAttractors : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            { return Left.NetPointer.GetAttractorsCount().CompareTo(Right.NetPointer.GetAttractorsCount()); }
        }
        private class CompareLevelType : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            { return Left.MyGameType.CompareTo(Right.MyGameType); }
        }
        private class CompareLevelState : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            { return Left.MyGameState.CompareTo(Right.MyGameState); }
        }
        /// <summary>
        /// GetSortedLevels checks Nodes, Energy, Attractors and LevelType in turn; LevelState and
        /// any other value fall through to sorting by state.
        /// </summary>
        public enum CompareType
        {
            Nodes = 0,
            Energy = 1,
            Attractors = 2,
            LevelType = 3,
            LevelState = 4,
        }
        //	returns to the User a reference to the networks dictionary
        public Dictionary<int, CCNetwork> GetNetworksReferences()
        {
            // Returns the live dictionary, so adding through it skips the duplicate check that
            // AddNewNet applies.
            return Networks;
        }
        //	Filtered and cloned call for networks
        public Dictionary<int, CCNetwork> GetNetworksCopies(int Nodes = -1)
        {
            // Nodes -1, the default, keeps every network; any other value keeps only networks with
            // exactly that many nodes. Each kept network is cloned but stays under its original
            // key.
            Dictionary<int, CCNetwork> Ret = new Dictionary<int, CCNetwork>();
            foreach (KeyValuePair<int, CCNetwork> net in Networks)
            {
                if (net.Value.GetNodesCount() == Nodes || Nodes == -1)
                {
                    Ret.Add(net.Key, net.Value.CloneMe());
                }
            }
            return Ret;
        }
        //	Helper that returns the levels filtered based on wanted type - the category bits of the game type decide.
        private List<LevelParams> GetLevelsFiltered(bool All, bool Solo, bool SandBox)
        {
            List<LevelParams> Ret = new List<LevelParams>();
            foreach (KeyValuePair<int, LevelParams> lvl in Levels)
            {
                // All returns every level. Otherwise Solo keeps the Set types, SandBox keeps
                // sandbox levels, and when both are false the Op types are kept. For example,
                // SetEnergy 0x0042 passes Solo because 0x0042 & 0x0070 = 0x0040.
                if (All ||
                    (Solo && ((lvl.Value.MyGameType & (GameType)0x0070) != 0)) ||
                    (SandBox && (lvl.Value.MyGameType & (GameType)0x0800) != 0) ||
                    (!Solo && !SandBox && ((lvl.Value.MyGameType & (GameType)0x0780) != 0)))
                {
                    Ret.Add(lvl.Value);
                }
            }
            return Ret;
        }
        //	Returns a clone of the wanted level params
        public LevelParams GetClonedLevelParams(int LevelID)
        {
            // Throws KeyNotFoundException for an unknown ID, as do the other lookups below that
            // index the dictionaries directly.
            return Levels[LevelID].CloneMe();
        }
        //	Returns a reference of the wanted level params
        public LevelParams GetRefedLevelParams(int LevelID)
        {
            return Levels[LevelID];
        }
        //	Last but not least, returns a specific network directly from the dictionary
        public CCNetwork GetNetwork(int NetworkID)
        {
            return Networks[NetworkID];
        }
        //	These are for setting level details, eg. State/Type/SolutionState
        public void SetLevelState(int LevelID, GameState NewState, DateTime? NewDateSeenSolution = null)
        {
            Levels[LevelID].MyGameState = NewState;
            // The date changes only when one is passed, so a state change without a date keeps the
            // previous date.
            if (NewDateSeenSolution.HasValue)
            {
                Levels[LevelID].RelativeDate = NewDateSeenSolution.Value;
            }
        }
        //	Returns NewID of level after change level type
        public int SetLevelType(int LevelID, GameType Type)
        {
            // A level's key depends on its type, so changing the type means re-keying: a clone
            // with the new type is built and its key computed.
            LevelParams NewParams = Levels[LevelID].CloneMe();
            NewParams.MyGameType = Type;
            // If a level for that network and type already exists, the original level stays in
            // place and the existing key is returned. Otherwise the old entry is replaced by the
            // clone under the new key.
            if (Levels.ContainsKey(NewParams.GetHashCode()))
            {
                return NewParams.GetHashCode();
            }
            else
            {
                Levels.Remove(LevelID);
                Levels.Add(NewParams.GetHashCode(), NewParams);
                return NewParams.GetHashCode();
            }
        }
        //	Last but not least, our pack needs to add/remove some crazy ass levels
        public void AddNewNet(CCNetwork NewNet)
        {
            // Networks are keyed by their current hash; a network whose hash is already present is
            // not added again.
            if (!Networks.ContainsKey(NewNet.GetHashCode()))
                Networks.Add(NewNet.GetHashCode(), NewNet);
        }
        public void RemoveNetIfNotUsed(int OldNetID)
        {
            // CanErase turns true when some level still refers to this network hash, and the
            // network is removed only when no level does.
            bool CanErase = false;
            foreach (KeyValuePair<int, LevelParams> lvl in Levels)
                if (lvl.Value.NetHashID == OldNetID)
                { CanErase = true; break; }
            if (!CanErase)
                RemoveNet(OldNetID);
        }
        private void RemoveNet(int OldNetID)
        {
            //	Sanity Check
            if (Networks.ContainsKey(OldNetID))
                Networks.Remove(OldNetID);
        }
        public void AddLevel(LevelParams NewLevelParams)
        {
            // Adds only under a new key; a second level for the same network and type is dropped
            // without notice.
            if (!Levels.ContainsKey(NewLevelParams.GetHashCode()))
                Levels.Add(NewLevelParams.GetHashCode(), NewLevelParams);
        }
        public void RemoveLevel(int LevelID)
        {
            if (Levels.ContainsKey(LevelID))
                Levels.Remove(LevelID);
        }
        public void ResetOldSeenSolutions()
        {
            foreach (KeyValuePair<int, LevelParams> Level in Levels)
            {
                if (Level.Value.MyGameState == GameState.WonWithSolution)
                {
                    // For example, a WonWithSolution level dated 31 days ago becomes TriedNFailed,
                    // while one dated exactly 30 days ago stays, because the test is strictly
                    // greater than 30.
                    if ((DateTime.Now - Level.Value.RelativeDate).TotalDays > 30)
                        Level.Value.MyGameState = GameState.TriedNFailed;
                }
            }
        }
        //	Call to sort Levels by Nodes, Energy, Attractors, LevelType or LevelState
        public List<LevelParams> GetSortedLevels(bool All, bool Solo, bool SandBox, CompareType ComparisonType)
        {
            // Filtering builds a new list, so sorting it leaves the dictionary's order unchanged.
            List<LevelParams> Ret = GetLevelsFiltered(All, Solo, SandBox);
            if (ComparisonType == CompareType.Nodes)
            {
                Ret.Sort(new CompareNodes());
            }
            else if (ComparisonType == CompareType.Energy)
            {
                Ret.Sort(new CompareEnergy());
            }
            else if (ComparisonType == CompareType.Attractors)
            {
                Ret.Sort(new CompareAttractors());
            }
            else if (ComparisonType == CompareType.LevelType)
            {
                Ret.Sort(new CompareLevelType());
            }
            else
            {
                Ret.Sort(new CompareLevelState());
            }
            return Ret;
        }
        #endregion

        //	A File is a Levels Pack, a Levels Pack holds Levels as LevelParams. For the AI we have the following:
        //	1. NetState2CNTKInputs() - a function that does just that : prepares level state to be fed to a neural network.
        //	2. SelectBestCNTKEval() - evaluates every possible move with the model and returns the index of the best one.
        public string GetCNTKWrapperVitals()
        {
            return "";
        }
        int SelectBestCNTKEval(List<List<List<float>>> AllPossibleMovesInputReady, Function MyModel)
        {
            // A null model returns -1. An empty candidate list returns 0, because highest_index
            // starts at 0 and the loop never runs.
            if (MyModel == null)
                return -1;
            List<float> NodeVector = new List<float>();
            List<float> EdgeVector = new List<float>();
            List<List<float>> PartialOutput = new List<List<float>>();
            Variable ModelFunctionOut = MyModel.Output;
            // Model inputs are found by name. Single throws unless exactly one argument is named
            // NodesIn, and likewise for EdgesIn.
            Variable InputNode = MyModel.Arguments.Where(variable => string.Equals(variable.Name, "NodesIn")).Single();
            Variable InputEdge = MyModel.Arguments.Where(variable => string.Equals(variable.Name, "EdgesIn")).Single();
            Dictionary<Variable, Value> Inputs = new Dictionary<Variable, Value>();
            Dictionary<Variable, Value> Outputs = new Dictionary<Variable, Value>();
            Value NodeIN, EdgeIN;
            List<List<float>> OUT = new List<List<float>>();
            float highest = float.MinValue;
            int highest_index = 0;
            for (int i = 0; i < AllPossibleMovesInputReady.Count; i++)
            {
                PartialOutput = AllPossibleMovesInputReady[i];
                // Each candidate is the pair built by NetState2CNTKInputs, with node floats at
                // index 0 and edge floats at index 1, each sent as a batch for its input.
                NodeVector = PartialOutput[0];
                EdgeVector = PartialOutput[1];
                NodeIN = Value.CreateBatch<float>(InputNode.Shape, NodeVector, DeviceDescriptor.CPUDevice);
                EdgeIN = Value.CreateBatch<float>(InputEdge.Shape, EdgeVector, DeviceDescriptor.CPUDevice);
                Inputs.Add(InputNode, NodeIN);
                Inputs.Add(InputEdge, EdgeIN);
                Outputs.Add(ModelFunctionOut, null);

                MyModel.Evaluate(Inputs, Outputs, DeviceDescriptor.CPUDevice);
                Outputs[ModelFunctionOut].CopyVariableValueTo(ModelFunctionOut, OUT);

                // Only the first output value counts as the score. The strict comparison keeps the
                // earliest candidate on ties, so scores 0.4, 0.9, 0.9 pick index 1.
                if (highest < OUT[0][0])
                {
                    highest = OUT[0][0];
                    highest_index = i;
                }
                // The values are disposed and both dictionaries cleared on each pass, because
                // Dictionary.Add throws when the same key is added again on the next iteration.
                NodeIN.Dispose();
                EdgeIN.Dispose();
                Outputs[ModelFunctionOut].Dispose();
                Inputs.Remove(InputNode);
                Inputs.Remove(InputEdge);
                Outputs.Remove(ModelFunctionOut);
            }
            return highest_index;
        }

        private static Assembly CurrentDomain_AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly ret = null;

            // Matches the requested assembly by its simple name, the text before the first comma,
            // against assemblies already loaded, ignoring the rest of the name. It returns null
            // when nothing matches.
            string name = args.Name.Split(new[] { ',' })[0];
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (name == asm.FullName.Split(new[] { ',' })[0])
                {
                    ret = asm;
                    break;
                }
            }
            return ret;
        }
        //	This is required to Save/Load a Level Pack/Restore it.
        //	Function to save current LevelPack in to a .cctl file by the name "SavedLevels".
        //	The files is first written in binary to RootPath\\SavedLevels.cctl, then
        //	RootPath\\SavedLevels.bytes
        public void SaveMe(string RootPath, bool Compressed)
        {
            // The same serialized pack is written twice, to SavedLevels.cctl and SavedLevels.bytes
            // under RootPath, joined with a backslash.
            using (FileStream outFile = File.Create(RootPath + "\\SavedLevels.cctl"))
            {// <= OUT FOR FIRST CCTL FILE
                if (Compressed)
                { // Compressed binary <= COMPRESSED
                    // The GZip stream is disposed inside the file's using block so its compressed
                    // data is flushed before the file closes. Loading must pass the same
                    // Compressed flag.
                    using (GZipStream writeCompress = new GZipStream(outFile, CompressionMode.Compress))
                    {
                        BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                        regularSerializingBinFormatter.Serialize(writeCompress, this);
                    }
                }
                else
                { //	Classic binary
                    BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                    regularSerializingBinFormatter.Serialize(outFile, this);
                }
                outFile.Close();
            }

            using (FileStream outFile = File.Create(RootPath + "\\SavedLevels.bytes"))
            {//	OUT FOR SECOND BYTES FILE
                if (Compressed)
                { // Compressed binary
                    using (GZipStream writeCompress = new GZipStream(outFile, CompressionMode.Compress))
                    {
                        BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                        regularSerializingBinFormatter.Serialize(writeCompress, this);
                    }
                }
                else
                { //	Classic binary
                    BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                    regularSerializingBinFormatter.Serialize(outFile, this);
                }
                outFile.Close();
            }
        }
        //	Function to load LevelPack via a Stream
        public static LevelsPack LoadMe(Stream InStream, bool Compressed)
        {
            LevelsPack NewPackage;
            if (Compressed)
            { //	Compressed binary <= COMPRESSED
                using (GZipStream readDecompress = new GZipStream(InStream, CompressionMode.Decompress))
                {
                    BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                    // Compressed has to match how the data was written. The as cast returns null
                    // instead of throwing if the stream holds some other type.
                    NewPackage = regularSerializingBinFormatter.Deserialize(readDecompress) as LevelsPack;
                }
            }
            else
            {   //	Classic binary
                BinaryFormatter regularSerializingBinFormatter = new BinaryFormatter();
                NewPackage = regularSerializingBinFormatter.Deserialize(InStream) as LevelsPack;
            }
            return NewPackage;
        }
        //	Function to load LevelPack via a path
        public static LevelsPack LoadMe(string RootPath, bool Compressed)
        {
            string FilePath = RootPath + "\\SavedLevels.cctl";
            string DangerLog = "File Path : " + FilePath;
            // Only SavedLevels.cctl is read. A missing file, or any exception while reading it,
            // yields a new empty pack that uses RootPath as its resources path.
            if (File.Exists(FilePath))
            {
                DangerLog += ", Found file, ";
                ResolveEventHandler handler = CurrentDomain_AssemblyResolveEventHandler;
                try
                {
                    // The resolver is attached only for this deserialization, and finally detaches
                    // it on every path, including the exception path.
                    AppDomain.CurrentDomain.AssemblyResolve += handler;

                    LevelsPack NewPackage;
                    using (FileStream inFile = File.OpenRead(FilePath))
                    {
                        DangerLog += "Opened file, ";
                        if (Compressed)
                        {   //	Compressed binary
                            using (GZipStream writeDecompress = new GZipStream(inFile, CompressionMode.Decompress))
                            {
                                DangerLog += "Created GZip, ";
                                BinaryFormatter regularDeserializingBinFormatter = new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
                                DangerLog += "Createdd BinFormatter, ";
                                NewPackage = regularDeserializingBinFormatter.Deserialize(writeDecompress) as LevelsPack;
                                DangerLog += "Deserialized COrrectly!! ";
                            }
                        }
                        else
                        {   //	Classic Deserializing
                            BinaryFormatter regularDeserializingBinFormatter = new BinaryFormatter();
                            NewPackage = regularDeserializingBinFormatter.Deserialize(inFile) as LevelsPack;
                        }
                        DangerLog += "Closing file, ";
                        inFile.Close();
                        DangerLog += "File closed.";
                    }
                    return NewPackage;
                }
                catch (System.Exception e)
                {
                    DangerLog = DangerLog + "\n Exception Message : " + e.Message;
                    return new LevelsPack(RootPath);
                }
                finally
                {
                    AppDomain.CurrentDomain.AssemblyResolve -= handler;
                }
            }
            else
            {
                return new LevelsPack(RootPath);
            }
        }
        //	Returns a CNTK Model by loading it from the resources dir
        public Function LoadCNTKModel(int Hash, bool UpAgent, bool OnEnergy)
        {
            Function ReturnedVal;
            if (OnEnergy)
            {
                if (UpAgent)
                {
                    // The file name is the resources path, the network's node count, an
                    // underscore, the hash, then UP or DOWN, then OnEnergy or OnAttractors. For
                    // example, a 5-node network with hash 1234 for the up agent on energy loads
                    // ResourcesPath + 5_1234UP_ModelOnEnergy.dnn. ResourcesPath is prefixed as it
                    // is, so it needs its own trailing separator, and an unknown hash throws at
                    // the dictionary lookup.
                    ReturnedVal = Function.LoadModel(ResourcesPath + Networks[Hash].GetNodesCount() + "_" + Hash + "UP_ModelOnEnergy.dnn");
                }
                else
                {
                    ReturnedVal = Function.LoadModel(ResourcesPath + Networks[Hash].GetNodesCount() + "_" + Hash + "DOWN_ModelOnEnergy.dnn");
                }
            }
            else
            {
                if (UpAgent)
                {
                    ReturnedVal = Function.LoadModel(ResourcesPath + Networks[Hash].GetNodesCount() + "_" + Hash + "UP_ModelOnAttractors.dnn");
                }
                else
                {
                    ReturnedVal = Function.LoadModel(ResourcesPath + Networks[Hash].GetNodesCount() + "_" + Hash + "DOWN_ModelOnAttractors.dnn");
                }
            }
            return ReturnedVal;
        }
        //	Starter-Func
        public LevelsPack(string iResourcesPath)
        {
            // Starts with empty dictionaries; LoadMe falls back to this constructor when no pack
            // can be read.
            ResourcesPath = iResourcesPath;
            Networks = new Dictionary<int, CCNetwork>();
            Levels = new Dictionary<int, LevelParams>();
        }
        //	Rebuilds the dictionaries' keys from the current hashes
        public void FixPAckage()
        {
            // New dictionaries are built because keys stored earlier no longer find objects whose
            // hashes have changed. Add throws if two entries now share a key.
            Dictionary<int, LevelParams> NewLevels = new Dictionary<int, LevelParams>();
            Dictionary<int, CCNetwork> NewNetworks = new Dictionary<int, CCNetwork>();
            foreach (KeyValuePair<int, LevelParams> Level in Levels)
            {
                // The stored network hash is refreshed first, since the level's own key is
                // computed from it.
                Level.Value.NetHashID = Level.Value.NetPointer.GetHashCode();
                NewLevels.Add(Level.Value.GetHashCode(), Level.Value);
            }
            foreach (KeyValuePair<int, CCNetwork> Net in Networks)
            {
                NewNetworks.Add(Net.Value.GetHashCode(), Net.Value);
            }
            Levels = NewLevels;
            Networks = NewNetworks;
        }
    }
}
