/*
 * Repeats the CCNetExample walk-through against the CCNet_NET3_5 library, with three nets and a
 * pack folder under the system temp path. It uses the same seed and command list, exports and
 * imports the edited net, then saves a pack and loads it back. Its levels are built straight from
 * nets with LevelParams, with no target or move count set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CCNet_NET3_5;

namespace CCNet_NET3_5Example
{
    class Program
    {
        static void Main()
        {
            // The trailing slash lets later names be appended by plain concatenation, as in
            // PackPath + "EditedNet".
            string PackPath = Path.Combine(Path.GetTempPath(), "CCNet_NET3_5Example") + "/";
            Directory.CreateDirectory(PackPath);

            Random MyRandom = new Random(7);
            List<CCNetwork> AllNets = new List<CCNetwork>();
            Console.WriteLine("Random nets:");
            for (int CurrNet = 0; CurrNet < 3; CurrNet++)
            {
                CCNetwork NewNet = new CCNetwork(4, 5, MyRandom);
                AllNets.Add(NewNet);
                Console.WriteLine("  " + NewNet.GetNetNameCode() + "  cycles: " + NewNet.GetAllCyclesInString());
            }

            Console.WriteLine("Edits:");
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
                // A refused command is only printed; the rest still run on the same net.
                bool Result = CurrCommand.ExecuteMe(EditNet);
                Console.WriteLine("  " + CurrCommand + " -> " + (Result ? "done" : "refused") + "  " + EditNet.GetNetNameCode());
            }

            EditNet.ExportNet(PackPath + "EditedNet");
            CCNetwork ImportedNet = CCNetwork.ImportNet(PackPath + "EditedNet");
            Console.WriteLine("Exported and imported: " + ImportedNet.GetNetNameCode() + ", same net: " + ImportedNet.Equals(EditNet));

            LevelsPack MyLevelsPack = new LevelsPack(PackPath);
            foreach (CCNetwork CurrNet in AllNets)
            {
                MyLevelsPack.AddNewNet(CurrNet);
                // Each random net goes into the pack both as a net and as a level built with
                // false; the edited net's level below is built with true.
                MyLevelsPack.AddLevel(new LevelsPack.LevelParams(CurrNet, false));
            }
            MyLevelsPack.AddLevel(new LevelsPack.LevelParams(EditNet, true));
            // Here AddLevel comes before AddNewNet, the reverse of the order in the loop above.
            MyLevelsPack.AddNewNet(EditNet);
            MyLevelsPack.SaveMe(PackPath, true);

            LevelsPack LoadedPack = LevelsPack.LoadMe(PackPath, true);
            Console.WriteLine("Saved and loaded pack in " + PackPath + ":");
            // Levels are sorted by CompareType.Attractors here, where CCNetExample sorts them by
            // LevelType.
            foreach (LevelsPack.LevelParams CurrLevel in LoadedPack.GetSortedLevels(true, false, false, LevelsPack.CompareType.Attractors))
            {
                Console.WriteLine("  " + CurrLevel.MyGameType + " on " + CurrLevel.NetPointer.GetNetNameCode());
            }
        }
    }
}
