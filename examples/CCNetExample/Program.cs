/*
 * Exercises the CCNet library end to end. Five nets come from one seeded generator, and AllNets is
 * shared by every later step. The first net is cloned, the clone is edited by a fixed command
 * list, then written with ExportNet and read back with ImportNet. Nets 1, 2 and 4 become levels of
 * a pack that is saved to NetsPath and loaded again before its levels are printed. Last, a
 * CNTKInterface lists its possible actions, counted by kind, and takes the final one; the load
 * reads the folder SaveMe has just written, so those two calls keep their order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CCNet;

namespace CCNetExample
{
    class Program
    {
        // The folder that CNTKInterface reads its pack from; on Linux it resolves under the current
        // directory.
        static readonly string NetsPath = Path.GetFullPath(@"D:/VisualWork/Projects/CogniChessTest/OutNets/");

        static void Main()
        {
            // With a fixed seed, System.Random gives the same sequence of numbers on each run.
            Random MyRandom = new Random(7);
            List<CCNetwork> AllNets = new List<CCNetwork>();
            Console.WriteLine("Random nets:");
            for (int CurrNet = 0; CurrNet < 5; CurrNet++)
            {
                CCNetwork NewNet = new CCNetwork(4, 5, MyRandom);
                AllNets.Add(NewNet);
                Console.WriteLine("  " + NewNet.GetNetNameCode() + "  cycles: " + NewNet.GetAllCyclesInString());
            }

            Console.WriteLine("Edits:");
            // The edits work on the net CloneMe returns; AllNets[0] itself is never handed to a
            // command.
            CCNetwork EditNet = AllNets[0].CloneMe();
            NetworkCommand[] AllCommands =
            {
                new NetworkCommand(NetworkCommand.CommandTypes.AddNode),
                new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, 0, 4, -1),
                new NetworkCommand(NetworkCommand.CommandTypes.AddEdge, 1, 1, -1),
                new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 2),
                new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 0, -1),
                new NetworkCommand(NetworkCommand.CommandTypes.RerouteEdge, 5, 4, 2),
                new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, 0),
                new NetworkCommand(NetworkCommand.CommandTypes.RemoveNode, 4),
                new NetworkCommand(NetworkCommand.CommandTypes.SkipTurn)
            };
            foreach (NetworkCommand CurrCommand in AllCommands)
            {
                // A false result is only printed and the loop goes on, so each command meets the
                // net as the commands before it left it, whether they were refused or not.
                bool Result = CurrCommand.ExecuteMe(EditNet);
                Console.WriteLine("  " + CurrCommand + " -> " + (Result ? "done" : "refused") + "  " + EditNet.GetNetNameCode());
            }

            // ExportNet writes into this folder, so it is made first; CreateDirectory does nothing
            // when the folder already exists.
            Directory.CreateDirectory(NetsPath);
            EditNet.ExportNet(NetsPath + "EditedNet");
            CCNetwork ImportedNet = CCNetwork.ImportNet(NetsPath + "EditedNet");
            // Equals compares the net read back with the one in memory, so true means the round
            // trip kept what Equals looks at.
            Console.WriteLine("Exported and imported: " + ImportedNet.GetNetNameCode() + ", same net: " + ImportedNet.Equals(EditNet));

            // One level for each game type that needs no trained model. A solo level's target is the
            // value its net reaches after its solution's commands.
            LevelsPack MyLevelsPack = new LevelsPack(NetsPath);
            AddSoloLevel(MyLevelsPack, AllNets[1], LevelsPack.GameType.SetAttractors, new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 2, -1));
            AddSoloLevel(MyLevelsPack, AllNets[4], LevelsPack.GameType.SetCycleLength, new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, 3, -1));
            AddSoloLevel(MyLevelsPack, AllNets[2], LevelsPack.GameType.SetEnergy, new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, 0, 2));
            // AllNets[4] and AllNets[1] each back both a solo and an opponent level, so AddNewNet
            // is given each of them twice.
            AddOpponentLevel(MyLevelsPack, AllNets[4], LevelsPack.GameType.OpDOWNOnAttractors);
            AddOpponentLevel(MyLevelsPack, AllNets[1], LevelsPack.GameType.OpDOWNOnEnergy);
            MyLevelsPack.SaveMe(NetsPath, true);

            LevelsPack LoadedPack = LevelsPack.LoadMe(NetsPath, true);
            Console.WriteLine("Saved and loaded pack in " + NetsPath + ":");
            foreach (LevelsPack.LevelParams CurrLevel in LoadedPack.GetSortedLevels(true, false, false, LevelsPack.CompareType.LevelType))
            {
                // AddSoloLevel joins solution lines with a newline, so they are put on one line
                // here; a level with an empty Solution prints none.
                Console.WriteLine("  " + CurrLevel.MyGameType + " on " + CurrLevel.NetPointer.GetNetNameCode() + ", target " + CurrLevel.ValueA +
                    ", moves " + CurrLevel.Moves + (CurrLevel.Solution == "" ? "" : ", solution: " + CurrLevel.Solution.Replace("\n", " ")));
            }

            CNTKInterface MyInterface = new CNTKInterface(4, false, 0);
            Console.Write(MyInterface.CheckData());
            List<List<float>> AllActions = MyInterface.GetAllPossibleActions();
            // Node actions hold 7*node and a threshold; edge actions start at the port offset 7*4.
            Console.WriteLine("Actions: " + AllActions.Count + " (thresholds " + AllActions.Count(Action => Action[0] >= 0 && Action[0] < 28) +
                ", excitation " + AllActions.Count(Action => Action[0] >= 28 && Action[1] == 0) +
                ", removals " + AllActions.Count(Action => Action[0] >= 28 && Action[1] == 1) +
                ", reroutes " + AllActions.Count(Action => Action[0] >= 28 && Action[1] == 2) +
                ", new edges " + AllActions.Count(Action => Action[0] >= 28 && Action[1] == 3) + ")");
            List<float> TakenAction = AllActions[AllActions.Count - 1];
            List<List<float>> NextState = MyInterface.TakeAction(TakenAction, false);
            Console.WriteLine("Took action [" + string.Join(", ", TakenAction) + "], rewards: [" + string.Join(", ", NextState[2]) + "]");
        }

        /// <summary>
        /// Builds a solo level whose target is measured rather than typed in. The solution runs on
        /// a clone of LevelNet, and the clone's attractor count, biggest cycle or mean energy
        /// becomes both ValueA and ValueB. The level keeps LevelNet as given. Moves allows two more
        /// than the solution's length, so one command gives 3.
        /// </summary>
        static void AddSoloLevel(LevelsPack MyLevelsPack, CCNetwork LevelNet, LevelsPack.GameType Type, params NetworkCommand[] Solution)
        {
            CCNetwork SolvedNet = LevelNet.CloneMe();
            foreach (NetworkCommand CurrCommand in Solution)
            {
                // ExecuteMe's result is not checked, so a refused command still counts in Moves
                // and is still written into Solution.
                CurrCommand.ExecuteMe(SolvedNet);
            }
            LevelsPack.LevelParams NewLevel = new LevelsPack.LevelParams(LevelNet, false);
            NewLevel.MyGameType = Type;
            // Every type other than SetAttractors and SetCycleLength takes the mean energy, not
            // only SetEnergy.
            if (Type == LevelsPack.GameType.SetAttractors)
                NewLevel.ValueA = SolvedNet.GetAttractorsCount();
            else if (Type == LevelsPack.GameType.SetCycleLength)
                NewLevel.ValueA = SolvedNet.GetBiggestCycle();
            else
                NewLevel.ValueA = SolvedNet.GetMeanEnergy();
            NewLevel.ValueB = NewLevel.ValueA;
            NewLevel.Moves = Solution.Length + 2;
            NewLevel.Solution = string.Join("\n", Solution.Select(CurrCommand => CurrCommand.ToString()));
            MyLevelsPack.AddNewNet(LevelNet);
            MyLevelsPack.AddLevel(NewLevel);
        }

        /// <summary>
        /// An opponent level gets a fixed 6 moves and no target; ValueA stays as the LevelParams
        /// constructor left it, which the printout shows as the target.
        /// </summary>
        static void AddOpponentLevel(LevelsPack MyLevelsPack, CCNetwork LevelNet, LevelsPack.GameType Type)
        {
            LevelsPack.LevelParams NewLevel = new LevelsPack.LevelParams(LevelNet, false);
            NewLevel.MyGameType = Type;
            NewLevel.Moves = 6;
            MyLevelsPack.AddNewNet(LevelNet);
            MyLevelsPack.AddLevel(NewLevel);
        }
    }
}
