/*
 * Exercises the CCNet level pack, where levels and nets are addressed by their GetHashCode values.
 * A shared builder registers three nets and six levels of mixed types and states, and each test
 * drives the pack through its keyed API. The tests cover filtering and sorting, and state and type
 * changes that re-key a level. They also cover removing levels and then any net no level still
 * uses, re-keying after a net is edited, and saving and loading in compressed and plain form. The
 * last two check the encoding of a net into model inputs and loading a model file named from the
 * net.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CCNet;
using Xunit;
using static CCNet.LevelsPack;

namespace CCNet.Tests
{
    public class LevelsPackTests
    {
        /// <summary>
        /// Builds a one-node net and sets node 0's threshold to 0; MakePack hangs two of its levels
        /// on this net.
        /// </summary>
        static CCNetwork AlwaysOn()
        {
            CCNetwork MyNet = NetworkTests.MakeNet(1);
            new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 0).ExecuteMe(MyNet);
            return MyNet;
        }

        /// <summary>
        /// Creates a level for the net, marks it as sandbox only when Type is SandBox, and
        /// registers the net before the level. A net passed more than once stays one entry in the
        /// pack: PackHoldsNetsAndLevels counts three nets for six levels.
        /// </summary>
        static LevelParams AddLevel(LevelsPack MyPack, CCNetwork MyNet, GameType Type, GameState State = GameState.NotPlayed)
        {
            LevelParams NewLevel = new LevelParams(MyNet, Type == GameType.SandBox);
            NewLevel.MyGameType = Type;
            NewLevel.MyGameState = State;
            MyPack.AddNewNet(MyNet);
            MyPack.AddLevel(NewLevel);
            return NewLevel;
        }

        // Nets of 1, 2 and 3 nodes with energies 1, 0.5 and 0, and 1, 3 and 1 attractors.
        static LevelsPack MakePack(string ResourcesPath = "")
        {
            LevelsPack MyPack = new LevelsPack(ResourcesPath);
            CCNetwork Loop = NetworkTests.MakeLoop(), Still = NetworkTests.MakeNet(3), On = AlwaysOn();
            AddLevel(MyPack, Still, GameType.SetAttractors, GameState.Won);
            AddLevel(MyPack, On, GameType.SetEnergy, GameState.TriedNFailed);
            AddLevel(MyPack, Loop, GameType.SetCycleLength);
            AddLevel(MyPack, Loop, GameType.OpUPOnEnergy, GameState.WonWithSolution);
            AddLevel(MyPack, On, GameType.OpDOWNOnAttractors);
            AddLevel(MyPack, Still, GameType.SandBox);
            return MyPack;
        }

        /// <summary>
        /// Checks that the keys are already ascending by comparing them with a stable OrderBy of
        /// themselves, so equal keys in any order pass.
        /// </summary>
        static void AssertSorted<T>(List<LevelParams> Levels, Func<LevelParams, T> Key)
        {
            List<T> Keys = Levels.Select(Key).ToList();
            Assert.Equal(Keys.OrderBy(CurrKey => CurrKey), Keys);
        }

        [Fact]
        public void PackHoldsNetsAndLevels()
        {
            LevelsPack MyPack = MakePack();
            Assert.Equal(3, MyPack.GetNetworksReferences().Count);
            Assert.Equal(6, MyPack.GetSortedLevels(true, false, false, CompareType.Nodes).Count);
            // GetNetworksCopies(2) yields only the two-node loop, and the net it returns is a
            // different object from the one GetNetwork gives under the same hash.
            Assert.Single(MyPack.GetNetworksCopies(2));
            CCNetwork Copy = MyPack.GetNetworksCopies(2).Values.Single();
            Assert.NotSame(MyPack.GetNetwork(Copy.GetHashCode()), Copy);
        }

        [Fact]
        public void FiltersFollowTheTypeMasksAndSortsFollowTheirKeys()
        {
            LevelsPack MyPack = MakePack();
            // The three flags choose the subset: the first returns every level, the second the Set
            // levels, the third the sandbox level, and all false the Op levels. LevelType order
            // puts SetAttractors before SetCycleLength before SetEnergy.
            Assert.Equal(new[] { GameType.SetAttractors, GameType.SetCycleLength, GameType.SetEnergy },
                MyPack.GetSortedLevels(false, true, false, CompareType.LevelType).Select(Level => Level.MyGameType));
            Assert.Equal(new[] { GameType.SandBox }, MyPack.GetSortedLevels(false, false, true, CompareType.LevelType).Select(Level => Level.MyGameType));
            Assert.Equal(new[] { GameType.OpUPOnEnergy, GameType.OpDOWNOnAttractors },
                MyPack.GetSortedLevels(false, false, false, CompareType.LevelType).Select(Level => Level.MyGameType));

            // Each sort key is checked over all six levels: node count, mean energy, attractor
            // count, game type and game state.
            AssertSorted(MyPack.GetSortedLevels(true, false, false, CompareType.Nodes), Level => Level.NetPointer.GetNodesCount());
            AssertSorted(MyPack.GetSortedLevels(true, false, false, CompareType.Energy), Level => Level.NetPointer.GetMeanEnergy());
            AssertSorted(MyPack.GetSortedLevels(true, false, false, CompareType.Attractors), Level => Level.NetPointer.GetAttractorsCount());
            AssertSorted(MyPack.GetSortedLevels(true, false, false, CompareType.LevelType), Level => Level.MyGameType);
            AssertSorted(MyPack.GetSortedLevels(true, false, false, CompareType.LevelState), Level => Level.MyGameState);
        }

        [Fact]
        public void LevelsChangeStateAndTypeAndLeaveWithTheirUnusedNets()
        {
            LevelsPack MyPack = MakePack();
            // Index 1 of the Set levels in type order is the SetCycleLength level on the loop.
            LevelParams Cycles = MyPack.GetSortedLevels(false, true, false, CompareType.LevelType)[1];
            DateTime Seen = new DateTime(2026, 1, 2);
            // SetLevelState stores both the state and the given date on the level found by its
            // hash.
            MyPack.SetLevelState(Cycles.GetHashCode(), GameState.WonWithSolution, Seen);
            Assert.Equal(GameState.WonWithSolution, MyPack.GetRefedLevelParams(Cycles.GetHashCode()).MyGameState);
            Assert.Equal(Seen, Cycles.RelativeDate);

            // Changing the type changes the level's hash, so SetLevelType returns the new key and
            // the old one no longer resolves.
            int NewID = MyPack.SetLevelType(Cycles.GetHashCode(), GameType.SetEnergy);
            Assert.Equal(GameType.SetEnergy, MyPack.GetRefedLevelParams(NewID).MyGameType);
            Assert.Throws<KeyNotFoundException>(() => MyPack.GetRefedLevelParams(Cycles.GetHashCode()));
            // The loop's attractor level already holds the key that a second change asks for.
            LevelParams OnEnergy = MyPack.GetSortedLevels(false, false, false, CompareType.LevelType)[0];
            // Instead of changing the level, the call returns the hash of the level that already
            // holds that key and leaves this one as SetEnergy.
            Assert.Equal(OnEnergy.GetHashCode(), MyPack.SetLevelType(NewID, GameType.OpUPOnEnergy));
            Assert.Equal(GameType.SetEnergy, MyPack.GetRefedLevelParams(NewID).MyGameType);

            // The first RemoveNetIfNotUsed keeps the loop net because the OpUPOnEnergy level still
            // uses it. Only once that level is removed too is the net dropped, leaving four of the
            // six levels.
            MyPack.RemoveLevel(NewID);
            MyPack.RemoveNetIfNotUsed(Cycles.NetHashID);
            Assert.NotNull(MyPack.GetNetwork(Cycles.NetHashID));
            MyPack.RemoveLevel(OnEnergy.GetHashCode());
            MyPack.RemoveNetIfNotUsed(Cycles.NetHashID);
            Assert.False(MyPack.GetNetworksReferences().ContainsKey(Cycles.NetHashID));
            Assert.Equal(4, MyPack.GetSortedLevels(true, false, false, CompareType.Nodes).Count);
        }

        [Fact]
        public void SeenSolutionsResetAfterThirtyDays()
        {
            // Three loops are set up: a solution seen 31 days ago, one seen 29 days ago, and a
            // plain win dated 31 days ago. Only the first is reset to TriedNFailed, and a Won
            // level keeps its state whatever its date.
            LevelsPack MyPack = new LevelsPack("");
            LevelParams Old = AddLevel(MyPack, NetworkTests.MakeLoop(), GameType.SetAttractors, GameState.WonWithSolution);
            LevelParams Recent = AddLevel(MyPack, NetworkTests.MakeLoop(), GameType.SetEnergy, GameState.WonWithSolution);
            LevelParams Won = AddLevel(MyPack, NetworkTests.MakeLoop(), GameType.SetCycleLength, GameState.Won);
            Old.RelativeDate = Won.RelativeDate = DateTime.Now.AddDays(-31);
            Recent.RelativeDate = DateTime.Now.AddDays(-29);
            MyPack.ResetOldSeenSolutions();
            Assert.Equal(GameState.TriedNFailed, Old.MyGameState);
            Assert.Equal(GameState.WonWithSolution, Recent.MyGameState);
            Assert.Equal(GameState.Won, Won.MyGameState);
        }

        [Fact]
        public void FixPackageRekeysEditedNets()
        {
            LevelsPack MyPack = new LevelsPack("");
            CCNetwork Loop = NetworkTests.MakeLoop();
            LevelParams Level = AddLevel(MyPack, Loop, GameType.SetAttractors);
            // Raising node 0's threshold to 2 edits the net after the pack keyed it. FixPAckage
            // must file the net under its current hash, set the level's NetHashID to match, and
            // keep the level reachable by its own hash.
            new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 2).ExecuteMe(Loop);
            MyPack.FixPAckage();
            Assert.Equal(Loop.GetHashCode(), Level.NetHashID);
            Assert.Same(Loop, MyPack.GetNetwork(Loop.GetHashCode()));
            Assert.Same(Level, MyPack.GetRefedLevelParams(Level.GetHashCode()));
        }

        [Fact]
        public void SavedPackLoadsBackByPathAndStream()
        {
            // Each form is saved and read back both by directory and as a stream on
            // SavedLevels.bytes. The directory path ends in '/', and the stream path appends
            // '\\SavedLevels.bytes' to it.
            foreach (bool Compressed in new[] { true, false })
            {
                string RootPath = Path.Combine(Path.GetTempPath(), "LevelsPackTests" + Guid.NewGuid()) + "/";
                Directory.CreateDirectory(RootPath);
                MakePack(RootPath).SaveMe(RootPath, Compressed);

                LevelsPack ByPath = LevelsPack.LoadMe(RootPath, Compressed);
                LevelsPack ByStream;
                using (FileStream InFile = File.OpenRead(RootPath + "\\SavedLevels.bytes"))
                    ByStream = LevelsPack.LoadMe(InFile, Compressed);
                foreach (LevelsPack Loaded in new[] { ByPath, ByStream })
                {
                    // A fresh MakePack gives the expected list: after loading, each level's game
                    // type, state and net name code must match, in type order.
                    Assert.Equal(MakePack().GetSortedLevels(true, false, false, CompareType.LevelType).Select(Level => Level.MyGameType + " " + Level.MyGameState + " " + Level.NetPointer.GetNetNameCode()),
                        Loaded.GetSortedLevels(true, false, false, CompareType.LevelType).Select(Level => Level.MyGameType + " " + Level.MyGameState + " " + Level.NetPointer.GetNetNameCode()));
                }
                // Read in the other form, the file is unreadable, which gives an empty pack.
                Assert.Empty(LevelsPack.LoadMe(RootPath, !Compressed).GetSortedLevels(true, false, false, CompareType.Nodes));
            }
            // A directory that does not exist also loads as an empty pack rather than throwing.
            Assert.Empty(LevelsPack.LoadMe(Path.Combine(Path.GetTempPath(), "Missing" + Guid.NewGuid()), true).GetNetworksReferences());
        }

        [Fact]
        public void NetStateEncodesThresholdsOneHotAndFourValuesPerEdge()
        {
            // Sets up a two-node loop with node 1's threshold raised to 3 and edge 1→0 made
            // inhibitory.
            CCNetwork Loop = NetworkTests.MakeLoop();
            new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 1, 3).ExecuteMe(Loop);
            new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, Loop.GetEdgeID(1, 0), -1).ExecuteMe(Loop);
            LevelParams Level = new LevelParams(Loop, false);

            // With false the sizes follow the net. Seven threshold slots per node give 14 values,
            // with node 0 at slot 0 and node 1's threshold 3 at slot 2 of its block, index 9. The
            // two edges give four values each: 0,0,1,0 for the excitatory 0→1 and 0,0,0,1 for the
            // inhibitory 1→0.
            List<List<float>> Sized = Level.NetState2CNTKInputs(false);
            Assert.Equal(new float[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 }, Sized[0]);
            Assert.Equal(new float[] { 0, 0, 1, 0, 0, 0, 0, 1 }, Sized[1]);

            // With true the layout is fixed at 8 nodes: 8×7 = 56 threshold values, and 56 ordered
            // pairs × 4 = 224 edge values. Unused positions hold -1, so the 14 real threshold
            // values are followed by 42 fill values, and only the 8 values of the two real edges
            // differ from -1.
            List<List<float>> Generic = Level.NetState2CNTKInputs(true);
            Assert.Equal(56, Generic[0].Count);
            Assert.Equal(Sized[0].Concat(Enumerable.Repeat(-1f, 42)), Generic[0]);
            Assert.Equal(224, Generic[1].Count);
            // Row 1 of the 8-node layout starts after node 0's seven pairs.
            Assert.Equal(new float[] { 0, 0, 0, 1 }, Generic[1].GetRange(28, 4));
            Assert.Equal(8, Generic[1].Count(Value => Value != -1));

            // AddNode with value 1 takes the eight-node net to nine, beyond the 8-node layout, and
            // the sized encoding throws a plain Exception.
            CCNetwork Oversized = NetworkTests.MakeNet(8);
            new NetworkCommand(NetworkCommand.CommandTypes.AddNode, 1).ExecuteMe(Oversized);
            Assert.Throws<Exception>(() => new LevelParams(Oversized, false).NetState2CNTKInputs(false));
        }

        [Fact]
        public void ModelLoadsFromTheFileNamedByNodesHashAndAgent()
        {
            string ResourcesPath = Path.Combine(Path.GetTempPath(), "LevelsPackTests" + Guid.NewGuid()) + "/";
            Directory.CreateDirectory(ResourcesPath);
            LevelsPack MyPack = MakePack(ResourcesPath);
            int Hash = NetworkTests.MakeLoop().GetHashCode();
            // The model file name joins node count 2, the loop's hash and a DOWN/OnEnergy suffix.
            // Its inputs carry 14 and 8 values, the sizes the two-node encoding produces.
            File.WriteAllText(ResourcesPath + "2_" + Hash + "DOWN_ModelOnEnergy.dnn", "NodesIn " + string.Join(" ", Enumerable.Repeat("0.5", 14)) + "\nEdgesIn 1 1 1 1 1 1 1 1\n");

            // With flags false and true the pack finds that file in its resources path. Flipping
            // either flag looks for another name and throws FileNotFoundException.
            CNTK.Function Model = MyPack.LoadCNTKModel(Hash, false, true);
            Assert.Equal(new[] { "NodesIn", "EdgesIn" }, Model.Arguments.Select(Input => Input.Name));
            Assert.Throws<FileNotFoundException>(() => MyPack.LoadCNTKModel(Hash, true, true));
            Assert.Throws<FileNotFoundException>(() => MyPack.LoadCNTKModel(Hash, false, false));
        }
    }
}
