using UnityEngine;
using System;
using System.Linq;
using System.Diagnostics;

/// <summary>
/// Mouse state machine: a short press and release (TooSoon still true) selects or adds, while a
/// hold longer than 75 ms enters Moving, ZoomInOut or AddEdge.
/// </summary>
public class FingerOperations : MonoBehaviour {
	
	public GameObject NetworkObject;

	GameController                       GameControllerScript          ;
	NetworkController                    NetworkControllerScript       ;
	GuiMainCtrl                          GuiMainScript                 ;
	Sounds								 SoundsScript					;
	GlobalUtilities				 		 GlobalUtilitiesScript			;

	Camera MyCamera																;

	public enum FingeringState{ Idle, Moving, ZoomInOut,
		AddEdge};

	private float RotationSpeed = 7f;	
	private bool TooSoon = true;
	private bool FistEndNodeMeeting = true;
	private Vector2 InitialClickPosition = Vector2.zero;
	private float DistanceThreashold = 20;
	private int TempEdgeStartNodeIndex = -1;
	private int TempEdgeEndNodeIndex   = -1;
	private int MovementSpeed = 7;

	public FingeringState MyState = FingeringState.Idle;
	public FingeringState MyNextState = FingeringState.Idle;
	public Stopwatch MyStopWatch;
	public bool BlockedNodeCreation;
	public bool BlockedEdgeCreation;
	private bool LocalBlocker;
	
	private float InitialClickDistance = 0f;

	// Use this for initialization
	void Start () {

		GlobalUtilitiesScript				= GetComponent<GlobalUtilities>				();
		GameControllerScript     			= GetComponent<GameController>   			();
		NetworkControllerScript             = GetComponent<NetworkController>           ();
		GuiMainScript                       = GetComponent<GuiMainCtrl>                 ();
		SoundsScript                        = GameObject.Find("Main Camera").GetComponent<Sounds>();		
		MyCamera 							= GameObject.Find ("Main Camera").GetComponent<Camera>();
	
		MyStopWatch 						= new Stopwatch();
		MyStopWatch.Reset ();
	}

	// Update is called once per frame
	void Update () {

		// cheching if the time expired
		CheckTiming ();

		// Input is handled only in the Playing states; bit 7 is set in PlayingSandBox, PlayingSolo
		// and PlayingAIOp and clear in every intro and main-screen state.
		if ((GameControllerScript.MyGameState & GameController.GameState.Playing) == 0)
			return;

		try {
			if (MyState == FingeringState.Idle) {

				// A press refused because edge creation was blocked stays blocked until release,
				// so one hold can't fall through into rotating the net.
				if (Input.GetMouseButtonUp (0) && LocalBlocker) {
					LocalBlocker = false;
					ResetFingering ();
				}

				// a quick click selects the objects or adds a node
				if (Input.GetMouseButtonUp (0) && TooSoon) {

					// we need to check what was clicked
					InitialClickPosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

					RaycastHit NodeHit = new RaycastHit();
					Physics.Raycast(MyCamera.ScreenPointToRay(Input.mousePosition), out NodeHit);
					// Scene objects are named with a prefix and an index, such as "N_3"; the
					// parent name is split on '_' and the second part parsed as the index, so a
					// name without a number there throws and is logged by the catch below.
					if (NodeHit.transform != null && NodeHit.transform.parent.name.Contains("N_") ){
						int NodeIndex = int.Parse(NodeHit.transform.parent.name.Split('_')[1]);
						if (NetworkControllerScript.NodeHasBeenClicked(NodeIndex)){ // if node to select/deselect is clicked then do it because the player wants to use the node

							SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectSelDesel);

							// disbling the edge edit
							GuiMainScript.EdgeIndxSelected = -1;
							GuiMainScript.SetEditActive (GuiMainCtrl.EditPanelEnum.NodesEdition, NodeIndex);
						}
						else{											  // node wasn't selected so close the editing
							
							SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectSelDesel);

							// disbling the node edit
							GuiMainScript.NodeIndxSelected = -1;
							GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.NonActive, -1);
						}																		  
					}
					else if (NodeHit.transform != null && NodeHit.transform.parent.name.Contains("E_")){ // did we select an edge?
						int EdgeIndex = int.Parse(NodeHit.transform.parent.name.Split('_')[1]);
						if (NetworkControllerScript.EdgeHasBeenClicked(EdgeIndex)){ // if edge to select/deselect is clicked then do it because the player wants to use the edge

							SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectSelDesel);

							// disbling the node edit
							GuiMainScript.NodeIndxSelected = -1;
							GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.EdgesEdition, EdgeIndex);
						
						}
						else{										 // edge wasn't selected so close the editing
							
							SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectSelDesel);

							// disabling the edge editting
							GuiMainScript.EdgeIndxSelected = -1;
							GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.NonActive, -1);

						}
					} 
					else if (MyCamera.ScreenToViewportPoint (Input.mousePosition).x < 0.66f) {

						if (BlockedNodeCreation) {
							SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectFailedToBeAdded);
						}
						else{
							NetworkControllerScript.AddNode(true, false, 0, null, true);
						}
					}

				} 

				// if the idle time passed the pres click and hold can turn into any state of operations
				else if (!TooSoon) { 
					
					// zoom out or in
					if (Input.GetMouseButton(1) && MyCamera.ScreenToViewportPoint (Input.mousePosition).x < 0.66f){
						
						InitialClickPosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
						InitialClickDistance = 0f;
						MyState = FingeringState.ZoomInOut;

					} 

					// change from moving the net to nodes setting
					else if (Input.GetMouseButton (0) && !LocalBlocker) {

						if (MyCamera.ScreenToViewportPoint (Input.mousePosition).x < 0.66f) {

							InitialClickPosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

							RaycastHit NodeHit = new RaycastHit ();
							Physics.Raycast (MyCamera.ScreenPointToRay (Input.mousePosition), out NodeHit);

							// A drag builds an edge only when it starts on an already selected
							// node; any other drag rotates the net.
							if (NodeHit.transform != null && NodeHit.transform.parent.name.Contains ("N_")
								&& NetworkControllerScript.IsNodeSelected (int.Parse (NodeHit.transform.parent.name.Split ('_') [1]))) {
								
								// we got the node; now setting the other variables
								if (BlockedEdgeCreation) {
									LocalBlocker = true;
									SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectFailedToBeAdded);
								} else {
									
									TempEdgeStartNodeIndex = int.Parse (NodeHit.transform.parent.name.Split ('_') [1]);
									
									// enable hovering for the starting node
									NetworkControllerScript.HoveringNode (TempEdgeStartNodeIndex, true);
									MyState = FingeringState.AddEdge;
								}
							} else if (!LocalBlocker) {
								MyState = FingeringState.Moving;
							}
						}
					}
				}

			} else if (MyState == FingeringState.Moving) {

				if (Input.GetMouseButton (0)) {
					// Rotation is in world space, so horizontal mouse motion turns about world Y
					// and vertical motion about world Z.
					NetworkObject.transform.Rotate (0, -Input.GetAxis ("Mouse X") * RotationSpeed, -Input.GetAxis ("Mouse Y") * RotationSpeed, Space.World);
				} else if (Input.GetMouseButtonUp (0)) {
					ResetFingering ();
				}

			} else if (MyState == FingeringState.ZoomInOut) {

				if (Input.GetMouseButton (1)) {
					
					// Mouse X motion builds up over the hold, e.g. with speed 7 and a threshold of
					// 20, about 3 units of drag to one side toggle the zoom.
					InitialClickDistance -= (Input.GetAxis ("Mouse X") * MovementSpeed);

					if (GuiMainScript.ZoomedOutNIn) {
						if (-InitialClickDistance > DistanceThreashold) {
							SoundsScript.PlaySoundEffect(Sounds.SoundType.ZoomIn);
							GuiMainScript.ZoomedOutNIn = false;
						}
					} else {
						if (InitialClickDistance > DistanceThreashold) {
							SoundsScript.PlaySoundEffect(Sounds.SoundType.ZoomOut);
							GuiMainScript.ZoomedOutNIn = true;
						}
					}

				} else if (Input.GetMouseButtonUp (1))
					ResetFingering ();

			} else if (MyState == FingeringState.AddEdge) {
				if (Input.GetMouseButton (0)) {

					Vector2 NowVector2 = new Vector2 (Input.mousePosition.x,Input.mousePosition.y);
					// Movement under 15 pixels from the press point doesn't start a temporary
					// edge, which keeps a slightly shaky hold from drawing one.
					if (Vector2.Distance (InitialClickPosition, NowVector2) > 15f) {
						
						// we need to create temp edge
						RaycastHit NodeHit = new RaycastHit();
						Physics.Raycast(MyCamera.ScreenPointToRay(Input.mousePosition), out NodeHit);
						// The end node must be unselected, which also excludes the start node
						// because it is selected.
						if (NodeHit.transform != null && NodeHit.transform.parent.name.Contains("N_") && 
							!NetworkControllerScript.IsNodeSelected(int.Parse (NodeHit.transform.parent.name.Split('_')[1])) ){
							
							// we got the in node; now do the stuff
							if (FistEndNodeMeeting) {
								SoundsScript.PlaySoundEffect (Sounds.SoundType.ObjectSelDesel);
								FistEndNodeMeeting = false;
							}

							TempEdgeEndNodeIndex = int.Parse(NodeHit.transform.parent.name.Split('_')[1]);
							
							// enable hovering for the ending node
							NetworkControllerScript.HoveringNode(TempEdgeEndNodeIndex, true);
							
							NetworkControllerScript.RedrawTempEdge(TempEdgeStartNodeIndex, new Vector3(), true, TempEdgeEndNodeIndex);
							
						}
						else if (TempEdgeEndNodeIndex != -1){
							SoundsScript.PlaySoundEffect (Sounds.SoundType.ObjectSelDesel);
							FistEndNodeMeeting = true;

							// disable hovering for the ending node
							NetworkControllerScript.HoveringNode(TempEdgeEndNodeIndex, false);
							
							// With no node under the cursor the edge follows the mouse, projected
							// 40 units in front of the camera.
							NetworkControllerScript.RedrawTempEdge (TempEdgeStartNodeIndex, MyCamera.ScreenToWorldPoint(
								new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 40)), false, -1);
							TempEdgeEndNodeIndex = -1;
						}
						else{
							NetworkControllerScript.RedrawTempEdge (TempEdgeStartNodeIndex, MyCamera.ScreenToWorldPoint(
								new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 40)), false, -1);
						}
					}

				} else if (Input.GetMouseButtonUp (0)) {

					// On release the edge is kept only if it ends on a node; against the AI
					// opponent the move is passed as -1, and 0 otherwise.
					if (TempEdgeEndNodeIndex == -1){
						NetworkControllerScript.DestroyTempEdge ();
					}
					else{
						NetworkControllerScript.KeepTempEdge (TempEdgeStartNodeIndex, TempEdgeEndNodeIndex, 
							GuiMainScript.GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
					}

					if (TempEdgeEndNodeIndex != -1){
						// disable hovering for the node
						NetworkControllerScript.HoveringNode(TempEdgeEndNodeIndex, false);
					}

					// disable hovering for the node
					NetworkControllerScript.HoveringNode(TempEdgeStartNodeIndex, false);

					TempEdgeStartNodeIndex = -1; TempEdgeEndNodeIndex = -1;
					ResetFingering ();
				}
			}
		}
		catch (Exception e) {
			GlobalUtilitiesScript.MY_PRINTF_EXCEPTIONS (1, e);
		}
	}
		
	/// <summary>
	/// Runs before the state machine each frame. Pressing starts the stopwatch and releasing resets
	/// it; after 75 ms of holding TooSoon becomes false.
	/// </summary>
	void CheckTiming(){
		if (Input.GetMouseButtonDown (0) || Input.GetMouseButtonDown (1)) {
			if (TooSoon) {
				MyStopWatch.Reset ();
				MyStopWatch.Start ();
			}
		}

		if (Input.GetMouseButtonUp (0) || Input.GetMouseButtonUp (1)) {
			TooSoon = true;
			MyStopWatch.Reset ();
		} else if (MyStopWatch.ElapsedMilliseconds > 75) {
			MyStopWatch.Stop ();
			TooSoon = false;
		}
	}
		
	/// <summary>
	/// Call this whenever an operation ends, so the next press starts from Idle with the
	/// first-hover sound enabled again.
	/// </summary>
	public void ResetFingering(){

		TooSoon = true;

		MyState = FingeringState.Idle;
		FistEndNodeMeeting = true;
	}
}
