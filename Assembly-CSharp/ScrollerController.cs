/*
 * Turns a Text of newline-separated entries inside a ScrollRect into a drum-style picker. Start
 * caches the parent RectTransform and the text, then Refresh splits the text into lines and
 * derives a per-line height. Update animates the parent's vertical anchors between a collapsed and
 * an expanded band and eases the text to the selected line, except while dragging. Drag picks the
 * line under the scroll position and reports it to GuiMainCtrl, UpdateSelection rewrites the text
 * with that line highlighted, and GetSelection parses it as decimal or hex.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollerController : MonoBehaviour {

	// Use this to declare variables
	private GuiMainCtrl		GuiMainScript;
	public bool				Expanded;

	private RectTransform	ParentTransform;
	private Text			TextInScroller;
	private ScrollRect		ScrollRectScript;
	private string[]		AllText;
	private int				TextSelected;
	private float			SingleYStep;
	private float			TextYPos;

	// modifiable variables
	private float			AnimationSpeed   = 8f;
	public bool				LongExpantion = true;
	private float			AnchorMinBigLong = .04f;
	private float			AnchorMinBigShort = .35f;
	private float			AnchorMaxBig = .85f;
	private float			AnchorMinSmall = .45f;
	private float			AnchorMaxSmall = .56f;

	private bool			Dragging;
	private bool			ClickDisabled;
	private bool			Active;
	
	// Use this for initialization
	void	Start ()
	{
		GuiMainScript 			= GameObject.Find("Controller").GetComponent<GuiMainCtrl>();
		ParentTransform 		= this.transform.parent.GetComponent<RectTransform>();
		TextInScroller			= this.transform.GetChild(0).GetChild(0).GetComponent<Text>();
		ScrollRectScript		= this.GetComponent<ScrollRect>();

		Refresh();
	}

	// Update is called once per frame
	void	Update ()
	{
		if (Expanded == true)
		{
			ParentTransform.anchorMax = Vector2.Lerp(ParentTransform.anchorMax, new Vector2(ParentTransform.anchorMax.x, AnchorMaxBig), Time.deltaTime * AnimationSpeed);
			// Only the y anchors move; expanded spans up to .85 and down to .04 or .35 depending
			// on LongExpantion, collapsed spans .45 to .56.
			ParentTransform.anchorMin = Vector2.Lerp(ParentTransform.anchorMin, new Vector2(ParentTransform.anchorMin.x, LongExpantion == true ? AnchorMinBigLong : AnchorMinBigShort), Time.deltaTime * AnimationSpeed);
		}
		else
		{
			ParentTransform.anchorMax = Vector2.Lerp(ParentTransform.anchorMax, new Vector2(ParentTransform.anchorMax.x, AnchorMaxSmall), Time.deltaTime * AnimationSpeed);
			ParentTransform.anchorMin = Vector2.Lerp(ParentTransform.anchorMin, new Vector2(ParentTransform.anchorMin.x, AnchorMinSmall), Time.deltaTime * AnimationSpeed);
		}
		if (Dragging == false)
			TextInScroller.rectTransform.offsetMax = Vector2.Lerp(TextInScroller.rectTransform.offsetMax, new Vector2(TextInScroller.rectTransform.offsetMax.x, TextYPos), Time.deltaTime * AnimationSpeed);

		// Zeroing the offsets every frame makes the parent's rect equal its anchors, so the size
		// depends on the anchors alone.
		ParentTransform.offsetMax = Vector3.zero;
		ParentTransform.offsetMin = Vector3.zero;
	}

	public void	OnClick(bool ForceClose)
	{
		if (Active == true)
		{
			// A drag sets this flag, so the click that ends a drag is swallowed once instead of
			// toggling.
			if (ClickDisabled == true)
			{
				ClickDisabled = false;
				return ;
			}

			// ForceClose always collapses; otherwise the expanded state flips.
			Expanded = ForceClose == true ? false : !Expanded;

			if (ParentTransform.name == "StatesScroller" || ParentTransform.name == "AttractorsScroller")
			{
				// For these two scrollers, expanding switches to edit panel 2; collapsing goes
				// back to the node panel if a node is selected, else the edge panel, else none.
				if (Expanded == true)
					GuiMainScript.SetEditActive(2);
				else if (GuiMainScript.NodeIndxSelected != -1)
					GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.NodesEdition);
				else if (GuiMainScript.EdgeIndxSelected != -1)
					GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.EdgesEdition);
				else
					GuiMainScript.SetEditActive(GuiMainCtrl.EditPanelEnum.NonActive);
			}
		}
	}

	public void	PointerDown()
	{
	}

	public void	PointerUp()
	{
		Dragging = false;
	}

	public void Drag()
	{
		// Dragging counts only while expanded, so a collapsed scroller ignores drags.
		Dragging = Expanded;

		if (Dragging == true)
		{
			int OldSelection	= TextSelected;

			ClickDisabled 		= true;
			TextYPos 			= TextInScroller.rectTransform.offsetMax.y;
			TextSelected 		= (int)((TextYPos + 5) / SingleYStep);
			
			// GuiMainCtrl is told only when the line under the scroll position changes.
			if (OldSelection != TextSelected)
			{
				UpdateSelection(false, false, TextSelected);
				GuiMainScript.SetScrollerValue(false, false, false, false, TextSelected);
			}
		}
	}

	public void		Refresh()
	{
		AllText 				= TextInScroller.text.Split(new char[]{'\r','\n'});
		float ComputedOffset 	= TextInScroller.preferredHeight;
		// With a preferred height of 200 and 10 lines, each line is 20 units.
		SingleYStep 			= Mathf.Round(ComputedOffset / AllText.Length);

		UpdateSelection(false, false, 0);
	}

	public int	UpdateSelection(bool Up, bool Down, int Value)
	{
		// decide how to alter current selected digit
		if (Up == true)
			TextSelected--;
		else if (Down == true)
			TextSelected++;
		else
			TextSelected = Value;

		// Clamp selected value between 0 and max acceptable value
		if (TextSelected < 0)
			TextSelected = 0;

		if (TextSelected > AllText.Length - 1)
			TextSelected = AllText.Length - 1;

		// Compute the new string to show
		string	ComputedString = string.Empty;
		for (int i = 0; i < AllText.Length; i++)
		{
			if (i == TextSelected)
				ComputedString += "<b><color=#00FFF6FF>" + AllText[i] + "</color></b>\n";
			else
				ComputedString += AllText[i] + "\n";
		}
		TextInScroller.text = ComputedString;

		// Set the appropriate location of the selected text. We add 10 because 5 is pict size, 5 is the other half, for vertical centering the text.
		TextYPos = (TextSelected * SingleYStep) + 10;
		return TextSelected;
	}

	public int	GetSelection(bool Hex)
	{
		// An empty first entry means the list has no content, so -1 is returned; in hex mode "1F"
		// gives 31.
		if (AllText[0] == string.Empty)
			return (-1);
		if (Hex == true)
			return (System.Int32.Parse(AllText[TextSelected], System.Globalization.NumberStyles.HexNumber));
		else
			return (System.Int32.Parse(AllText[TextSelected]));
	}

	public int	GetMax()
	{
		if (AllText[0] == string.Empty)
			return (-1);
		// This is the last valid index, one less than the line count.
		return AllText.Length - 1;
	}

	public void SetActive(bool iActive)
	{
		Active = iActive;
	}
}
