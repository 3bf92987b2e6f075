/*
 * Checks the interface that turns a saved pack of networks into inputs, actions and rewards. Each
 * test saves a fresh pack of the three-node chain and ring, builds the interface on it and usually
 * selects the chain. Inputs hold 7 values per node and then 4 per ordered pair of distinct nodes,
 * so with three nodes the node slots run from 0 to 20 and the pair ports start at 21, in the order
 * 01, 02, 10, 12, 20, 21. An action is a list of floats: -1 alone does nothing, a node slot with a
 * value sets that node, and a port with a kind, and sometimes a target port, edits an edge.
 * TakeAction changes the net and returns node values, port values and a result triple, while
 * Action2Inputs only marks slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CCNet;
using Xunit;

namespace CCNet.Tests
{
    public class CNTKInterfaceTests
    {
        // The chain 0->1->2 ends every state in 0; the ring 0->1->2->0 has four attractors.
        static readonly CCNetwork Chain = NetworkTests.MakeNet(3, 0, 1, 1, 2);
        static readonly CCNetwork Ring = NetworkTests.MakeNet(3, 0, 1, 1, 2, 2, 0);

        // Saves the pack in the folder that the interface reads, as the README's example does.
        static CNTKInterface MakeInterface(bool OnEnergy = false, params CCNetwork[] Nets)
        {
            // Every test writes into this one fixed folder. The attribute in GameTests turns off
            // parallel runs for the whole assembly, so two tests never write here at once.
            string NetsPath = Path.GetFullPath(@"D:/VisualWork/Projects/CogniChessTest/OutNets/");
            Directory.CreateDirectory(NetsPath);
            LevelsPack MyPack = new LevelsPack(NetsPath);
            if (Nets.Length == 0)
                Nets = new[] { Chain, Ring };
            foreach (CCNetwork MyNet in Nets)
            {
                MyPack.AddNewNet(MyNet.CloneMe());
                MyPack.AddLevel(new LevelsPack.LevelParams(MyNet.CloneMe(), false));
            }
            MyPack.SaveMe(NetsPath, true);
            // The interface is sized by the first net's node count: 3 for the default pack, and 1
            // in RewardStaysFiniteWhenTheBestNetIsThisOne.
            return new CNTKInterface(Nets[0].GetNodesCount(), OnEnergy, 0);
        }

        static CNTKInterface OnChain()
        {
            CNTKInterface MyInterface = MakeInterface();
            // The chain is chosen by its hash code, which is also the ID that the interface lists
            // for it.
            MyInterface.Test_NextInSeries(Chain.GetHashCode());
            return MyInterface;
        }

        [Fact]
        public void InterfaceTrainsOnThePackInItsFolder()
        {
            CNTKInterface MyInterface = MakeInterface();
            // 3 nodes give 3*7 = 21 node inputs, and the 3*2 = 6 ordered pairs of distinct nodes
            // give 6*4 = 24 port inputs, 45 in all.
            Assert.Equal(3 * 7 + 3 * 2 * 4, MyInterface.GetInputsCount());
            Assert.Contains("NumberNets : 2\n", MyInterface.CheckData());
            Assert.Contains("NumberLevels : 0\n", MyInterface.CheckData());
            // Both sides are sorted, so the order in which the interface lists its IDs is not
            // tested.
            Assert.Equal(new[] { Chain.GetHashCode(), Ring.GetHashCode() }.OrderBy(Hash => Hash), MyInterface.Test_GetNetsIDs().OrderBy(Hash => Hash));
            MyInterface.Test_NextInSeries(Ring.GetHashCode());
            // With OnEnergy false, the ring's true score is its count of four attractors as text;
            // with OnEnergy true, below, it is the ring's mean energy.
            Assert.Equal("4", MyInterface.GetTrueScore());
            MyInterface = MakeInterface(true);
            MyInterface.Test_NextInSeries(Ring.GetHashCode());
            Assert.Equal(Ring.GetMeanEnergy().ToString(), MyInterface.GetTrueScore());
        }

        [Fact]
        public void NextNetWrapsAround()
        {
            CNTKInterface MyInterface = MakeInterface();
            string First = MyInterface.GetTrueScore();
            // The chain, first in the pack, is loaded first.
            Assert.Equal("1", First);
            // With two nets, the first step reaches the ring, whose score differs from the chain's
            // 1, and the second step comes back round to the chain.
            MyInterface.LoadNextNet();
            Assert.NotEqual(First, MyInterface.GetTrueScore());
            MyInterface.LoadNextNet();
            Assert.Equal(First, MyInterface.GetTrueScore());
        }

        [Fact]
        public void ActionsCoverEveryEditOfTheNet()
        {
            List<List<float>> AllActions = OnChain().GetAllPossibleActions();
            // Ports start at 3*7 = 21, four values for each of the pairs 01, 02, 10, 12, 20, 21.
            Assert.Equal(new List<float> { -1 }, AllActions[0]);
            Assert.Equal(18, AllActions.Count(Action => Action[0] >= 0 && Action[0] < 21));
            // Slot 7 is the first of node 1's seven slots, so {7, 2} gives node 1 the value 2.
            Assert.Contains(new List<float> { 7, 2 }, AllActions);
            Assert.DoesNotContain(new List<float> { 7, 1 }, AllActions);
            // Kinds 0 and 1 are offered only on the chain's own edges, 0->1 at port 21 and 1->2 at
            // port 33, and kind 0 carries one more value, here 0.
            Assert.Equal(new[] { "21 0 0", "33 0 0" }, Strings(AllActions, 0));
            Assert.Equal(new[] { "21 1", "33 1" }, Strings(AllActions, 1));
            // Kind 2 takes an existing edge to one of the four absent pairs 02, 10, 20 and 21,
            // named by their ports 25, 29, 37 and 41; kind 3 is offered on those absent ports
            // alone.
            Assert.Equal(new[] { "21 2 25", "21 2 29", "21 2 37", "21 2 41", "33 2 25", "33 2 29", "33 2 37", "33 2 41" }, Strings(AllActions, 2));
            Assert.Equal(new[] { "25 3", "29 3", "37 3", "41 3" }, Strings(AllActions, 3));
        }

        static IEnumerable<string> Strings(List<List<float>> AllActions, int Kind)
        {
            // Keeps only edge actions, whose first value is 21 or more, and prints each with its
            // floats joined by spaces, so 21f prints as 21.
            return AllActions.Where(Action => Action[0] >= 21 && Action[1] == Kind).Select(Action => string.Join(" ", Action));
        }

        [Theory]
        [InlineData(new float[] { 7, 2 }, 0, new float[] { 0, 0, 1, 0 })]
        [InlineData(new float[] { 21, 0, 0 }, 0, new float[] { 0, 0, 0, 1 })]
        [InlineData(new float[] { 21, 1 }, 0, new float[] { -1, -1, -1, -1 })]
        [InlineData(new float[] { 21, 2, 25 }, 4, new float[] { 0, 0, 1, 0 })]
        [InlineData(new float[] { 21, 2, 41 }, 20, new float[] { 0, 0, 1, 0 })]
        [InlineData(new float[] { 29, 3 }, 8, new float[] { 0, 0, 1, 0 })]
        [InlineData(new float[] { -1 }, 0, new float[] { 0, 0, 1, 0 })]
        public void TakenActionChangesTheNetAndGivesRewards(float[] Action, int Port, float[] PortAfter)
        {
            CNTKInterface MyInterface = OnChain();
            List<List<float>> Result = MyInterface.TakeAction(Action.ToList(), false);
            Assert.Equal(3, Result.Count);
            Assert.Equal(21, Result[0].Count);
            // Port values start at offset 0 for port 21, so the offset is the port minus 21: 25
            // lands at 4, 29 at 8 and 41 at 20. Kind 1 leaves -1 in all four values of the edge.
            Assert.Equal(PortAfter, Result[1].GetRange(Port, 4));
            Assert.Equal(3, Result[2].Count);
            // Of the three values, the first is the reward, the second is 1 in every case here,
            // and the third is the true score after the action.
            Assert.Equal(1, Result[2][1]);
            Assert.Equal(MyInterface.GetTrueScore(), Result[2][2].ToString());
        }

        [Fact]
        public void TakenThresholdIsOnTheNode()
        {
            List<List<float>> Result = OnChain().TakeAction(new List<float> { 7, 2 }, false);
            // Value 2 shows as a 1 in the second of node 1's slots, 7 to 13.
            Assert.Equal(new float[] { 0, 1, 0, 0, 0, 0, 0 }, Result[0].GetRange(7, 7));
        }

        [Fact]
        public void OverReducingClearsOnlyTheTouchedEdges()
        {
            CNTKInterface MyInterface = OnChain();
            MyInterface.TakeAction(new List<float> { 21, 1 }, true);
            // The edge 1->2 moves down to ID 0 and keeps its actions.
            Assert.Contains(new List<float> { 33, 1 }, MyInterface.GetAllPossibleActions(false, true));
            // Kind 3 on the absent pair 02 adds an edge there, after which no action on port 25 is
            // offered.
            MyInterface.TakeAction(new List<float> { 25, 3 }, true);
            Assert.DoesNotContain(MyInterface.GetAllPossibleActions(false, true), Action => Action[0] == 25);
        }

        [Fact]
        public void RewardStaysFiniteWhenTheBestNetIsThisOne()
        {
            // One-node nets all hash alike, so the future pool holds one net, with one of the
            // thresholds tried here.
            CNTKInterface MyInterface = MakeInterface(true, NetworkTests.MakeNet(1));
            // Each value from 1 to 7 goes to slot 0, the only node, and the reward, the first
            // value of the third list, is checked for NaN.
            for (int Threshold = 1; Threshold <= 7; Threshold++)
                Assert.False(float.IsNaN(MyInterface.TakeAction(new List<float> { 0, Threshold }, false)[2][0]));
        }

        [Fact]
        public void RefusedCommandThrows()
        {
            CNTKInterface MyInterface = OnChain();
            // Kind 3 is offered only on absent pairs, and port 21 is the existing edge 0->1, so
            // this command is refused. Assert.Throws matches the plain Exception type exactly.
            Exception Refused = Assert.Throws<Exception>(() => MyInterface.TakeAction(new List<float> { 21, 3 }, false));
            Assert.Equal("Did not work...", Refused.Message);
        }

        [Fact]
        public void ActionInputsMarkTheTouchedSlotsAndLeaveTheNet()
        {
            CNTKInterface MyInterface = OnChain();
            // Taken with -1 before any other call, so it can be compared with the same call at the
            // end.
            List<List<float>> Before = MyInterface.Action2Inputs(new List<float> { -1 });
            List<List<float>> Rerouted = MyInterface.Action2Inputs(new List<float> { 21, 2, 25 });
            // Offsets 0 to 3 are port 21 and offsets 4 to 7 are port 25, the two ports that the
            // reroute touches.
            Assert.Equal(new float[] { 0, -1, 1, 0, -1, 0, 1, 0 }, Rerouted[1].GetRange(0, 8));
            Assert.Equal(new float[] { -1, 0, 1, 0 }, MyInterface.Action2Inputs(new List<float> { 29, 3 })[1].GetRange(8, 4));
            Assert.Equal(new float[] { 0, 0, -1, 1 }, MyInterface.Action2Inputs(new List<float> { 21, 0, 0 })[1].GetRange(0, 4));
            Assert.Equal(new float[] { 0, -1, 1, 0 }, MyInterface.Action2Inputs(new List<float> { 21, 1 })[1].GetRange(0, 4));
            // Index 8 is 7 + 1, node 1's slot for the value 2, the one that {7, 2} touches.
            Assert.Equal(-1, MyInterface.Action2Inputs(new List<float> { 7, 2 })[0][8]);
            // None of these calls changed the net: the inputs for -1 are as before and the chain
            // still scores 1.
            Assert.Equal(Before, MyInterface.Action2Inputs(new List<float> { -1 }));
            Assert.Equal("1", MyInterface.GetTrueScore());
        }
    }
}
