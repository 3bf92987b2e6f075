/*
 * Drives a multi-state UI button whose state index picks its sprite from SpritesList and, for some
 * object names, its gradient colors. Start builds the state holder, finds the "Controller" and
 * "Main Camera" objects for colors and sounds, and gives child 0's Image its own material copy.
 * Color changes are staged by SetColors and written to the material on the next Update, which also
 * scrolls the gradient while the button is animated or held down. Clicks go through IBeenClicked,
 * which refuses inactive buttons unless forced, then changes the state and refreshes the sprite
 * and colors.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by 2 + Random.value, so each button scrolls at its own rate between 2 and
    /// 3.
    /// </summary>
    float TextureOffsetSpeed = 1;
    private Material GradientMaterial;
    public GlobalUtilities GlobalUtilitiesScript;
    private Sounds SoundsScript;
    public Material GradientMatPrefab;

    public bool Active = true;
    public bool Animated = true;
    public bool ModifyPressedSprite = true;

    /// <summary>
    /// Starting index into SpritesList; the state holder takes it as given, without a range check.
    /// </summary>
    public int InitialState=1;
    public List<Sprite> SpritesList = new List<Sprite>();

    public ButtonStateHolder MyButtonState;

    public void Start()
    {

        // Must come before SetMyColor below, because some name cases read
        // MyButtonState.GetState().
        MyButtonState = new ButtonStateHolder(SpritesList.Count, InitialState, this);

        GlobalUtilitiesScript = GameObject.Find("Controller").GetComponent<GlobalUtilities>();
        SoundsScript = GameObject.Find("Main Camera").GetComponent<Sounds>();

        // A per-button copy, so this button's offset and colors do not change other buttons that
        // share the prefab material.
        GradientMaterial = new Material(GradientMatPrefab);
        transform.GetChild(0).GetComponent<Image>().material = GradientMaterial;


        TextureOffsetSpeed = 2 + Random.value;

        SetMyColor();

    }

    private void Update()
    {
        // PressedTemporarily keeps a non-animated button scrolling while the pointer is held on
        // it.
        if (Animated || PressedTemporarily)
        {
            TextureOffset();
        }

        // The write is deferred, so when SetColors runs several times in one frame only the last
        // pair reaches the material.
        if (ColorsToSet)
        {
            SetColorsNow();
        }
    }

    Color TopColor;
    Color BotColor;
    bool ColorsToSet;

    /// <summary>
    /// Only stores the colors and raises the flag; the material changes in the next Update.
    /// </summary>
    public void SetColors(Color iTopColor, Color iBotColor)
    {
        TopColor = iTopColor;
        BotColor = iBotColor;
        ColorsToSet = true;
    }

    private void SetColorsNow()
    {
        GradientMaterial.SetColor("_TopColor", TopColor);
        GradientMaterial.SetColor("_BottomColor", BotColor);
        ColorsToSet = false;
    }
    public void SetActive(bool NewActive)
    {
        Active = NewActive;
        SetMyColor();
        GetComponent<Button>().interactable = Active;
    }

    bool PressedTemporarily = false;

    public void PointerDown()
    {
        // The press look shows only when both the enclosing CanvasGroup and this Button accept
        // input.
        if (GetComponentInParent<CanvasGroup>().interactable && GetComponent<Button>().interactable)
        {
            // These press colors last until something calls SetMyColor, such as IBeenClicked or
            // SetActive; PointerUp does not restore them.
            if (Active)
            { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Celest)); }
            else
            { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Grey), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black)); }
            PressedTemporarily = true;
            transform.GetChild(0).gameObject.SetActive(true);

            if (ModifyPressedSprite)
            {
                // Sprite 0 is shown while the button is held, which is the same sprite that state
                // 0 (ForcePress) selects; SpritesList must not be empty.
                transform.GetChild(1).gameObject.GetComponent<Image>().sprite = SpritesList[0];
            }

        }
    }
    /// <summary>
    /// Only stops the scrolling; colors and sprite are left as they are.
    /// </summary>
    public void PointerUp()
    {
        PressedTemporarily = false;
    }

    /// <summary>
    /// If ForceInactive is set without ForcePress or ForceUnpress on an inactive button, control
    /// falls through to the normal path and the state advances with the pressed sound.
    /// </summary>
    public void IBeenClicked(bool ForcePress = false, bool ForceUnpress = false, bool ForceInactive = false)
    {

        if (!Active)
        {
            if (ForceInactive)
            {
                if (ForcePress)
                {
                    MyButtonState.SetState(0);
                 }
                else if (ForceUnpress)
                {
                    MyButtonState.SetState(1);
                 }
             }
            else
            {
                // A plain click on an inactive button only plays this sound; state, sprite and
                // colors stay unchanged.
                SoundsScript.PlaySoundEffect(Sounds.SoundType.ButtonNotActive);
                return;
            }
        }


        // ForcePress wins when both force flags are set, and forced changes play no sound.
        if (ForcePress)
        {
            MyButtonState.SetState(0);
         }
        else if (ForceUnpress)
        {
            MyButtonState.SetState(1);
         }
        else
        {
            SoundsScript.PlaySoundEffect(Sounds.SoundType.ButtonPressed);
            // With three sprites, state 2 wraps to 0.
            MyButtonState.NextState();
        }

        // SetState has already updated the sprite for forced presses, so here it is repeated;
        // after NextState this is the only sprite update.
        transform.GetChild(1).gameObject.GetComponent<Image>().sprite = SpritesList[MyButtonState.GetState()];

        SetMyColor();
    }

    /// <summary>
    /// The offset grows without bound; at 60 fps with speed 2.5 it rises by about 0.042 each frame.
    /// </summary>
    private void TextureOffset()
    {
        float offset = GradientMaterial.GetFloat("_Offset");
        offset += (Time.deltaTime * TextureOffsetSpeed);
        GradientMaterial.SetFloat("_Offset", offset);
    }

    /// <summary>
    /// Inactive buttons are always white over black. Active colors depend on gameObject.name, so
    /// renaming an object changes its colors, and a name with no case keeps whatever colors were
    /// set before.
    /// </summary>
    void SetMyColor()
    {
        if (!Active)
        {
            SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black));
        }
        else
        {
            switch (gameObject.name)
            {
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
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White),GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Purple));
                    break;

                case "ButtonTutorial":
                case "ButtonSandBox":
                case "ButtonSolo":
                case "ButtonAIOp":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Blue));
                    break;

                case "ButtonNodes":
                case "ButtonEnergy":
                case "ButtonAttractors":
                case "ButtonType":
                case "ButtonState":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Pink));
                    break;

                case "ButtonExit":
                case "ButtonBack":
                case "ButtonRemoveLevel":
                case "ButtonCancelTutorial":

                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red));

                    break;

                case "ButtonTooltip":
                    // Two-state look: state 0 gives blue and any other state gives celest.
                    if (MyButtonState.GetState() == 0)
                    { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Blue)); }
                    else
                    { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Celest)); }
                    break;

                case "ButtonManual":
                case "ButtonHelp":

                case "ButtonScrollerUpStates":
                case "ButtonScrollerDownStates":
                case "ButtonScrollerUpAttractors":
                case "ButtonScrollerDownAttractors":
                    
                case "ButtonScrollerUpInNodes":
                case "ButtonScrollerDownInNodes":
                case "ButtonScrollerUpOutNodes":
                case "ButtonScrollerDownOutNodes":

                case "ButtonAIMove":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow));
                    break;

                case "ButtonReset":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Orange));
                    break;

                case "ButtonStatic":
                case "ButtonLimit":
                case "ButtonHistory":
                    // State 0 gives orange and any other state gives blue.
                    if (MyButtonState.GetState() == 0)
                    { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Orange)); }
                    else
                    { SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Blue)); }
                    break;

                case "ButtonPlay":
                case "ButtonOk":
                case "ButtonStep":
                case "ButtonAddNode":
                case "ButtonRemoveNode":

                case "ButtonApplyNodeEdits":
                case "ButtonResetNodeEdits":

                case "ButtonAddEdge":
                case "ButtonRemoveEdge":

                case "ButtonResetEdgeEdits":
                case "ButtonApplyEdgeEdits":
                case "ButtonStepTutorial":
                case "ButtonSkip":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green));
                    break;


                case "ByDiverseMechanicsPanel":
                    SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Celest));
                    break;

                case "IsInCycleButton":
                case "ButtonExcitatory":
                    // A solid green gradient for state 0 and a solid red one otherwise.
                    if (MyButtonState.GetState() == 0)
                    {
                        SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green));
                    }
                    else
                    {
                        SetColors(GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red), GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red));
                    }
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Keeps the cyclic index for one button, with a back reference so SetState can refresh the
    /// owner's sprite and colors.
    /// </summary>
    public class ButtonStateHolder
    {
        int TotalStates = 0;
        int InternalState = 0;
        ButtonController Parent;

        public ButtonStateHolder(int iTotalStates, int InitialState, ButtonController iParent)
        {
            InternalState = InitialState;
            TotalStates = iTotalStates;
            Parent = iParent;
        }


        /// <summary>
        /// Wraps only when the incremented value equals TotalStates exactly; with TotalStates 2 the
        /// sequence is 0, 1, 0.
        /// </summary>
        public int NextState()
        {
            InternalState += 1;

            if (TotalStates == InternalState)
            {
                InternalState = 0;
            }

            return InternalState;
        }


        public int GetState()
        {
            return InternalState;
        }

        /// <summary>
        /// A NewState equal to TotalStates or above is ignored, with no change to the visuals.
        /// </summary>
        public void SetState(int NewState)
        {
            if (NewState < TotalStates)
            {
                InternalState = NewState;

                // Reads the state back through Parent.MyButtonState, which is this holder once
                // Start has assigned it.
                Parent.transform.GetChild(1).gameObject.GetComponent<Image>().sprite = Parent.SpritesList[Parent.MyButtonState.GetState()];
                Parent.SetMyColor();
            }
        }

    }
}
