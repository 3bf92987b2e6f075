/*
 * Tests the separate .NET 3.5 build of CCNet: network commands and their refusals, dynamics over
 * all states, cloning, distances and comparers, net files, the level pack and the model input
 * encoding. Small helpers build nets from edge lists through AddEdge commands and assert that each
 * edge is accepted. The pack tests follow the CCNet pack tests with four levels, and show where
 * this build differs, such as its shorter reset of seen solutions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;
using static CCNet_NET3_5.LevelsPack;

namespace CCNet_NET3_5.Tests
{
    // The .NET 3.5 library is separate code, so each of its jobs has its own test here.
    public class NET35Tests
    {
        /// <summary>
        /// Builds and executes a command in one step; unused values default to -1, and the result
        /// tells whether the net accepted the command.
        /// </summary>
        static bool Run(CCNetwork MyNet, NetworkCommand.CommandTypes Type, int ValueA = -1, int ValueB = -1, int ValueC = -1)
        {
            return new NetworkCommand(Type, ValueA, ValueB, ValueC).ExecuteMe(MyNet);
        }

        /// <summary>
        /// Builds a net with a fixed Random(0) seed and 0 as the second constructor value, then
        /// adds one edge per pair of values. For example, 0,1,1,0 gives edges 0→1 and 1→0 with IDs
        /// 0 and 1.
        /// </summary>
        static CCNetwork MakeNet(int Nodes, params int[] Edges)
        {
            CCNetwork NewNet = new CCNetwork(Nodes, 0, new Random(0));
            for (int i = 0; i < Edges.Length; i += 2)
                Assert.True(Run(NewNet, NetworkCommand.CommandTypes.AddEdge, Edges[i], Edges[i + 1]));
            return NewNet;
        }

        static CCNetwork MakeLoop()
        {
            return MakeNet(2, 0, 1, 1, 0);
        }

        [Fact]
        public void CommandsEditTheNetAndRefuseWhatItForbids()
        {
            // Starting from seven nodes, one plain AddNode reaches eight and a second is refused.
            // AddNode with value 1 is still accepted, and RemoveNode 8 removes that ninth node,
            // then fails once it is gone.
            CCNetwork MyNet = MakeNet(7);
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.AddNode));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.AddNode));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.AddNode, 1));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RemoveNode, 8));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.RemoveNode, 8));
            // Asking for 9 nodes and 60 edges yields 8 nodes and 56 edges, the 8×7 ordered pairs
            // without self-loops.
            CCNetwork Full = new CCNetwork(9, 60, new Random(0));
            Assert.Equal(8, Full.GetNodesCount());
            Assert.Equal(56, Full.GetEdgesCount());

            // On a three-node ring, a duplicate 0→1 and a self-loop 1→1 are refused. Adding 1→0
            // with third value 1 creates edge 3, which reports as not excitatory.
            MyNet = MakeNet(3, 0, 1, 1, 2, 2, 0);
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 0, 1));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 1, 1));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 1, 0, 1));
            Assert.False(MyNet.IsEdgeExcitatory(3));
            // Rerouting edge 0 to (1, 2) is refused because 1→2 already exists; rerouting it to
            // (0, 2) keeps ID 0.
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.RerouteEdge, 0, 1, 2));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RerouteEdge, 0, 0, 2));
            Assert.Equal(0, MyNet.GetEdgeID(0, 2));
            // Removing edge 1 (1→2) shifts later IDs down, so 2→0 becomes ID 1. Removing node 1
            // then renumbers node 2 as 1, so the same edge is found as (1, 0).
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RemoveEdge, 1));
            Assert.Equal(1, MyNet.GetEdgeID(2, 0));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.SetThreshold, 2, 2));
            Assert.Equal(2, MyNet.GetNodeThreshold(2));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.SetExcitatory, 0, -1));
            Assert.False(MyNet.IsEdgeExcitatory(0));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RemoveNode, 1));
            Assert.Equal(1, MyNet.GetEdgeID(1, 0));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.SkipTurn));

            // Each command's text embeds its values, and SetExcitatory with value 1 reads as
            // Excitatory.
            Assert.Equal("Adding a New Node.|Removing Node (1).|Adding a New Edge (0, 1).|Removing Edge (2).|Rerouting Edge (0) to (1, 2).|" +
                "Setting Threshold Of Node (0) to : 3.|Setting Edge (1) to : Excitatory.|Skipping Turn.",
                string.Join("|", new[] {
                    new NetworkCommand(NetworkCommand.CommandTypes.AddNode), new NetworkCommand(NetworkCommand.CommandTypes.RemoveNode, 1),
                    new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, 0, 1), new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, 2),
                    new NetworkCommand(NetworkCommand.CommandTypes.RerouteEdge, 0, 1, 2), new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 3),
                    new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 1, 1), new NetworkCommand(NetworkCommand.CommandTypes.SkipTurn) }
                    .Select(Command => Command.ToString())));
        }

        [Fact]
        public void DynamicsFindStatesAttractorsAndCycles()
        {
            // The loop's 4 states map as 0→0, 1→2, 2→1 and 3→3, giving cycles {0}, {1,2} and {3}
            // with attractor IDs 0, 1, 1, 2. Each step of the middle cycle traces 0.5. The name
            // code packs 2 nodes, 2 edges, 3 attractors, cycle lengths 1, 2, 1 and mean energy
            // 0.5.
            CCNetwork MyNet = MakeLoop();
            Assert.Equal(3, MyNet.GetAttractorsCount());
            Assert.Equal(new[] { 0, 1, 1, 2 }, Enumerable.Range(0, 4).Select(MyNet.GetStateAttractorID));
            Assert.Equal("0000,0001,0002,0003,", MyNet.GetAllCyclesInString());
            Assert.Equal(new[] { new List<int> { 0 }, new List<int> { 1, 2 }, new List<int> { 3 } }, MyNet.GetAllCyclesInList());
            Assert.Equal(new[] { 0, 2, 1, 3 }, Enumerable.Range(0, 4).Select(MyNet.GetStateNextState));
            Assert.Equal(new[] { 0.5f, 0.5f }, MyNet.GetCycleTrace(1));
            Assert.Equal("N02_E02_A03_C121_En0.50000", MyNet.GetNetNameCode());

            // With only the edge 0→1, all four states fall into attractor 0, and state 1 is not on
            // a cycle.
            MyNet = MakeNet(2, 0, 1);
            Assert.Equal(4, MyNet.GetAttractorStatesCount(0));
            Assert.False(MyNet.BelongsStateInCycle(1));

            CCNetwork Oversized = MakeNet(8);
            Run(Oversized, NetworkCommand.CommandTypes.AddNode, 1);
            // An empty net and a nine-node net both fail analysis: counts and energy return -1,
            // the cycle string is empty and cycles are null.
            foreach (CCNetwork Failing in new[] { MakeNet(0), Oversized })
            {
                Assert.Equal(-1, Failing.GetAttractorsCount());
                Assert.Equal(-1f, Failing.GetMeanEnergy());
                Assert.Equal("", Failing.GetAllCyclesInString());
                Assert.Null(Failing.GetAttractorCycle(0));
            }
            // After NodeLimit is raised to 9, a clone of the nine-node net reports one attractor.
            Oversized.NodeLimit = 9;
            Assert.Equal(1, Oversized.CloneMe().GetAttractorsCount());
        }

        [Fact]
        public void ClonesMutantsDistancesAndOrder()
        {
            CCNetwork Loop = MakeLoop();
            // A clone equals the loop but is independent: editing the clone leaves the loop's node
            // 0 threshold at 1.
            CCNetwork Clone = Loop.CloneMe();
            Assert.True(Clone.Equals(Loop));
            // Changing a threshold keeps GetHashCode equal but makes Equals false, so the hash
            // alone does not tell these nets apart.
            CCNetwork Raised = MakeNet(2, 1, 0);
            Run(Raised, NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Assert.Equal(MakeNet(2, 1, 0).GetHashCode(), Raised.GetHashCode());
            Assert.False(Raised.Equals(MakeNet(2, 1, 0)));
            Run(Clone, NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Run(Clone, NetworkCommand.CommandTypes.SetExcitatory, 0, -1);
            Assert.Equal(1, Loop.GetNodeThreshold(0));
            // The edited clone is at distance 3, the loop without 1→0 at distance 1, and a net
            // with a different node count at 100.
            Assert.Equal(3, Loop.CalcDistance(Clone));
            Assert.Equal(1, Loop.CalcDistance(MakeNet(2, 0, 1)));
            Assert.Equal(100, Loop.CalcDistance(MakeNet(3)));
            // Mutating a four-node ring with seed 3 must move it away from an unmutated copy.
            Assert.True(MakeNet(4, 0, 1, 1, 2, 2, 3, 3, 0).MutateMe(new Random(3), 4, 1f).CalcDistance(MakeNet(4, 0, 1, 1, 2, 2, 3, 3, 0)) > 0);

            CCNetwork AlwaysOn = MakeNet(1);
            Run(AlwaysOn, NetworkCommand.CommandTypes.SetThreshold, 0, 0);
            // Each comparer is checked for sign only: the loop against a one-node net with
            // threshold 0, and in CompareCounter two three-node pairs.
            Assert.True(new CCNetwork.CompareBigCycle().Compare(Loop, AlwaysOn) < 0);
            Assert.True(new CCNetwork.CompareEnergy().Compare(Loop, AlwaysOn) > 0);
            Assert.True(new CCNetwork.CompareCounter().Compare(Loop, MakeNet(3, 0, 2, 2, 0)) < 0);
            Assert.True(new CCNetwork.CompareCounter().Compare(MakeNet(3, 0, 1, 1, 2, 2, 0), MakeNet(3)) > 0);
            Assert.True(Loop.CompareTo(AlwaysOn) < 0);
        }

        [Fact]
        public void NetFilesRoundTripAndRefuseOtherTypes()
        {
            // ExportNet and ImportNet take the same base path. ImportNet returns null for a
            // missing file and throws SerializationException when the .ccnet file at that path
            // holds another serialized type.
            string NetFile = Path.Combine(Path.GetTempPath(), "NET35Tests" + Guid.NewGuid());
            MakeLoop().ExportNet(NetFile);
            Assert.Equal(0, CCNetwork.ImportNet(NetFile).CalcDistance(MakeLoop()));
            Assert.Null(CCNetwork.ImportNet(NetFile + "Missing"));
            using (FileStream Out = File.Create(NetFile + ".ccnet"))
                new BinaryFormatter().Serialize(Out, new StringBuilder("not a net"));
            Assert.Throws<SerializationException>(() => CCNetwork.ImportNet(NetFile));
        }

        /// <summary>
        /// Builds four levels on two nets: SetAttractors and SandBox on the three-node net without
        /// edges, and SetEnergy and OpDOWNOnEnergy on the loop. Only the SandBox level gets the
        /// sandbox flag, and every level keeps its default state.
        /// </summary>
        static LevelsPack MakePack(string ResourcesPath = "")
        {
            LevelsPack MyPack = new LevelsPack(ResourcesPath);
            CCNetwork Loop = MakeLoop(), Still = MakeNet(3);
            foreach (var Entry in new[] { (Still, GameType.SetAttractors), (Loop, GameType.SetEnergy), (Loop, GameType.OpDOWNOnEnergy), (Still, GameType.SandBox) })
            {
                LevelParams NewLevel = new LevelParams(Entry.Item1, Entry.Item2 == GameType.SandBox);
                NewLevel.MyGameType = Entry.Item2;
                MyPack.AddNewNet(Entry.Item1);
                MyPack.AddLevel(NewLevel);
            }
            return MyPack;
        }

        [Fact]
        public void PackFiltersSortsAndKeepsItsLevels()
        {
            LevelsPack MyPack = MakePack();
            // The filters match CCNet: the second flag keeps the Set levels, the third the sandbox
            // level, and all false the single Op level.
            Assert.Equal(new[] { GameType.SetAttractors, GameType.SetEnergy }, MyPack.GetSortedLevels(false, true, false, CompareType.LevelType).Select(Level => Level.MyGameType));
            Assert.Equal(GameType.SandBox, MyPack.GetSortedLevels(false, false, true, CompareType.Nodes).Single().MyGameType);
            Assert.Equal(GameType.OpDOWNOnEnergy, MyPack.GetSortedLevels(false, false, false, CompareType.Energy).Single().MyGameType);
            // Numeric keys are read as floats, so one ascending check serves node count, energy
            // and attractor count.
            foreach (CompareType Key in new[] { CompareType.Nodes, CompareType.Energy, CompareType.Attractors })
            {
                List<float> Values = MyPack.GetSortedLevels(true, false, false, Key).Select(Level =>
                    Key == CompareType.Nodes ? Level.NetPointer.GetNodesCount() : Key == CompareType.Energy ? Level.NetPointer.GetMeanEnergy() : (float)Level.NetPointer.GetAttractorsCount()).ToList();
                Assert.Equal(Values.OrderBy(Value => Value), Values);
            }

            LevelParams Energy = MyPack.GetSortedLevels(false, true, false, CompareType.LevelType)[1];
            // Marked as a seen solution three days ago, this level sorts last by state.
            MyPack.SetLevelState(Energy.GetHashCode(), GameState.WonWithSolution, DateTime.Now.AddDays(-3));
            Assert.Equal(GameState.WonWithSolution, MyPack.GetSortedLevels(true, false, false, CompareType.LevelState).Last().MyGameState);
            // This library resets a seen solution after two days.
            MyPack.ResetOldSeenSolutions();
            Assert.Equal(GameState.TriedNFailed, Energy.MyGameState);
            int NewID = MyPack.SetLevelType(Energy.GetHashCode(), GameType.SetCycleLength);
            Assert.Equal(GameType.SetCycleLength, MyPack.GetRefedLevelParams(NewID).MyGameType);
            // The loop stays after this removal because the OpDOWNOnEnergy level still uses it; it
            // goes only once that level is removed too.
            MyPack.RemoveLevel(NewID);
            MyPack.RemoveNetIfNotUsed(Energy.NetHashID);
            Assert.True(MyPack.GetNetworksReferences().ContainsKey(Energy.NetHashID));
            MyPack.RemoveLevel(MyPack.GetSortedLevels(false, false, false, CompareType.Nodes).Single().GetHashCode());
            MyPack.RemoveNetIfNotUsed(Energy.NetHashID);
            Assert.False(MyPack.GetNetworksReferences().ContainsKey(Energy.NetHashID));

            // GetNetworksCopies(3) is keyed by hash, so its single key fetches the stored
            // three-node net. After an edge is added, FixPAckage makes that net reachable under
            // its current hash.
            CCNetwork Still = MyPack.GetNetworksCopies(3).Keys.Select(MyPack.GetNetwork).Single();
            Run(Still, NetworkCommand.CommandTypes.AddEdge, 0, 1);
            MyPack.FixPAckage();
            Assert.Same(Still, MyPack.GetNetwork(Still.GetHashCode()));
        }

        [Fact]
        public void SavedPackLoadsBackByPathAndStream()
        {
            // For each form, four levels load from SavedLevels.bytes both as a stream and by
            // directory, while reading in the other form gives an empty pack.
            foreach (bool Compressed in new[] { true, false })
            {
                string RootPath = Path.Combine(Path.GetTempPath(), "NET35Tests" + Guid.NewGuid()) + "/";
                Directory.CreateDirectory(RootPath);
                MakePack(RootPath).SaveMe(RootPath, Compressed);
                using (FileStream InFile = File.OpenRead(RootPath + "\\SavedLevels.bytes"))
                    Assert.Equal(4, LevelsPack.LoadMe(InFile, Compressed).GetSortedLevels(true, false, false, CompareType.Nodes).Count);
                Assert.Equal(4, LevelsPack.LoadMe(RootPath, Compressed).GetSortedLevels(true, false, false, CompareType.Nodes).Count);
                Assert.Empty(LevelsPack.LoadMe(RootPath, !Compressed).GetNetworksReferences());
            }
            // A directory that does not exist loads as an empty pack.
            Assert.Empty(LevelsPack.LoadMe(Path.Combine(Path.GetTempPath(), "Missing" + Guid.NewGuid()), true).GetNetworksReferences());
        }

        [Fact]
        public void NetStateEncodesThresholdsAndEdges()
        {
            // Same net and expected encoding as the CCNet test: 14 threshold and 8 edge values
            // sized to the net, and 56 and 224 values in the fixed 8-node layout.
            CCNetwork Loop = MakeLoop();
            Run(Loop, NetworkCommand.CommandTypes.SetThreshold, 1, 3);
            Run(Loop, NetworkCommand.CommandTypes.SetExcitatory, Loop.GetEdgeID(1, 0), -1);
            List<List<float>> Sized = new LevelParams(Loop, false).NetState2CNTKInputs(false);
            Assert.Equal(new float[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 }, Sized[0]);
            Assert.Equal(new float[] { 0, 0, 1, 0, 0, 0, 0, 1 }, Sized[1]);
            List<List<float>> Generic = new LevelParams(Loop, false).NetState2CNTKInputs(true);
            Assert.Equal(new[] { 56, 224 }, Generic.Select(Part => Part.Count));
            Assert.Equal(new float[] { 0, 0, 0, 1 }, Generic[1].GetRange(28, 4));
            // Seven AddNode calls with value 1 take the loop to nine nodes, and the sized encoding
            // refuses that with an Exception.
            for (int CurrNode = 0; CurrNode < 7; CurrNode++)
                Run(Loop, NetworkCommand.CommandTypes.AddNode, 1);
            Assert.Throws<Exception>(() => new LevelParams(Loop, false).NetState2CNTKInputs(false));
        }
    }
}
