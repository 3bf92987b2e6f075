// Stand-in for the Unity engine (UnityEngine), which no registry serves: the engine's services as
// plain values that a host can set (time, input, quality settings), the data folder, the game's
// resources and the log.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CCNetGame")).FullName;

        public static void Quit()
        {
            // This stub only writes a line, whereas Unity's Quit closes the player.
            Console.WriteLine("Application.Quit");
        }

        public static void OpenURL(string iUrl)
        {
            Console.WriteLine("Application.OpenURL " + iUrl);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed value here, whereas in Unity deltaTime is the measured duration of the
        /// last frame.
        /// </summary>
        public static float deltaTime = 1f / 30;
        public static float time;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        // Index 0 is the left button, 1 the right one.
        public static bool[] MouseButtonHeld = new bool[3];
        public static bool[] MouseButtonPressed = new bool[3];
        public static bool[] MouseButtonReleased = new bool[3];
        public static float MouseX;
        public static float MouseY;

        public static bool GetMouseButton(int iButton)
        {
            return MouseButtonHeld[iButton];
        }

        public static bool GetMouseButtonDown(int iButton)
        {
            return MouseButtonPressed[iButton];
        }

        public static bool GetMouseButtonUp(int iButton)
        {
            return MouseButtonReleased[iButton];
        }

        public static float GetAxis(string iAxisName)
        {
            // Any other axis name gives 0 in this stub, unlike Unity, which throws for an axis
            // that is not set up.
            return iAxisName == "Mouse X" ? MouseX : iAxisName == "Mouse Y" ? MouseY : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object iMessage)
        {
            Console.WriteLine(iMessage);
        }
    }

    public class Random
    {
        static System.Random Generator = new System.Random();

        public static float value
        {
            get { return (float)Generator.NextDouble(); }
        }

        public static int Range(int iMin, int iMax)
        {
            return Generator.Next(iMin, iMax);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }

        internal TextAsset(byte[] iBytes)
        {
            bytes = iBytes;
        }
    }

    public static class Resources
    {
        // The Resources folder that ships beside the game's assembly.
        static readonly string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The file of that name, whatever its extension; null where there is none.
        public static Object Load(string iName, Type iType = null)
        {
            string Found = Directory.Exists(ResourcesPath) ? Directory.GetFiles(ResourcesPath).FirstOrDefault(File => Path.GetFileNameWithoutExtension(File) == iName) : null;
            return Found == null ? null : new TextAsset(File.ReadAllBytes(Found));
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 iOrigin, Vector3 iDirection)
        {
            origin = iOrigin;
            direction = iDirection;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    // No physics is simulated: a ray hits nothing.
    public static class Physics
    {
        public static bool Raycast(Ray iRay, out RaycastHit iHit)
        {
            iHit = new RaycastHit();
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string iMenuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas Unity adds the required component when a class with
        /// this attribute is added.
        /// </summary>
        public RequireComponent(Type iType)
        {
        }
    }
}
