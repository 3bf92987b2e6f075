/*
 * Sets the cell size of the GridLayoutGroup on this object so that Columns by Rows cells, plus the
 * spacing between them, fill a reference rect. That rect is this object's own, or its parent's
 * when LevelsContent is set. With LevelsContent, Update also resizes the content every frame from
 * its child count.
 */
using UnityEngine;
using UnityEngine.UI;

class DynamicGridLayoutGroup : MonoBehaviour {

	public bool KeepSquare = true;
	public bool LevelsContent = false;
	public int Columns;
	public int Rows;

	RectTransform Parent;
	RectTransform Content;
	GridLayoutGroup Grid;

	// Use this for initialization
	public void Start () {
		Content = gameObject.GetComponent<RectTransform> ();
		Grid = gameObject.GetComponent<GridLayoutGroup> ();

		if (LevelsContent) {
			Parent = transform.parent.GetComponent<RectTransform> ();
		} else {
			Parent = gameObject.GetComponent<RectTransform> ();
		}

		// For example, a width of 500 with 10 spacing and 4 columns gives (500 − 30) / 4 = 117.5;
		// KeepSquare then uses the smaller of the two sides for both.
		float Width = (Parent.rect.width - Grid.spacing.x * (Columns - 1)) / Columns;
		float Height = (Parent.rect.height - Grid.spacing.y * (Rows - 1)) / Rows;


		if (KeepSquare) {
			Grid.cellSize = new Vector2 (Mathf.Min (Width, Height), Mathf.Min (Width, Height) );
		} else {
			Grid.cellSize = new Vector2 (Width, Height);
		}
	}

    public void Update() {
        if (LevelsContent) {
            // The width comes from the number of columns the children fill: 7 children in 2 rows
            // gives Ceil(3.5) = 4 cells wide.
            Content.sizeDelta = new Vector2(Grid.cellSize.x * Mathf.Ceil((float)Content.childCount / Rows), (Grid.cellSize.y * Rows / 16));
        }
    }

}
