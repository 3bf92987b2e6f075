// Stand-in for the Unity engine's UI (CanvasGroup, UnityEngine.UI, UnityEngine.EventSystems), which
// no registry serves. Nothing is laid out or drawn: each widget keeps what is set on it and gives
// it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData iEventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData iEventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;

        public float preferredHeight
        {
            // Always 0; Unity measures the text.
            get { return 0; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent
        {
            List<Action> Listeners = new List<Action>();

            public void AddListener(Action iListener)
            {
                // Listeners are only stored and nothing here calls them, while Unity's onClick
                // calls each one on a click.
                Listeners.Add(iListener);
            }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// Not clamped; Unity keeps value between minValue and maxValue.
        /// </summary>
        public float value;
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 spacing;
        public Vector2 cellSize;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform iRect)
        {
            // Always 0; Unity takes the width from the layout components on the object.
            return 0;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        List<UIVertex> Vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return Vertices.Count; }
        }

        public void GetUIVertexStream(List<UIVertex> iStream)
        {
            iStream.Clear();
            iStream.AddRange(Vertices);
        }

        public void PopulateUIVertex(ref UIVertex iVertex, int iIndex)
        {
            iVertex = Vertices[iIndex];
        }

        public void SetUIVertex(UIVertex iVertex, int iIndex)
        {
            Vertices[iIndex] = iVertex;
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper iHelper);
    }
}

// Two scripts import this namespace and use none of its types; a namespace is only seen from
// another assembly through a type in it.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
