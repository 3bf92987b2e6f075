/*
 * Runs the whole Unity UI of the game. Button clicks are routed by the clicked object's name, each
 * game state gets its own set of panels, and every frame the camera, the network transform and the
 * panel alphas ease toward targets held in boolean flags. Handlers and SetNewState only flip those
 * flags and the matching CanvasGroup interactable values, and Update does the visible fading.
 * Level buttons are built at runtime and named by their index in AllShownLevels, which
 * ButtonPressed reads back to set up the chosen level through GameController. Network edits go to
 * NetworkController, and NetworkModified then refreshes the scrollers, views, editors and win or
 * moves messages. Many widgets are reached by fixed child indices, so the order of the scene
 * hierarchy is part of how this code works.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using CCNet;
using static CCNet.LevelsPack;
using UnityEngine.UI;

/// <summary>
/// Start fetches GameController, FingerOperations, GlobalUtilities and NetworkController with
/// GetComponent, so this MonoBehaviour must sit on the same GameObject as those scripts. Any method
/// may change the panel flags, and the change shows only over the following frames, when Update
/// reads the flags.
/// </summary>
public class GuiMainCtrl : MonoBehaviour
{
    //The camera that focuses on the network
    Camera ThisCam;
    //The network object
    public GameObject NetworkObj;
    //The action button panel. it is constructed in the menu screens and their derivative actions are mostly allways the same
    public GameObject ActionPanel;
    //The rightmost panel. it can edit parameters or it can be used to see other data regarding the state of the game
    public GameObject SidePanel;
    //the list of credits and system notifications, it also populates with levels and other widgets depending on the game state
    public GameObject CentralPanel;
    //the game situation and its derivative actions must be allways in view...
    public GameObject WinConditionConstruct;
    //each panel has an average of 5 sub panels, which are instantiated at runtime in some cases. the following are the components of
    //those panels and each dictates whether a panel is active or not and whether its widgets are interactable
    CanvasGroup ActionPanelCanvas, SidePanelCanvas, CentralPanelCanvas, LevelListCanvas;
    /// <summary>
    /// Canvas groups of the view panel and its three pages. Start finds them under the side panel's
    /// first child by the names Static, Limit and History.
    /// </summary>
    CanvasGroup ViewPanelCanvas, ViewStaticCanvas, ViewLimitCanvas, ViewHistoryCanvas;
    /// <summary>
    /// Public. While it is true and the state is not an intro, Update eases the camera to the
    /// zoomed-out position and recomputes the network's preview and base positions from the
    /// viewport. While it is false, the camera eases to the zoomed-in position and both positions
    /// keep their last computed values.
    /// </summary>
    public bool ZoomedOutNIn = true;
    /// <summary>
    /// True while the static page is chosen. SetScrollerValue and the pad setup in SetEditActive
    /// then work on the states scroller; in every other case they work on the attractors scroller.
    /// Only SetViewActive writes this flag.
    /// </summary>
    bool ViewStaticActive = true;
    /// <summary>
    /// Canvas groups of the five pages under the side panel's second child, found by name in Start.
    /// Each call of SetEditActive sets exactly one of their flags true and the other four false.
    /// </summary>
    CanvasGroup EditNodeCanvas, EditEdgeCanvas, EditDescriptionCanvas, EditInfoCanvas, EditPadCanvas;
    /// <summary>
    /// Public and true at start. Like the other edit flags, it is written together with the
    /// interactable value of its canvas, so input and the alpha target always agree.
    /// </summary>
    public bool EditInfoActive = true;
    //a detailed description of the game's current stateCurrLevel
    public GameObject DescriptionDitch, GameSelectDitch, LevelListDitch;
    //manipulates edit parameters and adds or removes edges
    GameObject EditDitch;
    //3 different prefabs that are instantiated to construct the level list section. when instantiated buttons are configured
    public GameObject AddLevelButtonPrefab, LevelButtonSandBoxPrefab, LevelButtonPrefab;

    //Refferences to certain scripts and objects
    Camera MyCamera;
    /// <summary>
    /// Sibling scripts fetched in Start from this same GameObject. GameController holds the game
    /// state and the current level, and NetworkController holds the displayed network and its
    /// CCNetwork.
    /// </summary>
    GameController GameControllerScript;
    FingerOperations FingerOpsScript;
    GlobalUtilities GlobalUtilitiesScript;
    NetworkController NetworkControllerScript;
    /// <summary>
    /// Start finds the sound player on the Main Camera object, not on this object.
    /// </summary>
    Sounds SoundsScript;
    /// <summary>
    /// Scroller widgets assigned in the scene. The states and attractors scrollers drive the view
    /// pages and the pad, and the in-node and out-node scrollers hold the pending endpoints of an
    /// edge in the edge editor.
    /// </summary>
    public ScrollerController StatesScroller, AttractorsScroller, InNodesScroller, OutNodesScroller;
    //the levels shown in the list, in the order of their buttons
    List<LevelParams> AllShownLevels;
    //widths used to slide the win condition text when it does not fit in its widget
    float MobileTextWidth, FixedTextWidth;
    /// <summary>
    /// True while a level button is on. It makes Update spin the network and close the edit ditch,
    /// and it decides whether PreviewLevel shows or hides the network. FillLevelsList clears it on
    /// every rebuild.
    /// </summary>
    bool ALevelIsSelected;
    /// <summary>
    /// FillWinConditionConstruct sets the motion flag when the text is wider than its frame. Update
    /// flips the direction flag at each end of the sliding range.
    /// </summary>
    bool WinConditionMotionActivated, WinConditionMovingLeft;
    //whether each panel is to be shown. the previous values are kept to play a sound when something changes
    bool ActionPanelActive, SidePanelActive, ViewPanelActive, ViewLimitActive, ViewHistoryActive;
    /// <summary>
    /// Public edit flags. Each is assigned in the same statement as its canvas's interactable
    /// value, so a page stops taking input at once even while its alpha is still fading out.
    /// </summary>
    public bool EditNodeActive, EditEdgeActive, EditDescriptionActive, EditPadActive;
    bool CentralPanelActive, LevelListActive;
    /// <summary>
    /// Previous-frame copies of all thirteen panel flags. Update compares each pair once per frame
    /// and then overwrites the copies, so only one woosh plays in a frame, however many flags
    /// changed.
    /// </summary>
    bool PrevActionPanelActive, PrevCentralPanelActive, PrevSidePanelActive, PrevViewPanelActive, PrevLevelListActive;
    bool PrevViewStaticActive, PrevViewLimitActive, PrevViewHistoryActive;
    bool PrevEditNodeActive, PrevEditEdgeActive, PrevEditDescriptionActive, PrevEditInfoActive, PrevEditPadActive;
    //speeds with which movements, fades, or rotations occured
    float ZoomingSpeed = 10f, FadeSpeed = 5f;
    //states that determine whether an operation can be performed or not
    string CanEditThresholdNote = string.Empty;
    string CanAddNodeNote = string.Empty;
    string CanRemoveNodeNote = string.Empty;
    string CanApplyNodeEditsNote = string.Empty;

    /// <summary>
    /// Edge-editor messages. EvaluateEdgeEdits joins them in this order: excitatory, add, remove,
    /// apply, reset.
    /// </summary>
    string CanEditExcitatoryNote = string.Empty;
    string CanAddEdgeNote = string.Empty;
    string CanRemoveEdgeNote = string.Empty;
    string CanApplyEdgeEditsNote = string.Empty;
    string CanResetEdgeEditsNote = string.Empty;
    //Helpful indices to keep track of selections
    public int NetIndxSelected =-1;
    /// <summary>
    /// For node and edge indices, -1 means nothing is chosen. FillEditNode and FillEditEdge set
    /// them, and NetworkModified refills an editor only while its index is not -1. NetIndxSelected
    /// follows the same rule for the level list, and ButtonReset reuses it to rebuild a non-sandbox
    /// level.
    /// </summary>
    public int NodeIndxSelected = -1;
    public int EdgeIndxSelected = -1;
    //positions, rotations, scales.
    Vector3 CammeraIntroPos = new Vector3(-20f, 0, 0), CammeraZoomedInPos = new Vector3(-20f, 0, -2f), CammeraZoomedOutPos = new Vector3(-40f, 0, -4f);
    /// <summary>
    /// Start replaces the intro rotation with random angles. NetworkRotation is the rest
    /// orientation that IntroB eases back to.
    /// </summary>
    Vector3 NetworkIntroARotation = new Vector3(30f, 78f, 47f), NetworkRotation = new Vector3(0, 0, 0);
    /// <summary>
    /// Scales for the small preview in the level menu, for play, and for the intro. SetNewState
    /// applies the intro scale at once when either intro state is entered.
    /// </summary>
    Vector3 NetworkPreviewScale = new Vector3(.1f, .1f, .1f), NetworkBaseScale = new Vector3(1f, 1f, 1f), NetworkIntroScale = new Vector3(.3f, .3f, .3f);
    /// <summary>
    /// World positions that Update recomputes every frame, but only while zoomed out and outside
    /// the intro. PreviewLevel and the Playing branch of Update read them.
    /// </summary>
    Vector3 NetworkPreviewPos, NetworkBasePos;
    /// <summary>
    /// Upper-right anchors of the edit ditch, relative to its parent. The open value stretches it
    /// to 0.97 of the parent's height, and the closed value stops at 0.51. Update eases between the
    /// two.
    /// </summary>
    Vector3 EditAnchorMaxOpen = new Vector2(.95f, .97f), EditAnchorMaxClosed = new Vector2(.95f, .51f);
    //As soon as the game starts execution this function configures the panels and everything else, it also sets the state to intro
    //A which dictates the widgets to be shown.
    void Start()
    {
        // Main Camera is looked up by name three times. MyCamera is used for viewport-to-world
        // conversion, and ThisCam is the one Update moves.
        MyCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Each intro axis gets a random angle between 0 and 90 degrees, so every launch tumbles
        // the network to a different pose.
        NetworkIntroARotation = new Vector3(UnityEngine.Random.value * 90f, UnityEngine.Random.value * 90f, UnityEngine.Random.value * 90f);
        //
        GameControllerScript = GetComponent<GameController>();
        FingerOpsScript = GetComponent<FingerOperations>();
        GlobalUtilitiesScript = GetComponent<GlobalUtilities>();
        NetworkControllerScript = GetComponent<NetworkController>();
        //
        ActionPanelCanvas = ActionPanel.GetComponent<CanvasGroup>();
        SidePanelCanvas = SidePanel.GetComponent<CanvasGroup>();
        CentralPanelCanvas = CentralPanel.GetComponent<CanvasGroup>();
        LevelListCanvas = LevelListDitch.GetComponent<CanvasGroup>();
        //
        ViewPanelCanvas = SidePanel.transform.GetChild(0).GetComponent<CanvasGroup>();
        ViewStaticCanvas = SidePanel.transform.GetChild(0).FindChild("Static").GetComponent<CanvasGroup>();
        ViewLimitCanvas = SidePanel.transform.GetChild(0).FindChild("Limit").GetComponent<CanvasGroup>();
        ViewHistoryCanvas = SidePanel.transform.GetChild(0).FindChild("History").GetComponent<CanvasGroup>();
        //
        EditDitch = SidePanel.transform.GetChild(1).gameObject;
        EditNodeCanvas = SidePanel.transform.GetChild(1).FindChild("NodeEdit").GetComponent<CanvasGroup>();
        EditEdgeCanvas = SidePanel.transform.GetChild(1).FindChild("EdgeEdit").GetComponent<CanvasGroup>();
        EditDescriptionCanvas = SidePanel.transform.GetChild(1).FindChild("GameDescription").GetComponent<CanvasGroup>();
        EditInfoCanvas = SidePanel.transform.GetChild(1).FindChild("Info").GetComponent<CanvasGroup>();
        EditPadCanvas = SidePanel.transform.GetChild(1).FindChild("Pad").GetComponent<CanvasGroup>();
        //
        SoundsScript = GameObject.Find("Main Camera").GetComponent<Sounds>();
        ThisCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        //
        SetNewState(GameController.GameState.IntroA);
        //
        SetViewActive(2);
        SetEditActive(4);
        //
        FillCredits();
    }
    /// <summary>
    /// May update some or all of the different panels depending on their current settings. Some objects are animated each time, and a central
    /// places does that so objecs wont have scripts that are only there to move them. Also since ther are places in the scripts that modify
    /// the states of the objects and not instantly, you want these refreshes/updates every time.
    /// </summary>
    public void Update()
    {
        //sounds
        if (PrevActionPanelActive != ActionPanelActive || PrevCentralPanelActive != CentralPanelActive || PrevSidePanelActive != SidePanelActive ||
            PrevViewPanelActive != ViewPanelActive || PrevLevelListActive != LevelListActive || PrevViewStaticActive != ViewStaticActive ||
            PrevViewLimitActive != ViewLimitActive || PrevViewHistoryActive != ViewHistoryActive || PrevEditNodeActive != EditNodeActive ||
            PrevEditEdgeActive != EditEdgeActive || PrevEditDescriptionActive != EditDescriptionActive || PrevEditInfoActive != EditInfoActive ||
            PrevEditPadActive != EditPadActive)
        {
            // The woosh plays once on any frame where at least one panel flag differs from its
            // copy from the previous frame.
            SoundsScript.PlaySoundEffect(Sounds.SoundType.PanelWoosh);
        }
        // The copies are taken after the comparison. A flag that is toggled and then restored
        // between two frames therefore plays no sound.
        PrevActionPanelActive = ActionPanelActive;
        PrevCentralPanelActive = CentralPanelActive;
        PrevSidePanelActive = SidePanelActive;
        PrevViewPanelActive = ViewPanelActive;
        PrevLevelListActive = LevelListActive;
        PrevViewStaticActive = ViewStaticActive;
        PrevViewLimitActive = ViewLimitActive;
        PrevViewHistoryActive = ViewHistoryActive;
        PrevEditNodeActive = EditNodeActive;
        PrevEditEdgeActive = EditEdgeActive;
        PrevEditDescriptionActive = EditDescriptionActive;
        PrevEditInfoActive = EditInfoActive;
        PrevEditPadActive = EditPadActive;
        //don't allow the camera to move when the user wants to use the mouse.
        if (GameControllerScript.MyGameState == GameController.GameState.IntroA || GameControllerScript.MyGameState == GameController.GameState.IntroB)
        {
            //if intro state then move cam to intro position
            ThisCam.transform.position = Vector3.Lerp(ThisCam.transform.position, CammeraIntroPos, Time.deltaTime * ZoomingSpeed);
        }
        else if(ZoomedOutNIn)
        {
            //zoom out completely. there might be widgets on screen but such do not hide network directly
            ThisCam.transform.position = Vector3.Lerp(ThisCam.transform.position, CammeraZoomedOutPos, Time.deltaTime * ZoomingSpeed);
            //preview positions for network
            NetworkPreviewPos = MyCamera.ViewportToWorldPoint(new Vector3(.83f, .65f, 9f));
            // Viewport point (0.83, 0.65) at depth 9 is the upper-right preview spot used by
            // PreviewLevel, and (0.3, 0.47) at depth 35 is the play spot. Both follow the camera
            // as it moves. The camera lerps use deltaTime × 10, so at 60 fps each frame closes
            // about a sixth of the remaining gap and the camera only approaches its target.
            NetworkBasePos = MyCamera.ViewportToWorldPoint(new Vector3(.3f, .47f, 35f));
        }
        else
        {
            //else, so if not intro, then zoomed in above the network
            ThisCam.transform.position = Vector3.Lerp(ThisCam.transform.position, CammeraZoomedInPos, Time.deltaTime * ZoomingSpeed);
        }
        //some scripts may call for a panel to be activated immediately, so here we lerp the alpha channel of the gui according to wether
        //a gui is to be activated or not. also a scaling effect could be used, one that scales the gui objects. Since this requires positioning
        //the gui at run time in some cases we just used alpha. I wont be surprised if static positioning with scaling effects is possible.
        ActionPanelCanvas.alpha = Mathf.Lerp(ActionPanelCanvas.alpha, ActionPanelActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        // With FadeSpeed 5, each alpha closes about a twelfth of its gap per frame at 60 fps.
        // Interactable was already set together with the flag, so a panel that is fading out stops
        // taking clicks while it is still visible.
        CentralPanelCanvas.alpha = Mathf.Lerp(CentralPanelCanvas.alpha, CentralPanelActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        SidePanelCanvas.alpha = Mathf.Lerp(SidePanelCanvas.alpha, SidePanelActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        ViewPanelCanvas.alpha = Mathf.Lerp(ViewPanelCanvas.alpha, ViewPanelActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        LevelListCanvas.alpha = Mathf.Lerp(LevelListCanvas.alpha, LevelListActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        ViewStaticCanvas.alpha = Mathf.Lerp(ViewStaticCanvas.alpha, ViewStaticActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        ViewLimitCanvas.alpha = Mathf.Lerp(ViewLimitCanvas.alpha, ViewLimitActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        ViewHistoryCanvas.alpha = Mathf.Lerp(ViewHistoryCanvas.alpha, ViewHistoryActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        EditNodeCanvas.alpha = Mathf.Lerp(EditNodeCanvas.alpha, EditNodeActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        EditEdgeCanvas.alpha = Mathf.Lerp(EditEdgeCanvas.alpha, EditEdgeActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        EditDescriptionCanvas.alpha = Mathf.Lerp(EditDescriptionCanvas.alpha, EditDescriptionActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        EditInfoCanvas.alpha = Mathf.Lerp(EditInfoCanvas.alpha, EditInfoActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        EditPadCanvas.alpha = Mathf.Lerp(EditPadCanvas.alpha, EditPadActive ? 1 : 0, Time.deltaTime * FadeSpeed);
        //if intro then rotate the network in all axis. this is a visual connection with the NCAlpha Project
        if (GameControllerScript.MyGameState == GameController.GameState.IntroA)
        {
            // The Euler angles are lerped one component at a time, so the turn follows the raw
            // degree values rather than the shortest rotation. The factor is half the camera's.
            NetworkObj.transform.eulerAngles = Vector3.Lerp(NetworkObj.transform.eulerAngles, NetworkIntroARotation, Time.deltaTime * ZoomingSpeed / 2);
        }
        else if(GameControllerScript.MyGameState == GameController.GameState.IntroB)
        {
            // IntroB eases the network back toward zero rotation at the same half rate.
            NetworkObj.transform.eulerAngles = Vector3.Lerp(NetworkObj.transform.eulerAngles, NetworkRotation, Time.deltaTime * ZoomingSpeed / 2);
        }
        else if ((GameControllerScript.MyGameState & GameController.GameState.Playing) != 0)
        {
            // GameState is tested as bit flags here. Any state that shares a bit with Playing
            // moves the network toward the base spot and full scale each frame.
            NetworkObj.transform.position = Vector3.Lerp(NetworkObj.transform.position, NetworkBasePos, Time.deltaTime * ZoomingSpeed);
            NetworkObj.transform.localScale = Vector3.Lerp(NetworkObj.transform.localScale, NetworkBaseScale, Time.deltaTime * ZoomingSpeed);
        }
        //revolve network if a game is selected according to a specific revolution formula described in the accompanying paper.
        if ((GameControllerScript.MyGameState & GameController.GameState.Main) != 0 && ALevelIsSelected)
        {
            // Time.time % 360 is doubled and fed to sine and cosine. This gives per-frame steps of
            // -2 to 4 degrees on x, about -1.24 to 3.36 degrees on y, and a constant 1.5 degrees
            // on z. Rotate applies the steps in local space once per frame, so the spin speed
            // depends on the frame rate.
            Vector3 ThisRot = new Vector3(3 * Mathf.Sin(Time.time % 360 * 2) + 1, 2.3f * Mathf.Cos(Time.time % 360 * 2) + 1.06f, 1.50f);
            NetworkObj.transform.Rotate(ThisRot);
        }
        //Open up the edit ditch when a level is selected. the one that contains the pad, the node edit and so on.
        if (((GameControllerScript.MyGameState & (GameController.GameState.Main | GameController.GameState.MainScr)) == 0)||(ALevelIsSelected))
        {
            // The ditch closes toward 0.51 whenever the state has none of the Main and MainScr
            // bits, or whenever a level is selected, and opens toward 0.97 otherwise. Both offsets
            // are zeroed every frame so the rect stays fitted to its moving anchors.
            EditDitch.GetComponent<RectTransform>().anchorMax = Vector2.Lerp(EditDitch.GetComponent<RectTransform>().anchorMax,
                                                                EditAnchorMaxClosed, Time.deltaTime * FadeSpeed);
            EditDitch.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            EditDitch.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
        else
        {
            EditDitch.GetComponent<RectTransform>().anchorMax = Vector2.Lerp(EditDitch.GetComponent<RectTransform>().anchorMax,
                                                                EditAnchorMaxOpen, Time.deltaTime * FadeSpeed);
            EditDitch.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            EditDitch.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
        //if the game state is huge compared to widget size (cause we have many moves) then we use motion. this motion moves the text to the left
        //then it returns back, and so on...
        if (WinConditionMotionActivated)
        {
            // The text slides by its left offset, 5 units per frame, without scaling by time. It
            // turns right once the offset passes FixedTextWidth − MobileTextWidth − 30 and turns
            // left once it passes +30. For example, a 600-wide text in a 400-wide frame travels
            // between about +30 and −230.
            RectTransform ThisRt = WinConditionConstruct.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
            if (ThisRt.offsetMin.x < (FixedTextWidth - MobileTextWidth - 30))
            {
                WinConditionMovingLeft = false;
            }
            else if (ThisRt.offsetMin.x > (+30))
            {
                WinConditionMovingLeft = true;
            }

            if (WinConditionMovingLeft)
            {
                ThisRt.offsetMin = new Vector2(ThisRt.offsetMin.x - 5f, ThisRt.offsetMin.y);
            }
            else
            {
                ThisRt.offsetMin = new Vector2(ThisRt.offsetMin.x + 5f, ThisRt.offsetMin.y);
            }
        }
    }
    //again this pattern of having a central function where many objects can latch to is extremely good, because many objects can mean
    //many states and many different actions. actions are usually string comparisons that are executed once. The update is a central relief
    //provider after the various button scripts inform the GUIMainCtrl (this one) which then processes the input and passes the task to the
    //appropriate target script. this guarantees that if scripts have a finite number of initialization states they can be subscribe to here
    //in "one place" which is amended if we wish to add more GUI elements.
    public void ButtonPressed(GameObject ButtonObj)
    {
        // Every case runs inside this try. Any exception, such as a level index out of range,
        // skips the rest of that case and is passed to MY_PRINTF_EXCEPTIONS.
        try
        {
            // Dispatch is by GameObject name. A button renamed in the scene or a prefab falls to
            // the default case, which treats its name as a level index.
            switch (ButtonObj.name)
            {
            //Squares out mouse operations. This is an optimization.
            #region Unlock&ExitAndStuff
            case "ButtonExit":
                // The status text is written first, then the game data is saved and the
                // application quits. Application.Quit does nothing inside the editor.
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Saving Game... Please Wait...";
                GlobalUtilitiesScript.MyGameData.Save(GlobalUtilitiesScript);
                Application.Quit();
                break;

            case "ButtonBack":
                //updatre and save level
                GameControllerScript.UpdateSaveLevel();
                //set intro state. view ui accordingly
                SetNewState(GetSelectedGame(true));
                // GetSelectedGame(true) returns the menu state for the highlighted mode, or
                // MainScrEmpty. The selection is cleared before PreviewLevel, so PreviewLevel
                // hides the network and shows the Info page.
                ALevelIsSelected = false;
                NetIndxSelected = -1;
                NetworkControllerScript.DeselectEverything();
                PreviewLevel();
                // Going back from play hides the view pages and shows the level list again.
                ViewPanelActive = ViewPanelCanvas.interactable = false;
                LevelListActive = LevelListCanvas.interactable = true;
                //
                GlobalUtilitiesScript.MySystemInfo.Acknowledged = true;
                //
                FillCredits();
                //
                SetViewActive(2);
                SetEditActive(4);
                //
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The list is rebuilt from mode buttons 1 (sandbox) and 2 (solo) of
                // GameSelectDitch and the current sort button. The rebuild clears any level
                // selection.
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                               GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                               GetSelectedSorting());
                break;

            case "ButtonManual":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The documentation is copied out of Resources to persistentDataPath as a .pdf
                // only when no copy exists there yet. Either way, the local path is then opened
                // with Application.OpenURL.
                string FileName = "CogniChessDocumentation";
                if (!File.Exists(Application.persistentDataPath + "/" + FileName + ".pdf"))
                {
                    TextAsset MyDoc = Resources.Load(FileName, typeof(TextAsset)) as TextAsset;
                    File.WriteAllBytes(Application.persistentDataPath + "/" + FileName + ".pdf", MyDoc.bytes);
                }
                Application.OpenURL(Application.persistentDataPath + "/" + FileName + ".pdf");
                break;
            case "ButtonTooltip":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // Tooltips are switched off here and in ButtonPlay. PreviewLevel switches them on.
                NetworkControllerScript.SetTooltips(false);
                break;

            case "ButtonHelp":
                // Showing the solution plays a sound, sets ShowedSolution on the controller,
                // appends the level's solution to the history in a highlight color, and forces the
                // History page.
                SoundsScript.PlaySoundEffect(Sounds.SoundType.Solution);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                GameControllerScript.ShowedSolution = true;
                FillViewHistory(false, "<color=#FFF600FF>SOLUTION :\n" + GameControllerScript.CurrLevel.Solution + "</color>\n", false);
                //make it impossible for user to play the same level with partial info.
                ViewPanelCanvas.transform.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ViewPanelCanvas.transform.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ViewPanelCanvas.transform.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(true);
                SetViewActive(2);
                break;
            case "ButtonReset":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                NetworkControllerScript.DeselectEverything();
                // Clearing the static trail text makes FillViewStatic start a new trail on its
                // next call.
                ViewStaticCanvas.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
                if (GameControllerScript.MyGameState == GameController.GameState.PlayingSandBox)
                {
                    // In sandbox, a reset throws the net away. A new CCNetwork is built from 0, 0,
                    // a fresh Random and FirstKind, registered in the level pack, and wrapped in a
                    // new LevelParams marked true and dated now.
                    CCNetwork NewPtr = new CCNetwork(0,0,new System.Random(),CCNetwork.NetType.FirstKind);
                    GlobalUtilitiesScript.MyGameData.Levels.AddNewNet(NewPtr);
                    GameControllerScript.CurrLevel = new LevelParams(NewPtr, true);
                    GameControllerScript.CurrLevel.RelativeDate = DateTime.Now;
                    NetworkControllerScript.ConstructNetwork(GameControllerScript.CurrLevel);
                }
                else
                {
                    // Other modes rebuild from the level at NetIndxSelected in AllShownLevels.
                    // This needs the list to be the same one the level was picked from.
                    GameControllerScript.SetupLevel(AllShownLevels[NetIndxSelected]);
                    NetworkControllerScript.ConstructNetwork(GameControllerScript.CurrLevel);
                }
                // With AIMove 0, NetworkModified refreshes every view without switching turns and
                // logs the reset in the history.
                NetworkModified("Network Reset.", false, 0);
                break;
            case "ButtonPlay":
                // The view panel is turned on. GetSelectedGame(false) maps the highlighted mode to
                // its Playing state.
                ViewPanelActive = ViewPanelCanvas.interactable = true;
                SetNewState(GetSelectedGame(false));
                // ALevelIsSelected is still true, so PreviewLevel keeps the network visible.
                // Update then carries it from the preview spot to the base spot.
                PreviewLevel();
                // The history is cleared first. NetworkModified then fills the scrollers and view
                // pages for the new game.
                FillViewHistory(true, string.Empty, false);
                NetworkModified(string.Empty, false, 0);
                ViewStaticCanvas.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                Transform TmpT=SidePanelCanvas.transform.GetChild(0);
                // The three view tab buttons are reset with History on, to match the
                // SetViewActive(2) call below.
                TmpT.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true);
                TmpT.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true);
                TmpT.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(true);
                // Both editors are evaluated before anything is selected, so their buttons already
                // reflect the level's node and edge limits.
                EvaluateNodeEdits();
                EvaluateEdgeEdits();
                //set default panel to page view.
                SetViewActive(2);
                //
                NetworkControllerScript.SetTooltips(false);
                break;
            case "ButtonOk":
                // The notification is acknowledged, and FillCredits then posts the credits again
                // as the current notice.
                GlobalUtilitiesScript.MySystemInfo.Acknowledged = true;
                FillCredits();
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            #endregion

            //Here we have options to choose, so we highlight every chpsen option and display its derivatives
            #region OptionsHighlightChanges
            case "ButtonTutorial":
                // The mode buttons are a radio group at sibling indices 0 tutorial, 1 sandbox, 2
                // solo and 3 AI. The clicked button toggles, and the other three are forced off
                // with IBeenClicked(false, true, true). Throughout this class, state 0 counts as
                // on.
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                if (ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0)
                {
                    // The TutorialController on the Controller object is enabled and started only
                    // when the button ends up on. When it ends up off, the component is disabled.
                    GameObject.Find("Controller").GetComponent<TutorialController>().enabled = true;
                    GameObject.Find("Controller").GetComponent<TutorialController>().BeginTutorial();
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Follow the instructions for a quick tutorial. You are invited to read the manual by clicking on the button 'i' on the top right corner of the screen.";
                }
                else
                {
                    //Disable the tutorial
                    GameObject.Find("Controller").GetComponent<TutorialController>().enabled = false;
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Please make a selection from above.";
                }
                // Unlike the other mode buttons, the tutorial always moves to MainScrEmpty and
                // does not call PreviewLevel.
                SetNewState(GameController.GameState.MainScrEmpty);
                break;
            case "ButtonSandBox":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                if (ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0)
                {
                    // Sandbox mode lists only sandbox levels. FillLevelsList also clears
                    // ALevelIsSelected, so the PreviewLevel call below hides the network.
                    FillLevelsList(true, false, GetSelectedSorting());
                    //Text to central panel is used to note singular information about the games
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "From the sandbox you can create your own nets and test your level of understanding.";
                    SetNewState(GameController.GameState.MainScrSandBox);
                }
                else
                {
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Please make a selection from above.";
                    SetNewState(GameController.GameState.MainScrEmpty);
                }
                PreviewLevel();
                break;
            case "ButtonSolo":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                if (ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0)
                {
                    // Solo mode passes GetSolo true to FillLevelsList.
                    FillLevelsList(false, true, GetSelectedSorting());
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "A set of single player levels. Select your level from the list underneath and look for the details in the panel on the right.";
                    SetNewState(GameController.GameState.MainScrSolo);
                }
                else
                {
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Please make a selection from above.";
                    SetNewState(GameController.GameState.MainScrEmpty);
                }
                PreviewLevel();
                break;

            case "ButtonAIOp":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                if (ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0)
                {
                    // AI mode passes false for both the sandbox and the solo flags.
                    FillLevelsList(false, false, GetSelectedSorting());
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "A set of levels designed to be played against the AI. Read the manual for details.";
                    SetNewState(GameController.GameState.MainScrAIOp);
                }
                else
                {
                    CentralPanel.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "Please make a selection from above.";
                    SetNewState(GameController.GameState.MainScrEmpty);
                }
                PreviewLevel();
                break;
            //here: about sorting criteria options for level list
            case "ButtonNodes":
                // The sort buttons are a radio group at sibling indices 0 nodes, 1 energy, 2
                // attractors, 3 level type and 4 level state. The clicked one gets
                // IBeenClicked(true) and the other four are forced off. GetSelectedSorting reads
                // the same order.
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(4).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                // The list is rebuilt with the mode read from GameSelectDitch and the criterion
                // named in this case. PreviewLevel then hides the network, because the rebuild
                // cleared the selection.
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                LevelsPack.CompareType.Nodes);
                PreviewLevel();
                break;
            case "ButtonEnergy":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(4).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                LevelsPack.CompareType.Energy);
                PreviewLevel();
                break;
            case "ButtonAttractors":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(4).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                LevelsPack.CompareType.Attractors);
                PreviewLevel();
                break;
            case "ButtonType":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(4).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                LevelsPack.CompareType.LevelType);
                PreviewLevel();
                break;
            case "ButtonState":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(3).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                FillLevelsList(GameSelectDitch.transform.GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                               GameSelectDitch.transform.GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0,
                               LevelsPack.CompareType.LevelState);
                PreviewLevel();
                break;
            #endregion

            #region GameActionButtons.
            case "ButtonStep":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // Step asks the network for the successor of the selected state and passes it with
                // FromStep true. SetScrollerValue writes it to the states scroller only while the
                // static page is active; on any other page the value goes to the attractors
                // scroller.
                int Cur = StatesScroller.GetSelection(true);
                int NextState=NetworkControllerScript.MyCCNetwork.GetStateNextState(Cur);
                SetScrollerValue(false, false, false, true, NextState);
                break;
            case "ButtonStatic":
                // The view tabs are a three-button radio group: static, limit and history. Each
                // choice also closes both scrollers with OnClick(ForceClose: true).
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                SetViewActive(0);
                StatesScroller.OnClick(ForceClose: true);
                AttractorsScroller.OnClick(ForceClose: true);
                break;
            case "ButtonLimit":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(2).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                SetViewActive(1);
                StatesScroller.OnClick(ForceClose: true);
                AttractorsScroller.OnClick(ForceClose: true);
                break;
            case "ButtonHistory":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked(true);
                ButtonObj.transform.parent.GetChild(0).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                ButtonObj.transform.parent.GetChild(1).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true, true);
                SetViewActive(2);
                StatesScroller.OnClick(ForceClose: true);
                AttractorsScroller.OnClick(ForceClose: true);
                break;
            #endregion

            #region Scrollers
            case "ButtonScrollerUpStates":
                // The up and down buttons for states and for attractors run the same call.
                // SetScrollerValue picks the scroller from ViewStaticActive, not from which button
                // was pressed.
                SetScrollerValue(false, true, false, false, 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            case "ButtonScrollerDownStates":
                SetScrollerValue(false, false, true, false, 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            case "ButtonScrollerUpAttractors":
                SetScrollerValue(false, true, false, false, 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            case "ButtonScrollerDownAttractors":
                SetScrollerValue(false, false, true, false, 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;

            case "ButtonSkip":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // Skip and AI move are handed straight to GameController.
                GameControllerScript.SkipTurn();
                break;
            case "ButtonAIMove":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                GameControllerScript.TakeAIAction();
                break;
            case "ButtonScrollerUpInNodes":
                // Moving either endpoint scroller changes the pending edge edit, so
                // EvaluateEdgeEdits runs to refresh the allowed actions and notes.
                InNodesScroller.UpdateSelection(true, false, Value: 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                EvaluateEdgeEdits();
                break;
            case "ButtonScrollerDownInNodes":
                InNodesScroller.UpdateSelection(false, true, Value: 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                EvaluateEdgeEdits();
                break;
            case "ButtonScrollerUpOutNodes":
                OutNodesScroller.UpdateSelection(true, false, Value: 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                EvaluateEdgeEdits();
                break;
            case "ButtonScrollerDownOutNodes":
                OutNodesScroller.UpdateSelection(false, true, Value: 0);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                EvaluateEdgeEdits();
                break;
            case "ButtonRemoveNode":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // After a removal, the edit page is switched to the description only while
                // MySystemInfo.Acknowledged is true. Add node, add edge and remove edge follow the
                // same rule.
                NetworkControllerScript.RemoveNode(NodeIndxSelected);
                if (GlobalUtilitiesScript.MySystemInfo.Acknowledged)
                {
                    SetEditActive(EditPanelEnum.NonActive);
                }
                break;
            case "ButtonAddNode":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The new node is taken to be at the returned value minus one. It is clicked
                // through NetworkController so it becomes the selection, and its editor is filled.
                int NewNodeIndex = NetworkControllerScript.AddNode(true);
                NetworkControllerScript.NodeHasBeenClicked(NewNodeIndex - 1);
                if (GlobalUtilitiesScript.MySystemInfo.Acknowledged)
                {
                    SetEditActive(EditPanelEnum.NodesEdition, NewNodeIndex - 1);
                }
                break;
            case "ButtonApplyNodeEdits":
                SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectAddedVariableModified);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The slider value is truncated to int and applied with flag true. The last
                // argument is -1 in AI-opponent play and 0 otherwise, the same convention every
                // edge call below uses.
                NetworkControllerScript.SetNodeThreshold(NodeIndxSelected, (int)EditNodeCanvas.transform.GetChild(4).GetComponent<Slider>().value, true,
                    GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                EvaluateNodeEdits();
                break;
            case "ButtonResetNodeEdits":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // Reset reloads the node's stored values into the editor, which discards the
                // slider change.
                FillEditNode(NodeIndxSelected);
                break;
            case "ButtonAddEdge":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // KeepTempEdge takes its endpoints from the in and out scrollers. As with nodes,
                // the new edge is taken to be at the returned value minus one.
                int NewEdgeIndex = NetworkControllerScript.KeepTempEdge(InNodesScroller.GetSelection(false),
                                        OutNodesScroller.GetSelection(false), GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                NetworkControllerScript.EdgeHasBeenClicked(NewEdgeIndex - 1);
                if (GlobalUtilitiesScript.MySystemInfo.Acknowledged)
                {
                    SetEditActive(EditPanelEnum.EdgesEdition, NewEdgeIndex - 1);
                }
                break;
            case "ButtonRemoveEdge":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                NetworkControllerScript.RemoveEdge(EdgeIndxSelected, GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                if (GlobalUtilitiesScript.MySystemInfo.Acknowledged)
                {
                    SetEditActive(EditPanelEnum.NonActive);
                }
                break;
            case "ButtonResetEdgeEdits":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                FillEditEdge(EdgeIndxSelected);
                break;
            case "ButtonApplyEdgeEdits":
                SoundsScript.PlaySoundEffect(Sounds.SoundType.ObjectAddedVariableModified);
                Transform EACanvasTr=EditEdgeCanvas.transform;
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // Apply reads the editor's own scrollers. If an endpoint differs from the stored
                // edge, the edge is rerouted; if not, the excitatory toggle is applied, with state
                // 0 meaning excitatory. EvaluateEdgeEdits enables this button only when exactly
                // one of the two kinds of change is pending.
                int InN = EACanvasTr.GetChild(1).GetChild(0).GetComponent<ScrollerController>().GetSelection(false);
                int OutN = EACanvasTr.GetChild(2).GetChild(0).GetComponent<ScrollerController>().GetSelection(false);
                if (InN != NetworkControllerScript.MyCCNetwork.GetEdgeInConnection(EdgeIndxSelected) ||
                    OutN != NetworkControllerScript.MyCCNetwork.GetEdgeOutConnection(EdgeIndxSelected))
                {
                    NetworkControllerScript.RerouteEdge(EdgeIndxSelected, InN, OutN, GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                }
                else
                {
                    NetworkControllerScript.SetEdgeExcitation(EdgeIndxSelected, EACanvasTr.GetChild(3).GetComponent<ButtonController>().MyButtonState.GetState() == 0, true,
                        GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                }
                EvaluateEdgeEdits();
                break;
            case "ButtonExcitatory":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The excitatory toggle takes effect at once and passes false where Apply passes
                // true.
                NetworkControllerScript.SetEdgeExcitation(EdgeIndxSelected, ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0, false,
                    GetSelectedGame(false) == GameController.GameState.PlayingAIOp ? -1 : 0);
                EvaluateEdgeEdits();
                break;
            case "ButtonRemoveLevel":
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                // The current level's net is removed from the pack only if no other level uses it.
                // The level itself is then removed by its hash code, and the list is rebuilt as
                // the sandbox list.
                GlobalUtilitiesScript.MyGameData.Levels.RemoveNetIfNotUsed(GameControllerScript.CurrLevel.NetHashID);
                GlobalUtilitiesScript.MyGameData.Levels.RemoveLevel(GameControllerScript.CurrLevel.GetHashCode());
                FillLevelsList(true, false, GetSelectedSorting());
                ALevelIsSelected = false;
                PreviewLevel();
                NetIndxSelected = -1;
                break;
            case "Alpha0":
            case "Alpha1":
            case "Alpha2":
            case "Alpha3":
            case "Alpha4":
            case "Alpha5":
            case "Alpha6":
            case "Alpha7":
            case "Alpha8":
            case "Alpha9":
            case "Alpha10":
            case "Alpha11":
            case "Alpha12":
            case "Alpha13":
            case "Alpha14":
            case "Alpha15":
                // Pad buttons Alpha0 to Alpha15 carry their digit after the five-letter prefix.
                // Alpha12, for example, gives 12, which SetScrollerValue appends as one hex digit.
                int NewScrollerValue = Int32.Parse(ButtonObj.name.Substring(5));
                SetScrollerValue(true, false, false, false, NewScrollerValue);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            #endregion

            //last but not least, every level button is named after its index in the list of shown levels, so any other name
            //selects (or deselects) the level with that index
            #region Final click overrider is for any study button.
            case "AddSandBoxLevel":
                // Creates an empty sandbox level the same way a sandbox reset does, registers both
                // the net and the level, and rebuilds the list so the new button appears before
                // the add button.
                CCNetwork NewNetPtr = new CCNetwork(0, 0, new System.Random(), CCNetwork.NetType.FirstKind);
                LevelParams SandBoxLevel = new LevelParams(NewNetPtr, true);
                SandBoxLevel.RelativeDate = DateTime.Now;
                GlobalUtilitiesScript.MyGameData.Levels.AddNewNet(NewNetPtr);
                GlobalUtilitiesScript.MyGameData.Levels.AddLevel(SandBoxLevel);
                FillLevelsList(true, false, GetSelectedSorting());
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                break;
            default:
                // Level buttons are named by their list index. TryParse leaves NetIndxSelected at
                // 0 when the name is not a number. The level is set up in GameController before
                // the toggle state is read, so a deselecting click still loads it as CurrLevel.
                Int32.TryParse(ButtonObj.name, out NetIndxSelected);
                GameControllerScript.SetupLevel(AllShownLevels[NetIndxSelected]);
                ButtonObj.GetComponent<ButtonController>().IBeenClicked();
                //
                for(int ButtonLoop=0; ButtonLoop < AllShownLevels.Count ;ButtonLoop++)
                {
                    // The sibling order must match AllShownLevels, so that child ButtonLoop is the
                    // button for level ButtonLoop. Every other level button is forced off.
                    if (ButtonLoop != NetIndxSelected)
                    {
                        ButtonObj.transform.parent.GetChild(ButtonLoop).gameObject.GetComponent<ButtonController>().IBeenClicked(false, true);
                    }
                }
                // If the click left the button on, the level is selected, the Play button (action
                // child 6) is enabled, and the network is rebuilt at the preview spot. If the
                // click turned it off, the selection, the Play button and the network preview are
                // all cleared.
                if (ButtonObj.GetComponent<ButtonController>().MyButtonState.GetState() == 0)
                {
                    ALevelIsSelected = true;
                    ActionPanel.transform.GetChild(0).GetChild(6).GetComponent<ButtonController>().SetActive(true);
                    PreviewLevel(GameControllerScript.CurrLevel);
                }
                else
                {
                    ALevelIsSelected = false;
                    ActionPanel.transform.GetChild(0).GetChild(6).GetComponent<ButtonController>().SetActive(false);
                    PreviewLevel();
                    NetIndxSelected = -1;
                }
                break;
            #endregion
            }
        }
        catch(Exception cf)
        {
            // Exceptions are reported with code 0 and are not rethrown.
            GlobalUtilitiesScript.MY_PRINTF_EXCEPTIONS(0, cf);
        }
    }
    //This function is always called from outside the script so it is good as a central state machine gui bridge. It sets the state for the levels.
    //It also sets the ui for various game states. Nothing is done in the update function unless the update function says so. That function is
    //good for updating stuff, but central population mechanisms exist in every similar gui mechanism. A population function sets active a gui
    //object visually and the update function can either "fix" it according to more stricted visual rules, or do nothing and just show it
    //So, ether the views stuff here up and leave it, or put scripts in them which then actively fix the layout in a predefined manner
    public void SetNewState(GameController.GameState NewState)
    {
        // GameController applies the new state. The switch reads MyGameState back from it rather
        // than using NewState.
        GameControllerScript.SetNewState(NewState);
        switch (GameControllerScript.MyGameState)
        {
            case GameController.GameState.IntroA:
            case GameController.GameState.IntroB:
                // The intro hides every panel at once by zeroing alpha instead of fading, and it
                // sets the intro scale immediately.
                ActionPanelActive = ActionPanelCanvas.interactable = false;
                CentralPanelActive = CentralPanelCanvas.interactable = false;
                SidePanelActive = SidePanelCanvas.interactable = false;
                LevelListActive = LevelListCanvas.interactable = false;
                ActionPanelCanvas.alpha = 0f;
                CentralPanelCanvas.alpha = 0f;
                LevelListCanvas.alpha = 0f;
                SidePanelCanvas.alpha = 0f;
                NetworkObj.transform.localScale = NetworkIntroScale;
                //We call this widget constructor which sets the positions of text for now
                FillWinConditionConstruct(false);
                break;
            // The empty menu shows the panels, hides the list and the network, and leaves only the
            // back button (action child 0) and the manual button (child 2) visible. Children 1 and
            // 3 to 6 are the in-game buttons and the play button.
            case GameController.GameState.MainScrEmpty:
                ActionPanelActive = ActionPanelCanvas.interactable = true;
                CentralPanelActive = CentralPanelCanvas.interactable = true;
                SidePanelActive = SidePanelCanvas.interactable = true;
                LevelListActive = LevelListCanvas.interactable = false;
                NetworkObj.SetActive(false);
                FillWinConditionConstruct(false);
                //Show simple back button
                ActionPanel.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(0).gameObject.GetComponent<ButtonController>().SetActive(true);
                //Show no more button for game interaction
                ActionPanel.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                //Show simple manual button
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.GetComponent<ButtonController>().SetActive(true);
                //Do not show nothing (AND DEACTIVATE LOGIC) of the other in-action buttons.
                ActionPanel.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                ActionPanel.transform.GetChild(0).GetChild(4).gameObject.SetActive(false);
                ActionPanel.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                ActionPanel.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                break;
            case GameController.GameState.MainScrSandBox:
            case GameController.GameState.MainScrSolo:
            case GameController.GameState.MainScrAIOp:
                if (GameControllerScript.MyGameState == GameController.GameState.MainScrSandBox)
                {
                    // Sandbox hides sort buttons 3 and 4, the level-type and level-state criteria.
                    LevelListDitch.transform.GetChild(1).GetChild(3).gameObject.SetActive(false);
                    LevelListDitch.transform.GetChild(1).GetChild(4).gameObject.SetActive(false);
                }
                else
                {
                    LevelListDitch.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
                    LevelListDitch.transform.GetChild(1).GetChild(4).gameObject.SetActive(true);
                }
                ActionPanelActive= ActionPanelCanvas.interactable = true;
                CentralPanelActive = CentralPanelCanvas.interactable = true;
                SidePanelActive = SidePanelCanvas.interactable = true;
                LevelListActive = LevelListCanvas.interactable = true;
                FillWinConditionConstruct(false);
                //Show simple back button
                ActionPanel.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(0).gameObject.GetComponent<ButtonController>().SetActive(true);
                //Show no more button for game interaction
                ActionPanel.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                //Show simple manual button
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.GetComponent<ButtonController>().SetActive(true);
                //Do not show nothing (AND DEACTIVATE LOGIC) of the other in-action buttons.
                ActionPanel.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
                ActionPanel.transform.GetChild(0).GetChild(4).gameObject.SetActive(false);
                ActionPanel.transform.GetChild(0).GetChild(5).gameObject.SetActive(false);
                //At the first selection Menu, the play bt is visible but not interactive, (appears with blue color and grey text)
                ActionPanel.transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
                // Play is shown but disabled until a level button is turned on. The default case
                // of ButtonPressed enables it.
                ActionPanel.transform.GetChild(0).GetChild(6).gameObject.GetComponent<ButtonController>().SetActive(false);
                break;
            case GameController.GameState.PlayingSandBox:
            case GameController.GameState.PlayingSolo:
            case GameController.GameState.PlayingAIOp:
                // Playing hides the central panel and the level list and leaves the action and
                // side panels as they were. ViewPanelActive is not touched here; ButtonPlay sets
                // it itself.
                CentralPanelActive = CentralPanelCanvas.interactable = false;
                LevelListActive = LevelListCanvas.interactable = false;
                FillWinConditionConstruct(true);
                //Hide simple back button
                ActionPanel.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                //Show button for game interaction
                ActionPanel.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(1).gameObject.GetComponent<ButtonController>().SetActive(true);
                //Show the other in-action buttons.
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(2).gameObject.GetComponent<ButtonController>().SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(3).gameObject.GetComponent<ButtonController>().SetActive(true);
                // Action child 4 is hidden and disabled in AI-opponent play, and shown and enabled
                // in the other play modes.
                if (GameControllerScript.MyGameState == GameController.GameState.PlayingAIOp)
                {
                    ActionPanel.transform.GetChild(0).GetChild(4).gameObject.SetActive(false);
                    ActionPanel.transform.GetChild(0).GetChild(4).gameObject.GetComponent<ButtonController>().SetActive(false);
                }
                else
                {
                    ActionPanel.transform.GetChild(0).GetChild(4).gameObject.SetActive(true);
                    ActionPanel.transform.GetChild(0).GetChild(4).gameObject.GetComponent<ButtonController>().SetActive(true);
                }
                ActionPanel.transform.GetChild(0).GetChild(5).gameObject.SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(5).gameObject.GetComponent<ButtonController>().SetActive(true);
                ActionPanel.transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                break;
            // Any other state leaves every flag and widget as it was.
            default:
                //Nothing necessarily happens here. At the end of the intro the gui goes in the empty state
                break;
        }
    }
    //Controlls what games the user sees in the screen. Also determines special settings accordign to the game type
    void FillLevelsList(bool SandBox, bool GetSolo,LevelsPack.CompareType ComparisonType, bool Clear = false)
    {
        // Every rebuild clears the selection. A caller that wants the network hidden must follow
        // with PreviewLevel.
        ALevelIsSelected = false;
        Transform RealSelList = LevelListDitch.transform.GetChild(2).GetChild(0).GetChild(0);
        // Destroy takes effect at the end of the frame, so the old buttons still count as children
        // until then.
        foreach (Transform child in RealSelList)
        {
            Destroy(child.gameObject);
        }
        // With Clear, the list is only emptied, and AllShownLevels keeps its old contents.
        if (Clear)
        {
            return;
        }
        if (SandBox)
        {
            // Sandbox levels are fetched sorted by the chosen criterion. Each gets a sandbox
            // button whose label reads, for example, "N:3 E:1.23 A:2" for 3 nodes, a mean energy
            // of 1.2345 and 2 attractors.
            AllShownLevels = GlobalUtilitiesScript.MyGameData.Levels.GetSortedLevels(false, false, true, ComparisonType);
            for (int Lc = 0; Lc < AllShownLevels.Count; Lc++)
            {
                CCNetwork ThisNetworkPtr = AllShownLevels[Lc].NetPointer;
                GameObject NewSBBP = UnityEngine.Object.Instantiate(LevelButtonSandBoxPrefab);
                NewSBBP.transform.SetParent(RealSelList, false);
                //just save the index for causality. SandBox indices cancel themselves calse sandbox is not truncated
                NewSBBP.name=Lc.ToString();
                NewSBBP.transform.GetChild(2).GetComponent<Text>().text = "N:" + ThisNetworkPtr.GetNodesCount() + " E:" +
                    System.Math.Round(ThisNetworkPtr.GetMeanEnergy(), 2) + " A:" + ThisNetworkPtr.GetAttractorsCount();
                // The lambda captures the button variable declared in this loop pass, so each
                // listener passes its own button to ButtonPressed.
                NewSBBP.GetComponent<Button>().onClick.AddListener(() => ButtonPressed(NewSBBP));
            }
            //lastly add add buttons
            GameObject NewALBP = UnityEngine.Object.Instantiate(AddLevelButtonPrefab);
            NewALBP.transform.SetParent(RealSelList, false);
            NewALBP.name = "AddSandBoxLevel";
            NewALBP.GetComponent<Button>().onClick.AddListener(() => ButtonPressed(NewALBP));
        }
        else
        {
            //deactivate pad ed
            AllShownLevels = GlobalUtilitiesScript.MyGameData.Levels.GetSortedLevels(false, GetSolo, false, ComparisonType);
            GlobalUtilitiesScript.MyGameData.Levels.ResetOldSeenSolutions();
            for (int Lc = 0; Lc < AllShownLevels.Count; Lc++)
            {
                CCNetwork ThisNetworkPtr = AllShownLevels[Lc].NetPointer;
                GameObject NewObj= UnityEngine.Object.Instantiate(LevelButtonPrefab);
                NewObj.transform.SetParent(RealSelList, false);
                //the button is named after the level's index in the shown list
                NewObj.name = Lc.ToString();
                // The label adds a type code. Any game type not matched earlier in the chain is
                // shown as D_A.
                NewObj.transform.GetChild(2).GetComponent<Text>().text = "N:" + ThisNetworkPtr.GetNodesCount() + " E:" +
                    System.Math.Round(ThisNetworkPtr.GetMeanEnergy(), 2) + " A:" + ThisNetworkPtr.GetAttractorsCount()+" T: "+
                    (AllShownLevels[Lc].MyGameType == GameType.SetAttractors ? "Attr" :
                    (AllShownLevels[Lc].MyGameType == GameType.SetCycleLength ? "Cycl" :
                    (AllShownLevels[Lc].MyGameType == GameType.SetEnergy ? "Enrg" :
                    (AllShownLevels[Lc].MyGameType == GameType.OpUPOnEnergy ? "C_E" :
                    (AllShownLevels[Lc].MyGameType == GameType.OpDOWNOnEnergy ? "D_E" :
                    (AllShownLevels[Lc].MyGameType == GameType.OpUPOnAttractors ? "C_A" : "D_A"))))));
                NewObj.GetComponent<Button>().onClick.AddListener(() => ButtonPressed(NewObj));
                // Child 3 is a status indicator. Its Start is called directly so it is set up
                // before its state and colors are written. NotPlayed gets state 1, and the three
                // played outcomes get state 0 with red, yellow or green.
                ButtonController ThisBc = NewObj.transform.GetChild(3).GetComponent<ButtonController>();
                ThisBc.Start();
                switch (AllShownLevels[Lc].MyGameState)
                {
                    case LevelsPack.GameState.NotPlayed:
                                ThisBc.MyButtonState.SetState(1);
                                break;
                    case LevelsPack.GameState.TriedNFailed:
                                ThisBc.MyButtonState.SetState(0);
                                ThisBc.SetColors(iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red),
                                                 iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red));
                                break;
                    case LevelsPack.GameState.WonWithSolution:
                                ThisBc.MyButtonState.SetState(0);
                                ThisBc.SetColors(iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow),
                                                 iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow));
                                break;
                    case LevelsPack.GameState.Won:
                                ThisBc.MyButtonState.SetState(0);
                                ThisBc.SetColors(iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green),
                                                 iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green));
                                break;
                }
            }
        }
    }
    //shows the selected level in the preview position, or hides the network when no level is selected
    void PreviewLevel(LevelParams iLevelParams = null)
    {
        // With a selection, the network is activated, rebuilt only when parameters are passed,
        // snapped to the preview spot and scale, and described. Without one, the Info page is
        // shown and the network is hidden.
        if (ALevelIsSelected)
        {
            NetworkObj.SetActive(true);
            if (iLevelParams != null)
            {
                NetworkControllerScript.ConstructNetwork(iLevelParams);
            }
            // NetworkPreviewPos is refreshed in Update only while zoomed out, so this uses the
            // value from the last such frame.
            NetworkObj.transform.position = NetworkPreviewPos;
            NetworkObj.transform.localScale = NetworkPreviewScale;
            FillGameDescription();
            SetEditActive(EditPanelEnum.NonActive);
            NetworkControllerScript.SetTooltips(true);
        }
        else
        {
            SetEditActive(4);
            NetworkObj.SetActive(false);
        }
    }
    //polling function. williorrily...
    public GameController.GameState GetSelectedGame(bool Main)
    {
        // Reads the mode radio group under the central panel's first child: 1 sandbox, 2 solo, 3
        // AI. The first button in state 0 wins. With none on, the result is MainScrEmpty whatever
        // Main is.
        if (CentralPanel.transform.GetChild(0).GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return Main ? GameController.GameState.MainScrSandBox : GameController.GameState.PlayingSandBox;
        }
        else if (CentralPanel.transform.GetChild(0).GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return Main ? GameController.GameState.MainScrSolo : GameController.GameState.PlayingSolo;
        }
        else if (CentralPanel.transform.GetChild(0).GetChild(3).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return Main ? GameController.GameState.MainScrAIOp : GameController.GameState.PlayingAIOp;
        }
        return GameController.GameState.MainScrEmpty;
    }
    //another seconary control function because the level list has sorting buttons
    LevelsPack.CompareType GetSelectedSorting()
    {
        // Sort buttons 0 to 3 are checked in order. When none of them is on, LevelState is
        // returned, so button 4 is never tested.
        if (LevelListDitch.transform.GetChild(1).GetChild(0).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return LevelsPack.CompareType.Nodes;
        }
        else if (LevelListDitch.transform.GetChild(1).GetChild(1).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return LevelsPack.CompareType.Energy;
        }
        else if (LevelListDitch.transform.GetChild(1).GetChild(2).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return LevelsPack.CompareType.Attractors;
        }
        else if(LevelListDitch.transform.GetChild(1).GetChild(3).GetComponent<ButtonController>().MyButtonState.GetState() == 0)
        {
            return LevelsPack.CompareType.LevelType;
        }
        return LevelsPack.CompareType.LevelState;
    }
    //called whenever network changes. when states and attractors change. so rather poorly... for all possible states, attractors.
    void FillScrollerValues()
    {
        // NetworkController supplies each scroller's text as one string. The node scrollers get
        // one line per node index; three nodes, for example, give 0, 1 and 2 on separate lines
        // with no trailing line break.
        StatesScroller.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = NetworkControllerScript.GetScrollerData(true);
        AttractorsScroller.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = NetworkControllerScript.GetScrollerData(false);
        //input hub limited to 9.16. for performance constraints in visual stuff. and game simplicity...
        string Res=string.Empty;
        for(int NodesCnt=0;NodesCnt < NetworkControllerScript.GetNodesCount();NodesCnt++)
        {
            Res += NodesCnt.ToString();
            if (NodesCnt < NetworkControllerScript.GetNodesCount() - 1)
            {
                Res += "\n";
            }
        }
        InNodesScroller.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Res;
        OutNodesScroller.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Res;
        // Each scroller is refreshed only after every text above has been written.
        StatesScroller.Refresh();
        AttractorsScroller.Refresh();
        InNodesScroller.Refresh();
        OutNodesScroller.Refresh();
    }
    //Scroller and the pad combined our the only realy time visual modificator of the network.
    //This function lets the pad set a specific value or the scroller step up and down.
    public void SetScrollerValue(bool FromPad, bool Up, bool Down, bool FromStep, int InValue)
    {
        ScrollerController Scr;
        // The target scroller follows ViewStaticActive. It is the states scroller on the static
        // page and the attractors scroller otherwise, including while the history page is shown.
        if (ViewStaticActive)
        {
            Scr = StatesScroller;
        }
        else
        {
            Scr = AttractorsScroller;
        }
        int Val;
        if (FromPad)
        {
            // Pad input shifts the current selection left by one hex digit, appends the pressed
            // value, and masks the result with MaxPadVal.
            int CurVal = Scr.GetSelection(true);
            int MaxVal = Scr.GetMax();
            int MaxPadVal = 0;
            int MaxValTresh = MaxVal;
            // Builds the smallest all-ones mask that covers MaxVal. A MaxVal of 255 gives 255, 100
            // gives 127, and 0 gives 0.
            while (MaxValTresh > 0)
            {
                MaxValTresh = MaxValTresh >> 1;
                MaxPadVal = (MaxPadVal << 1) + 1;
            }
            // Example with MaxVal 255: selection 0x53 and pad value 10 give (0x530 | 0xA) & 0xFF =
            // 0x3A, so the last two hex digits roll to the left.
            Val = ((CurVal << 4) | InValue) & MaxPadVal;
            // A result above MaxVal is rebuilt from two parts: the bits of MaxVal above its lowest
            // (MaxVal / 4) × 4 bits, and the bits of Val below them.
            if (Val > MaxVal)
            {
                int MyMax = (MaxVal / 4) + 1;
                int MyMask = 0;
                for (int L = 0; L < (MyMax - 1) * 4; L++)
                {
                    MyMask = (MyMask << 1) + 1;
                }
                int MyValue = MaxVal >> ((MyMax - 1) * 4);
                Val = (MyValue << ((MyMax - 1) * 4)) | (Val & MyMask);
            }
        }
        else
        {
            // Scroller buttons and Step pass their value through unchanged.
            Val = InValue;
        }
        // UpdateSelection returns the value actually selected, and that value is displayed. A
        // state goes to SetVisualToState with the FromStep flag and the static page is refilled;
        // an attractor goes to SetVisualToAttractor and the limit page is refilled.
        Val = Scr.UpdateSelection(Up, Down, Val);
        if (ViewStaticActive)
        {
            NetworkControllerScript.SetVisualToState(Val, FromStep);
            FillViewStatic();
        }
        else
        {
            NetworkControllerScript.SetVisualToAttractor(Val);
            FillViewLimit();
        }
    }
    //3 types of select panel returns for the gui. maybe we should hook this up with other visual or setting changes but this is an idea.
    public void SetViewActive(int PanelID)
    {
        // IDs are 0 static, 1 limit and 2 history, and any other value changes nothing. Only the
        // chosen page's scroller is enabled, SetAsLastSibling draws the page above its siblings,
        // and the network visual is set to that scroller's current selection.
        if (PanelID == 0)
        {
            ViewStaticActive=ViewStaticCanvas.interactable = true;
            ViewLimitActive=ViewLimitCanvas.interactable = false;
            ViewHistoryActive=ViewHistoryCanvas.interactable = false;
            AttractorsScroller.SetActive(false);
            StatesScroller.SetActive(true);
            //select this
            ViewStaticCanvas.transform.SetAsLastSibling();
            NetworkControllerScript.SetVisualToState(StatesScroller.GetSelection(true));
        }
        else if (PanelID == 1)
        {
            ViewStaticActive=ViewStaticCanvas.interactable = false;
            ViewLimitActive=ViewLimitCanvas.interactable = true;
            ViewHistoryActive=ViewHistoryCanvas.interactable = false;
            AttractorsScroller.SetActive(true);
            StatesScroller.SetActive(false);
            //select this
            ViewLimitCanvas.transform.SetAsLastSibling();
            NetworkControllerScript.SetVisualToAttractor(AttractorsScroller.GetSelection(true));
        }
        else if (PanelID == 2)
        {
            // History disables both scrollers and leaves ViewStaticActive false, so pad and
            // scroller input then go to the attractors scroller.
            ViewStaticActive=ViewStaticCanvas.interactable = false;
            ViewLimitActive=ViewLimitCanvas.interactable = false;
            ViewHistoryActive=ViewHistoryCanvas.interactable = true;
            AttractorsScroller.SetActive(false);
            StatesScroller.SetActive(false);
            //select this
            ViewHistoryCanvas.transform.SetAsLastSibling();
        }
    }
    //selects the active canvas. its like the anim/view select function
    public void SetEditActive(int PanelID, int Index = -1)
    {
        // The node and edge pages fill their editor only when an index is given. With -1, the
        // editor keeps its current contents.
        if (PanelID == EditPanelEnum.NodesEdition)
        {
            if (Index != -1)
            {
                FillEditNode(Index);
            }
            EditNodeActive=EditNodeCanvas.interactable = true;
            EditEdgeActive=EditEdgeCanvas.interactable=false;
            EditPadActive=EditPadCanvas.interactable = false;
            EditDescriptionActive=EditDescriptionCanvas.interactable = false;
            EditInfoActive=EditInfoCanvas.interactable = false;
            EditNodeCanvas.transform.SetAsLastSibling();
        }
        else if (PanelID == EditPanelEnum.EdgesEdition)
        {
            if (Index != -1)
            {
                FillEditEdge(Index);
            }
            EditNodeActive = EditNodeCanvas.interactable = false;
            EditEdgeActive = EditEdgeCanvas.interactable = true;
            EditPadActive = EditPadCanvas.interactable = false;
            EditDescriptionActive = EditDescriptionCanvas.interactable = false;
            EditInfoActive = EditInfoCanvas.interactable = false;
            EditEdgeCanvas.transform.SetAsLastSibling();
        }
        else if (PanelID == 2)
        {
            // Panel 2 is the pad, which has no named constant.
            EditNodeActive = EditNodeCanvas.interactable = false;
            EditEdgeActive = EditEdgeCanvas.interactable = false;
            EditPadActive = EditPadCanvas.interactable = true;
            EditDescriptionActive = EditDescriptionCanvas.interactable = false;
            EditInfoActive = EditInfoCanvas.interactable = false;
            EditPadCanvas.transform.SetAsLastSibling();
            //Activate correct button cnt, a special func:
            ScrollerController Sc;
            if(ViewStaticActive)
            {
                Sc=StatesScroller;
            }
            else
            {
                Sc=AttractorsScroller;
            }
            // Pad keys are enabled by counting the line breaks in the current scroller's text,
            // starting from -1 when GetMax() returns -1. For example, a three-line text holds two
            // breaks and enables keys 0 and 1. Only the first 16 children are touched.
            Text ThisText=Sc.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            int LinesCount=0;
            if(Sc.GetMax()==-1)
            {
                LinesCount=-1;
            }
            foreach(char TheChar in ThisText.text)
            {
                if(TheChar=='\n')
                {
                    LinesCount++;
                }
            }
            for(int Counter=0;Counter<16;Counter++)
            {
                if(Counter<LinesCount)
                {
                    EditPadCanvas.transform.GetChild(Counter).GetComponent<ButtonController>().SetActive(true);
                }
                else
                {
                    EditPadCanvas.transform.GetChild(Counter).GetComponent<ButtonController>().SetActive(false);
                }
            }
        }
        else if (PanelID == EditPanelEnum.NonActive)
        {
            // NonActive refreshes the game description before showing it.
            FillGameDescription();
            EditNodeActive = EditNodeCanvas.interactable = false;
            EditEdgeActive = EditEdgeCanvas.interactable = false;
            EditPadActive = EditPadCanvas.interactable = false;
            EditDescriptionActive = EditDescriptionCanvas.interactable = true;
            EditInfoActive = EditInfoCanvas.interactable = false;
            EditDescriptionCanvas.transform.SetAsLastSibling();
        }
        else
        {
            // Any other ID, such as the 4 passed by Start and PreviewLevel, shows the Info page.
            EditNodeActive = EditNodeCanvas.interactable = false;
            EditEdgeActive = EditEdgeCanvas.interactable = false;
            EditPadActive = EditPadCanvas.interactable = false;
            EditDescriptionActive = EditDescriptionCanvas.interactable = false;
            EditInfoActive = EditInfoCanvas.interactable = true;
            EditInfoCanvas.transform.SetAsLastSibling();
        }
    }
    //Not that ViewStaticANY function are used when statesscroller is active. so its only the display for states not for attractors
    void FillViewStatic()
    {
        Transform ThisVtr = ViewStaticCanvas.transform;
        int ThisNum = StatesScroller.GetSelection(true);
        // A selection of -1 means nothing is chosen. NextState is then -1, and the format strings
        // are built without the X prefix.
        bool SpecialCase = (ThisNum == -1);
        int NextState;
        int Flr;
        if (SpecialCase)
        {
            NextState = -1;
            Flr = 1;
        }
        else
        {
            NextState = NetworkControllerScript.MyCCNetwork.GetStateNextState(ThisNum);
            // The digit count is ceil(log2(max) / 4), the number of hex digits. A max of 255 gives
            // 2, so the format is X2 and 10 prints as 0A.
            Flr = (int)Mathf.Ceil(Mathf.Log(StatesScroller.GetMax(), 2) / 4);
        }
        Text RoleText = ThisVtr.GetChild(0).GetComponent<Text>();
        // The role text shows the attractor ID of the selected state in the same format. Child 1
        // is set to state 0 when the state lies on a cycle and to 1 otherwise.
        int RoleID = NetworkControllerScript.MyCCNetwork.GetStateAttractorID(ThisNum);
        RoleText.text = RoleID.ToString((SpecialCase ? string.Empty : "X") + Flr);
        //but might be also defined ID.ToString() which shows in binary
        ThisVtr.GetChild(1).GetComponent<ButtonController>().MyButtonState.SetState(
            NetworkControllerScript.MyCCNetwork.BelongsStateInCycle(ThisNum) ? 0 : 1);
        // Child 2 holds a trail of visited states. Each call removes the last line (the old next
        // state), strips the highlight from the old current state, and appends the new current and
        // next states. After 03 and then 05, for example, it reads 03, then 05 highlighted, then
        // 05's successor.
        string DescriptionText = ThisVtr.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text;
        if (DescriptionText == string.Empty)
        {
            DescriptionText += "<b><color=#00FFF6FF>" + ThisNum.ToString((SpecialCase ? string.Empty : "X") + Flr) + "</color></b>\n";
            DescriptionText += "<b><size=18><color=#FFF600FF>" + NextState.ToString((SpecialCase ? string.Empty : "X") + Flr) + "</color></size></b>";
        }
        else
        {
            DescriptionText = DescriptionText.Remove(DescriptionText.LastIndexOf("\n")).Replace("<b><color=#00FFF6FF>", string.Empty).Replace("</color></b>", string.Empty);
            DescriptionText += "\n<b><color=#00FFF6FF>" + ThisNum.ToString((SpecialCase ? string.Empty : "X") + Flr) + "</color></b>\n";
            DescriptionText += "<b><size=18><color=#FFF600FF>" + NextState.ToString((SpecialCase ? string.Empty : "X") + Flr) + "</color></size></b>";
        }
        ThisVtr.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = DescriptionText;
    }
    void FillViewLimit()
    {
        Transform ThisVtr = ViewLimitCanvas.transform;
        int Flr = (int)Mathf.Ceil(Mathf.Log(AttractorsScroller.GetMax(), 2) / 4);
        int ThisNum = AttractorsScroller.GetSelection(true);
        string[] ThisAttractor;
        // With no attractor selected, the page shows 0/0 and zero energies and uses an empty
        // sequence.
        if (ThisNum == -1)
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = "0/0";
            ThisVtr.GetChild(1).GetComponent<Text>().text = "0.00";
            ThisVtr.GetChild(2).GetComponent<Text>().text = "0.00";
            ThisAttractor = new string[0];
        }
        else
        {
            // Otherwise the ratio is the attractor's state count over its cycle length, which
            // counts as 0 when the cycle is null. It is followed by the cycle energy and mean
            // energy to two decimals, and the sequence string is split on commas.
            List<int> Cycle = NetworkControllerScript.MyCCNetwork.GetAttractorCycle(ThisNum);
            ThisVtr.GetChild(0).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetAttractorStatesCount(ThisNum) + "/" +
                ((Cycle == null) ? 0 : Cycle.Count);
            ThisVtr.GetChild(1).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetCycleEnergy(ThisNum).ToString("f2");
            ThisVtr.GetChild(2).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetMeanEnergy().ToString("f2");
            ThisAttractor = NetworkControllerScript.MyCCNetwork.GetAttractorSequenceString(ThisNum).Split(',');
        }
        int Cols = 3;
        // The last split element is not shown, and the rest fill three text lines in order. Seven
        // shown entries, for example, give Rows 3, with lines holding entries 0-2, 3-5 and 6. With
        // nothing selected, Rows is 0 and the text is just two line breaks.
        int Rows = (int)Math.Ceiling((float)(ThisAttractor.Length - 1) / Cols);
        string DescriptionText = string.Empty;
        for (int Cln = 0; Cln < Cols; Cln++)
        {
            for (int Rw = 0; Rw < Rows; Rw++)
            {
                int Ix = Cln * Rows + Rw;
                if (Ix < ThisAttractor.Length - 1)
                {
                    // Entries are parsed as hex so they can be tested with BelongsStateInCycle,
                    // and the states on the cycle are drawn bold and colored.
                    int Cur = Int32.Parse(ThisAttractor[Ix], global::System.Globalization.NumberStyles.HexNumber);
                    if (NetworkControllerScript.MyCCNetwork.BelongsStateInCycle(Cur))
                    {
                        DescriptionText += "<b><color=#FFF600FF>" + ThisAttractor[Ix] + "</color></b> ";
                    }
                    else
                    {
                        DescriptionText += ThisAttractor[Ix] + " ";
                    }
                }
            }
            if (Cln != Cols - 1)
            {
                DescriptionText += "\n";
            }
        }
        ThisVtr.GetChild(3).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = DescriptionText;
    }
    //Clear allows to delete everything in the case we recieve null attractor for the system. Otherwise this fills the hystory window
    //usuly this window ii spost notes about what was just done.
    void FillViewHistory(bool Clear, string Append, bool AIMove)
    {
        // Either empties the log (Clear) or appends Append on a new line, colored when AIMove is
        // set. Children 1 and 2 of the history page appear only in AI-opponent play, and the game
        // description is refreshed on every call.
        Text MyText=ViewHistoryCanvas.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();
        if (Clear)
        {
            MyText.text = string.Empty;
        }
        else
        {
            MyText.text += "\n" + (AIMove ? "<color=#FFF600FF>" : string.Empty) + Append + (AIMove ? "</color>" : string.Empty);
        }
        //hide game description and histry if AIOp is not selected.
        if (GameControllerScript.MyGameState==GameController.GameState.PlayingAIOp)
        {
            ViewHistoryCanvas.transform.GetChild(1).gameObject.SetActive(true);
            ViewHistoryCanvas.transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            ViewHistoryCanvas.transform.GetChild(1).gameObject.SetActive(false);
            ViewHistoryCanvas.transform.GetChild(2).gameObject.SetActive(false);
        }
        FillGameDescription();
    }
    //lots of lenght checks here, all about widget strange behaviour. When it comes in contact with very big numbers of nodes and edges.
    void FillEditNode(int Index)
    {
        //It appears that after adding and removing a node randomly we specify a node here that does not exist (it was expected)
        //so we just return. If we are staying on the Nodes edit pane it just continues to display the nodes we think were available.
        //but we should never be here in reallity.
        if(Index> NetworkControllerScript.MyCCNetwork.GetNodesCount()-1)
        {
            // An index past the last node leaves NodeIndxSelected and the editor as they were.
            return;
        }
        NodeIndxSelected = Index;
        Transform ThisVtr = EditNodeCanvas.transform;
        // The label reads index over MaxNodes and is colored when the net is at the level maximum.
        // At 8 nodes, the hard cap EvaluateNodeEdits also uses, it reads index over 8, colored.
        if (NetworkControllerScript.MyCCNetwork.GetNodesCount() == GameControllerScript.CurrLevel.MaxNodes)
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = "<color=#FF0000FF>" + Index.ToString() + "/" + GameControllerScript.CurrLevel.MaxNodes + "</color>";
        }
        else if (NetworkControllerScript.MyCCNetwork.GetNodesCount() == 8)
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = "<color=#FF0000FF>" + Index.ToString() + "/8</color>";
        }
        else
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = Index.ToString() + "/" + GameControllerScript.CurrLevel.MaxNodes;
        }
        // The nodes on the in-port and on the out-port are each listed one per line.
        List<int> ThisLst = NetworkControllerScript.MyCCNetwork.GetNodeInPort(Index);
        string Res = string.Empty;
        for (int l = 0; l < ThisLst.Count; l++)
        {
            Res += ThisLst[l].ToString();
            if (l < ThisLst.Count - 1)
            {
                Res += "\n";
            }
        }
        ThisVtr.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = Res;
        ThisLst = NetworkControllerScript.MyCCNetwork.GetNodeOutPort(Index);
        Res = string.Empty;
        for (int l = 0; l < ThisLst.Count; l++)
        {
            Res += ThisLst[l].ToString();
            if (l < ThisLst.Count - 1)
            {
                Res += "\n";
            }
        }
        ThisVtr.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = Res;
        ThisVtr.GetChild(3).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetNodeThreshold(Index).ToString();
        // The slider and its label start at the stored threshold, so EvaluateNodeEdits reports
        // nothing modified until the slider moves.
        ThisVtr.GetChild(4).GetComponent<Slider>().value = NetworkControllerScript.MyCCNetwork.GetNodeThreshold(Index);
        //Validity of threshold is checked in that function
        EvaluateNodeEdits();
    }
    //threshold changes also modify the text
    public void ThresholdSlideChanged()
    {
        // Runs when the threshold slider moves. It updates the label, sends the value to
        // NetworkController with false and 1, and re-evaluates the editor buttons.
        Transform ThisVtr = EditNodeCanvas.transform;
        ThisVtr.GetChild(3).GetComponent<Text>().text = ThisVtr.GetChild(4).GetComponent<Slider>().value.ToString();
        NetworkControllerScript.SetNodeThreshold(NodeIndxSelected, (int)ThisVtr.GetChild(4).GetComponent<Slider>().value, false, 1);
        EvaluateNodeEdits();
    }
    void FillEditEdge(int Index)
    {
        // As with nodes, an index past the last edge is ignored.
        if(Index > NetworkControllerScript.MyCCNetwork.GetEdgesCount()-1)
        {
            return;
        }
        EdgeIndxSelected = Index;
        Transform ThisVtr = EditEdgeCanvas.transform;
        // The label is colored when the edge count equals MaxEdges.
        if (NetworkControllerScript.MyCCNetwork.GetEdgesCount() == GameControllerScript.CurrLevel.MaxEdges)
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = "<color=#FF0000FF>" + Index.ToString() + "/" + GameControllerScript.CurrLevel.MaxEdges + "</color>";
        }
        else
        {
            ThisVtr.GetChild(0).GetComponent<Text>().text = Index.ToString() + "/" + GameControllerScript.CurrLevel.MaxEdges;
        }
        // The toggle shows state 0 for excitatory and 1 otherwise. Apply and EvaluateEdgeEdits
        // read this same convention back.
        if (NetworkControllerScript.MyCCNetwork.IsEdgeExcitatory(EdgeIndxSelected))
        {
            ThisVtr.GetChild(3).GetComponent<ButtonController>().MyButtonState.SetState(0);
        }
        else
        {
            ThisVtr.GetChild(3).GetComponent<ButtonController>().MyButtonState.SetState(1);
        }
        // Both scrollers are set to the edge's endpoints, so the pending edit starts out equal to
        // the stored edge.
        InNodesScroller.UpdateSelection(false, false, NetworkControllerScript.MyCCNetwork.GetEdgeInConnection(EdgeIndxSelected));
        OutNodesScroller.UpdateSelection(false, false, NetworkControllerScript.MyCCNetwork.GetEdgeOutConnection(EdgeIndxSelected));
        EvaluateEdgeEdits();
    }
    //text displayer
    void FillGameDescription()
    {
        // Children 0 to 4 show nodes over MaxNodes, edges over MaxEdges, the attractor count, the
        // mean energy to two decimals, and the win-condition string.
        Transform EDCanvasTr = EditDescriptionCanvas.transform;
        EDCanvasTr.GetChild(0).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetNodesCount().ToString() + "/" +GameControllerScript.CurrLevel.MaxNodes;
        EDCanvasTr.GetChild(1).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetEdgesCount().ToString() + "/" + GameControllerScript.CurrLevel.MaxEdges;
        EDCanvasTr.GetChild(2).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetAttractorsCount().ToString();
        EDCanvasTr.GetChild(3).GetComponent<Text>().text = NetworkControllerScript.MyCCNetwork.GetMeanEnergy().ToString("f2");
        EDCanvasTr.GetChild(4).GetComponent<Text>().text = NetworkControllerScript.GetWinConditionString(GameControllerScript.CurrLevel);
        // Sandbox levels show child 8 only on the sandbox menu, hide the status indicator (child
        // 6), and show the last edit date in dd-MMM-yy form.
        if (GameControllerScript.CurrLevel.MyGameType == GameType.SandBox)
        {
            if (GameControllerScript.MyGameState == GameController.GameState.MainScrSandBox)
            {
                EDCanvasTr.GetChild(8).gameObject.SetActive(true);
            }
            else
            {
                EDCanvasTr.GetChild(8).gameObject.SetActive(false);
            }
            EDCanvasTr.GetChild(6).gameObject.SetActive(false);
            EDCanvasTr.GetChild(5).GetComponent<Text>().text = "You have Last edited this Level on " + GameControllerScript.CurrLevel.RelativeDate.ToString("dd-MMM-yy") + ".";
        }
        else
        {
            
            EDCanvasTr.GetChild(8).gameObject.SetActive(false);
            EDCanvasTr.GetChild(6).gameObject.SetActive(true);
            // Other levels color the indicator the same way the level list does, and describe the
            // last result.
            switch (GameControllerScript.CurrLevel.MyGameState)
            {
                case LevelsPack.GameState.NotPlayed:
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().MyButtonState.SetState(1);
                    EDCanvasTr.GetChild(5).GetComponent<Text>().text = "You have never tried this Level.";
                    break;
                case LevelsPack.GameState.TriedNFailed:
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().MyButtonState.SetState(0);
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().SetColors(
                        iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red),
                        iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red));
                    EDCanvasTr.GetChild(5).GetComponent<Text>().text = "You tried this level on " + GameControllerScript.CurrLevel.RelativeDate.ToString("dd-MMM-yy") + " end failed.";
                    break;
                case LevelsPack.GameState.WonWithSolution:
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().MyButtonState.SetState(0);
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().SetColors(
                        iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow),
                        iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow));
                    // The days left before the reset are 30 days after RelativeDate minus now,
                    // truncated. A level solved 10.5 days ago, for example, gives 19.
                    EDCanvasTr.GetChild(5).GetComponent<Text>().text = "You solved this level on " + GameControllerScript.CurrLevel.RelativeDate.ToString("dd-MMM-yy") + 
                        " by looking at the solution. It will be reset in " +(GameControllerScript.CurrLevel.RelativeDate + new TimeSpan(30, 0, 0, 0) - DateTime.Now).Days + " days.";
                    break;
                case LevelsPack.GameState.Won:
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().MyButtonState.SetState(0);
                    EDCanvasTr.GetChild(6).GetComponent<ButtonController>().SetColors(
                        iTopColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green),
                        iBotColor: GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green));
                    EDCanvasTr.GetChild(5).GetComponent<Text>().text = "You completed this level on " + GameControllerScript.CurrLevel.RelativeDate.ToString("dd-MMM-yy") + ".";
                    break;
            }
        }
        
    }
    //the credits are shown as a system notification
    void FillCredits()
    {
        // Builds the credits as rich text with headed sections and posts them as an Info
        // notification. ButtonBack and ButtonOk call this again after acknowledging, so the
        // credits come back as the current notice.
        string CreditsText = string.Empty;
        CreditsText += "\r\n<b><size=25><color=#FFF600FF>Music:</color></size></b>";
        CreditsText += "\r\n\r\n- Aces High\r\n- District four\r\n- Fork and Spoon\r\n- Mining by Moonlight\r\n- Wallpaper\r\n- Your Call\r\n- ZigZag";
        CreditsText += "\r\n\r\n<b><size=25><color=#FFF600FF>BY:</color></size></b>";
        CreditsText += "\r\n\r\nKevin MacLeod (incompetech.com)\r\nLicensed under Creative Commons:\r\nBy Attribution 3.0 http://creativecommons.org/licenses/by/3.0/ ";
        CreditsText += "\r\n\r\n<b><size=25><color=#FFF600FF>Sounds from:</color></size></b>";
        CreditsText += "\r\n\r\nFreesound.org";
        CreditsText += "\r\n\r\n<b><size=25><color=#FFF600FF>Everything else by:</color></size></b> ";
        CreditsText += "\r\n\r\nAlex Sample\r\n(alex@studio.example)\r\n(alex.sample@mail.example)\r\n ";
        GlobalUtilitiesScript.MySystemInfo.Set(CreditsText, GlobalUtilities.Severities.Info, true, false);
    }
    //shows the history text and the state of its canvas, for diagnosis
    void TypeHystoryInfo()
    {
        // Collects the history text, its canvas alpha and whether it is active in the hierarchy,
        // and posts them with Exception severity.
        string Info = string.Empty;
        Info += "\nText : " + ViewHistoryCanvas.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text;
        Info += "\nHistory Canvas Group : Alpha(" + ViewHistoryCanvas.alpha + "), Active(" + (ViewHistoryCanvas.gameObject.activeInHierarchy ? "True" : "False") + ")";
        GlobalUtilitiesScript.MySystemInfo.Set(Info, GlobalUtilities.Severities.Exception, true, true);
        Debug.Log("CreditsString");
    }
    //Here is where we poll for this.MyState and we handle the Done widgets goodness here, because the object and the colors and such.
    //it is impossible to have "ponder all states" state. so thats kind of a comission problem when using this paradigm too frequently.
    void FillWinConditionConstruct(bool Active)
    {
        // When active, the construct is shown with the win-condition text and the moves left, or
        // Inf when GetMovesLeft returns -1.
        if (Active)
        {
            WinConditionConstruct.SetActive(true);
            //the concept is simple: see wether the text goes beyond the construct in width or wether it doesnt. if it does set motion (see Update())
            UnityEngine.UI.Text ThisTText = WinConditionConstruct.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>();
            int MovesLeft = GameControllerScript.GetMovesLeft(false);
            ThisTText.text = NetworkControllerScript.GetWinConditionString(GameControllerScript.CurrLevel) +
                " <b><color=#FFF600FF>Moves Left : " + ((MovesLeft == -1) ? "Inf" : (MovesLeft.ToString())) + ".</color></b>";
            // The text's preferred width is compared with the width of its frame, and wider text
            // turns on the sliding in Update. Hiding the construct also stops the sliding.
            MobileTextWidth = UnityEngine.UI.LayoutUtility.GetPreferredWidth(ThisTText.gameObject.GetComponent<RectTransform>());
            RectTransform WconstrTranf = WinConditionConstruct.transform.GetChild(0).GetComponent<RectTransform>();
            FixedTextWidth = WconstrTranf.rect.width;
            if (MobileTextWidth > FixedTextWidth)
            {
                WinConditionMotionActivated = true;
            }
            else
            {
                WinConditionMotionActivated = false;
            }
        }
        else
        {
            WinConditionConstruct.SetActive(false);
            WinConditionMotionActivated = false;
        }
    }
    //A special version of the update function. called from other mechanisms and less frequently
    public void NetworkModified(string CommandToAppend, bool CommingFromMove, int AIMove = 0)
    {
        // Nothing is refreshed during IntroA.
        if (GameControllerScript.MyGameState == GameController.GameState.IntroA)
        {
            return;
        }
        // The scroller contents are refreshed before the static and limit pages, because those
        // pages read the scrollers' selections and maxima.
        FillScrollerValues();
        FillViewStatic();
        FillViewLimit();
        // A nonzero AIMove switches turns first. Only a positive AIMove colors the history line.
        if (AIMove != 0)
        {
            //dont do it directly. func will read game state
            GameControllerScript.SwitchTurns(false, false);
        }
        FillViewHistory(false, CommandToAppend, AIMove > 0);
        // Any open editor is refilled so it matches the changed network.
        if (NodeIndxSelected != -1)
        {
            FillEditNode(NodeIndxSelected);
        }
        if (EdgeIndxSelected != -1)
        {
            FillEditEdge(EdgeIndxSelected);
        }
        //this goes semi central, for flags call GetMovesLeft(false) in situations you KNOW a move will have been consumed. Final level check however is decided by level itself
        if (GetSelectedGame(false) == GameController.GameState.PlayingAIOp)
        {
            // In AI-opponent play, the game ends when no moves remain or when AISkipedCnt reaches
            // 2. In either case, CheckWinCondition chooses the message.
            if (GameControllerScript.GetMovesLeft(false) == 0)
            {
                if (GameControllerScript.CheckWinCondition())
                {
                    GlobalUtilitiesScript.MySystemInfo.Set("You finished the level successfully. You may continue playing on this level, or press the 'back' button to try another one.", GlobalUtilities.Severities.Info, true, true);
                }
                else
                {
                    GlobalUtilitiesScript.MySystemInfo.Set("You Have finished The available moves but conditio is not met... Reset the level and try again.", GlobalUtilities.Severities.Info, true, true);
                }
            }
            else if (GameControllerScript.AISkipedCnt == 2)
            {
                if (GameControllerScript.CheckWinCondition())
                {
                    GlobalUtilitiesScript.MySystemInfo.Set("You finished the level successfully. You may continue playing on this level, or press the 'back' button to try another one.", GlobalUtilities.Severities.Info, true, true);
                }
                else
                {
                    GlobalUtilitiesScript.MySystemInfo.Set("You both skipped but condition is not met... Reset the level and try again.", GlobalUtilities.Severities.Info, true, true);
                }
            }
        }
        else if (GameControllerScript.GetMovesLeft(false) == 0)
        {
            // Other modes test the remaining moves first. The win check runs only while moves
            // remain.
            SoundsScript.PlaySoundEffect(Sounds.SoundType.MovesEnded);
            GlobalUtilitiesScript.MySystemInfo.Set("You Have finished The available moves... Reset the level and try again.", GlobalUtilities.Severities.Info, true, true);
            NetworkControllerScript.DeselectEverything();
            //System information is a pausing function and shit... so be a care
        }
        //else-if cause informing about moves is also a finish criterion. but maybe there is a combined message somehow...
        else if (GameControllerScript.CheckWinCondition())
        {
            SoundsScript.PlaySoundEffect(Sounds.SoundType.WinLevel);
            // A win plays a sound. The message then depends on whether the level's stored state is
            // already Won.
            if (GameControllerScript.CurrLevel.MyGameState == LevelsPack.GameState.Won)
            {
                GlobalUtilitiesScript.MySystemInfo.Set("You finished the level successfully. You may continue playing on this level, or press the 'back' button to try another one.", GlobalUtilities.Severities.Info, true, true);
            }
            else
            {
                GlobalUtilitiesScript.MySystemInfo.Set("You finished the level successfully, but you used the solution. The level's state will be reset in one month. You may continue playing on this level, or press the 'back' button to try another one.", GlobalUtilities.Severities.Info, true, true);
            }
            NetworkControllerScript.DeselectEverything();
        }
        // GetMovesLeft(CommingFromMove) runs after every check above, all of which read moves with
        // false. The construct is then rebuilt with the count as it stands.
        GameControllerScript.GetMovesLeft(CommingFromMove);
        FillWinConditionConstruct(true);
    }
    //see this as a list of states that can change. evaluates states and sets activity states and enability states of widgets.
    public void EvaluateNodeEdits()
    {
        // Every flag starts false and is worked out fresh from the selected node, the level's
        // limits and NodesParams. The results then go to FingerOperations and to the editor
        // widgets.
        Transform EDCanvasTr = EditNodeCanvas.transform;
        bool CanEditThreshold = false;
        bool CanAddNode = false;
        bool CanRemoveNode = false;
        bool CanApplyEdit = false;
        bool CanResetEdit = false;
        if (NodeIndxSelected != -1)
        {
            // Sandbox allows every node edit. Otherwise NodesParams[node][1] permits threshold
            // changes and NodesParams[node][0] permits removal.
            if (GameControllerScript.CurrLevel.MyGameType == GameType.SandBox || NetworkControllerScript.NodesParams[NodeIndxSelected][1])
            {
                CanEditThreshold = true;
                CanEditThresholdNote = string.Empty;
            }
            else
            {
                CanEditThreshold = false;
                CanEditThresholdNote = "Cannot Edit Threshold for this Node.";
            }
            // The 8-node cap is tested before MaxNodes, so at 8 nodes the cap note is shown even
            // when MaxNodes is also 8.
            if (NetworkControllerScript.MyCCNetwork.GetNodesCount() == 8)
            {
                CanAddNode = false;
                CanAddNodeNote = "\nNo Net can have more than 8 Nodes.";
            }
            else if (NetworkControllerScript.MyCCNetwork.GetNodesCount() == GameControllerScript.CurrLevel.MaxNodes)
            {
                CanAddNode = false;
                CanAddNodeNote = "\nCannot Have more than " + GameControllerScript.CurrLevel.MaxNodes + " Nodes in this Level.";
            }
            else
            {
                CanAddNode = true;
                CanAddNodeNote = string.Empty;
            }
            if (GameControllerScript.CurrLevel.MyGameType == GameType.SandBox || NetworkControllerScript.NodesParams[NodeIndxSelected][0])
            {
                CanRemoveNode = true;
                CanRemoveNodeNote = string.Empty;
            }
            else
            {
                CanRemoveNode = false;
                CanRemoveNodeNote = "\nCannot Remove Selected Node.";
            }
            // Apply and reset are enabled only when the slider differs from the stored threshold.
            if (EDCanvasTr.GetChild(4).GetComponent<Slider>().value == NetworkControllerScript.MyCCNetwork.GetNodeThreshold(NodeIndxSelected))
            {
                CanApplyEdit = false;
                CanResetEdit = false;
                CanApplyNodeEditsNote = "<color=#FFFFFFFF>\nNothing Modified.</color>";
            }
            else
            {
                CanApplyEdit = true;
                CanResetEdit = true;
                CanApplyNodeEditsNote = string.Empty;
            }
        }
        else
        {
            CanEditThreshold = false;
            // With no node selected, adding stays allowed below MaxNodes and reset stays enabled.
            CanAddNode = NetworkControllerScript.MyCCNetwork.GetNodesCount() == GameControllerScript.CurrLevel.MaxNodes ? false : true;
            CanRemoveNode = false;
            CanApplyEdit = false;
            CanResetEdit = true;
            CanEditThresholdNote = string.Empty;
            CanAddNodeNote = string.Empty;
            CanRemoveNodeNote = string.Empty;
            CanApplyNodeEditsNote = "\n please choose a Node.";
        }
        // FingerOperations gets the add result, plus an edge block based only on MaxEdges.
        // EvaluateEdgeEdits overwrites BlockedEdgeCreation with its own result whenever it runs.
        FingerOpsScript.BlockedNodeCreation = !CanAddNode;
        FingerOpsScript.BlockedEdgeCreation = (NetworkControllerScript.MyCCNetwork.GetEdgesCount() == GameControllerScript.CurrLevel.MaxEdges);
        EDCanvasTr.GetChild(4).GetComponent<Slider>().interactable = CanEditThreshold;

        // The notes are joined in a fixed order, and each note after the first starts with its own
        // line break.
        EDCanvasTr.GetChild(5).GetChild(0).GetComponent<Text>().text = CanEditThresholdNote + CanAddNodeNote + CanRemoveNodeNote + CanApplyNodeEditsNote;

        // Children 6 to 9 take CanRemoveNode, CanAddNode, CanApplyEdit and CanResetEdit, in that
        // order.
        EDCanvasTr.GetChild(6).GetComponent<ButtonController>().SetActive(CanRemoveNode);
        EDCanvasTr.GetChild(7).GetComponent<ButtonController>().SetActive(CanAddNode);
        EDCanvasTr.GetChild(8).GetComponent<ButtonController>().SetActive(CanApplyEdit);
        EDCanvasTr.GetChild(9).GetComponent<ButtonController>().SetActive(CanResetEdit);
    }
    //see this as a list of states that can change. evaluates states and sets activity states and enability states of widgets.
    public void EvaluateEdgeEdits()
    {
        Transform EDCanvasTr = EditEdgeCanvas.transform;
        // The pending endpoints come from the in and out node scrollers, and the pending type from
        // toggle child 3, where state 0 means excitatory.
        int InN = InNodesScroller.GetSelection(false);
        int OutN = OutNodesScroller.GetSelection(false);
        bool CanEditExcitatory = false;
        bool CanAddEdge = false;
        bool CanRemoveEdge = false;
        bool CanResetEdit = false;
        bool ExcitatorySelected = EDCanvasTr.GetChild(3).GetComponent<ButtonController>().MyButtonState.GetState() == 0;
        bool IIsSomethingModified = false;
        // The rules apply only when an edge is chosen and the endpoints differ. A pending
        // self-loop disables everything and asks for different nodes.
        if (InN != OutN && EdgeIndxSelected != -1)
        {
            // Sandbox allows every edge edit. Otherwise EdgesParams[edge][2] permits type changes,
            // EdgesParams[edge][0] permits removal, and EdgesParams[edge][1] permits rerouting.
            if (GameControllerScript.CurrLevel.MyGameType == GameType.SandBox || NetworkControllerScript.EdgesParams[EdgeIndxSelected][2])
            {
                CanEditExcitatory = true;
                CanEditExcitatoryNote = string.Empty;
            }
            else
            {
                CanEditExcitatory = false;
                CanEditExcitatoryNote = "Cannot modify Edge Type.";
            }
            // Adding needs room under MaxEdges and no existing edge between the pending endpoints.
            if (NetworkControllerScript.MyCCNetwork.GetEdgesCount() == GameControllerScript.CurrLevel.MaxEdges)
            {
                CanAddEdge = false;
                CanAddEdgeNote = "\nCannot Have more than " + GameControllerScript.CurrLevel.MaxEdges + " Edges in this Level.";
            }
            else if (NetworkControllerScript.MyCCNetwork.EdgeExists(InN, OutN))
            {
                CanAddEdge = false;
                CanAddEdgeNote = "\nEdge (" + InN + "," + OutN + ") Already Exists.";
            }
            else
            {
                CanAddEdge = true;
                CanAddEdgeNote = string.Empty;
            }
            if (GameControllerScript.CurrLevel.MyGameType == GameType.SandBox || NetworkControllerScript.EdgesParams[EdgeIndxSelected][0])
            {
                CanRemoveEdge = true;
                CanRemoveEdgeNote = string.Empty;
            }
            else
            {
                CanRemoveEdge = false;
                CanRemoveEdgeNote = "\nCannot Remove Selected Edge.";
            }
            // A changed endpoint counts as a modification only if the edge is reroutable and no
            // edge joins the new pair yet.
            if (InN != NetworkControllerScript.MyCCNetwork.GetEdgeInConnection(EdgeIndxSelected) ||
                OutN != NetworkControllerScript.MyCCNetwork.GetEdgeOutConnection(EdgeIndxSelected))
            {
                if (GameControllerScript.CurrLevel.MyGameType != GameType.SandBox &&
                    !NetworkControllerScript.EdgesParams[EdgeIndxSelected][1])
                {
                    CanApplyEdgeEditsNote = "\nThe edge selected is not Reroutable.";
                }
                else if (NetworkControllerScript.MyCCNetwork.EdgeExists(InN, OutN))
                {
                    CanApplyEdgeEditsNote = "\nEdge (" + InN + "," + OutN + ") Already Exists.";
                }
                else
                {
                    IIsSomethingModified = true;
                }
            }
            // A type change on top of a reroute cancels both. Moving an endpoint and flipping
            // excitatory, for example, leaves Apply disabled and shows the one-at-a-time note.
            if (ExcitatorySelected != NetworkControllerScript.MyCCNetwork.IsEdgeExcitatory(EdgeIndxSelected))
            {
                if (IIsSomethingModified)
                {
                    IIsSomethingModified = false;
                    CanApplyEdgeEditsNote = "<color=#FFFFFFFF>\nOnly one Modification at a time.</color>";
                }
                else
                {
                    IIsSomethingModified = true;
                }
            }
            if (IIsSomethingModified)
            {
                CanApplyEdgeEditsNote = string.Empty;
            }
            // Reset is enabled whenever the pending edge differs from the stored one in any field,
            // even when Apply is not.
            if (InN == NetworkControllerScript.MyCCNetwork.GetEdgeInConnection(EdgeIndxSelected) &&
                OutN == NetworkControllerScript.MyCCNetwork.GetEdgeOutConnection(EdgeIndxSelected) &&
                ExcitatorySelected == NetworkControllerScript.MyCCNetwork.IsEdgeExcitatory(EdgeIndxSelected))
            {
                CanResetEdit = false;
                CanResetEdgeEditsNote = "<color=#FFFFFFFF>\nPlease make a modification.</color>";
            }
            else
            {
                CanResetEdit = true;
                CanResetEdgeEditsNote = string.Empty;
            }
        }
        else
        {
            CanEditExcitatory = false;
            CanAddEdge = false;
            CanRemoveEdge = false;
            CanResetEdit = true;
            IIsSomethingModified = false;
            CanEditExcitatoryNote = string.Empty;
            CanAddEdgeNote = string.Empty;
            CanRemoveEdgeNote = string.Empty;
            if (EdgeIndxSelected == -1)
            {
                CanApplyEdgeEditsNote = "\n please choose an edge.";
            }
            else
            {
                CanApplyEdgeEditsNote = "\n please choose different in and Out nodes.";
            }
            CanResetEdgeEditsNote = string.Empty;
        }
        // Finger edge creation is blocked whenever adding is not allowed here, including when no
        // edge is selected.
        FingerOpsScript.BlockedEdgeCreation = !CanAddEdge;
        EDCanvasTr.GetChild(4).GetChild(0).GetComponent<Text>().text = CanEditExcitatoryNote +
            CanAddEdgeNote + CanRemoveEdgeNote + CanApplyEdgeEditsNote+CanResetEdgeEditsNote;
        // Children 3, 9, 10, 11 and 12 are the type toggle and the add, remove, reset and apply
        // buttons.
        EDCanvasTr.GetChild(3).GetComponent<ButtonController>().SetActive(CanEditExcitatory);
        EDCanvasTr.GetChild(9).GetComponent<ButtonController>().SetActive(CanAddEdge);
        EDCanvasTr.GetChild(10).GetComponent<ButtonController>().SetActive(CanRemoveEdge);
        EDCanvasTr.GetChild(11).GetComponent<ButtonController>().SetActive(CanResetEdit);
        EDCanvasTr.GetChild(12).GetComponent<ButtonController>().SetActive(IIsSomethingModified);
    }

    //the panels that SetEditActive shows for a selection. 3 is the game description, shown when nothing is selected
    public static class EditPanelEnum
    {
        /// <summary>
        /// IDs passed to SetEditActive. The pad (2) and the Info page (any other value) are passed
        /// as bare numbers.
        /// </summary>
        public const int NodesEdition = 0;
        public const int EdgesEdition = 1;
        public const int NonActive = 3;
    }

    public enum Severities
    {
        Info = 0,
        Warning = 1,
        Exception = 2
    };
}
