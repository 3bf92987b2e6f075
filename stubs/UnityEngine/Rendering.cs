// Stand-in for the Unity engine (UnityEngine), which no registry serves: cameras, materials,
// meshes, animation, colliders and audio. Nothing is drawn, played or simulated; each keeps what
// is set on it and gives it back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // With no screen, screen, viewport and world points are the same.
        public Ray ScreenPointToRay(Vector3 iPosition)
        {
            return new Ray(iPosition, transform.rotation * Vector3.forward);
        }

        public Vector3 ScreenToViewportPoint(Vector3 iPosition)
        {
            return iPosition;
        }

        public Vector3 ScreenToWorldPoint(Vector3 iPosition)
        {
            return iPosition;
        }

        public Vector3 ViewportToWorldPoint(Vector3 iPosition)
        {
            return iPosition;
        }
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        Dictionary<string, Color> Colors = new Dictionary<string, Color>();
        Dictionary<string, float> Floats = new Dictionary<string, float>();

        public Color color = Color.white;
        public Texture2D mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);

        public Material(Material iSource)
        {
            Colors = new Dictionary<string, Color>(iSource.Colors);
            Floats = new Dictionary<string, float>(iSource.Floats);
            color = iSource.color;
            mainTexture = iSource.mainTexture;
            mainTextureOffset = iSource.mainTextureOffset;
            mainTextureScale = iSource.mainTextureScale;
        }

        public void SetColor(string iName, Color iValue)
        {
            // Named colors are kept apart from color, so SetColor("_Color") leaves color
            // unchanged, unlike Unity, where color is the _Color property.
            Colors[iName] = iValue;
        }

        public float GetFloat(string iName)
        {
            return Floats.TryGetValue(iName, out float Value) ? Value : 0;
        }

        public void SetFloat(string iName, float iValue)
        {
            Floats[iName] = iValue;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field here; Unity's material getter gives the renderer its own copy on first
        /// use.
        /// </summary>
        public Material material;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Animator : Behaviour
    {
        public void Play(string iStateName)
        {
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;

        public bool isPlaying
        {
            // False even after Play; Unity reports true while a clip plays.
            get { return false; }
        }

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip iClip)
        {
        }
    }

    public enum TextAnchor
    {
        MiddleLeft,
        MiddleCenter
    }
}
