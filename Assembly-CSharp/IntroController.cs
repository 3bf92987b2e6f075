/*
 * Plays a scripted intro that builds a network on screen one node at a time and then one edge at a
 * time, then steps through click-driven screens before handing off to the main screen. During the
 * two intro game states, Update counts frames and calls CalculateCurrState each frame.
 * CalculateCurrState advances the integer IntroState on a fixed frame cadence and calls
 * ExecuteNextState to perform the single node or edge action for the new state. Node positions
 * come from DeQuantizePosition, which turns an integer grid cell into a randomly scaled 3D point.
 * After the build, mouse clicks recorded in ProceedState move through states 94, 95 and 96,
 * switching the GUI state and fading the panel, and a click at any earlier point jumps straight to
 * state 96.
 */
using UnityEngine;

public class IntroController : MonoBehaviour {
    
    /// <summary>
    /// Panel whose CanvasGroup alpha is eased every intro frame and which is deactivated at the
    /// end. It must carry a CanvasGroup component, because Update fetches one from it twice per
    /// frame without a null check.
    /// </summary>
    public GameObject ByBeldeRexPanel;

    Random MyRandom = new Random();

    /// <summary>
    /// Of the controller references filled in Start, ExecuteNextState uses the network controller,
    /// CalculateCurrState uses the GUI controller, and Update reads the game controller's
    /// MyGameState.
    /// </summary>
    GameController GameControllerScript;
    GlobalUtilities GlobalUtilitiesScript;
    GuiMainCtrl GuiMainScript;
    NetworkController NetworkControllerScript;
    Sounds SoundsScript;
    
    /// <summary>
    /// Rate for the alpha lerp in Update. Each frame closes Time.deltaTime * 5 of the remaining
    /// gap, so at 60 frames per second about 8% of the distance to PanelAlphaValue is covered per
    /// frame.
    /// </summary>
    float FadeSpeed = 5.0f;
    /// <summary>
    /// Target alpha for the panel. It starts at 0, is set to 1 when state 95 is left, and is set
    /// back to 0 when state 96 is left.
    /// </summary>
    float PanelAlphaValue;
    
    /// <summary>
    /// Step counter for the intro. State 0 is the initial wait, states 1 to 51 add one node each,
    /// states 52 to 93 add one edge each, state 94 waits for the first click after the build, and
    /// states 95 and 96 wait for further clicks.
    /// </summary>
    int IntroState = 0;
    /// <summary>
    /// Frames since the last step. It is compared with 30 in state 0 and tested for evenness
    /// afterwards, and it is reset to 0 whenever a later step fires.
    /// </summary>
    int FrameCounter = 0;

    /// <summary>
    /// Set by a mouse click in Update and cleared by CalculateCurrState when it acts on it in
    /// states 94 to 96, so each click advances at most one of those states.
    /// </summary>
    bool ProceedState = false;

	void Start () {
        // These controllers are expected on the same GameObject. GetComponent returns null if one
        // is missing, and its first use in Update, ExecuteNextState or CalculateCurrState would
        // then throw.
        GlobalUtilitiesScript = GetComponent<GlobalUtilities>();
        GuiMainScript = GetComponent<GuiMainCtrl>();
        NetworkControllerScript = GetComponent<NetworkController>();
        GameControllerScript = GetComponent<GameController>();
        // GameObject.Find returns null when no object named "Main Camera" exists, and the
        // GetComponent call on that null would throw a NullReferenceException.
        SoundsScript = GameObject.Find("Main Camera").GetComponent<Sounds>();
	}
	
	void Update () {

        // The whole intro, including click handling and the fade, runs only while the game
        // controller reports IntroA or IntroB. In any other state this component does nothing per
        // frame.
        if(GameControllerScript.MyGameState == GameController.GameState.IntroA ||
            GameControllerScript.MyGameState == GameController.GameState.IntroB)
        {
            // The counter is incremented before CalculateCurrState runs, so in state 0 the first
            // step fires on the 30th intro frame.
            FrameCounter++;
            CalculateCurrState();

            // A lerp with a time-scaled factor eases the alpha toward the target and approaches it
            // gradually rather than in a fixed time. It runs in every intro state, so the targets
            // set in states 95 and 96 play out over the following frames.
            ByBeldeRexPanel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(ByBeldeRexPanel.GetComponent<CanvasGroup>().alpha, PanelAlphaValue, Time.deltaTime * FadeSpeed);

            // The click is checked after CalculateCurrState, so its effect appears on the next
            // frame's call. A click before state 94 skips the rest of the build: IntroState
            // becomes 96 and ProceedState becomes true. On the next frame the panel is hidden and
            // the GUI is switched to MainScrEmpty without passing through 94 and 95, and any nodes
            // and edges not yet added are never added.
            if(Input.GetMouseButtonDown(0))
            {
                if(IntroState < 94)
                {
                    IntroState = 96;
                }
                ProceedState = true;
            }
        }
	
	}

    /// <summary>
    /// Performs the one action tied to the current IntroState. Cases 1 to 51 each add a node and
    /// place it, passing IntroState minus 1 as the node index; this matches the new node only if
    /// AddNode numbers nodes 0, 1, 2 and so on in creation order. Cases 52 to 93 each join two
    /// nodes whose indices lie in 0 to 50, so the node cases must have run first. Any other value,
    /// including 0 and 94 to 96, matches no case and does nothing.
    /// </summary>
    void ExecuteNextState()
    {
        switch(IntroState)
        {
            case 1:
                // First node, index 0, at grid cell (1, 0). Cases 1 to 23 use rows 0 to 4 and
                // cases 24 to 51 use rows 7 to 11, so the nodes form two bands, with columns from
                // 0 to 14.
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(0, DeQuantizePosition(1, 0));
                break;

            case 2:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(1, DeQuantizePosition(0, 1));
                break;

            case 3:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(2, DeQuantizePosition(0, 3));
                break;

            case 4:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(3, DeQuantizePosition(1, 4));
                break;

            case 5:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(4, DeQuantizePosition(4, 0));
                break;

            case 6:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(5, DeQuantizePosition(3, 1));
                break;

            case 7:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(6, DeQuantizePosition(3, 3));
                break;

            case 8:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(7, DeQuantizePosition(4, 4));
                break;

            case 9:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(8, DeQuantizePosition(5, 3));
                break;

            case 10:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(9, DeQuantizePosition(5, 1));
                break;

            case 11:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(10, DeQuantizePosition(8, 0));
                break;

            case 12:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(11, DeQuantizePosition(7, 1));
                break;

            case 13:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(12, DeQuantizePosition(7, 3));
                break;

            case 14:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(13, DeQuantizePosition(8, 4));
                break;

            case 15:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(14, DeQuantizePosition(9, 3));
                break;

            case 16:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(15, DeQuantizePosition(9, 2));
                break;

            case 17:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(16, DeQuantizePosition(8, 2));
                break;

            case 18:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(17, DeQuantizePosition(11, 4));
                break;

            case 19:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(18, DeQuantizePosition(11, 0));
                break;
                
            case 20:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(19, DeQuantizePosition(12, 4));
                break;

            case 21:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(20, DeQuantizePosition(12, 0));
                break;

            case 22:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(21, DeQuantizePosition(14, 0));
                break;

            case 23:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(22, DeQuantizePosition(14, 4));
                break;
    
            case 24:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(23, DeQuantizePosition(1, 7));
                break;

            case 25:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(24, DeQuantizePosition(0, 8));
                break;

            case 26:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(25, DeQuantizePosition(0, 10));
                break;

            case 27:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(26, DeQuantizePosition(1, 11));
                break;
                
            case 28:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(27, DeQuantizePosition(3, 7));
                break;

            case 29:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(28, DeQuantizePosition(3, 9));
                break;

            case 30:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(29, DeQuantizePosition(3, 11));
                break;

            case 31:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(30, DeQuantizePosition(4, 7));
                break;

            case 32:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(31, DeQuantizePosition(4, 9));
                break;

            case 33:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(32, DeQuantizePosition(4, 11));
                break;

            case 34:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(33, DeQuantizePosition(7, 7));
                break;

            case 35:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(34, DeQuantizePosition(6, 8));
                break;
                
            case 36:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(35, DeQuantizePosition(6, 9));
                break;

            case 37:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(36, DeQuantizePosition(6, 10));
                break;
                
            case 38:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(37, DeQuantizePosition(7, 11));
                break;

            case 39:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(38, DeQuantizePosition(7, 9));
                break;
                
            case 40:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(39, DeQuantizePosition(10, 7));
                break;

            case 41:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(40, DeQuantizePosition(9, 8));
                break;

            case 42:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(41, DeQuantizePosition(9, 9));
                break;
                
            case 43:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(42, DeQuantizePosition(10, 9));
                break;

            case 44:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(43, DeQuantizePosition(10, 10));
                break;
                
            case 45:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(44, DeQuantizePosition(9, 11));
                break;
                
            case 46:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(45, DeQuantizePosition(13, 7));
                break;

            case 47:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(46, DeQuantizePosition(12, 8));
                break;
                
            case 48:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(47, DeQuantizePosition(12, 9));
                break;

            case 49:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(48, DeQuantizePosition(13, 9));
                break;

            case 50:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(49, DeQuantizePosition(13, 10));
                break;

            case 51:
                NetworkControllerScript.AddNode(true, true, 1, null, false);
                NetworkControllerScript.SetNodePosition(50, DeQuantizePosition(12, 11));
                break;

            case 52:
                // Each edge case passes the same endpoint pair to RedrawTempEdge and then to
                // KeepTempEdge. If an edge's endpoints are changed, both calls must be changed
                // together.
                NetworkControllerScript.RedrawTempEdge(0, Vector3.zero, true, 1);
                NetworkControllerScript.KeepTempEdge(0, 1, 0);
                break;

            case 53:
                NetworkControllerScript.RedrawTempEdge(1, Vector3.zero, true, 2);
                NetworkControllerScript.KeepTempEdge(1, 2, 0);
                break;
                
            case 54:
                NetworkControllerScript.RedrawTempEdge(2, Vector3.zero, true, 3);
                NetworkControllerScript.KeepTempEdge(2, 3, 0);
                break;
                
            case 55:
                // There is no edge from node 3 to node 4. Cases 55 to 60 instead link nodes 4 to 9
                // in order and then close back from 9 to 4, forming a loop of six edges.
                NetworkControllerScript.RedrawTempEdge(4, Vector3.zero, true, 5);
                NetworkControllerScript.KeepTempEdge(4, 5, 0);
                break;

            case 56:
                NetworkControllerScript.RedrawTempEdge(5, Vector3.zero, true, 6);
                NetworkControllerScript.KeepTempEdge(5, 6, 0);
                break;
                
            case 57:
                NetworkControllerScript.RedrawTempEdge(6, Vector3.zero, true, 7);
                NetworkControllerScript.KeepTempEdge(6, 7, 0);
                break;
                
            case 58:
                NetworkControllerScript.RedrawTempEdge(7, Vector3.zero, true, 8);
                NetworkControllerScript.KeepTempEdge(7, 8, 0);
                break;
                
            case 59:
                NetworkControllerScript.RedrawTempEdge(8, Vector3.zero, true, 9);
                NetworkControllerScript.KeepTempEdge(8, 9, 0);
                break;

            case 60:
                NetworkControllerScript.RedrawTempEdge(9, Vector3.zero, true, 4);
                NetworkControllerScript.KeepTempEdge(9, 4, 0);
                break;
                
            case 61:
                NetworkControllerScript.RedrawTempEdge(10, Vector3.zero, true, 11);
                NetworkControllerScript.KeepTempEdge(10, 11, 0);
                break;

            case 62:
                NetworkControllerScript.RedrawTempEdge(11, Vector3.zero, true, 12);
                NetworkControllerScript.KeepTempEdge(11, 12, 0);
                break;

            case 63:
                NetworkControllerScript.RedrawTempEdge(12, Vector3.zero, true, 13);
                NetworkControllerScript.KeepTempEdge(12, 13, 0);
                break;
                
            case 64:
                NetworkControllerScript.RedrawTempEdge(13, Vector3.zero, true, 14);
                NetworkControllerScript.KeepTempEdge(13, 14, 0);
                break;
                
            case 65:
                NetworkControllerScript.RedrawTempEdge(14, Vector3.zero, true, 15);
                NetworkControllerScript.KeepTempEdge(14, 15, 0);
                break;

            case 66:
                NetworkControllerScript.RedrawTempEdge(15, Vector3.zero, true, 16);
                NetworkControllerScript.KeepTempEdge(15, 16, 0);
                break;
                
            case 67:
                NetworkControllerScript.RedrawTempEdge(17, Vector3.zero, true, 18);
                NetworkControllerScript.KeepTempEdge(17, 18, 0);
                break;

            case 68:
                NetworkControllerScript.RedrawTempEdge(18, Vector3.zero, true, 19);
                NetworkControllerScript.KeepTempEdge(18, 19, 0);
                break;
                
            case 69:
                NetworkControllerScript.RedrawTempEdge(19, Vector3.zero, true, 20);
                NetworkControllerScript.KeepTempEdge(19, 20, 0);
                break;
                
            case 70:
                NetworkControllerScript.RedrawTempEdge(21, Vector3.zero, true, 22);
                NetworkControllerScript.KeepTempEdge(21, 22, 0);
                break;
                
            case 71:
                NetworkControllerScript.RedrawTempEdge(23, Vector3.zero, true, 24);
                NetworkControllerScript.KeepTempEdge(23, 24, 0);
                break;

            case 72:
                NetworkControllerScript.RedrawTempEdge(24, Vector3.zero, true, 25);
                NetworkControllerScript.KeepTempEdge(24, 25, 0);
                break;
                
            case 73:
                NetworkControllerScript.RedrawTempEdge(25, Vector3.zero, true, 26);
                NetworkControllerScript.KeepTempEdge(25, 26, 0);
                break;
                
            case 74:
                NetworkControllerScript.RedrawTempEdge(27, Vector3.zero, true, 28);
                NetworkControllerScript.KeepTempEdge(27, 28, 0);
                break;
                
            case 75:
                NetworkControllerScript.RedrawTempEdge(28, Vector3.zero, true, 29);
                NetworkControllerScript.KeepTempEdge(28, 29, 0);
                break;
                
            case 76:
                // Node 28 gets a second edge here, to 31, in addition to its edge to 29 from the
                // previous case. Node 35 is joined to both 38 and 36 the same way in cases 81 and
                // 82.
                NetworkControllerScript.RedrawTempEdge(28, Vector3.zero, true, 31);
                NetworkControllerScript.KeepTempEdge(28, 31, 0);
                break;
                
            case 77:
                NetworkControllerScript.RedrawTempEdge(30, Vector3.zero, true, 31);
                NetworkControllerScript.KeepTempEdge(30, 31, 0);
                break;
                
            case 78:
                NetworkControllerScript.RedrawTempEdge(31, Vector3.zero, true, 32);
                NetworkControllerScript.KeepTempEdge(31, 32, 0);
                break;
                
            case 79:
                NetworkControllerScript.RedrawTempEdge(33, Vector3.zero, true, 34);
                NetworkControllerScript.KeepTempEdge(33, 34, 0);
                break;
                
            case 80:
                NetworkControllerScript.RedrawTempEdge(34, Vector3.zero, true, 35);
                NetworkControllerScript.KeepTempEdge(34, 35, 0);
                break;
                
            case 81:
                NetworkControllerScript.RedrawTempEdge(35, Vector3.zero, true, 38);
                NetworkControllerScript.KeepTempEdge(35, 38, 0);
                break;
                
            case 82:
                NetworkControllerScript.RedrawTempEdge(35, Vector3.zero, true, 36);
                NetworkControllerScript.KeepTempEdge(35, 36, 0);
                break;
                
            case 83:
                NetworkControllerScript.RedrawTempEdge(36, Vector3.zero, true, 37);
                NetworkControllerScript.KeepTempEdge(36, 37, 0);
                break;
                
            case 84:
                NetworkControllerScript.RedrawTempEdge(39, Vector3.zero, true, 40);
                NetworkControllerScript.KeepTempEdge(39, 40, 0);
                break;
                
            case 85:
                NetworkControllerScript.RedrawTempEdge(40, Vector3.zero, true, 41);
                NetworkControllerScript.KeepTempEdge(40, 41, 0);
                break;

            case 86:
                NetworkControllerScript.RedrawTempEdge(41, Vector3.zero, true, 42);
                NetworkControllerScript.KeepTempEdge(41, 42, 0);
                break;
                
            case 87:
                NetworkControllerScript.RedrawTempEdge(42, Vector3.zero, true, 43);
                NetworkControllerScript.KeepTempEdge(42, 43, 0);
                break;
                
            case 88:
                NetworkControllerScript.RedrawTempEdge(43, Vector3.zero, true, 44);
                NetworkControllerScript.KeepTempEdge(43, 44, 0);
                break;
                
            case 89:
                NetworkControllerScript.RedrawTempEdge(45, Vector3.zero, true, 46);
                NetworkControllerScript.KeepTempEdge(45, 46, 0);
                break;

            case 90:
                NetworkControllerScript.RedrawTempEdge(46, Vector3.zero, true, 47);
                NetworkControllerScript.KeepTempEdge(46, 47, 0);
                break;
                
            case 91:
                NetworkControllerScript.RedrawTempEdge(47, Vector3.zero, true, 48);
                NetworkControllerScript.KeepTempEdge(47, 48, 0);
                break;

            case 92:
                NetworkControllerScript.RedrawTempEdge(48, Vector3.zero, true, 49);
                NetworkControllerScript.KeepTempEdge(48, 49, 0);
                break;

            case 93:
                NetworkControllerScript.RedrawTempEdge(49, Vector3.zero, true, 50);
                NetworkControllerScript.KeepTempEdge(49, 50, 0);
                break;
        }
    }

    /// <summary>
    /// Maps a grid cell to a world position with a random spread. Column X maps linearly to NewX =
    /// 17 - 2.4X and row Y maps to NewY = 10 - 1.6666666Y. So X=0 gives 17 and X=14 gives -16.6,
    /// while Y=0 gives 10 and Y=11 gives about -8.33.
    /// </summary>
    Vector3 DeQuantizePosition(int X, int Y)
    {
        float NewX = -2.4f * X + 17.0f;
        float NewY = -1.6666666f * Y + 10.0f;

        // Random.value lies in the inclusive range 0 to 1, so this yields a value from -20 to 20.
        // A new value is drawn for each node.
        float RandomValue = Random.value * 20.0f * 2.0f - 20.0f;
        
        // Both coordinates are scaled by 1 + RandomValue/60, a factor from about 0.67 to 1.33. A
        // positive RandomValue pushes the point away from the origin and a negative one pulls it
        // inward. Example: cell (1, 0) gives 14.6 and 10, and with RandomValue 15 the factor is
        // 1.25, giving 18.25 and 12.5.
        NewX = NewX * RandomValue / 60.0f + NewX;
        NewY = NewY * RandomValue / 60.0f + NewY;
        
        // The components are reordered: the random value becomes x, the row value becomes y and
        // the column value becomes z. The grid therefore spans the Y-Z plane, and each node's x
        // offset rises with its scale factor. The worked case above returns (15, 12.5, 18.25).
        return (new Vector3(RandomValue, NewY, NewX));
    }

    /// <summary>
    /// Advances the intro by at most one step per call and runs ExecuteNextState right after each
    /// increment, so the action executed is the one for the new state. The first ExecuteNextState
    /// call therefore sees 1, and the build's last call sees 94, which has no case.
    /// </summary>
    void CalculateCurrState()
    {
        if(IntroState == 0)
        {
            // FrameCounter is not reset here, so it stays at 30, which is even. The next step
            // therefore fires at 32, two frames later, and that step resets the counter to 0.
            if(FrameCounter == 30)
            {
                IntroState++;
                ExecuteNextState();
            }
        }

        else if(0 < IntroState && IntroState < 53)
        {
            // Because the counter is reset each time, this fires every second frame. The 52 steps
            // from state 1 up to 53 take about 104 frames, and state 53 is the first edge step
            // after 52.
            if(FrameCounter % 2 == 0)
            {
                FrameCounter = 0;
                IntroState++;
                ExecuteNextState();
            }
        }

        else if(53 <= IntroState && IntroState < 94)
        {
            if(FrameCounter % 2 == 0)
            {
                // Besides moving on every second frame, this clears ProceedState. The last pass
                // here moves IntroState to 94, whose ExecuteNextState call matches no case, so 42
                // edges are added in all.
                ProceedState = false;
                FrameCounter = 0;
                IntroState++;
                ExecuteNextState();
            }
        }

        
        else if(IntroState == 94)
        {
            // Waits for a click with no time limit, then passes IntroB to the GUI controller.
            // Update's guard accepts IntroB as well as IntroA, so later clicks can still reach
            // states 95 and 96.
            if(ProceedState)
            {
                ProceedState = false;
                IntroState = 95;
                GuiMainScript.SetNewState(GameController.GameState.IntroB);
            }
        }
        
        else if(IntroState == 95)
        {
            if(ProceedState)
            {
                ProceedState = false;
                IntroState = 96;
                // Setting the target to 1 makes the lerp in Update fade the panel in over the
                // following frames, at the FadeSpeed rate.
                PanelAlphaValue = 1.0f;
            }
        }

        else if(IntroState == 96) 
        {
            if(ProceedState)
            {
                ProceedState = false;
                // The target is reset to 0 and the panel is deactivated in the same call. The GUI
                // is then given MainScrEmpty, which is not one of the two states Update's guard
                // accepts.
                PanelAlphaValue = 0.0f;
                ByBeldeRexPanel.SetActive(false);
                GuiMainScript.SetNewState(GameController.GameState.MainScrEmpty);
            }
        }

    }
}
