/*
 * Tests a network of on/off nodes that have thresholds and signed edges. The tests cover the
 * commands that edit it and the queries that read its states, attractors, energies, distances,
 * sort orders and file form. Each test builds a small net with MakeNet, whose node count and (in,
 * out) pairs fix the whole layout. It then applies commands through NetworkCommand.ExecuteMe,
 * directly or through Run, and checks both the success flag each command returns and the net
 * afterwards. Command strings, edge IDs, port lists and attractor results are compared exactly, so
 * any change in numbering or formatting shows up here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using CCNet;
using Xunit;

namespace CCNet.Tests
{
    public class NetworkTests
    {
        // Nodes with threshold 1 and the excitatory edges given as (in, out) pairs.
        internal static CCNetwork MakeNet(int Nodes, params int[] Edges)
        {
            // The edge count of 0 leaves the net with no edges of its own, as the edgeless nets in
            // later tests show, so the layout comes only from Edges; the seeded Random keeps
            // construction repeatable.
            CCNetwork NewNet = new CCNetwork(Nodes, 0, new Random(0));
            // Each AddEdge is asserted, so a duplicate pair or a self-loop in Edges fails the test
            // while the net is built instead of quietly giving a smaller net.
            for (int i = 0; i < Edges.Length; i += 2)
                Assert.True(new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, Edges[i], Edges[i + 1]).ExecuteMe(NewNet));
            return NewNet;
        }

        // Two nodes exciting each other: 0->0, 1->2, 2->1, 3->3, so three attractors.
        internal static CCNetwork MakeLoop()
        {
            return MakeNet(2, 0, 1, 1, 0);
        }

        /// <summary>
        /// Issues one command and returns only its success flag; any value the caller leaves out is
        /// passed as -1.
        /// </summary>
        static bool Run(CCNetwork MyNet, NetworkCommand.CommandTypes Type, int ValueA = -1, int ValueB = -1, int ValueC = -1)
        {
            return new NetworkCommand(Type, ValueA, ValueB, ValueC).ExecuteMe(MyNet);
        }

        [Fact]
        public void AddNodeRefusesANinthNodeUnlessForced()
        {
            // The net starts at seven nodes, so the first AddNode reaches eight and the second is
            // refused; passing ValueA 1 then forces a ninth node past that limit.
            CCNetwork MyNet = MakeNet(7);
            NetworkCommand Add = new NetworkCommand(NetworkCommand.CommandTypes.AddNode);
            Assert.Equal("Adding a New Node.", Add.ToString());
            Assert.True(Add.ExecuteMe(MyNet));
            Assert.False(Add.ExecuteMe(MyNet));
            Assert.Equal(8, MyNet.GetNodesCount());
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.AddNode, 1));
            Assert.Equal(9, MyNet.GetNodesCount());

            // A random net asked for more than it can hold stops at 8 nodes, all pairs connected.
            CCNetwork Full = new CCNetwork(9, 60, new Random(0));
            // 56 is 8 × 7, every ordered pair of distinct nodes, since self-loops are refused; the
            // request for 60 edges stops there.
            Assert.Equal(8, Full.GetNodesCount());
            Assert.Equal(56, Full.GetEdgesCount());
        }

        [Fact]
        public void RemoveNodeDropsItsEdgesAndRenumbersTheRest()
        {
            CCNetwork MyNet = MakeNet(3, 0, 1, 1, 2, 2, 0);
            NetworkCommand Remove = new NetworkCommand(NetworkCommand.CommandTypes.RemoveNode, 1);
            Assert.Equal("Removing Node (1).", Remove.ToString());
            // The ring 0->1, 1->2, 2->0 has edge IDs 0, 1, 2. Removing node 1 deletes 0->1 and
            // 1->2, and the old node 2 becomes node 1. So 2->0 survives as 1->0 with ID 0, and
            // node 1's out port lists edge 0. Node 2 no longer exists, so its removal fails.
            Assert.True(Remove.ExecuteMe(MyNet));
            Assert.Equal(2, MyNet.GetNodesCount());
            Assert.Equal(1, MyNet.GetEdgesCount());
            Assert.Equal(0, MyNet.GetEdgeID(1, 0));
            Assert.Equal(new List<int> { 0 }, MyNet.GetNodeOutPort(1));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.RemoveNode, 2));
        }

        [Fact]
        public void AddEdgeRefusesSelfLoopsAndDuplicates()
        {
            CCNetwork MyNet = MakeNet(2);
            Assert.Equal("Adding a New Edge (0, 1).", new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, 0, 1).ToString());
            // ValueC 1 on AddEdge makes the new edge inhibitory. The duplicate 0->1 and the
            // self-loop 1->1 are then refused, leaving one edge.
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 0, 1, 1));
            Assert.False(MyNet.IsEdgeExcitatory(0));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 0, 1));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.AddEdge, 1, 1));
            Assert.Equal(1, MyNet.GetEdgesCount());
        }

        [Fact]
        public void RemoveEdgeShiftsTheLaterEdges()
        {
            CCNetwork MyNet = MakeNet(3, 0, 1, 1, 2, 2, 0);
            Assert.Equal("Removing Edge (0).", new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, 0).ToString());
            // Removing ID 0 (0->1) leaves that pair unjoined, which GetEdgeID reports as -1. It
            // also moves 1->2 to ID 0 and 2->0 to ID 1, and node 2's ports hold the new IDs.
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RemoveEdge, 0));
            Assert.Equal(-1, MyNet.GetEdgeID(0, 1));
            Assert.Equal(0, MyNet.GetEdgeID(1, 2));
            Assert.Equal(new List<int> { 0 }, MyNet.GetNodeInPort(2));
            Assert.Equal(new List<int> { 1 }, MyNet.GetNodeOutPort(2));
        }

        [Fact]
        public void RerouteEdgeRefusesAnExistingPairAndSelfLoops()
        {
            CCNetwork MyNet = MakeNet(3, 0, 1, 1, 2);
            Assert.Equal("Rerouting Edge (0) to (2, 1).", new NetworkCommand(NetworkCommand.CommandTypes.RerouteEdge, 0, 2, 1).ToString());
            // Rerouting edge 0 onto (1, 2) fails because edge 1 already joins that pair, and (2,
            // 2) fails as a self-loop. The reroute that succeeds keeps ID 0 and takes it off node
            // 0's out port.
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.RerouteEdge, 0, 1, 2));
            Assert.False(Run(MyNet, NetworkCommand.CommandTypes.RerouteEdge, 0, 2, 2));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.RerouteEdge, 0, 2, 1));
            Assert.Equal(0, MyNet.GetEdgeID(2, 1));
            Assert.Empty(MyNet.GetNodeOutPort(0));
            Assert.Equal(new List<int> { 0 }, MyNet.GetNodeOutPort(2));
        }

        [Fact]
        public void SetThresholdChangesTheAttractors()
        {
            CCNetwork MyNet = MakeLoop();
            NetworkCommand SetThreshold = new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Assert.Equal("Setting Threshold Of Node (0) to : 2.", SetThreshold.ToString());
            Assert.Equal(3, MyNet.GetAttractorsCount());
            // Node 0 gets input only from node 1, so a threshold of 2 is more than its one edge
            // can supply, and the loop's three attractors fall to one.
            Assert.True(SetThreshold.ExecuteMe(MyNet));
            Assert.Equal(2, MyNet.GetNodeThreshold(0));
            Assert.Equal(1, MyNet.GetAttractorsCount());
        }

        [Fact]
        public void SetExcitatoryTakesTheSignOfValueB()
        {
            CCNetwork MyNet = MakeLoop();
            Assert.Equal("Setting Edge (0) to : Inhibitory.", new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 0, -1).ToString());
            Assert.Equal("Setting Edge (0) to : Excitatory.", new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 0, 1).ToString());
            // ValueB -1 makes edge 0 inhibitory and ValueB 1 makes it excitatory again.
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.SetExcitatory, 0, -1));
            Assert.False(MyNet.IsEdgeExcitatory(0));
            Assert.True(Run(MyNet, NetworkCommand.CommandTypes.SetExcitatory, 0, 1));
            Assert.True(MyNet.IsEdgeExcitatory(0));
        }

        [Fact]
        public void SkipTurnLeavesTheNet()
        {
            CCNetwork MyNet = MakeLoop();
            NetworkCommand Skip = new NetworkCommand(NetworkCommand.CommandTypes.SkipTurn);
            Assert.Equal("Skipping Turn.", Skip.ToString());
            Assert.Equal(NetworkCommand.CommandTypes.SkipTurn, Skip.GetCommandType());
            Assert.True(Skip.ExecuteMe(MyNet));
            // A distance of 0 to a freshly built loop shows the skipped turn changed no threshold,
            // sign or edge.
            Assert.Equal(0, MyNet.CalcDistance(MakeLoop()));
        }

        [Fact]
        public void LoopHasThreeAttractors()
        {
            CCNetwork MyNet = MakeLoop();
            // Two nodes give 2^2 = 4 states. The next-state table 0->0, 1->2, 2->1, 3->3 gives
            // fixed points 0 and 3 and the two-cycle 1,2, numbered 0, 1 and 2 here.
            Assert.Equal(4, MyNet.GetStatesCount());
            Assert.Equal(3, MyNet.GetAttractorsCount());
            Assert.Equal(new[] { 0, 1, 1, 2 }, Enumerable.Range(0, 4).Select(MyNet.GetStateAttractorID));
            // Cycle strings write each state as four digits followed by a comma. Cycle lengths 1,
            // 2, 1 are joined without separators as "121".
            Assert.Equal("0001,0002,", MyNet.GetAttractorCycleString(1));
            Assert.Equal("0000,0001,0002,0003,", MyNet.GetAllCyclesInString());
            Assert.Equal(new[] { new List<int> { 0 }, new List<int> { 1, 2 }, new List<int> { 3 } }, MyNet.GetAllCyclesInList());
            Assert.Equal("121", MyNet.GetAllCycleLengthsString());
            Assert.Equal(new[] { 0, 2, 1, 3 }, Enumerable.Range(0, 4).Select(MyNet.GetStateNextState));
            // States 1 and 2 each have one of the two nodes on, which matches the 0.5 entries;
            // state 3 has both nodes on, so its cycle's energy is 1.
            Assert.Equal(new[] { 0.5f, 0.5f }, MyNet.GetCycleTrace(1));
            Assert.Equal(1f, MyNet.GetCycleEnergy(2));
            Assert.Equal(0.5f, MyNet.GetMeanEnergy());
            Assert.Equal(2, MyNet.GetBiggestCycle());
            // The name code joins node count, edge count, attractor count, cycle lengths and mean
            // energy to five decimals: N02, E02, A03, C121, En0.50000.
            Assert.Equal("N02_E02_A03_C121_En0.50000", MyNet.GetNetNameCode());
        }

        [Fact]
        public void TransientStatesMergeIntoTheAttractorTheyReach()
        {
            // 0->1 only: 1->2->0 and 3->2->0, so every state ends in the fixed point 0.
            CCNetwork MyNet = MakeNet(2, 0, 1);
            // The one attractor's basin holds all four states, but only state 0 lies on its cycle.
            // The sequence string's order is not relied on, so the test sorts it. The mean energy
            // is 0 because the only cycle is the all-off state.
            Assert.Equal(1, MyNet.GetAttractorsCount());
            Assert.Equal(4, MyNet.GetAttractorStatesCount(0));
            Assert.Equal("0000,", MyNet.GetAttractorCycleString(0));
            Assert.Equal(new[] { "0000", "0001", "0002", "0003" }, MyNet.GetAttractorSequenceString(0).TrimEnd(',').Split(',').OrderBy(State => State));
            Assert.True(MyNet.BelongsStateInCycle(0));
            Assert.False(MyNet.BelongsStateInCycle(1));
            Assert.Equal(0f, MyNet.GetMeanEnergy());
        }

        [Fact]
        public void EmptyAndOversizedNetsGiveTheFailureValues()
        {
            CCNetwork Oversized = MakeNet(8);
            Run(Oversized, NetworkCommand.CommandTypes.AddNode, 1);
            // Nine nodes exceed the limit and zero nodes give no states. Both nets report -1,
            // empty lists and strings, and a null cycle instead of throwing.
            foreach (CCNetwork MyNet in new[] { MakeNet(0), Oversized })
            {
                Assert.False(MyNet.CheckAttractorsExistence());
                Assert.Equal(-1, MyNet.GetStatesCount());
                Assert.Equal(-1, MyNet.GetAttractorsCount());
                Assert.Equal(-1, MyNet.GetStateNextState(0));
                Assert.Equal(-1, MyNet.GetBiggestCycle());
                Assert.Equal(-1f, MyNet.GetMeanEnergy());
                Assert.Equal(-1f, MyNet.GetCycleEnergy(0));
                Assert.Empty(MyNet.GetCycleTrace(0));
                Assert.Equal("", MyNet.GetAllCyclesInString());
                Assert.Empty(MyNet.GetAllCyclesInList());
                Assert.Null(MyNet.GetAttractorCycle(0));
            }

            // A raised limit admits the net and stays with its copies.
            Oversized.NodeLimit = 9;
            // Once the limit allows them, nine unconnected nodes (2^9 = 512 states) settle into a
            // single attractor.
            Assert.Equal(1, Oversized.CloneMe().GetAttractorsCount());
        }

        [Fact]
        public void CloneIsIndependentAndMutationLeavesTheOriginal()
        {
            // The square 0->1->2->3->0 plus the chord 0->2 makes a net with five edges.
            CCNetwork MyNet = MakeNet(4, 0, 1, 1, 2, 2, 3, 3, 0, 0, 2);
            CCNetwork Clone = MyNet.CloneMe();
            Assert.Equal(0, Clone.CalcDistance(MyNet));
            Assert.True(Clone.Equals(MyNet));
            Assert.Equal(MyNet.GetHashCode(), Clone.GetHashCode());
            // Raising the clone's threshold leaves the original at 1, so clone and original do not
            // share thresholds, and Equals now tells them apart.
            Run(Clone, NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Assert.Equal(1, MyNet.GetNodeThreshold(0));
            Assert.False(Clone.Equals(MyNet));
            // With only 1->0, node 0's threshold leaves the hash as it is, but not the net.
            CCNetwork Raised = MakeNet(2, 1, 0);
            Run(Raised, NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Assert.Equal(MakeNet(2, 1, 0).GetHashCode(), Raised.GetHashCode());
            Assert.False(Raised.Equals(MakeNet(2, 1, 0)));

            // Mutation returns a new net and leaves the original at distance 0 from a rebuilt
            // copy. The mutant keeps four nodes and differs from its parent. Each threshold lies
            // between 0 and one less than the node's in-degree, or is 0 when the node has no
            // inputs.
            CCNetwork Mutant = MyNet.MutateMe(new Random(3), MyNet.GetEdgesCount(), 1f);
            Assert.Equal(0, MyNet.CalcDistance(MakeNet(4, 0, 1, 1, 2, 2, 3, 3, 0, 0, 2)));
            Assert.Equal(4, Mutant.GetNodesCount());
            Assert.True(Mutant.CalcDistance(MyNet) > 0);
            for (int CurrNode = 0; CurrNode < 4; CurrNode++)
                Assert.InRange(Mutant.GetNodeThreshold(CurrNode), 0, Math.Max(0, Mutant.GetNodeInPort(CurrNode).Count - 1));
        }

        [Fact]
        public void CalcDistanceCountsThresholdsSignsAndMissingEdges()
        {
            CCNetwork Loop = MakeLoop();
            CCNetwork Changed = MakeLoop();
            Run(Changed, NetworkCommand.CommandTypes.SetThreshold, 0, 2);
            Run(Changed, NetworkCommand.CommandTypes.SetExcitatory, 0, -1);
            // One threshold, and one sign counted from each side.
            Assert.Equal(3, Loop.CalcDistance(Changed));
            // An unmatched excitatory edge costs 1, an inhibitory one 2.
            Assert.Equal(1, Loop.CalcDistance(MakeNet(2, 0, 1)));
            // Removing edge 1 (1->0) leaves the inhibitory 0->1 and node 0's threshold of 2.
            // Against an edgeless two-node net, that costs 2 for the unmatched inhibitory edge
            // plus 1 for the threshold, giving 3.
            Run(Changed, NetworkCommand.CommandTypes.RemoveEdge, 1);
            Assert.Equal(3, Changed.CalcDistance(MakeNet(2)));
            // Nets with different node counts score 100.
            Assert.Equal(100, Loop.CalcDistance(MakeNet(3)));
        }

        [Fact]
        public void ComparersRankByTheirOwnFirstKey()
        {
            CCNetwork Loop = MakeLoop();
            // One node always on: a single fixed point at full energy.
            CCNetwork AlwaysOn = MakeNet(1);
            Run(AlwaysOn, NetworkCommand.CommandTypes.SetThreshold, 0, 0);
            // The loop's longest cycle is 2 against AlwaysOn's 1, and the longer one sorts first.
            // AlwaysOn's only state has its node on, and it sorts ahead of the loop by energy;
            // CompareTo puts the loop first.
            Assert.True(new CCNetwork.CompareBigCycle().Compare(Loop, AlwaysOn) < 0);
            Assert.True(new CCNetwork.CompareEnergy().Compare(Loop, AlwaysOn) > 0);
            Assert.True(Loop.CompareTo(AlwaysOn) < 0);
            // A cycle 1,4 has no step to 2 from its lowest state, so it scores below the loop's 1,2.
            CCNetwork Skipping = MakeNet(3, 0, 2, 2, 0);
            // The counter order is checked in both directions, so for these nets swapping the
            // arguments flips the sign.
            Assert.True(new CCNetwork.CompareCounter().Compare(Loop, Skipping) < 0);
            Assert.True(new CCNetwork.CompareCounter().Compare(Skipping, Loop) > 0);
            // The ring's cycle 3,6,5 steps down twice, so the ring scores below the cycle 1,4.
            Assert.True(new CCNetwork.CompareCounter().Compare(MakeNet(3, 0, 1, 1, 2, 2, 0), Skipping) > 0);
        }

        [Fact]
        public void ExportedNetImportsAsTheSameNet()
        {
            // A fresh GUID in the name keeps separate runs from sharing a file.
            string NetFile = Path.Combine(Path.GetTempPath(), "NetworkTests" + Guid.NewGuid());
            CCNetwork MyNet = MakeLoop();
            Run(MyNet, NetworkCommand.CommandTypes.SetExcitatory, 1, -1);
            MyNet.ExportNet(NetFile);
            CCNetwork Imported = CCNetwork.ImportNet(NetFile);
            Assert.Equal(0, Imported.CalcDistance(MyNet));
            Assert.Equal(MyNet.GetNetNameCode(), Imported.GetNetNameCode());
            // A name with no file behind it imports as null rather than throwing.
            Assert.Null(CCNetwork.ImportNet(NetFile + "Missing"));
        }

        [Fact]
        public void ImportRefusesATypeOutsideTheNet()
        {
            string NetFile = Path.Combine(Path.GetTempPath(), "NetworkTests" + Guid.NewGuid());
            // The file is written with a .ccnet extension while ImportNet gets the bare name, so
            // ImportNet adds the extension itself. A readable stream holding the wrong type throws
            // SerializationException, unlike a missing file, which gives null.
            using (FileStream Out = File.Create(NetFile + ".ccnet"))
                new BinaryFormatter().Serialize(Out, new StringBuilder("not a net"));
            Assert.Throws<SerializationException>(() => CCNetwork.ImportNet(NetFile));
        }
    }
}
