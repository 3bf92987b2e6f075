// Stand-in for the Unity engine (UnityEngine), which no registry serves: the object model that the
// game's scripts are written against. GameObjects form a real hierarchy of ordered children, hold
// components, and can be found, copied and destroyed. There is no frame loop and no messages:
// whoever hosts the scripts calls their Start, Update, OnEnable and OnDisable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        bool Destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as the scripts expect after Destroy.
        public static bool operator ==(Object iLeft, Object iRight)
        {
            bool LeftGone = (object)iLeft == null || iLeft.Destroyed;
            bool RightGone = (object)iRight == null || iRight.Destroyed;
            if (LeftGone || RightGone)
                return LeftGone && RightGone;
            return ReferenceEquals(iLeft, iRight);
        }

        public static bool operator !=(Object iLeft, Object iRight)
        {
            return !(iLeft == iRight);
        }

        public override bool Equals(object iOther)
        {
            return this == iOther as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Copies the object with its components and, under it, its children.
        public static GameObject Instantiate(GameObject iOriginal, Transform iParent = null)
        {
            // The copy keeps the original's name, while Unity names the copy after the original
            // with (Clone) added.
            GameObject Copy = iOriginal.CloneMe();
            if (iParent != null)
                Copy.transform.SetParent(iParent, false);
            return Copy;
        }

        /// <summary>
        /// Destruction happens at once here, after detaching the object from its parent; Unity
        /// destroys the object only after the current frame, so until then it does not yet compare
        /// equal to null.
        /// </summary>
        public static void Destroy(Object iObject)
        {
            if (iObject is GameObject MyGameObject)
            {
                if (MyGameObject.transform.parent != null)
                    MyGameObject.transform.SetParent(null);
                MyGameObject.MarkDestroyed();
            }
            else if (iObject is Component MyComponent)
            {
                MyComponent.gameObject.Components.Remove(MyComponent);
                MyComponent.Destroyed = true;
            }
        }

        internal void MarkDestroyed()
        {
            Destroyed = true;
            if (this is GameObject MyGameObject)
            {
                GameObject.AllGameObjects.Remove(MyGameObject);
                foreach (Component CurrComponent in MyGameObject.Components)
                    CurrComponent.Destroyed = true;
                foreach (Transform Child in MyGameObject.transform)
                    Child.gameObject.MarkDestroyed();
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> AllGameObjects = new List<GameObject>();
        internal List<Component> Components = new List<Component>();
        bool ActiveSelf = true;

        public override string name { get; set; }
        public Transform transform { get; private set; }

        // A RectTransform among the types takes the place of the Transform, as on UI objects.
        public GameObject(string iName = "New Game Object", params Type[] iComponents)
        {
            name = iName;
            transform = iComponents.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type CurrType in iComponents.Where(CurrType => CurrType != typeof(RectTransform)))
                Attach((Component)Activator.CreateInstance(CurrType));
            AllGameObjects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool iValue)
        {
            ActiveSelf = iValue;
        }

        // Finds an active object of that name among those created and not destroyed.
        public static GameObject Find(string iName)
        {
            // Only the name is compared, while Unity's Find also takes a path with slashes and
            // walks the hierarchy along it.
            return AllGameObjects.FirstOrDefault(CurrObject => CurrObject.name == iName && CurrObject.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        Component Attach(Component iComponent)
        {
            iComponent.gameObject = this;
            Components.Add(iComponent);
            return iComponent;
        }

        internal GameObject CloneMe()
        {
            GameObject Copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            Copy.ActiveSelf = ActiveSelf;
            transform.CopyTo(Copy.transform);
            foreach (Component CurrComponent in Components.Where(CurrComponent => !(CurrComponent is Transform)))
                Copy.Attach(CurrComponent.CloneMe());
            foreach (Transform Child in transform)
                Child.gameObject.CloneMe().transform.SetParent(Copy.transform, false);
            return Copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform Curr = transform; Curr != null; Curr = Curr.parent)
            {
                T Found = Curr.GetComponent<T>();
                if (Found != null)
                    return Found;
            }
            return default(T);
        }

        internal Component CloneMe()
        {
            // Fields are copied shallowly, so a copied component's references still point at the
            // original's objects, while Unity's Instantiate points references within the copied
            // hierarchy at the copies.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition = Vector3.zero;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int iIndex)
        {
            return Children[iIndex];
        }

        public Transform FindChild(string iName)
        {
            return Children.FirstOrDefault(Child => Child.name == iName);
        }

        // Enumerates a copy, so children may be destroyed while the loop runs.
        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }

        public void SetParent(Transform iParent, bool iWorldPositionStays = true)
        {
            Vector3 WorldPosition = position;
            Quaternion WorldRotation = rotation;
            if (parent != null)
                parent.Children.Remove(this);
            parent = iParent;
            if (parent != null)
                parent.Children.Add(this);
            // Only position and rotation are kept; Unity also adjusts the local scale so that the
            // world scale stays the same.
            if (iWorldPositionStays)
            {
                position = WorldPosition;
                rotation = WorldRotation;
            }
        }

        public void SetAsLastSibling()
        {
            if (parent != null)
            {
                parent.Children.Remove(this);
                parent.Children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 iPoint)
        {
            Vector3 InParent = localPosition + localRotation * Vector3.Scale(localScale, iPoint);
            return parent == null ? InParent : parent.TransformPoint(InParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 iPoint)
        {
            Vector3 InParent = parent == null ? iPoint : parent.InverseTransformPoint(iPoint);
            Vector3 Unscaled = Quaternion.Inverse(localRotation) * (InParent - localPosition);
            return new Vector3(Unscaled.x / localScale.x, Unscaled.y / localScale.y, Unscaled.z / localScale.z);
        }

        public Vector3 TransformDirection(Vector3 iDirection)
        {
            return rotation * iDirection;
        }

        public Vector3 InverseTransformDirection(Vector3 iDirection)
        {
            return Quaternion.Inverse(rotation) * iDirection;
        }

        public void Rotate(float iX, float iY, float iZ, Space iRelativeTo = Space.Self)
        {
            Quaternion Turn = Quaternion.Euler(iX, iY, iZ);
            if (iRelativeTo == Space.Self)
                localRotation = localRotation * Turn;
            else
                rotation = Turn * rotation;
        }

        public void Rotate(Vector3 iEulers)
        {
            Rotate(iEulers.x, iEulers.y, iEulers.z);
        }

        public void LookAt(Vector3 iWorldPosition)
        {
            rotation = Quaternion.LookRotation(iWorldPosition - position, Vector3.up);
        }

        internal virtual void CopyTo(Transform iCopy)
        {
            iCopy.localPosition = localPosition;
            iCopy.localRotation = localRotation;
            iCopy.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 sizeDelta;

        public Rect rect
        {
            // The rect sits at 0,0 and is as big as sizeDelta. In Unity, its position follows the
            // pivot, its size also counts the stretch between the anchors, and setting offsetMin
            // or offsetMax changes sizeDelta, which these plain fields never do.
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyTo(Transform iCopy)
        {
            base.CopyTo(iCopy);
            RectTransform Copy = (RectTransform)iCopy;
            Copy.anchorMin = anchorMin;
            Copy.anchorMax = anchorMax;
            Copy.offsetMin = offsetMin;
            Copy.offsetMax = offsetMax;
            Copy.sizeDelta = sizeDelta;
        }
    }
}
