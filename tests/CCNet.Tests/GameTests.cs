using System;
using System.IO;
using System.Linq;
using CCNet;
using GameExample;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CCNet.LevelsPack;

// The engine stand-in keeps its objects and settings in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CCNet.Tests
{
    public class GameTests : IDisposable
    {
        readonly GameHost Host;

        public GameTests()
        {
            // The path is set before the host is built, so its first start finds an empty folder
            // of its own. The unique name keeps a SaveGame written by one test from being read by
            // another.
            Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GameTests" + Guid.NewGuid())).FullName;
            Host = new GameHost();
        }

        public void Dispose()
        {
            foreach (GameObject Root in new[] { Host.Controller, Host.MainCamera, Host.InfoDitch, Host.ButtonOk })
                UnityEngine.Object.Destroy(Root);
        }

        // Starts a level of the given type on the net.
        LevelParams Play(CCNetwork MyNet, GameType Type, float ValueA = 0, float ValueB = 0, int Moves = -1)
        {
            LevelParams Level = new LevelParams(MyNet, Type == GameType.SandBox);
            Level.MyGameType = Type;
            Level.ValueA = ValueA;
            Level.ValueB = ValueB;
            Level.Moves = Moves;
            Host.Play(Level);
            return Level;
        }

        static string[] LevelsOf(LevelsPack MyPack)
        {
            // Reduces each level to its type, state and net name code, so two packs are compared
            // by these values and not by object identity.
            return MyPack.GetSortedLevels(true, false, false, CompareType.LevelType).Select(Level => Level.MyGameType + " " + Level.MyGameState + " " + Level.NetPointer.GetNetNameCode()).ToArray();
        }

        [Fact]
        public void FirstStartLoadsTheDefaultLevels()
        {
            LevelsPack Defaults = Host.Utilities.MyGameData.Levels;
            // With no save in the new folder, the host starts from the defaults and leaves the
            // system-info flag unset; CorruptSaveFallsBackToTheDefaults shows a broken save
            // setting it.
            Assert.False(Host.Utilities.MySystemInfo.GetIsSet());
            Assert.Equal(new[] { GameType.SetAttractors, GameType.SetCycleLength, GameType.SetEnergy, GameType.OpDOWNOnEnergy, GameType.OpDOWNOnAttractors },
                Defaults.GetSortedLevels(true, false, false, CompareType.LevelType).Select(Level => Level.MyGameType));
            foreach (LevelParams Level in Defaults.GetSortedLevels(false, true, false, CompareType.LevelType))
            {
                Assert.NotEqual("", Level.Solution);
                Host.Play(Level);
                // The starting net must not already meet the target, so the win below comes from
                // the solution's commands.
                Assert.False(Host.Game.CheckWinCondition());
                foreach (string Line in Level.Solution.Split('\n'))
                {
                    // A solution line is the text of the network command that solves the level.
                    NetworkCommand Command = GameHost.ReadCommand(Line);
                    // Reading a line and printing the command must give back the same text.
                    Assert.Equal(Line, Command.ToString());
                    // ExecuteMe runs on the host's live net and reports success, so a refused step
                    // fails here rather than at the win check.
                    Assert.True(Command.ExecuteMe(Host.Network.MyCCNetwork));
                }
                Assert.True(Host.Game.CheckWinCondition());
            }
            Assert.All(Defaults.GetSortedLevels(false, false, false, CompareType.LevelType), Level => Assert.True(Level.Moves > 0));
        }

        [Fact]
        public void SavedGameLoadsBackItsLevelsAndVolumes()
        {
            GlobalUtilities.GameData MyData = Host.Utilities.MyGameData;
            MyData.MusicLevel = 0.7f;
            MyData.SoundLevel = 0.1f;
            LevelParams First = MyData.Levels.GetSortedLevels(true, false, false, CompareType.LevelType)[0];
            // Levels are addressed by their hash code. Won has to survive the save and load,
            // because LevelsOf includes the state.
            MyData.Levels.SetLevelState(First.GetHashCode(), GameState.Won);
            MyData.Save(Host.Utilities);

            GlobalUtilities.GameData Loaded = new GlobalUtilities.GameData();
            Loaded.Load(Host.Utilities);
            // Exact float equality checks that the volumes come back with no change at all.
            Assert.Equal(0.7f, Loaded.MusicLevel);
            Assert.Equal(0.1f, Loaded.SoundLevel);
            Assert.Equal(LevelsOf(MyData.Levels), LevelsOf(Loaded.Levels));
            Assert.False(Host.Utilities.MySystemInfo.GetIsSet());
        }

        [Fact]
        public void CorruptSaveFallsBackToTheDefaults()
        {
            // The text is written to the file that Load reads the save from.
            File.WriteAllText(Application.persistentDataPath + "/SaveGame", "not a save game");
            GlobalUtilities.GameData Loaded = new GlobalUtilities.GameData();
            Loaded.Load(Host.Utilities);
            // The unreadable file sets the system-info flag, and the levels equal the host's own
            // defaults, which nothing in this test changed.
            Assert.True(Host.Utilities.MySystemInfo.GetIsSet());
            Assert.Equal(LevelsOf(Host.Utilities.MyGameData.Levels), LevelsOf(Loaded.Levels));
        }

        [Theory]
        [InlineData(GameType.SetAttractors, 3, 3, true)]
        [InlineData(GameType.SetAttractors, 1, 2, false)]
        [InlineData(GameType.SetCycleLength, 2, 2, true)]
        [InlineData(GameType.SetCycleLength, 3, 4, false)]
        [InlineData(GameType.SetEnergy, 0.4f, 0.6f, true)]
        [InlineData(GameType.SetEnergy, 0, 0.4f, false)]
        [InlineData(GameType.OpUPOnAttractors, 0, 0, true)]
        [InlineData(GameType.OpDOWNOnAttractors, 0, 0, false)]
        [InlineData(GameType.OpUPOnEnergy, 0, 0, true)]
        [InlineData(GameType.OpDOWNOnEnergy, 0, 0, false)]
        [InlineData(GameType.SandBox, 0, 0, false)]
        public void WinCheckFollowsTheGameTypeAndRecordsTheState(GameType Type, float ValueA, float ValueB, bool Win)
        {
            // The loop has 3 attractors, a biggest cycle of 2 and a mean energy of 0.5.
            LevelParams Level = Play(NetworkTests.MakeLoop(), Type, ValueA, ValueB);
            // With the loop's values, the attractor count 3 lies in 3..3 but not in 1..2, cycle 2
            // in 2..2 but not in 3..4, and energy 0.5 in 0.4..0.6 but not in 0..0.4. The Op types
            // need more than one attractor, exactly one attractor, non-zero energy or zero energy,
            // so of those only the two UP types win. The sandbox never wins.
            Assert.Equal(Win, Host.Game.CheckWinCondition());
            // Even the sandbox, which never wins, records TriedNFailed after a check.
            Assert.Equal(Win ? GameState.Won : GameState.TriedNFailed, Level.MyGameState);
        }

        [Fact]
        public void WinAfterTheSolutionAndLossAfterAWinKeepTheirStates()
        {
            LevelParams Level = Play(NetworkTests.MakeLoop(), GameType.SetAttractors, 3, 3);
            // When the solution has been shown, a win is recorded as WonWithSolution instead of
            // Won.
            Host.Game.ShowedSolution = true;
            Assert.True(Host.Game.CheckWinCondition());
            Assert.Equal(GameState.WonWithSolution, Level.MyGameState);
            // The two-node net from MakeNet(2) fails the three-attractor target, and the loss
            // leaves WonWithSolution in place.
            Host.Network.MyCCNetwork = NetworkTests.MakeNet(2);
            Assert.False(Host.Game.CheckWinCondition());
            Assert.Equal(GameState.WonWithSolution, Level.MyGameState);
        }

        [Fact]
        public void UsedUpMovesNeverWin()
        {
            LevelParams Level = Play(NetworkTests.MakeLoop(), GameType.SetAttractors, 3, 3, 2);
            // GetMovesLeft(false) only reads the count; with true it takes a move first and
            // returns what is left: 2, then 1, then 0.
            Assert.Equal(2, Host.Game.GetMovesLeft(false));
            Assert.Equal(1, Host.Game.GetMovesLeft(true));
            Assert.Equal(0, Host.Game.GetMovesLeft(true));
            // A win is still allowed with 0 moves left.
            Assert.True(Host.Game.CheckWinCondition());
            // A further move from 0 gives -1, and later calls stay at -1.
            Assert.Equal(-1, Host.Game.GetMovesLeft(true));
            Assert.Equal(-1, Host.Game.GetMovesLeft(true));
            // Without this reset the earlier Won would be kept, as
            // WinAfterTheSolutionAndLossAfterAWinKeepTheirStates shows, and TriedNFailed could not
            // be observed.
            Level.MyGameState = GameState.NotPlayed;
            Assert.False(Host.Game.CheckWinCondition());
            Assert.Equal(GameState.TriedNFailed, Level.MyGameState);

            // A level started with the default Moves of -1 reports -1 without counting down and
            // can still be won. So the loss above comes from moves used up, not from the value -1
            // itself.
            Play(NetworkTests.MakeLoop(), GameType.SetAttractors, 3, 3);
            Assert.Equal(-1, Host.Game.GetMovesLeft(true));
            Assert.True(Host.Game.CheckWinCondition());
        }

        [Theory]
        [InlineData(GameType.SandBox, 0, 0, "Sandbox Level. No Win Condition")]
        [InlineData(GameType.SetAttractors, 3, 3, "Make the total cout of the attractors equal to 3. Current : 3.00")]
        [InlineData(GameType.SetAttractors, 1, 2, "Make the total cout of the attractors to be between 1 and 2. Current : 3.00")]
        [InlineData(GameType.SetCycleLength, 1, 1, "Make the length of the biggest cycle equal to 1. Current : 2.00")]
        [InlineData(GameType.SetCycleLength, 1, 3, "Make the length of the biggest cycle to be between 1 and 3. Current : 2.00")]
        [InlineData(GameType.SetEnergy, 1, 1, "Make the mean energy of the net equal to 1. Current : 0.50")]
        [InlineData(GameType.SetEnergy, 0, 1, "Make the mean energy of the net to be between 0 and 1. Current : 0.50")]
        [InlineData(GameType.OpUPOnAttractors, 0, 0, "You Play as a Constructor. When the moves finish, have more than one attractors in the Net. Current : 3.00")]
        [InlineData(GameType.OpDOWNOnAttractors, 0, 0, "You Play as a Destroyer. When the moves finish, have only one attractor in the Net. Current : 3.00")]
        [InlineData(GameType.OpUPOnEnergy, 0, 0, "You Play as a Constructor. When the moves finish, have a non zero mean energy. Current : 0.50")]
        [InlineData(GameType.OpDOWNOnEnergy, 0, 0, "You Play as a Destroyer. When the moves finish, have a mean energy of zero. Current : 0.50")]
        public void WinTextNamesTheTargetAndTheCurrentValue(GameType Type, float ValueA, float ValueB, string Text)
        {
            LevelParams Level = Play(NetworkTests.MakeLoop(), Type, ValueA, ValueB);
            // The wording is matched character for character. The target is printed as given, such
            // as 1, while the current value has two decimals: 3.00, 2.00 or 0.50. Equal bounds
            // read "equal to" and differing bounds read "between".
            Assert.Equal(Text, Host.Network.GetWinConditionString(Level));
        }

        [Fact]
        public void ScrollerDataListsStatesAndAttractorsInHex()
        {
            Host.Network.MyCCNetwork = NetworkTests.MakeLoop();
            // With true, the loop lists its four states, 0 to 3; with false, it lists one line for
            // each of its three attractors.
            Assert.Equal("0\n1\n2\n3", Host.Network.GetScrollerData(true));
            Assert.Equal("0\n1\n2", Host.Network.GetScrollerData(false));
            Host.Network.MyCCNetwork = NetworkTests.MakeNet(5);
            // Five nodes give 2^5 = 32 states, 00 to 1F, printed with two hex digits, while the
            // loop's four states printed with one.
            Assert.Equal(string.Join("\n", Enumerable.Range(0, 32).Select(State => State.ToString("X2"))), Host.Network.GetScrollerData(true));
            Host.Network.MyCCNetwork = NetworkTests.MakeNet(0);
            // A net with no nodes gives an empty string, not an empty line.
            Assert.Equal("", Host.Network.GetScrollerData(false));
        }

        // Plays a sandbox level on the loop, edits its net to a single edge and saves it.
        LevelsPack SaveEditedSandbox(bool SoloLevelOnTheLoop)
        {
            // The host's levels are replaced by this fresh pack, so UpdateSaveLevel works on it
            // alone.
            LevelsPack MyPack = Host.Utilities.MyGameData.Levels = new LevelsPack("");
            CCNetwork Loop = NetworkTests.MakeLoop();
            LevelParams Level = new LevelParams(Loop, true);
            MyPack.AddNewNet(Loop);
            MyPack.AddLevel(Level);
            if (SoloLevelOnTheLoop)
                MyPack.AddLevel(new LevelParams(Loop, false));
            Host.Game.SetupLevel(Level);
            // Only this sandbox state leads to a save; in PlayingSolo, UpdateSaveLevel saves
            // nothing, as SandboxSaveReplacesTheLevelAndItsUnusedNet shows.
            Host.Game.SetNewState(GameController.GameState.PlayingSandBox);
            Host.Network.MyCCNetwork = NetworkTests.MakeNet(2, 0, 1);
            Host.Game.UpdateSaveLevel();
            return MyPack;
        }

        [Fact]
        public void SandboxSaveReplacesTheLevelAndItsUnusedNet()
        {
            LevelsPack MyPack = SaveEditedSandbox(false);
            LevelParams Saved = MyPack.GetSortedLevels(false, false, true, CompareType.Nodes).Single();
            // The saved level points at the host's net itself, and the loop, which no other level
            // uses, is gone from the pack's nets.
            Assert.Same(Host.Network.MyCCNetwork, Saved.NetPointer);
            Assert.Same(Host.Network.MyCCNetwork, MyPack.GetNetworksReferences().Values.Single());
            // RelativeDate is set at the time of saving and is checked here to the day.
            Assert.Equal(DateTime.Now.Date, Saved.RelativeDate.Date);

            // Outside the sandbox nothing is saved.
            Host.Game.SetupLevel(Saved);
            Host.Game.SetNewState(GameController.GameState.PlayingSolo);
            Host.Network.MyCCNetwork = NetworkTests.MakeLoop();
            Host.Game.UpdateSaveLevel();
            // The very same instance remains: the solo save replaced nothing.
            Assert.Same(Saved, MyPack.GetSortedLevels(true, false, false, CompareType.Nodes).Single());
        }

        [Fact]
        public void SandboxSaveKeepsANetThatAnotherLevelUses()
        {
            LevelsPack MyPack = SaveEditedSandbox(true);
            // The loop stays for the solo level, next to the new net: two nets.
            Assert.Equal(2, MyPack.GetNetworksReferences().Count);
            // A level made with false comes out as SetAttractors and sorts ahead of the sandbox
            // level.
            Assert.Equal(new[] { GameType.SetAttractors, GameType.SandBox }, MyPack.GetSortedLevels(true, false, false, CompareType.LevelType).Select(Level => Level.MyGameType));
        }

        static ScrollerController MakeScroller(string Lines)
        {
            GameObject Panel = new GameObject("StatesScroller", typeof(RectTransform));
            GameObject Scroller = GameHost.Child(Panel.transform, "Scroller", typeof(RectTransform), typeof(ScrollRect), typeof(ScrollerController));
            GameObject Content = GameHost.Child(Scroller.transform, "Content", typeof(RectTransform));
            GameHost.Child(Content.transform, "Text", typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = Lines;
            ScrollerController MyScroller = Scroller.GetComponent<ScrollerController>();
            GameHost.Start(MyScroller);
            return MyScroller;
        }

        [Fact]
        public void ScrollerSelectionStepsAndClampsToItsLines()
        {
            ScrollerController MyScroller = MakeScroller("0A\n0B\n0C\n10");
            // Four lines give a highest index of 3.
            Assert.Equal(3, MyScroller.GetMax());
            // GetSelection(true) reads the selected line as hex, so 0A gives 10; false reads it as
            // decimal, so the last line, 10, gives 16 with true and 10 with false.
            Assert.Equal(10, MyScroller.GetSelection(true));
            // (false, true) steps one line on, to 0B, which reads as 11.
            Assert.Equal(1, MyScroller.UpdateSelection(false, true, 0));
            Assert.Equal(11, MyScroller.GetSelection(true));
            // (true, false) steps back and stops at 0.
            Assert.Equal(0, MyScroller.UpdateSelection(true, false, 0));
            Assert.Equal(0, MyScroller.UpdateSelection(true, false, 0));
            Assert.Equal(3, MyScroller.UpdateSelection(false, false, 9));
            Assert.Equal(16, MyScroller.GetSelection(true));
            Assert.Equal(10, MyScroller.GetSelection(false));
            // A step on from the last line stays at 3.
            Assert.Equal(3, MyScroller.UpdateSelection(false, true, 0));

            ScrollerController Empty = MakeScroller("");
            // Empty text has no lines, so both calls give -1.
            Assert.Equal(-1, Empty.GetMax());
            Assert.Equal(-1, Empty.GetSelection(true));
        }

        [Fact]
        public void ButtonStatesWrapAndIgnoreAStateOutOfRange()
        {
            ButtonController MyButton = Host.Button("ButtonTooltip");
            MyButton.SpritesList = Enumerable.Range(0, 3).Select(Index => new Sprite()).ToList();
            GameHost.Child(MyButton.transform, "Gradient", typeof(Image));
            Image Icon = GameHost.Child(MyButton.transform, "Icon", typeof(Image)).GetComponent<Image>();
            // Three states on this button, starting at 1.
            ButtonController.ButtonStateHolder Holder = new ButtonController.ButtonStateHolder(3, 1, MyButton);
            MyButton.MyButtonState = Holder;

            // The next state goes from 1 to 2, then wraps from 2 to 0.
            Assert.Equal(2, Holder.NextState());
            Assert.Equal(0, Holder.NextState());
            Holder.SetState(2);
            Assert.Equal(2, Holder.GetState());
            // Setting a state shows that state's sprite on the Icon child.
            Assert.Same(MyButton.SpritesList[2], Icon.sprite);
            // 3 is outside 0 to 2, so both the state and the icon stay at 2.
            Holder.SetState(3);
            Assert.Equal(2, Holder.GetState());
            Assert.Same(MyButton.SpritesList[2], Icon.sprite);
        }

        [Fact]
        public void EdgeEditFlagsAreSetOneByOne()
        {
            EdgeController Edge = new GameObject("E_0", typeof(EdgeController)).GetComponent<EdgeController>();
            Edge.SetEditable(EdgeController.EditableType.Existence, false);
            Edge.SetEditable(EdgeController.EditableType.Rerouting, false);
            // Each flag is set on its own: clearing Existence and Rerouting leaves Excitation set,
            // and turning Rerouting back on leaves Excitation cleared.
            Assert.False(Edge.GetEditable(EdgeController.EditableType.Existence));
            Assert.False(Edge.GetEditable(EdgeController.EditableType.Rerouting));
            Assert.True(Edge.GetEditable(EdgeController.EditableType.Excitation));
            Edge.SetEditable(EdgeController.EditableType.Excitation, false);
            Edge.SetEditable(EdgeController.EditableType.Rerouting, true);
            Assert.False(Edge.GetEditable(EdgeController.EditableType.Excitation));
            Assert.True(Edge.GetEditable(EdgeController.EditableType.Rerouting));
            // Dispose destroys only the host's roots, so this loose object is destroyed here to
            // leave the static object list as it was.
            UnityEngine.Object.Destroy(Edge.gameObject);
        }
    }
}
