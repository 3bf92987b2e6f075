/*
 * Stores a collection of puzzle levels and the networks they use, and saves or loads the whole
 * collection as one BinaryFormatter graph, optionally gzipped. Networks and levels sit in
 * dictionaries keyed by their GetHashCode at insertion, and a level's key is built from its
 * network's hash plus its game type. Because of this, changing a level's type or network means
 * re-keying it, which SetLevelType and FixPAckage do. Level lists are filtered by bit masks over
 * the game type and then sorted by one of the nested comparers. LevelParams also turns a network
 * of up to 8 nodes into flat float vectors for a neural network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Unity.IO.Compression;
using System.Reflection;

namespace CCNet_NET3_5
{
    [Serializable]
    public class LevelsPack
    {
        /// <summary>
        /// Keys are taken when an item is added and are not recomputed if the object's hash later
        /// changes; FixPAckage rebuilds them.
        /// </summary>
        Dictionary<int, CCNetwork> Networks;
        Dictionary<int, LevelParams> Levels;

        /// <summary>
        /// Traced over GameType: 0x70 matches SetAttractors 16, SetCycleLength 33 and SetEnergy 66;
        /// 0x800 matches only SandBox 2055; 0x780 matches 131, 260, 517 and 1030, and not SandBox,
        /// because 2055 &amp; 0x780 is 0.
        /// </summary>
        private const int SoloTypesMask = 0x70;
        private const int SandBoxTypesMask = 0x800;
        private const int PlaygroundTypesMask = 0x780;

        private string ResourcesPath;
        public LevelsPack(string iResourcesPath)
        {
            ResourcesPath = iResourcesPath;
            Networks = new Dictionary<int, CCNetwork>();
            Levels = new Dictionary<int, LevelParams>();
        }

        #region Access
        /// <summary>
        /// Returns the live dictionary, so changes made by the caller change the pack.
        /// </summary>
        public Dictionary<int, CCNetwork> GetNetworksReferences()
        {
            return Networks;
        }

        /// <summary>
        /// Nodes = -1 takes every network; any other value keeps only networks with exactly that
        /// many nodes. Each kept network is cloned under its existing key.
        /// </summary>
        public Dictionary<int, CCNetwork> GetNetworksCopies(int Nodes = -1)
        {
            Dictionary<int, CCNetwork> NewList = new Dictionary<int, CCNetwork>();

            foreach (KeyValuePair<int, CCNetwork> Net in Networks)
                if (Net.Value.GetNodesCount() == Nodes || Nodes == -1)
                    NewList.Add(Net.Key, Net.Value.CloneMe());

            return NewList;
        }

        /// <summary>
        /// All overrides the other flags. Solo and SandBox add their own types, and the playground
        /// mask applies only when both are false. For example, Solo=true and SandBox=false returns
        /// only the types 16, 33 and 66.
        /// </summary>
        private List<LevelParams> GetLevelsFiltered(bool All, bool Solo, bool SandBox)
        {
            List<LevelParams> FilteredLevels = new List<LevelParams>();
            foreach (KeyValuePair<int, LevelParams> LP in Levels)
                if (All || (Solo && ((int)LP.Value.MyGameType & SoloTypesMask) != 0) || (SandBox && ((int)LP.Value.MyGameType & SandBoxTypesMask) != 0) || ((!Solo && !SandBox) && ((int)LP.Value.MyGameType & PlaygroundTypesMask) != 0))
                    FilteredLevels.Add(LP.Value);
            return FilteredLevels;
        }

        /// <summary>
        /// Throws KeyNotFoundException if the ID is absent, as do the other direct lookups below.
        /// </summary>
        public LevelParams GetClonedLevelParams(int LevelID)
        {
            return Levels[LevelID].CloneMe();
        }

        public LevelParams GetRefedLevelParams(int LevelID)
        {
            return Levels[LevelID];
        }

        public CCNetwork GetNetwork(int NetworkID)
        {
            return Networks[NetworkID];
        }

        /// <summary>
        /// State changes leave the key untouched, because the hash depends only on NetHashID and
        /// MyGameType. The date is overwritten only when one is given.
        /// </summary>
        public void SetLevelState(int LevelID, GameState NewState, DateTime? NewDateSeenSolution = null)
        {
            Levels[LevelID].MyGameState= NewState;
            if(NewDateSeenSolution.HasValue)
                Levels[LevelID].RelativeDate = NewDateSeenSolution.Value;
        }

        /// <summary>
        /// Changing the type changes the hash, so the level is moved to its new key and the new key
        /// is returned for the caller to keep. If a level already sits under the new key, nothing
        /// is changed: the old entry stays and the existing key is returned.
        /// </summary>
        public int SetLevelType(int LevelID, GameType Type)
        {
            LevelParams NewLevelParams = Levels[LevelID].CloneMe();
            NewLevelParams.MyGameType = Type;

            if (Levels.ContainsKey(NewLevelParams.GetHashCode()))
                return NewLevelParams.GetHashCode();

            Levels.Remove(LevelID);
            Levels.Add(NewLevelParams.GetHashCode(), NewLevelParams);
            return NewLevelParams.GetHashCode();
        }
        #endregion

        #region AddRemove
        public void AddNewNet(CCNetwork NewNet)
        {
            if (!Networks.ContainsKey(NewNet.GetHashCode()))
                Networks.Add(NewNet.GetHashCode(), NewNet);
        }

        /// <summary>
        /// Levels reference networks by NetHashID, so a network is dropped only when no level holds
        /// its ID.
        /// </summary>
        public void RemoveNetIfNotUsed(int OldNetID)
        {
            bool Used = false;
            foreach(KeyValuePair<int, LevelParams> Level in Levels)
                if(Level.Value.NetHashID == OldNetID)
                {
                    Used = true;
                    break;
                }
            if(!Used)
                RemoveNet(OldNetID);
        }

        private void RemoveNet(int OldNetID)
        {
            if(Networks.ContainsKey(OldNetID))
                Networks.Remove(OldNetID);
        }

        public void AddLevel(LevelParams NewLevelParams)
        {
            if (!Levels.ContainsKey(NewLevelParams.GetHashCode()))
                Levels.Add(NewLevelParams.GetHashCode(), NewLevelParams);
        }

        public void RemoveLevel(int LevelID)
        {
            if(Levels.ContainsKey(LevelID))
                Levels.Remove(LevelID);
        }
        #endregion

        /// <summary>
        /// A WonWithSolution result more than two days old, measured from RelativeDate, drops back
        /// to TriedNFailed.
        /// </summary>
        public void ResetOldSeenSolutions()
        {
            foreach(KeyValuePair<int, LevelParams> Level in Levels)
                if(Level.Value.MyGameState == GameState.WonWithSolution && (DateTime.Now - Level.Value.RelativeDate).TotalDays > 2)
                    Level.Value.MyGameState = GameState.TriedNFailed;
        }

        #region ListsAndSorting
        /// <summary>
        /// List.Sort is not stable, so levels that compare equal may come back in any order. The
        /// Nodes, Energy and Attractors comparers call NetPointer and need it set.
        /// </summary>
        public List<LevelParams> GetSortedLevels(bool All, bool Solo, bool SandBox, CompareType ComparisonType)
        {
            List<LevelParams> SortedLevels = GetLevelsFiltered(All, Solo, SandBox);

            if (ComparisonType == CompareType.Nodes)
                SortedLevels.Sort(new CompareNodes());
            else if (ComparisonType == CompareType.Energy)
                SortedLevels.Sort(new CompareEnergy());
            else if (ComparisonType == CompareType.Attractors)
                SortedLevels.Sort(new CompareAttractors());
            else if (ComparisonType == CompareType.LevelType)
                SortedLevels.Sort(new CompareLevelType());
            else
                SortedLevels.Sort(new CompareLevelState());

            return SortedLevels;
        }

        private class CompareNodes : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            {
                return Left.NetPointer.GetNodesCount().CompareTo(Right.NetPointer.GetNodesCount());
            }
        }

        private class CompareEnergy : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            {
                return Left.NetPointer.GetMeanEnergy().CompareTo(Right.NetPointer.GetMeanEnergy());
            }
        }

        private class CompareAttractors : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            {
                return Left.NetPointer.GetAttractorsCount().CompareTo(Right.NetPointer.GetAttractorsCount());
            }
        }

        private class CompareLevelType : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            {
                return Left.MyGameType.CompareTo(Right.MyGameType);
            }
        }

        private class CompareLevelState : IComparer<LevelParams>
        {
            public int Compare(LevelParams Left, LevelParams Right)
            {
                return Left.MyGameState.CompareTo(Right.MyGameState);
            }
        }
        #endregion

        #region SaveLoad
        /// <summary>
        /// Matches the requested assembly by simple name only, ignoring version and key, so a pack
        /// serialized under another build of the assembly still binds to the one already loaded. It
        /// returns null when nothing matches.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly Found = null;
            string RequestedName = args.Name.Split(',')[0];
            foreach (Assembly Loaded in AppDomain.CurrentDomain.GetAssemblies())
                if (RequestedName == Loaded.FullName.Split(',')[0])
                {
                    Found = Loaded;
                    break;
                }
            return Found;
        }

        /// <summary>
        /// The same pack is written twice, under two file names in RootPath, with the same
        /// compression setting.
        /// </summary>
        public void SaveMe(string RootPath, bool Compressed)
        {
            WriteToFile(RootPath + "\\SavedLevels.cctl", Compressed);
            WriteToFile(RootPath + "\\SavedLevels.bytes", Compressed);
        }

        private void WriteToFile(string FilePath, bool Compressed)
        {
            using (FileStream OutFile = File.Create(FilePath))
            {
                if (Compressed)
                {
                    // The inner using disposes the gzip stream before the file closes, so the
                    // compressed trailer is written out.
                    using (GZipStream Zipped = new GZipStream(OutFile, CompressionMode.Compress))
                        new BinaryFormatter().Serialize(Zipped, this);
                }
                else
                    new BinaryFormatter().Serialize(OutFile, this);
            }
        }

        /// <summary>
        /// Returns null if the stream holds something other than a LevelsPack, because of the as
        /// cast.
        /// </summary>
        public static LevelsPack LoadMe(Stream InStream, bool Compressed)
        {
            LevelsPack Loaded;
            if (Compressed)
            {
                using (GZipStream Unzipped = new GZipStream(InStream, CompressionMode.Decompress))
                    Loaded = new BinaryFormatter().Deserialize(Unzipped) as LevelsPack;
            }
            else
                Loaded = new BinaryFormatter().Deserialize(InStream) as LevelsPack;
            return Loaded;
        }

        /// <summary>
        /// Falls back to an empty pack rooted at RootPath if the file is missing or any step of
        /// reading it throws. The resolver is added only for the duration of the call and is
        /// removed in finally.
        /// </summary>
        public static LevelsPack LoadMe(string RootPath, bool Compressed)
        {
            string FilePath = RootPath + "\\SavedLevels.cctl";
            if (!File.Exists(FilePath))
                return new LevelsPack(RootPath);

            ResolveEventHandler Resolver = new ResolveEventHandler(CurrentDomain_AssemblyResolveEventHandler);
            try
            {
                AppDomain.CurrentDomain.AssemblyResolve += Resolver;
                using (FileStream InFile = File.OpenRead(FilePath))
                {
                    if (Compressed)
                    {
                        using (GZipStream Unzipped = new GZipStream(InFile, CompressionMode.Decompress))
                        {
                            BinaryFormatter Formatter = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
                            return Formatter.Deserialize(Unzipped) as LevelsPack;
                        }
                    }
                    return new BinaryFormatter().Deserialize(InFile) as LevelsPack;
                }
            }
            catch (Exception)
            {
                return new LevelsPack(RootPath);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= Resolver;
            }
        }

        /// <summary>
        /// Re-derives every key from the current hash codes and refreshes each level's NetHashID
        /// from its network, so lookups work again after hashes have shifted. Two items that now
        /// hash alike make Dictionary.Add throw ArgumentException.
        /// </summary>
        public void FixPAckage()
        {
            Dictionary<int, LevelParams> FixedLevels = new Dictionary<int, LevelParams>();
            Dictionary<int, CCNetwork> FixedNetworks = new Dictionary<int, CCNetwork>();

            foreach (KeyValuePair<int, LevelParams> Level in Levels)
            {
                Level.Value.NetHashID = Level.Value.NetPointer.GetHashCode();
                FixedLevels.Add(Level.Value.GetHashCode(), Level.Value);
            }
            foreach (KeyValuePair<int, CCNetwork> Net in Networks)
                FixedNetworks.Add(Net.Value.GetHashCode(), Net.Value);

            Levels = FixedLevels;
            Networks = FixedNetworks;
        }
        #endregion

        //Game types
        public enum GameType
        {
            SetAttractors = 16,
            SetCycleLength = 33,
            SetEnergy = 66,
            OpUPOnEnergy = 131,
            OpDOWNOnEnergy = 260,
            OpUPOnAttractors = 517,
            OpDOWNOnAttractors = 1030,
            SandBox = 2055
        }

        //Comparator Options
        public enum CompareType
        {
            Nodes,
            Energy,
            Attractors,
            LevelType,
            LevelState
        }

        public enum GameState
        {
            NotPlayed,
            TriedNFailed,
            WonWithSolution,
            Won
        }

        //Game Params
        [Serializable]
        public class LevelParams : IEquatable<LevelParams>
        {
            /// <summary>
            /// A level pairs a network with a game type, state and play settings. Its identity is
            /// the network hash combined with the type.
            /// </summary>
            public GameType MyGameType;
            public GameState MyGameState;
            public DateTime RelativeDate;

            /// <summary>
            /// Stored apart from NetPointer and used in GetHashCode and in RemoveNetIfNotUsed;
            /// FixPAckage resets it to NetPointer's current hash.
            /// </summary>
            public int NetHashID;
            public CCNetwork NetPointer;

            /// <summary>
            /// One bool[2] per node and one bool[3] per edge, indexed like the network's nodes and
            /// edges and all true at creation.
            /// </summary>
            private List<bool[]> NodesParams;
            private List<bool[]> EdgesParams;

            public float ValueA;
            public float ValueB;
            public int Moves;

            public int MaxNodes;
            public int MaxEdges;

            public string Solution;

            #region CreateDestroy
            /// <summary>
            /// Sandbox levels take the network's node limit and -1 for edges; every other level
            /// starts as SetAttractors, capped at the network's current node and edge counts.
            /// </summary>
            public LevelParams(CCNetwork iNetPointer, bool SandBox)
            {
                NetHashID = iNetPointer.GetHashCode();
                NetPointer = iNetPointer;

                NodesParams = new List<bool[]>();
                EdgesParams = new List<bool[]>();
                for (int N = 0; N < NetPointer.GetNodesCount(); N++)
                    NodesParams.Add(new bool[]{true, true});
                for (int E = 0; E < NetPointer.GetEdgesCount(); E++)
                    EdgesParams.Add(new bool[] { true, true, true });

                ValueA = 0.0f;
                ValueB = 0.0f;
                Moves = -1;

                Solution = "";
                MyGameState = GameState.NotPlayed;
                RelativeDate = DateTime.MinValue;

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

            /// <summary>
            /// The clone shares the same CCNetwork object. Its flag lists are rebuilt from the
            /// network's current counts and filled by index, so this level's lists must be at least
            /// that long.
            /// </summary>
            public LevelParams CloneMe()
            {
                LevelParams LevelCopy = new LevelParams(NetPointer, (MyGameType == GameType.SandBox));
                for (int N = 0; N < NetPointer.GetNodesCount(); N++)
                {
                    LevelCopy.NodesParams[N][0] = NodesParams[N][0];
                    LevelCopy.NodesParams[N][1] = NodesParams[N][1];
                }
                for (int E = 0; E < NetPointer.GetEdgesCount(); E++)
                {
                    LevelCopy.EdgesParams[E][0] = EdgesParams[E][0];
                    LevelCopy.EdgesParams[E][1] = EdgesParams[E][1];
                    LevelCopy.EdgesParams[E][2] = EdgesParams[E][2];
                }

                LevelCopy.MyGameType = MyGameType;
                LevelCopy.MyGameState = MyGameState;
                LevelCopy.RelativeDate = RelativeDate;
                LevelCopy.ValueA = ValueA;
                LevelCopy.ValueB = ValueB;
                LevelCopy.Moves = Moves;
                LevelCopy.MaxNodes = MaxNodes;
                LevelCopy.MaxEdges = MaxEdges;
                LevelCopy.Solution = Solution;

                return LevelCopy;
            }
            #endregion
            #region Get
            /// <summary>
            /// Each flag array is copied, unlike the Ref getters below, which hand out the live
            /// lists.
            /// </summary>
            public List<bool[]> GetNodesParamCopy()
            {
                List<bool[]> Copy = new List<bool[]>();
                for (int N = 0; N < NodesParams.Count; N++)
                    Copy.Add(NodesParams[N].ToArray());
                return Copy;
            }

            public List<bool[]> GetEdgesParamCopy()
            {
                List<bool[]> Copy = new List<bool[]>();
                for (int E = 0; E < EdgesParams.Count; E++)
                    Copy.Add(EdgesParams[E].ToArray());
                return Copy;
            }

            public List<bool[]> GetNodesParamRef()
            {
                return NodesParams;
            }

            public List<bool[]> GetEdgesParamRef()
            {
                return EdgesParams;
            }
            #endregion
            #region NeuralNetwork
            /// <summary>
            /// Returns two lists: node data with 7 floats per node and edge data with 4 floats per
            /// ordered pair of distinct nodes. In generic mode the count is padded to 8 nodes,
            /// giving 56 node floats and 56 × 4 = 224 edge floats.
            /// </summary>
            public List<List<float>> NetState2CNTKInputs(bool IsGeneric)
            {
                List<List<float>> Inputs = new List<List<float>>();
                List<float> NodeData = new List<float>();
                List<float> EdgeData = new List<float>();
                
                if (NetPointer.GetNodesCount() > 8)
                    throw(new Exception("A network for AI cannot have more than 8 nodes."));

                int NodesNumber = IsGeneric ? 8 : NetPointer.GetNodesCount();

                //First handle all nodes, discretized
                for (int fN = 0; fN < NodesNumber; fN++)
                {
                    List<float> CurrNode;
                    if (fN < NetPointer.GetNodesCount())
                    {
                        CurrNode = new List<float>() { 0, 0, 0, 0, 0, 0, 0 };
                        // One-hot on threshold - 1, so thresholds must be 1 to 7. A threshold of 3
                        // gives [0,0,1,0,0,0,0].
                        CurrNode[NetPointer.GetNodeThreshold(fN) - 1] = 1.0f;
                    }
                    else
                        CurrNode = new List<float>() { -1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f, -1.0f };

                    NodeData.AddRange(CurrNode);
                }
                //Then handle all Edges, binarized
                for (int fNA = 0; fNA < NodesNumber; fNA++)
                    for (int fNB = 0; fNB < NodesNumber; fNB++)
                    {
                        // Self-pairs are skipped, so each node gets 7 partners rather than 8.
                        if (fNA == fNB)
                            continue;

                        List<float> CurrEdge;
                        if (NetPointer.EdgeExists(fNA, fNB))
                        {
                            int EdgeID = NetPointer.GetEdgeID(fNA, fNB);
                            // The first two entries are always 0, followed by [1,0] for an
                            // excitatory edge or [0,1] for an inhibitory one; a missing edge is
                            // four -1 values.
                            CurrEdge = new List<float>() { 0, 0, NetPointer.IsEdgeExcitatory(EdgeID) ? 1 : 0, NetPointer.IsEdgeExcitatory(EdgeID) ? 0 : 1 };
                        }
                        else
                            CurrEdge = new List<float>() { -1.0f, -1.0f, -1.0f, -1.0f };

                        EdgeData.AddRange(CurrEdge);
                    }

                Inputs.Add(NodeData);
                Inputs.Add(EdgeData);
                return Inputs;
            }
            #endregion
            #region Comparison
            public bool Equals(LevelParams Other)
            {
                return this.GetHashCode() == Other.GetHashCode();
            }

            /// <summary>
            /// GameType values stay below 4096, so they fit in the low 12 bits. For example,
            /// NetHashID 5 with SetEnergy 66 gives 5 × 4096 + 66 = 20546. The top 12 bits of
            /// NetHashID are shifted out.
            /// </summary>
            public override int GetHashCode()
            {
                return (NetHashID << 12) + (int)MyGameType;
            }
            #endregion
        }
    }
}
