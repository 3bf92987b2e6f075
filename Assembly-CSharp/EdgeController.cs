/*
 * Animates one graph edge between two points using an inner mesh, an outer mesh, four end dummies,
 * a collider and a world-space tooltip canvas, all fetched by child index in StartMe, which must
 * run before Update uses them. SetState colors the inner material from the edge state, the
 * selection and a remembered energy, while SetExcitation and SetOuterVisual color the outer one.
 * Each frame the edge eases toward the midpoint and length given by SetPositionNDirection and
 * spreads its end dummies along its local up axis. Edges that are not alone are shifted sideways
 * relative to the camera and have their ends turned toward the far endpoints.
 */
using UnityEngine;
using UnityEngine.UI;

public class EdgeController : MonoBehaviour
{
    
    Transform InnerLeftDummy;
    Transform InnerRightDummy;

    Transform OuterLeftDummy;
    Transform OuterRightDummy;

    bool Selected = false;
    public bool BlockStretching = false;

    public Texture2D OuterTexture;

    EdgeStates MyState;

    /// <summary>
    /// StretchMe only compares against True; OneWay and OtherWay both take the shifted, bent path.
    /// </summary>
    public enum AloneTypes {True,OneWay,OtherWay};
    public AloneTypes Alone = AloneTypes.True;

    GlobalUtilities GlobalUtilitiesScript;

    /// <summary>
    /// The last energy passed to SetState, reused whenever SetState is called with the default -1.
    /// </summary>
    float ExEnergy = 0;

    public void StartMe()
    {
        // Scales MoveSpeed by a factor from 0.5 to 1.5, so 5 becomes something between 2.5 and
        // 7.5.
        MoveSpeed *= (1 + Random.value - 0.5f);
        GlobalUtilitiesScript = GameObject.Find("Controller").GetComponent<GlobalUtilities>();
        MyCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        // Child order is fixed: 0 inner mesh, 1 outer mesh, 2 inner dummies, 3 outer dummies, 4
        // tooltip canvas.
        InnerObject = transform.GetChild(0);
        OuterObject = transform.GetChild(1);
        CanvasObject = transform.GetChild(4).GetComponent<RectTransform>();

        // Renderer.material gives this renderer its own material instance, so color changes stay
        // on this edge.
        MyInnerMaterial = InnerObject.GetComponent<Renderer>().material;
        MyOuterMaterial = OuterObject.GetComponent<Renderer>().material;
        MyBoxColliderCollider = OuterObject.gameObject.GetComponent<BoxCollider>();

        InnerLeftDummy = transform.GetChild(2).GetChild(0);
        InnerRightDummy = transform.GetChild(2).GetChild(1);

        OuterLeftDummy = transform.GetChild(3).GetChild(0);
        OuterRightDummy = transform.GetChild(3).GetChild(1);

        // Needs GlobalUtilitiesScript and MyInnerMaterial, both assigned above.
        SetState(EdgeStates.Unrestricted);

        SetExcitation(true);

    }

    /// <summary>
    /// -1 means "keep the stored energy". For example, SetState(Energized, 0.5f) stores 0.5, and a
    /// later Select recolors with the same 0.5, passing 0.4 to GetColor for the pink.
    /// </summary>
    public void SetState(EdgeStates NewState, float Energy=-1)
    {
        if (Energy == -1)
        {
            Energy = ExEnergy;
        }
        else
        {
            ExEnergy = Energy;
        }

        // DontModify recolors for the current state; Select and Unselect rely on this.
        if (NewState!=EdgeStates.DontModify)
        { MyState = NewState; }
           
        

        // Selection turns the inner color green in every state; the emission is dark grey only for
        // Active and black otherwise.
        switch (MyState)
        {
            case EdgeStates.Unrestricted:

                if (Selected)
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, 0.2f);
                }
                else
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White, 0.2f);
                }
                MyInnerMaterial.SetColor("_EmissionColor", GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black, 0.2f));
                break;
            case EdgeStates.Active:
                if (Selected)
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, 0.2f);
                }
                else
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White, 0.2f);
                }
                MyInnerMaterial.SetColor("_EmissionColor", GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.DarkGrey, 0.2f));
                break;
            case EdgeStates.Energized:
                if (Selected)
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, 0.2f);
                }
                else
                {
                    MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Pink, Energy*0.8f);
                }
                MyInnerMaterial.SetColor("_EmissionColor",GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black, 0.2f));


                break;
        }
    }

    public bool ExcitatoryLocalCopy = true;

    public void SetExcitation(bool Excitatory)
    {
        ExcitatoryLocalCopy = Excitatory;
        // The outer texture is assigned again on every call, whatever the argument.
        MyOuterMaterial.mainTexture = OuterTexture;
        SetOuterVisual();
    }

    bool ExcitationEditable = true;
    public bool ExistenceEditable = true;

    bool ReroutingEditable = true;

    public enum EditableType { Existence, Excitation, Rerouting};
    /// <summary>
    /// Any type other than Existence or Rerouting sets Excitation. Nothing is recolored here, so
    /// SetOuterVisual must be called to show a change to Existence.
    /// </summary>
    public void SetEditable(EditableType Type, bool Value)
    {
        if (Type == EditableType.Existence)
        {
            ExistenceEditable = Value;
        }
        else if (Type == EditableType.Rerouting)
        {
            ReroutingEditable = Value;
        }
        else
        {
            ExcitationEditable = Value;
        }
    }

    /// <summary>
    /// Excitatory edges are green, or yellow when existence is locked; other edges are red, or pink
    /// when locked.
    /// </summary>
    public void SetOuterVisual()
    {
        if (ExcitatoryLocalCopy)
        {
            if (ExistenceEditable)
            {
                MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green);
            }else
            {
                MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow);
            }
            
        }
        else
        {
            if (ExistenceEditable)
            {
                MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Red);
            }
            else
            {
                MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Pink);
            }
        }
    }

    public bool IsSelected()
    {
        return Selected;
    }

    public bool GetEditable(EditableType Type)
    {
        switch (Type)
        {
            case EditableType.Existence:
                return ExistenceEditable;
                
            case EditableType.Rerouting:
                return ReroutingEditable;

            default:
                return ExcitationEditable;
                
        }
    }

    private void Update()
    {
        MoveToPlace();
        TextureOffset();
        if (ShowingToolTip)
        {
            // LookAt points the canvas forward axis at the camera; the 180° turn points it away,
            // the direction from which world-space UI reads the right way round.
            CanvasObject.LookAt(MyCamera.transform.position);
            CanvasObject.Rotate(0, 180, 0);
            CanvasObject.position = transform.position + new Vector3(0, 1f, 0);
        }
        
    }

    Vector3 CompanyPosition = Vector3.zero;

    Vector3 TempDelta = Vector3.zero;

    /// <summary>
    /// StartPosition and Direction are in the parent's local space; the World fields are derived
    /// from them in StretchMe.
    /// </summary>
    public Vector3 StartPosition = Vector3.zero;
    public Vector3 Direction = Vector3.zero;

    public Vector3 WorldStartPosition = Vector3.zero;
    public Vector3 WorldEndPosition = Vector3.zero;

    float MoveSpeed = 5;
    float ExpandSpeed = 20;
    float ExpandedScale = 2;




    /// <summary>
    /// The end dummies grow toward scale 2 while the edge is selected or energized and shrink back
    /// to 1 otherwise. At 60 fps each frame closes about a third of the remaining gap (0.0167 ×
    /// 20).
    /// </summary>
    private void MoveToPlace()
    {

        StretchMe();

        if (Selected || MyState == EdgeStates.Energized)
        {
            InnerLeftDummy.localScale = Vector3.Lerp(InnerLeftDummy.localScale, new Vector3(ExpandedScale, ExpandedScale, ExpandedScale), Time.deltaTime * ExpandSpeed);
            InnerRightDummy.localScale = Vector3.Lerp(InnerRightDummy.localScale, new Vector3(ExpandedScale, ExpandedScale, ExpandedScale), Time.deltaTime * ExpandSpeed);
        }

        else
        {
            InnerLeftDummy.localScale = Vector3.Lerp(InnerLeftDummy.localScale, new Vector3(1, 1, 1), Time.deltaTime * ExpandSpeed);
            InnerRightDummy.localScale = Vector3.Lerp(InnerRightDummy.localScale, new Vector3(1, 1, 1), Time.deltaTime * ExpandSpeed);
        }

    }

    Transform InnerObject;
    Transform OuterObject;

    Material MyInnerMaterial;
    Material MyOuterMaterial;
    RectTransform CanvasObject;

    BoxCollider MyBoxColliderCollider;

    Camera MyCamera;

    /// <summary>
    /// Negative, so the outer texture scrolls in the −V direction, and only while excitation is
    /// editable.
    /// </summary>
    float TextureOffsetSpeed = -2;
    void TextureOffset()
    {
        if (ExcitationEditable)
        {
            MyOuterMaterial.mainTextureOffset += new Vector2(0, Time.deltaTime * TextureOffsetSpeed);
        }
    }

    public void HasBeenClicked()
    {
            if (Selected)
            {
                Unselect();
            }
            else
            {
                Select();
            }

        
    }

    public void Select()
    {
        Selected = true;
        SetState(EdgeStates.DontModify);
    }

    public void Unselect()
    {
        Selected = false;
        SetState(EdgeStates.DontModify);
    }

    public void SetPositionNDirection(Vector3 iStartPosition, Vector3 iDirection)
    {
        StartPosition = iStartPosition;
        Direction = iDirection;
    }


    /// <summary>
    /// When BlockStretching is set, everything here stops, including the move toward the midpoint.
    /// </summary>
    void StretchMe()
    {
        if (BlockStretching == true)
        {
            return;
        }

        // The dummies move toward ±(length − 3)/2 on local y; a Direction of length 7 places them
        // at ±2.
        TempDelta = Vector3.Lerp(TempDelta, new Vector3(0, (Vector3.Magnitude(Direction) - 3) / 2f, 0), Time.deltaTime * MoveSpeed);

        if (Alone == AloneTypes.True)
        {
            InnerLeftDummy.localPosition = TempDelta;
            InnerRightDummy.localPosition = -TempDelta;
            OuterLeftDummy.localPosition = TempDelta;
            OuterRightDummy.localPosition = -TempDelta;

            InnerLeftDummy.localEulerAngles = Vector3.zero;
            InnerRightDummy.localEulerAngles = Vector3.zero;

            OuterLeftDummy.localEulerAngles = Vector3.zero;
            OuterRightDummy.localEulerAngles = Vector3.zero;

            CompanyPosition = Vector3.zero;

            // A lone edge just turns its up axis toward the direction and keeps its dummies
            // straight.
            transform.up = Vector3.Lerp(transform.up, transform.parent.TransformDirection(Direction), Time.deltaTime * MoveSpeed);
        }
        else
        {
           
            // World endpoints are used below to aim each end dummy along the edge.
            WorldStartPosition = transform.parent.TransformPoint(StartPosition);
            WorldEndPosition = transform.parent.TransformPoint(StartPosition + Direction);

            // A half-unit sideways shift, perpendicular to both the edge and the camera's up. If
            // Direction is parallel to the camera up, the cross product is zero and no shift is
            // applied.
            CompanyPosition = Vector3.Cross(Direction, transform.parent.InverseTransformDirection(MyCamera.transform.up)).normalized / 2f;

            transform.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(CompanyPosition), transform.parent.TransformDirection(Direction));

            InnerLeftDummy.localPosition = TempDelta;
            InnerRightDummy.localPosition = -TempDelta;
            OuterLeftDummy.localPosition = TempDelta;
            OuterRightDummy.localPosition = -TempDelta;

            // Each end's up axis is aimed along the edge between the endpoints, and its forward is
            // tilted by a fifth of transform.up in opposite senses at the two ends.
            InnerLeftDummy.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(CompanyPosition) + transform.up / 5f, -(InnerLeftDummy.position - WorldEndPosition).normalized * 1);
            InnerRightDummy.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(CompanyPosition) - transform.up / 5f, (InnerRightDummy.position - WorldStartPosition).normalized * 1);

            OuterLeftDummy.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(CompanyPosition) + transform.up / 5f, -(OuterLeftDummy.position - WorldEndPosition).normalized*1);
            OuterRightDummy.rotation = Quaternion.LookRotation(transform.parent.TransformDirection(CompanyPosition) - transform.up / 5f, (OuterRightDummy.position - WorldStartPosition).normalized * 1 );
            
        }

        // The target is the segment midpoint plus the sideways shift, which is zero for lone
        // edges.
        transform.localPosition = Vector3.Lerp(transform.localPosition, Direction / 2 + StartPosition + CompanyPosition, Time.deltaTime * MoveSpeed);

        // The collider length follows the same length − 3 rule; a length of 7 gives about 3.08.
        MyBoxColliderCollider.size = new Vector3(1, (Vector3.Magnitude(Direction) - 3) / 1.3f, 1);
    }



    bool ShowingToolTip = false;


    /// <summary>
    /// SetTooltipText writes only while shown, so hiding leaves the old text in place.
    /// </summary>
    public void ShowHideTooltip(bool Show, int ID)
    {

        CanvasObject.GetComponent<Image>().enabled = Show;
        CanvasObject.GetChild(0).GetComponent<Text>().enabled = Show;

        ShowingToolTip = Show;

        SetTooltipText(ID);
    }

    public void SetTooltipText(int ID)
    {
        if (ShowingToolTip)
        {
            // Uses Unity rich-text bold and color tags; the Text component must have rich text
            // enabled for them to render as formatting.
            CanvasObject.GetChild(0).GetComponent<Text>().text = "<b><color=#00FFF6FF>Edge</color></b>\n ID : " + ID;
        }
    }

    /// <summary>
    /// DontModify is -1 so it cannot collide with the real states, which are numbered 0 to 2.
    /// </summary>
    public enum EdgeStates
    {
        DontModify = -1,
        Unrestricted,
        Active,
        Energized,
    };

    
}
