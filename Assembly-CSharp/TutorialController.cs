/*
 * Runs a numbered walkthrough of the interface. Each call to Step raises TutorialStep by one, and
 * a switch then sets the message text, the bubble sprite, the anchor box the message panel eases
 * toward, and which buttons are enabled. Update moves the panel a little toward that box every
 * frame, and calls Step itself once CheckStepCondition reports that the action a step asks for has
 * been done. BeginTutorial starts the walkthrough: it disables the guarded buttons and starts from
 * -1, so the first Step lands on case 0. Step 30 calls StopTutorial, and disabling the component
 * lets OnDisable hand the buttons back and hide the panel.
 */
using CCNet;
using UnityEngine;
using System;
using UnityEngine.UI;

class TutorialController : MonoBehaviour {

    /// <summary>
    /// Number of the step now shown. BeginTutorial sets it to -1 so that the increment at the top
    /// of Step yields 0, and any value past 30 falls to the default case.
    /// </summary>
    int TutorialStep;
    /// <summary>
    /// Rate for the anchor easing in Update; it is multiplied by Time.deltaTime to form the Lerp
    /// factor.
    /// </summary>
    float MovingSpeed = 5;

    /// <summary>
    /// Target anchor corners, as fractions (0 to 1) of the parent rect. Each Step case assigns them
    /// and Update eases the panel toward them.
    /// </summary>
    Vector2 MessageMaxPosition;
    Vector2 MessageMinPosition;

    /// <summary>
    /// Child 2 of TutorialObject. Steps that wait for a player action disable it, so those steps
    /// advance through CheckStepCondition instead.
    /// </summary>
    GameObject NextStepButton;

    Text MessageText;
    Image MessageImage;

    /// <summary>
    /// Sprites that Step swaps onto MessageImage, one chosen per step.
    /// </summary>
    public Sprite MessageEmpty;
    public Sprite MessageLowerRight;
    public Sprite MessageUpperRight;
    public Sprite MessageUpperLeft;

    GuiMainCtrl GuiMainScript;
    GameController GameControllerScript;
    NetworkController NetworkControllerScript;
    FingerOperations FingerOperationsScript;

    public GameObject TutorialObject;
    public GameObject GamesButtonsHolder;
    public GameObject ActionButtonsHolder;
    public GameObject ViewsButtonsHolder;
    public GameObject NodeButtonsHolder;
    public GameObject EdgesButtonsHolder;
    /// <summary>
    /// Arms the step 21 check once ZoomedOutNIn has been seen false, so that only a later change to
    /// true counts.
    /// </summary>
    bool Step21Register = false;
	// Use this for initialization
	void Start () {
        // All four scripts are looked up on this same GameObject, so they must sit on it alongside
        // this component.
        GuiMainScript = GetComponent<GuiMainCtrl>();
        GameControllerScript = GetComponent<GameController>();
        NetworkControllerScript = GetComponent<NetworkController>();
        FingerOperationsScript = GetComponent<FingerOperations>();

        // Children of TutorialObject are found by position: 0 holds the message Text, 1 is a
        // ButtonController that OnDisable re-enables, and 2 is the next-step button. Reordering
        // them in the hierarchy breaks these lookups.
        NextStepButton = TutorialObject.transform.GetChild(2).gameObject;
        MessageText = TutorialObject.transform.GetChild(0).GetComponent<Text>();
        MessageImage = TutorialObject.GetComponent<Image>();        

        // Disabling here runs OnDisable at once, which hides the panel, re-enables every guarded
        // button and allows node creation. It also keeps Update from animating or advancing until
        // the component is enabled again.
        this.enabled = false;
	}

    void Update() {
        // With factor deltaTime * MovingSpeed, Lerp closes a share of the remaining gap each
        // frame. At 60 fps the factor is 5 / 60 ≈ 0.083, so about 8% of the distance to the target
        // anchors is covered per frame, an ease-out that slows near the target.
        TutorialObject.GetComponent<RectTransform>().anchorMax = Vector2.Lerp(TutorialObject.GetComponent<RectTransform>().anchorMax, MessageMaxPosition, Time.deltaTime * MovingSpeed);
        TutorialObject.GetComponent<RectTransform>().anchorMin = Vector2.Lerp(TutorialObject.GetComponent<RectTransform>().anchorMin, MessageMinPosition, Time.deltaTime * MovingSpeed);
        // Zero offsets put the panel's edges exactly on its anchors, so the anchor box alone sets
        // the panel's size and place.
        TutorialObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        TutorialObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;

        // A met condition advances one step per frame; the new step's condition is first checked
        // on the following frame.
        if (CheckStepCondition()){
            Step();
        }
    }

    void OnEnable(){
        // Shows the panel whenever the component is enabled. Step case 0 also activates the panel,
        // because BeginTutorial does not enable the component itself.
        TutorialObject.SetActive(true);
    }

    void OnDisable(){
        // Restores the tutorial's own child-1 button, hides the panel, hands all guarded buttons
        // back and lifts the node-creation block. StopTutorial relies on this when it sets enabled
        // to false.
        TutorialObject.transform.GetChild(1).GetComponent<ButtonController>().SetActive(true);
        TutorialObject.SetActive(false);        
        EnableAllButtons(true);
        FingerOperationsScript.BlockedNodeCreation = false;
       
    }

    public void Step(){

        // The increment comes first, so the switch sees the new step number.
        TutorialStep++;
        // Node creation is blocked at the top of every step. Case 16 lifts the block for that step
        // only, because step 17 sets it again here.
        FingerOperationsScript.BlockedNodeCreation = true;
        // Each case sets the sprite, the text and the anchor box. For example, (0.35, 0.24) to
        // (0.55, 0.61) spans 35% to 55% of the parent's width and 24% to 61% of its height;
        // several steps reuse this centred box.
        switch (TutorialStep) {
            case 0: //0.35,0.24->0.55,0.61
                // Turning on the panel and the next button here lets the walkthrough start even
                // though BeginTutorial has just disabled the other guarded buttons.
                TutorialObject.SetActive(true);
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "This is going to be a quick tutoriol of the GUI. Make sure you have read the documentation before you start playing the game.";
                MessageMinPosition = new Vector2(0.35f,0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 1:
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "The GUI is divided in three Panels. This is the Central Panel where you select the level to play and adjust the volume.";
                MessageMinPosition = new Vector2(0.35f,0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 2://0.4977497,0.5005335->0.7041045,0.8718489
                // Activates the GameObjects of action children 0 to 6. This is separate from the
                // ButtonController.SetActive calls that EnableAllButtons makes on the same
                // children.
                ActionButtonsHolder.transform.GetChild(0).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(1).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(2).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(3).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(4).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(5).gameObject.SetActive(true);
                ActionButtonsHolder.transform.GetChild(6).gameObject.SetActive(true);

                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "This is the Actions Panel and contains buttons globally accessible.";
                MessageMinPosition = new Vector2(0.4977497f, 0.5005335f);
                MessageMaxPosition = new Vector2(0.7041045f, 0.8718489f);
                break;

            case 3://0.4664276,0.5408614->0.672782,0.9121762
                

                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "Precisely you will have the \'Exit\' button which saves the current state to disk and exits the application.";
                // Steps 3 to 9 keep the vertical band 0.5408614 to 0.9121762 and slide a box of
                // constant width rightward along the action buttons.
                MessageMinPosition = new Vector2(0.4664276f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.672782f, 0.9121762f);
                break;

            case 4:
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "the \'Back\' buttons which exits from the current level back to the central panel.";
                MessageMinPosition = new Vector2(0.5117407f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.7180951f, 0.9121762f);
                break;

            case 5:
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "the \'Info\' button will open the documentation in your PDF reader. Make sure you have read this before you start playing.";
                MessageMinPosition = new Vector2(0.5557737f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.7621281f, 0.9121762f);
                break;

            case 6: //0.6048589f,0.5408614f
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "With the \'Tooltips\' you can cycle throu the available tooltips over the obgects of the network.";
                MessageMinPosition = new Vector2(0.6048589f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.8112134f, 0.9121762f);
                break;

            case 7://0.6558284,0.5408614 -> 0.8621828,0.9121762
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "the \'Bulb\' will show the solution for a SOLO level in the history Panel.";
                MessageMinPosition = new Vector2(0.6558284f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.8621828f, 0.9121762f);
                break;

            case 8://0.6976216,0.5408614f -> 0.903976 ,0.9121762f
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "This button will reset the state of the level to its initial state.";
                MessageMinPosition = new Vector2(0.6976216f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.903976f, 0.9121762f);
                break;

            case 9:
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "This is the \'Play\' button and will start the level once you have selected it from the central panel.";
                MessageMinPosition = new Vector2(0.7461397f, 0.5408614f);
                MessageMaxPosition = new Vector2(0.9524941f, 0.9121762f);
                break;
            case 10:
                MessageImage.sprite = MessageLowerRight;
                MessageText.text = "Finally this is the panel which will be used for showing info about the network and editing it.";
                MessageMinPosition = new Vector2(0.4481222f, 0.4186794f);
                MessageMaxPosition = new Vector2(0.6544766f, 0.7899942f);

                break;

            case 11://0.3070921,0.3882132->0.5134466,0.759528
                // Only child 1 of the games holder is re-enabled, so it is the one game button
                // turned back on here. The next button goes off and CheckStepCondition waits for
                // the SandBox main screen.
                GamesButtonsHolder.transform.GetChild(1).GetComponent<ButtonController>().SetActive(true);
                NextStepButton.GetComponent<ButtonController>().SetActive(false);
                MessageImage.sprite = MessageUpperLeft;
                MessageText.text = "First let's start by selecting the SandBox Kind of game.";
                MessageMinPosition = new Vector2(0.3070921f, 0.3882132f);
                MessageMaxPosition = new Vector2(0.5134466f, 0.759528f);

                break;

            case 12:
                MessageImage.sprite = MessageUpperLeft;
                // The next button stays disabled from step 11. The step ends once a net is
                // selected and that net has zero nodes.
                MessageText.text = "Select a level with an empty network. Create one if none present.";
                MessageMinPosition = new Vector2(0.144168f, 0.1715333f);
                MessageMaxPosition = new Vector2(0.3505217f, 0.5428503f);
                break;

            case 13:
                // Step 13 is informational, so the next button comes back.
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageLowerRight;
                MessageText.text = "Here you will see the networks details.";
                MessageMinPosition = new Vector2(0.5087546f,0.3427143f);
                MessageMaxPosition = new Vector2(0.7087562f, 0.7127138f);
                break;

            case 14:
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "And Here you will see a preview of the Network. Right now is empty because your Network is blank.";
                MessageMinPosition = new Vector2(0.5180939f, 0.3427143f);
                MessageMaxPosition = new Vector2(0.7180955f, 0.7127138f);
                break;

            case 15:
                // Waits for the game state to reach PlayingSandBox instead of a next press.
                NextStepButton.GetComponent<ButtonController>().SetActive(false);
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "Press the 'Play' buttons to start the level.";
                MessageMinPosition = new Vector2(0.6563145f, 0.5478977f);
                MessageMaxPosition = new Vector2(0.8563145f, 0.9178977f);
                break;

            case 16:
                // Lifts the block set at the top of Step, so taps can create nodes during this
                // step; its condition needs at least two nodes.
                FingerOperationsScript.BlockedNodeCreation = false;
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "Now let's create a couple of nodes. Tap on this empty space a couple of times.";
                MessageMinPosition = new Vector2(0.4286631f, 0.2122493f);
                MessageMaxPosition = new Vector2(0.6286631f, 0.5822493f);
                break;

            case 17:
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "Try Selecting one of these nodes.";
                MessageMinPosition = new Vector2(0.35f,0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 18:
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageLowerRight;
                MessageText.text = "See how here,the node's details will appear. You can edit the node's Threshold, remove it or add a new one.";
                MessageMinPosition = new Vector2(0.540446f, 0.440459f);
                MessageMaxPosition = new Vector2(0.7404477f, 0.811776f);
                break;

            case 19:
                MessageImage.sprite = MessageLowerRight;
                MessageText.text = "You will also see an edge's details once it is selected.";
                MessageMinPosition = new Vector2(0.540446f, 0.440459f);
                MessageMaxPosition = new Vector2(0.7404477f, 0.811776f);

                break;

            case 20:
                NextStepButton.GetComponent<ButtonController>().SetActive(false);
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "You can rotate The Net by holding down and moving one finger.";
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 21:
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "You can zoom in and out using two fingers.";
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 22:
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageUpperLeft;
                MessageText.text = "Here you will see the win condition for the level you are playing, along with the moves you have left if applicable.";
                MessageMinPosition = new Vector2(0.5597374f,0.5193717f);
                MessageMaxPosition = new Vector2(0.7597379f, 0.889374f);
                break;

            case 23:
                NextStepButton.GetComponent<ButtonController>().SetActive(false);
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "Now Let's create an edge. Hold down finger on selected node and drag over to another node.";
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 24:
                FingerOperationsScript.BlockedNodeCreation = true;
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "Now you have an elementary network. You can analyse it from here.";
                MessageMinPosition = new Vector2(0.5465125f,0.1598828f);
                MessageMaxPosition = new Vector2(0.7528662f, 0.5311998f);
                break;

            case 25:
                // Views child 0 gets (true, false, true) and children 1 and 2 get (false, true,
                // true). Then view 0 is made active and both scrollers receive OnClick(true).
                // Steps 26 and 27 later test children 1 and 2 for state 0.
                ViewsButtonsHolder.transform.GetChild(0).GetComponent<ButtonController>().IBeenClicked(true, false,true);
                ViewsButtonsHolder.transform.GetChild(1).GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ViewsButtonsHolder.transform.GetChild(2).GetComponent<ButtonController>().IBeenClicked(false, true, true);
                GuiMainScript.SetViewActive(0);
                GuiMainScript.StatesScroller.OnClick(true);
                GuiMainScript.AttractorsScroller.OnClick(true);

                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "The 'Static' View is where you will analize the network staticly. That is the network states individually.";
                MessageMinPosition = new Vector2(0.5465125f, 0.1598828f);
                MessageMaxPosition = new Vector2(0.7528662f, 0.5311998f);
                break;

            case 26:
                // The next button goes off for steps 26 and 27, which end when the named view
                // button reports state 0.
                NextStepButton.GetComponent<ButtonController>().SetActive(false);
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "Now select the 'Limit' view. Here you can analize anything that has to do with the attractors of the net.";
                MessageMinPosition = new Vector2(0.5465125f, 0.1598828f);
                MessageMaxPosition = new Vector2(0.7528662f, 0.5311998f);
                break;

            case 27:
                MessageImage.sprite = MessageUpperRight;
                MessageText.text = "finally in the 'History' view you will be able to see the history of the actions you took on the network, along with 'Skip turn' and 'AI Action' Buttons. ";
                MessageMinPosition = new Vector2(0.5465125f, 0.1598828f);
                MessageMaxPosition = new Vector2(0.7528662f, 0.5311998f);
                break;

            case 28:
                NextStepButton.GetComponent<ButtonController>().SetActive(true);
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "This short tutorial end here.";
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;

            case 29:
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "I repeat. you will have to study the documentation in order for any of this to make sence... The 'i' button on top right.";
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;
            case 30:
                // StopTutorial disables the component, so OnDisable runs before Step returns; the
                // call after the switch still runs on the next button.
                StopTutorial();


                break;

                default:
                // Reached only for numbers outside 0 to 30, for example if Step is called again
                // after 30, which shows "Not a valid State : 31".
                MessageImage.sprite = MessageEmpty;
                MessageText.text = "Not a valid State : " + TutorialStep;
                MessageMinPosition = new Vector2(0.35f, 0.24f);
                MessageMaxPosition = new Vector2(0.55f, 0.61f);
                break;
        }

        // Runs after every case, including 30 and the default, with all three arguments false.
        NextStepButton.GetComponent<ButtonController>().IBeenClicked(false,false,false);
    }

    public void BeginTutorial(){
        // The guarded buttons go off first, so each step can re-enable only the ones it points at.
        EnableAllButtons(false);
        // -1 because Step increments before the switch, so the first step shown is 0.
        TutorialStep = -1;
        Step();
    }

    public void StopTutorial() {
        // When the component is enabled, the last line triggers OnDisable, which sets
        // BlockedNodeCreation back to false and so overrides this value. When it is already
        // disabled, the value stays true.
        FingerOperationsScript.BlockedNodeCreation = true;
        // Resets the central panel. The first button of its first child gets (false, true, true),
        // and the text in its second child is replaced with the selection prompt before the GUI
        // moves to MainScrEmpty.
        GuiMainScript.CentralPanel.transform.GetChild(0).GetChild(0).GetComponent<ButtonController>().IBeenClicked(false, true, true);
        GuiMainScript.CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Please make a selection from above.";
        GuiMainScript.SetNewState(GameController.GameState.MainScrEmpty);
        this.enabled = false;
    }

    public bool CheckStepCondition() {
        // Returns true once the current step's action is done. Entries exist exactly for the steps
        // whose case disables the next button: 11, 12, 15, 16, 17, 20, 21, 23, 26 and 27. Every
        // other step returns false and waits for Step to be called from elsewhere. A new action
        // step needs a matching case in both switches.
        switch (TutorialStep){

            case 11:
                return GameControllerScript.MyGameState == GameController.GameState.MainScrSandBox;

            case 12:
                // Both parts must hold: a net is selected (index not -1) and it has no nodes, as
                // the step 12 message asks for an empty network.
                return GuiMainScript.NetIndxSelected != -1 && NetworkControllerScript.MyCCNetwork.GetNodesCount() == 0 ;

            case 15:
                return GameControllerScript.MyGameState == GameController.GameState.PlayingSandBox;

            case 16:
                // At least two, so a single tap does not finish the step; three or more nodes also
                // pass.
                return NetworkControllerScript.MyCCNetwork.GetNodesCount() >= 2;

            case 17:
                // Passes as soon as any node index is selected.
                return GuiMainScript.NodeIndxSelected != -1;

            case 20:
                // Passes on the first frame the finger state is Moving.
                return FingerOperationsScript.MyState == FingerOperations.FingeringState.Moving;

            case 21:
                // Edge detector: ZoomedOutNIn must be seen false during step 21 to arm the flag,
                // and then true to pass. A frame with false arms and returns false; a later frame
                // with true disarms and returns true. If it is already true when step 21 starts,
                // the step waits for a false frame first. Disarming on success means a later run
                // of step 21 also starts unarmed.
                if (GuiMainScript.ZoomedOutNIn) {
                    if (Step21Register == true) {
                        Step21Register = false;
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    Step21Register = true;
                    return false;
                }

            case 23:
                // The first edge ends the step.
                return NetworkControllerScript.MyCCNetwork.GetEdgesCount() > 0;

            case 26:
                // Tests views child 1, the view that the step 26 text asks the player to select,
                // for state 0.
                return ViewsButtonsHolder.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0;

            case 27:
                // Same test on views child 2 for step 27.
                return ViewsButtonsHolder.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0;

            default:
                return false;

        }
    }

    /// <summary>
    /// Toggles a fixed set of children by index: games 0 to 3, actions 0 to 6, node 6 to 9 and
    /// edges 9 to 12. Other children keep their state. Each holder needs at least that many
    /// children, because GetChild throws on an out-of-range index.
    /// </summary>
    void EnableAllButtons(bool Enable) {
        GamesButtonsHolder.transform.GetChild(0).GetComponent<ButtonController>().SetActive(Enable);
        GamesButtonsHolder.transform.GetChild(1).GetComponent<ButtonController>().SetActive(Enable);
        GamesButtonsHolder.transform.GetChild(2).GetComponent<ButtonController>().SetActive(Enable);
        GamesButtonsHolder.transform.GetChild(3).GetComponent<ButtonController>().SetActive(Enable);

        ActionButtonsHolder.transform.GetChild(0).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(1).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(2).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(3).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(4).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(5).GetComponent<ButtonController>().SetActive(Enable);
        ActionButtonsHolder.transform.GetChild(6).GetComponent<ButtonController>().SetActive(Enable);

        NodeButtonsHolder.transform.GetChild(6).GetComponent<ButtonController>().SetActive(Enable);
        NodeButtonsHolder.transform.GetChild(7).GetComponent<ButtonController>().SetActive(Enable);
        NodeButtonsHolder.transform.GetChild(8).GetComponent<ButtonController>().SetActive(Enable);
        NodeButtonsHolder.transform.GetChild(9).GetComponent<ButtonController>().SetActive(Enable);

        EdgesButtonsHolder.transform.GetChild(9).GetComponent<ButtonController>().SetActive(Enable);
        EdgesButtonsHolder.transform.GetChild(10).GetComponent<ButtonController>().SetActive(Enable);
        EdgesButtonsHolder.transform.GetChild(11).GetComponent<ButtonController>().SetActive(Enable);
        EdgesButtonsHolder.transform.GetChild(12).GetComponent<ButtonController>().SetActive(Enable);
        
    }
}
