/*
 * Runs the rules of a level. SetupLevel records the level, sets the move budget and decides who
 * moves first, and for the OpUP game types it loads a CNTK model that ranks moves.
 * CheckWinCondition tests the network against the level's goal and stamps the level's played
 * state, while GetMovesLeft counts the budget down. On the AI's turn, TakeAIAction lists every
 * legal edit as a float-coded action, picks one at random or by the model's highest score on the
 * inputs that edit would produce, and applies it through NetworkController. Every action code uses
 * one layout: 7 threshold slots per node, then 4 floats for each ordered pair of distinct nodes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CNTK;
using System.IO;

public class GameController : MonoBehaviour {

	GlobalUtilities 		 GlobalUtilitiesScript	   ;
	NetworkController		 NetworkControllerScript   ;
	GuiMainCtrl 		     GuiMainScript  		   ;
	/// <summary>
	/// Loaded in SetupLevel only for the two OpUP game types, and read only by SelectAIAction,
	/// which TakeAIAction calls for every type except the OpDOWN ones. For other types it keeps
	/// whatever model was loaded before, if any.
	/// </summary>
	Function                 MyCNTKModel               ;

	/// <summary>
	/// Values are bit flags, so a state can be tested against a group mask. PlayingSolo is 128 | 8
	/// = 136, and 136 &amp; Playing (128) is non-zero. MainScrSolo (64 | 32 | 5 = 101) matches both
	/// MainScr and Main. The low bits keep the states within one group distinct.
	/// </summary>
	public enum GameState{
		IntroA                            = (1<<4), IntroB = (1<<4) | 1,

		MainScrEmpty                      = (1<<5) | 3,
		MainScrSandBox                    = (1<<6) | (1<<5) | 4,
		MainScrSolo                       = (1<<6) | (1<<5) | 5,
		MainScrAIOp                       = (1<<6) | (1<<5) | 6,

		PlayingSandBox                    = (1<<7) | 7,
		PlayingSolo                       = (1<<7) | 8,
		PlayingAIOp                       = (1<<7) | 9,

		MainScr                           = (1<<5),
		Main                              = (1<<6),
		Playing                           = (1<<7)
	};

	public ButtonController SkipTurnController;
	public ButtonController AITurnController;
	/// <summary>
	/// True while the player may act. SwitchTurns keeps the skip and AI buttons in step with it.
	/// </summary>
	private bool HumanTurn = true;

	/// <summary>
	/// Moves still allowed. It is 0 when the level has no limit, and CheckWinCondition only
	/// evaluates the goal while it is above -1.
	/// </summary>
	int CountingMoves = 0;
	public CCNet.LevelsPack.LevelParams CurrLevel;
	public bool ShowedSolution;
	/// <summary>
	/// Counts skipped turns since SetupLevel, whichever side skipped.
	/// </summary>
	public int AISkipedCnt = 0;

	System.Random MyRandom;


	public GameState MyGameState;
	
	// Use this for initialization
	void Start () {

		GlobalUtilitiesScript		 = GetComponent<GlobalUtilities>			();
		NetworkControllerScript      = GetComponent<NetworkController>          ();
		GuiMainScript                = GetComponent<GuiMainCtrl>                ();

		// Turning off vsync lets targetFrameRate cap rendering at 30 frames per second.
		QualitySettings.vSyncCount                = 0;
		Application.targetFrameRate               = 30;

		MyRandom = new System.Random ();
	}

	// Update is called once per frame
	void Update () {
	}

	public void SetupLevel(CCNet.LevelsPack.LevelParams iLevel){

		CurrLevel = iLevel;

		// When Moves is -1, GetMovesLeft reports -1 from the level's own Moves and never
		// decrements, so the 0 stored here is not counted down.
		if (CurrLevel.Moves == -1)
			CountingMoves = 0;
		else
			CountingMoves = CurrLevel.Moves;

		ShowedSolution = false;
		AISkipedCnt = 0;

		if (CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpUPOnAttractors || CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpUPOnEnergy) { // if the AI opponent uses the NN then do the human turn first
			SwitchTurns(true, false);

			// once the game loads the level then load the proper NN to be used 
			try {
				
				string ResourceName;
				if (CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpUPOnAttractors)
					ResourceName = CurrLevel.NetPointer.GetNodesCount () + "_" + CurrLevel.NetHashID + "UP_ModelOnAttractors";
				else
					ResourceName = CurrLevel.NetPointer.GetNodesCount () + "_" + CurrLevel.NetHashID + "UP_ModelOnEnergy";
				
				// Function.LoadModel reads from a file path. The model bundled as a TextAsset is
				// therefore copied once into persistentDataPath and reused from there on later
				// loads.
				if (!File.Exists (Application.persistentDataPath + "/" + ResourceName + ".dnn")) {
					TextAsset ModelAsset = Resources.Load (ResourceName, typeof(TextAsset)) as TextAsset;

					File.WriteAllBytes (Application.persistentDataPath + "/" + ResourceName + ".dnn", ModelAsset.bytes);
				}
				MyCNTKModel = Function.LoadModel(Application.persistentDataPath + "/" + ResourceName + ".dnn");
			} 
			catch (Exception e) {
				// A failed load is logged and the level still starts without a newly loaded model.
				GlobalUtilitiesScript.MY_PRINTF_EXCEPTIONS(2,e);
			}

		} 
		// if it is the easier levels AI then the AI takes the first turn
		else if (CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpDOWNOnAttractors || CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpDOWNOnEnergy) {
			SwitchTurns (false, true);
		}
	}

	public void SetNewState(GameState NewState){
		MyGameState = NewState;
	}

	public bool CheckWinCondition(){

		bool Win = false;

		// Once the move counter has dropped below -1's threshold the goal is not checked, and the
		// level counts as lost.
		if (CountingMoves > -1) { 

			switch(CurrLevel.MyGameType){
			case CCNet.LevelsPack.GameType.SetAttractors: // solo AI trying to find proper number of attractors
				// Both bounds are inclusive: with ValueA 2 and ValueB 3, two or three attractors
				// win.
				Win = CurrLevel.ValueA <= NetworkControllerScript.MyCCNetwork.GetAttractorsCount () && NetworkControllerScript.MyCCNetwork.GetAttractorsCount () <= CurrLevel.ValueB;
				break;
			case CCNet.LevelsPack.GameType.SetCycleLength: // solo AI trying to at least one cycle of particular length; structure focused
				Win = CurrLevel.ValueA <= NetworkControllerScript.MyCCNetwork.GetBiggestCycle () && NetworkControllerScript.MyCCNetwork.GetBiggestCycle () <= CurrLevel.ValueB;
				break;
			case CCNet.LevelsPack.GameType.SetEnergy: // solo AI trying to make the net not energy redundant; energy focused
				Win = CurrLevel.ValueA <= NetworkControllerScript.MyCCNetwork.GetMeanEnergy () && NetworkControllerScript.MyCCNetwork.GetMeanEnergy () <= CurrLevel.ValueB;
				break;
			case CCNet.LevelsPack.GameType.OpUPOnAttractors:
				Win = NetworkControllerScript.MyCCNetwork.GetAttractorsCount () > 1; 
				break;
			case CCNet.LevelsPack.GameType.OpDOWNOnAttractors:  // case reach 1 attractor
				Win = NetworkControllerScript.MyCCNetwork.GetAttractorsCount () == 1; 
				break;
			case CCNet.LevelsPack.GameType.OpUPOnEnergy:
				Win = NetworkControllerScript.MyCCNetwork.GetMeanEnergy () > 0f;
				break;
			case CCNet.LevelsPack.GameType.OpDOWNOnEnergy:
				Win = NetworkControllerScript.MyCCNetwork.GetMeanEnergy () == 0f;
				break;
				
			default:
				Win = false;
				break;
			}
		}

		// A loss only moves a NotPlayed level to TriedNFailed, so it never downgrades an earlier
		// win. A win always overwrites the state and the date.
		if (!Win) {

			if (CurrLevel.MyGameState == CCNet.LevelsPack.GameState.NotPlayed){
				CurrLevel.MyGameState = CCNet.LevelsPack.GameState.TriedNFailed;
				CurrLevel.RelativeDate = DateTime.Now;
			}
		}
		else if (ShowedSolution) {
			CurrLevel.MyGameState = CCNet.LevelsPack.GameState.WonWithSolution;
			CurrLevel.RelativeDate = DateTime.Now;
		} else {
			CurrLevel.MyGameState = CCNet.LevelsPack.GameState.Won;
			CurrLevel.RelativeDate = DateTime.Now;
		}

		return Win;
	}

	public int GetMovesLeft(bool MoveExecuted){
		// -1 means no move limit, coming either from the level or from the counter.
		if (CurrLevel.Moves == -1 || CountingMoves == -1)
			return -1;
		if (MoveExecuted)
			CountingMoves--;

		// Example: with 5 moves counted and NetworkController.MovesLeft() returning 2, the result
		// is min(5, 3) = 3.
		if(MyGameState == GameState.PlayingAIOp) // in this supecific game then the AI moves counts in even if the net was failed at the last moment
			return  Mathf.Min(CountingMoves, NetworkControllerScript.MovesLeft() + 1);

		return CountingMoves;
	}

	public void UpdateSaveLevel(){
		// Only sandbox levels are saved. The old entry is removed, along with its net if no other
		// level uses it. Then the current net and a new level built from it are stored.
		if (MyGameState == GameState.PlayingSandBox) {

			GlobalUtilitiesScript.MyGameData.Levels.RemoveLevel (CurrLevel.GetHashCode ());
			GlobalUtilitiesScript.MyGameData.Levels.RemoveNetIfNotUsed (CurrLevel.NetHashID);
			GlobalUtilitiesScript.MyGameData.Levels.AddNewNet (NetworkControllerScript.MyCCNetwork);
			CCNet.LevelsPack.LevelParams NewLevel = new CCNet.LevelsPack.LevelParams (NetworkControllerScript.MyCCNetwork, true);
			NewLevel.RelativeDate = DateTime.Now;
			GlobalUtilitiesScript.MyGameData.Levels.AddLevel (NewLevel);
		}
	}

	// ----- Time Trial stuff

	public void TakeAIAction(){

		try {
			List<List<float>> AllPossibleActions = GetAllPossibleActions ();
			List<float> ActionSelected;

			// The OpDOWN opponent picks uniformly among all actions, skip included; every other
			// type asks the model.
			if (CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpDOWNOnAttractors || CurrLevel.MyGameType == CCNet.LevelsPack.GameType.OpDOWNOnEnergy) {
				ActionSelected = AllPossibleActions [MyRandom.Next (AllPossibleActions.Count)];
			} else {
				ActionSelected = SelectAIAction (AllPossibleActions);
			}
			TakeAction (ActionSelected);
		} 

		catch (Exception e) {
			GlobalUtilitiesScript.MY_PRINTF_EXCEPTIONS(3,e);
		}
	}

	/// <summary>
	/// The GUI receives the AI move flag: -1 by default, and 1 when TakeAction skips on the AI's
	/// behalf.
	/// </summary>
	public void SkipTurn(int AIMove = -1){
		AISkipedCnt++;
		GuiMainScript.NetworkModified ("Skipping Turn.", true, AIMove);
	}

	public void SwitchTurns(bool ForceHuman, bool ForceAI){
		
		// ForceHuman takes precedence over ForceAI. With neither set, the turn alternates.
		if (ForceHuman)
			HumanTurn = true;
		else if (ForceAI)
			HumanTurn = false;
		else
			HumanTurn = !HumanTurn;
		
		// The skip button is offered only on the human turn, and the AI button only on the AI
		// turn.
		if (HumanTurn) {
			
			SkipTurnController.SetActive (true);
			
			AITurnController.SetActive (false);
		} else {
			
			SkipTurnController.SetActive (false);
			AITurnController.SetActive (true);
		}
	}

	List<List<float>> GetAllPossibleActions(){
		List<List<float>> AllActions = new List<List<float>>();

		// The inputs describe the net in play, which is a copy of the level's net.
		List<List<float>> CurrInputs = new CCNet.LevelsPack.LevelParams (NetworkControllerScript.MyCCNetwork, false).NetState2CNTKInputs (false);

		// Node inputs take 7 floats per node, one per threshold, so edge slots start at this
		// offset.
		int NodesIns = 7 * NetworkControllerScript.GetNodesCount();

		// on the first plece -1 represent skip turn
		AllActions.Add( new List<float>(){ -1 });

		// first of all look for the nodes 
		for (int i = 0; i < NetworkControllerScript.MyCCNetwork.GetNodesCount (); i++) {			
			// check if its active at all
			if (NetworkControllerScript.NodesParams[i][1]) {
			// go over thresholds
				for (int j = 0; j < 7; j++) 
					// and if the threshold if active
					if (CurrInputs [0][7 * i + j] != 1)
						AllActions.Add( new List<float>(){ i*7, j+1 });
			}
		}

		// the check the edges
		for (int i = 0; i < NetworkControllerScript.MyCCNetwork.GetEdgesCount(); i++) {
			// The skip action is [-1] alone. Node actions, built before this loop, are [7*i, j+1]
			// for every threshold slot j of an enabled node whose input is not 1.
			int EmittingNode = NetworkControllerScript.MyCCNetwork.GetEdgeInConnection(i);
			int ReceivingNode = NetworkControllerScript.MyCCNetwork.GetEdgeOutConnection(i);
			// Edge slots hold 4 floats per ordered pair of distinct nodes, N-1 slots per emitting
			// node, with the self pair left out. For 4 nodes (NodesIns 28), edge 1→3 maps to 28 +
			// (1*3 + 3 - 1)*4 = 48, while 3→1 maps to 28 + (3*3 + 1)*4 = 68.
			int EdgeIndxInputs = NodesIns + (EmittingNode * (NetworkControllerScript.MyCCNetwork.GetNodesCount() - 1) + ReceivingNode + (ReceivingNode < EmittingNode ? 0 : -1)) * 4;

			// check if its active at all
			if (NetworkControllerScript.EdgesParams[i][2]) {
				// check if the edge is excitetory
				if (CurrInputs[1][EdgeIndxInputs - NodesIns + 2] == 1) {
					// The sign-change action (code 0) offers the opposite of the current sign. A
					// slot whose third float is 1 gets 0 as its last value; any other slot gets 1.
					AllActions.Add (new List<float> () {EdgeIndxInputs, 0, 0 });
				}
				// check if the edge is inhibitory
				else {
					AllActions.Add (new List<float> () {EdgeIndxInputs, 0, 1});	
				}

			}
			// Code 1 is removal and code 2 is a reroute to each empty slot (all four floats -1).
			// Each is gated by its own EdgesParams flag.
			if (NetworkControllerScript.EdgesParams[i][0]) 			// check the remove option
				AllActions.Add( new List<float>(){ EdgeIndxInputs, 1 });
			if (NetworkControllerScript.EdgesParams[i][1]) 			// check the reroute option
				for (int j = 0; j < CurrInputs[1].Count; j+=4) {
					List<float> SlotInputs = CurrInputs [1].GetRange (j, 4);
					if(SlotInputs[1] == -1 && SlotInputs[2] == -1 && SlotInputs[3] == -1 && SlotInputs[0] == -1)
						AllActions.Add( new List<float>(){ EdgeIndxInputs, 2,  NodesIns + j });
				}
		}

		// if all edges to all possible nodes go over all edges' inputs
		if (NetworkControllerScript.MyCCNetwork.GetEdgesCount () < CurrLevel.MaxEdges) {
			// Code 3 adds a new edge into any empty slot, and is offered only while the edge count
			// is below the level's MaxEdges.
			for (int j = 0; j < CurrInputs[1].Count; j+=4) {
				List<float> SlotInputs = CurrInputs [1].GetRange (j, 4);
				if (SlotInputs [1] == -1 && SlotInputs [2] == -1 && SlotInputs [3] == -1 && SlotInputs [0] == -1)
					AllActions.Add(new List<float> (){NodesIns + j, 3});		
			}	
		}

		return AllActions;
	}

	List<List<float>> Action2Inputs(List<float> Action){
		
		// Builds the inputs as they would look after the action. Each call starts from a new
		// LevelParams built from the current net, so no edit carries over to the next candidate.
		List<List<float>> NewInputMatrixFormated = new CCNet.LevelsPack.LevelParams (NetworkControllerScript.MyCCNetwork, false).NetState2CNTKInputs (false);
		int NodesIns = NetworkControllerScript.MyCCNetwork.GetNodesCount() * 7;

		if (Action [0] >= NodesIns) { // it's an edge to be edited

			// Code 0 writes the sign pair at offsets 2 and 3: (1, -1) when Action[2] is 1,
			// otherwise (-1, 1).
			if (Action[1] == 0) {
				NewInputMatrixFormated [1][(int)Action [0] - NodesIns + 2] = Action[2] == 1 ? 1 : -1;
				NewInputMatrixFormated [1][(int)Action [0] - NodesIns + 3] = Action[2] == 1 ? -1 : 1;
			} else if(Action[1] == 1){
				// Code 1 sets offset 1 of the edge's slot to -1.
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 1] = -1;
			} else if(Action[1] == 2){
				// Code 2 clears offset 1 of the old slot. It then fills the target slot with -1, 0
				// and the old slot's sign pair.
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 1] = -1;
				NewInputMatrixFormated [1][(int)Action[2] - NodesIns + 0] = -1;

				NewInputMatrixFormated [1][(int)Action[2] - NodesIns + 1] = 0;
				NewInputMatrixFormated [1][(int)Action[2] - NodesIns + 2] = NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 2];
				NewInputMatrixFormated [1][(int)Action[2] - NodesIns + 3] = NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 3];
			}
			else if(Action[1] == 3){
				// Code 3 fills the empty slot with -1, 0, 1, 0.
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns] = -1;
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 1] = 0;
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 2] = 1;
				NewInputMatrixFormated [1][(int)Action[0] - NodesIns + 3] = 0;
			}
				
		} else if(Action[0] >= 0) { // it's a Threshold to be edited
			// Action[0] is 7*i and Action[1] is j+1, so this writes -1 at index 7*i + j.
			NewInputMatrixFormated [0][(int)Action [0] + (int)Action [1] -1] = -1;
		} else // -1 is the moving the turn
		{
		}

		return NewInputMatrixFormated;
	}

	void TakeAction(List<float> Action){
			
		List<List<float>> NewInputMatrixFormated = CurrLevel.NetState2CNTKInputs (false);
		int NodesIns = NetworkControllerScript.MyCCNetwork.GetNodesCount() * 7;
		int EdgesIns = (NetworkControllerScript.MyCCNetwork.GetNodesCount()-1) *  4;

		if (Action [0] >= NodesIns) { 
		// it's an edge to be edited
			int EmittingNode = (int)Math.Floor((Action [0] - NodesIns) / EdgesIns);
			// Inverts the slot layout of GetAllPossibleActions. With 4 nodes, index 48 gives
			// offset 20 and EdgesIns 12, so the emitter is 20/12 = 1 and the position is (20 %
			// 12)/4 = 2. That position is shifted past the emitter to give receiver 3.
			int ReceivingNode = (int)((Action [0] - NodesIns) % EdgesIns / 4);
			ReceivingNode = ReceivingNode + (ReceivingNode < EmittingNode ? 0 : 1);
			int EdgeID = NetworkControllerScript.MyCCNetwork.GetEdgeID(EmittingNode, ReceivingNode);

			if (Action [1] == 0)
				NetworkControllerScript.SetEdgeExcitation (EdgeID, (int)Action [2] > 0, true, 1);
			else if(Action[1] == 1)
				NetworkControllerScript.RemoveEdge(EdgeID, 1);
			else if(Action[1] == 2){
				// The reroute target slot is decoded the same way into the pair the edge is moved
				// to.
				int ClickedNode = (int)Math.Floor((Action [2] - NodesIns) / EdgesIns);
				int ToBeConnected = (int)((Action [2] - NodesIns) % EdgesIns / 4);
				ToBeConnected = ToBeConnected + (ToBeConnected < ClickedNode ? 0 : 1);
				NetworkControllerScript.RerouteEdge(EdgeID, ClickedNode , ToBeConnected, 1);
			} else{
				// Code 3 adds the new edge through the same call that keeps a player-drawn edge.
				// FingerOperations passes -1 or 0 as the last argument; this path passes 1.
				NetworkControllerScript.KeepTempEdge (EmittingNode, ReceivingNode, 1);
			}
		} else if(Action[0] >= 0) { // it's a Threshold to be edited
			// Threshold actions store 7*i, so dividing by 7 recovers the node, and Action[1] is
			// the threshold value from 1 to 7.
			int NodeNow = (int)(Action [0] / 7);
			NetworkControllerScript.SetNodeThreshold (NodeNow, (int)Action [1], true, 1);
		} else // -1 is the moving the turn
		{
			SkipTurn(1);
		}

	}


	List<float> SelectAIAction(List<List<float>> AllActions){
		
		List<float> NodesIn = new List<float>();
		List<float> EdgesIn = new List<float>();
		List<List<float>> ActionInputs = new List<List<float>> ();
				
		Variable OutputVar = MyCNTKModel.Output;
		
		// Single throws unless the model has exactly one argument named NodesIn and exactly one
		// named EdgesIn. That exception reaches the catch in TakeAIAction.
		Variable NodesVar = MyCNTKModel.Arguments.Single(variable => string.Equals(variable.Name, "NodesIn"));
		Variable EdgesVar = MyCNTKModel.Arguments.Single(variable => string.Equals(variable.Name, "EdgesIn"));
		
		Dictionary<Variable, Value> InArgsMap = new Dictionary<Variable, Value>();
		Dictionary<Variable, Value> SingleArgMap = new Dictionary<Variable, Value>();
		
		Value OutValue, NodesBV, EdgesBV;
		
		List<List<float>> OutputValueTemp = new List<List<float>> ();
		
		
		// This is a greedy argmax over the model's first output value. The strict comparison keeps
		// the earliest of tied actions, and index 0 (skip) is returned if no output exceeds
		// float.MinValue.
		float ValueNow = float.MinValue;
		int IndexFound = 0;
		
		// create a list of value
		for (int i = 0; i < AllActions.Count; i++) {
			ActionInputs = Action2Inputs (AllActions[i]);
			NodesIn = ActionInputs [0];
			EdgesIn = ActionInputs [1];
			
			// Each candidate is evaluated as a batch of one sample on the CPU.
			NodesBV = Value.CreateBatch (NodesVar.Shape, NodesIn, DeviceDescriptor.CPUDevice, false);
			EdgesBV = Value.CreateBatch (EdgesVar.Shape, EdgesIn, DeviceDescriptor.CPUDevice, false);
			
			InArgsMap.Add (NodesVar, NodesBV);
			InArgsMap.Add (EdgesVar, EdgesBV);
			
			SingleArgMap.Add (OutputVar, null);
			
			MyCNTKModel.Evaluate (InArgsMap, SingleArgMap, DeviceDescriptor.CPUDevice);
			
			OutValue = SingleArgMap [OutputVar];
			
			OutValue.CopyVariableValueTo (OutputVar, OutputValueTemp);

			if(ValueNow  < OutputValueTemp[0][0]){
				ValueNow = OutputValueTemp[0][0];
				IndexFound = i;
			}

			// The values are disposed and the map entries removed on every pass, so the Add calls
			// for the next candidate do not hit duplicate keys.
			NodesBV.Dispose ();
			EdgesBV.Dispose ();
			OutValue.Dispose ();
			InArgsMap.Remove (NodesVar);
			InArgsMap.Remove (EdgesVar);
			
			SingleArgMap.Remove (OutputVar);
			
		}
		return AllActions [IndexFound];
	}
}
