/*
 * Drives one graph node's look and motion, and StartMe must run before the first Update because
 * Update and every setter use the child transforms, materials and lookups it caches: child 0 is
 * the inner object, child 1 the outer shell and child 2 the tooltip canvas. Each frame the node
 * eases toward Position, grows its inner object while hovered, selected or energized, scrolls the
 * outer texture while the threshold is editable, and turns the tooltip toward the camera.
 * SetState, Select and Unselect share Selected, MyState and the last energy to repaint the inner
 * material. SetBucketThreshold and SetOuterVisual set the outer material's tiling and color.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NodeController : MonoBehaviour {

	// Use this to declare variables
	private NodeStates		MyState;
	private bool			Selected;
	private GlobalUtilities	GlobalUtilitiesScript;
	public bool				Hovered;
	private bool			ShowingToolTip;
	private float			ExEnergy;

	private Camera			MyCamera;
	private Material		MyInnerMaterial;
	private Material		MyOuterMaterial;
	private Transform		InnerObject;
	private Transform		OuterObject;
	private RectTransform	CanvasObject;

	// modifiable variables
	private float			MoveSpeed   = 5f;
	private float			ExpandSpeed = 20f;
	private float			TextureOffsetSpeed = .8f;
	private int				Tiling = 1;
	private float			ExpandedScale = 2f;

	public enum				NodeStates
	{
		DontModify = -1,
		Unrestricted,
		Active,
		Energized
	}

	public enum EditableType
	{
		Existence,
		Threshold
	}

	private bool			ThresholdEditable = true;
	public bool 			ExistenceEditable = true;
	public Vector3			Position = new Vector3(0, 0, 0);
	public int				NewThresh = 1;

	public void				StartMe()
	{
		// Random.value lies in [0,1], so the factor lies in [0.5,1.5] and the base speed of 5
		// becomes something between 2.5 and 7.5, so each node eases at its own rate.
		MoveSpeed = MoveSpeed * (1f + (Random.value - .5f));

		GlobalUtilitiesScript = GameObject.Find("Controller").GetComponent<GlobalUtilities>();
		MyCamera				 = GameObject.Find("Main Camera").GetComponent<Camera>();

		InnerObject					= this.transform.GetChild(0);
		OuterObject					= this.transform.GetChild(1);
		CanvasObject				= this.transform.GetChild(2).GetComponent<RectTransform>();
		MyInnerMaterial			 	= InnerObject.GetComponent<Renderer>().material;
		MyOuterMaterial			 	= OuterObject.GetComponent<Renderer>().material;

		// Selected is still false here, so the node starts white with black emission.
		SetState(NodeStates.Unrestricted);
		// Passing 0 rather than -1 sets the tiling to 0 and ignores NewThresh.
		SetBucketThreshold(0);
	}

	// Update is called once per frame
	void			Update()
	{
		MoveToPlace();
		TextureOffset();

		if (ShowingToolTip == true)
		{
			CanvasObject.LookAt(MyCamera.transform.position);
			// LookAt points the canvas's forward axis at the camera, and the half turn flips it so
			// its face is toward the camera and its text reads the right way round.
			CanvasObject.Rotate(0f, 180f, 0f);
			CanvasObject.position = transform.position + new Vector3(0, 1, 0);
		}
	}

	// Methods for deciding the acceptable state of the node when closing gates
	public bool		IsSelected()
	{
		return Selected;
	}

	public void		SetState(NodeStates NewState, float Energy = -1)
	{
		// -1 means no energy was given: the last stored energy is reused, so state-only calls keep
		// the pink shade of an energized node.
		if (Energy == -1)
			Energy = ExEnergy;
		else
			ExEnergy = Energy;
		
		// DontModify keeps the current state but still runs the repaint below, which is how Select
		// and Unselect refresh the color.
		if (NewState != NodeStates.DontModify)
			MyState = NewState;

		switch (MyState)
		{
		// In every state a selected node is tinted green; emission tells the states apart, with
		// grey only for Active.
		case NodeStates.Unrestricted:
			if(Selected)
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, .2f);
			else
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White, .2f);
			MyInnerMaterial.SetColor("_EmissionColor", GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black, .2f));
			break;
		case NodeStates.Active:
			if(Selected)
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, .2f);
			else
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.White, .2f);
			MyInnerMaterial.SetColor("_EmissionColor", GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Grey, .2f));
			break;
		case NodeStates.Energized:
			if(Selected)
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, .2f);
			else
				MyInnerMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Pink, Energy * .8f);
			MyInnerMaterial.SetColor("_EmissionColor", GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Black, .2f));
			break;
		}
	}

	public void		SetBucketThreshold(int NewThreshold = -1)
	{
		// -1 falls back to the public NewThresh; the value becomes the texture scale on both axes,
		// so 3 repeats the outer texture 3 by 3.
		if (NewThreshold == -1)
			NewThreshold = NewThresh;
		Tiling = NewThreshold;
		MyOuterMaterial.mainTextureScale = new Vector2(Tiling, Tiling);
		SetOuterVisual ();
	}

	public void		SetEditable(EditableType Type, bool Value)
	{
		if (Type == EditableType.Existence)
			ExistenceEditable = Value;
		else
			ThresholdEditable = Value;
	}

	public bool		GetEditable(EditableType Type)
	{
		if (Type == EditableType.Existence)
			return (ExistenceEditable);
		// Any type other than Existence reads the threshold flag.
		return (ThresholdEditable);
	}

	/// <summary>
	/// SetEditable does not call this, so after changing ExistenceEditable a caller must call this
	/// to see the green or yellow change.
	/// </summary>
	public void		SetOuterVisual()
	{
		if (ExistenceEditable == true)
			MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Green, 1);
		else
			MyOuterMaterial.color = GlobalUtilitiesScript.GetColor(GlobalUtilities.ColorCode.Yellow, 1);
	}

	// Methods to update the node behaviour in realtime
	void			MoveToPlace()
	{
		// Lerping by deltaTime times speed is an exponential ease: at 60 fps with speed 5 the node
		// covers about 8% of the remaining distance per frame and never lands exactly; a t above 1
		// is clamped by Lerp, which snaps it.
		transform.localPosition = Vector3.Lerp(transform.localPosition, Position, (Time.deltaTime * MoveSpeed));
		if (Hovered == true || Selected == true || MyState == NodeStates.Energized)
			InnerObject.localScale = Vector3.Lerp(InnerObject.localScale, new Vector3(ExpandedScale, ExpandedScale, ExpandedScale), (Time.deltaTime * ExpandSpeed));
		else
			InnerObject.localScale = Vector3.Lerp(InnerObject.localScale, new Vector3(1, 1, 1), (Time.deltaTime * ExpandSpeed));
	}

	void			TextureOffset()
	{
		// The offset grows without bound, 0.8 per second on x and half that on y.
		if (ThresholdEditable == true)
			MyOuterMaterial.mainTextureOffset = MyOuterMaterial.mainTextureOffset + new Vector2 (Time.deltaTime * TextureOffsetSpeed, Time.deltaTime * TextureOffsetSpeed / 2);
	}

	// Methods for handling events from CurveCreatorScript.cs
	public void		HasBeenClicked() {
		if (Selected == true)
			Unselect();
		else
			Select();
	}

	public void		HasBeenHovered(bool iHovered) {
		Hovered = iHovered;
	}

	public void Select()
	{
		Selected = true;
		SetState(NodeStates.DontModify);
	}

	public void Unselect()
	{
		// Hovered is cleared too, so the inner object shrinks back unless the node is energized.
		Selected = false;
		Hovered = false;
		SetState(NodeStates.DontModify);
	}

	public void ShowHideTooltip(bool Show, int ID)
	{
		CanvasObject.GetComponent<Image>().enabled = Show;
		CanvasObject.GetChild(0).GetComponent<Text>().enabled = Show;
		ShowingToolTip = Show;

		// SetTooltipText writes only while the tooltip is shown, so hiding keeps the old text.
		SetTooltipText(ID);
	}

	public void SetTooltipText(int ID)
	{
		if (ShowingToolTip)
			CanvasObject.GetChild(0).GetComponent<Text>().text = "<b><color=#00FFF6FF>Node</color></b>\n ID : " + ID;
	}
}
