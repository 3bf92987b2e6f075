/*
 * Runs the game's scripts from the console, with no engine loop. GameHost builds the scene objects
 * the scripts look up and puts GlobalUtilities, NetworkController and GameController on one
 * Controller object. It then wires their fields and calls Start on Utilities and Game by
 * reflection. Main prints the levels of one sorted list with their win conditions and replays
 * another list's levels by parsing each Solution line back into a NetworkCommand. It then starts
 * one level against the computer and saves, always playing on a clone held by the shared
 * NetworkController.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CCNet;
using UnityEngine;
using UnityEngine.UI;
using static CCNet.LevelsPack;

namespace GameExample
{
    // Builds the few objects of the scene that the scripts read, and starts the scripts as the
    // engine would.
    public class GameHost
    {
        public GameObject Controller, MainCamera, InfoDitch, ButtonOk;
        public GlobalUtilities Utilities;
        public NetworkController Network;
        public GameController Game;

        public GameHost()
        {
            MainCamera = new GameObject("Main Camera", typeof(Sounds));
            InfoDitch = new GameObject("InfoDitch");
            Transform Parent = InfoDitch.transform;
            // Builds the chain InfoDitch, Info0, Info1, Info2, each a child of the one before,
            // since Parent moves down on each pass; only Info2, at depth 2, gets a RectTransform
            // and a Text.
            for (int Depth = 0; Depth < 3; Depth++)
                Parent = Child(Parent, "Info" + Depth, Depth == 2 ? new[] { typeof(RectTransform), typeof(Text) } : new Type[0]).transform;
            ButtonOk = new GameObject("ButtonOk");
            Controller = new GameObject("Controller", typeof(GlobalUtilities), typeof(NetworkController), typeof(GameController));
            Utilities = Controller.GetComponent<GlobalUtilities>();
            Network = Controller.GetComponent<NetworkController>();
            Game = Controller.GetComponent<GameController>();
            // Fields the engine would fill from the scene are set before Start runs at the end of
            // the constructor.
            Utilities.ButtonOk = ButtonOk;
            Utilities.InfoDitch = InfoDitch;
            // The engine's serialiser fills this public field with a new GameData.
            Utilities.MyGameData = new GlobalUtilities.GameData();
            // Button reads Utilities, so these calls must come after Utilities is assigned above.
            Game.SkipTurnController = Button("ButtonSkip");
            Game.AITurnController = Button("ButtonAIMove");
            // Only these two scripts are started, Utilities first; NetworkController gets its net
            // later, from Play.
            Start(Utilities);
            Start(Game);
        }

        public static GameObject Child(Transform Parent, string Name, params Type[] Components)
        {
            GameObject NewChild = new GameObject(Name, Components);
            NewChild.transform.SetParent(Parent, false);
            return NewChild;
        }

        public ButtonController Button(string Name)
        {
            ButtonController NewButton = new GameObject(Name, typeof(Button), typeof(ButtonController)).GetComponent<ButtonController>();
            NewButton.GlobalUtilitiesScript = Utilities;
            return NewButton;
        }

        public static void Start(MonoBehaviour Script)
        {
            // Finds an instance method named Start whatever its access, as the engine calls it. A
            // script with no such method makes GetMethod return null, so the call throws.
            Script.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(Script, null);
        }

        // Starts a level on a copy of its net, as the level panel and ConstructNetwork do.
        public void Play(LevelParams Level)
        {
            Game.SetupLevel(Level);
            Network.MyCCNetwork = Level.NetPointer.CloneMe();
        }

        // The network command of a solution line, which is the text of that command.
        public static NetworkCommand ReadCommand(string Line)
        {
            // Every non-digit becomes a space, so numbers are read in order of appearance: Setting
            // Threshold 3 to 1 gives Values [3, 1]. A minus sign is dropped, so -1 reads as 1.
            int[] Values = new string(Line.Select(Letter => char.IsDigit(Letter) ? Letter : ' ').ToArray()).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            // Only the two prefixes are told apart, and any other line becomes RemoveEdge of its
            // first number; an edge is excitatory (1) only when the line ends in Excitatory.
            return Line.StartsWith("Setting Threshold") ? new NetworkCommand(NetworkCommand.CommandTypes.SetThreshold, Values[0], Values[1])
                : Line.StartsWith("Setting Edge") ? new NetworkCommand(NetworkCommand.CommandTypes.SetExcitatory, Values[0], Line.EndsWith("Excitatory.") ? 1 : -1)
                : new NetworkCommand(NetworkCommand.CommandTypes.RemoveEdge, Values[0]);
        }
    }

    class Program
    {
        static void Main()
        {
            // Checked before GameHost is built, so before any Start runs.
            bool FromSave = File.Exists(Application.persistentDataPath + "/SaveGame");
            GameHost Host = new GameHost();
            LevelsPack Levels = Host.Utilities.MyGameData.Levels;
            Console.WriteLine("Levels" + (FromSave ? " of the save in " + Application.persistentDataPath : ", the defaults") + ":");
            foreach (LevelParams CurrLevel in Levels.GetSortedLevels(true, false, false, CompareType.LevelType))
            {
                // GetWinConditionString is called once the controller holds a clone of this
                // level's net.
                Host.Network.MyCCNetwork = CurrLevel.NetPointer.CloneMe();
                Console.WriteLine("  " + CurrLevel.MyGameType + ", moves " + CurrLevel.Moves + ": " + Host.Network.GetWinConditionString(CurrLevel) + "  [" + CurrLevel.MyGameState + "]");
            }

            Host.Game.SetNewState(GameController.GameState.PlayingSolo);
            foreach (LevelParams CurrLevel in Levels.GetSortedLevels(false, true, false, CompareType.LevelType))
            {
                Console.WriteLine("Playing " + CurrLevel.MyGameType + " on its solution:");
                Host.Play(CurrLevel);
                bool Win = false;
                // Each level here needs Solution lines: an empty Solution splits into one empty
                // line, which leaves ReadCommand no number for Values[0].
                foreach (string Line in CurrLevel.Solution.Split('\n'))
                {
                    GameHost.ReadCommand(Line).ExecuteMe(Host.Network.MyCCNetwork);
                    // The order of GuiMainCtrl.NetworkModified: the win check, then the move counted.
                    Win = Host.Game.CheckWinCondition();
                    Console.WriteLine("  " + Line + "  moves left: " + Host.Game.GetMovesLeft(true));
                }
                // Win holds only the result of the check after the last command.
                Console.WriteLine("  " + Host.Network.GetWinConditionString(CurrLevel) + " -> " + (Win ? "won" : "not won") + "  [" + CurrLevel.MyGameState + "]");
            }

            LevelParams Versus = Levels.GetSortedLevels(false, false, false, CompareType.LevelType)[0];
            Host.Game.SetNewState(GameController.GameState.PlayingAIOp);
            Host.Play(Versus);
            Console.WriteLine("Versus the computer, " + Versus.MyGameType + ": " + (Host.Game.AITurnController.Active ? "the computer's turn" : "your turn"));

            Host.Utilities.MyGameData.Save(Host.Utilities);
            Console.WriteLine("Saved the game in " + Application.persistentDataPath);
        }
    }
}
