// Stand-in for the Unity engine (UnityEngine), which no registry serves: the value types and Mathf
// that the game's scripts compute with. Angles are in degrees; Euler rotations turn about Z, then
// X, then Y.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Lerp(float iFrom, float iTo, float iT)
        {
            return iFrom + (iTo - iFrom) * Math.Clamp(iT, 0f, 1f);
        }

        public static float Ceil(float iValue)
        {
            return (float)Math.Ceiling(iValue);
        }

        public static float Round(float iValue)
        {
            return (float)Math.Round(iValue);
        }

        public static int Min(int iA, int iB)
        {
            return Math.Min(iA, iB);
        }

        public static float Min(float iA, float iB)
        {
            return Math.Min(iA, iB);
        }

        public static float Log(float iValue, float iBase)
        {
            return (float)Math.Log(iValue, iBase);
        }

        public static float Sin(float iValue)
        {
            return (float)Math.Sin(iValue);
        }

        public static float Cos(float iValue)
        {
            return (float)Math.Cos(iValue);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float iX, float iY)
        {
            x = iX;
            y = iY;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 Lerp(Vector2 iFrom, Vector2 iTo, float iT)
        {
            return new Vector2(Mathf.Lerp(iFrom.x, iTo.x, iT), Mathf.Lerp(iFrom.y, iTo.y, iT));
        }

        public static float Distance(Vector2 iA, Vector2 iB)
        {
            return (float)Math.Sqrt((iA.x - iB.x) * (iA.x - iB.x) + (iA.y - iB.y) * (iA.y - iB.y));
        }

        public static Vector2 operator +(Vector2 iA, Vector2 iB)
        {
            return new Vector2(iA.x + iB.x, iA.y + iB.y);
        }

        public static implicit operator Vector3(Vector2 iValue)
        {
            return new Vector3(iValue.x, iValue.y, 0);
        }

        public static implicit operator Vector2(Vector3 iValue)
        {
            return new Vector2(iValue.x, iValue.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float iX, float iY, float iZ)
        {
            x = iX;
            y = iY;
            z = iZ;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        internal static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        internal static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        internal static Vector3 forward
        {
            get { return new Vector3(0, 0, 1); }
        }

        internal float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get { return Normalize(this); }
        }

        public static float Magnitude(Vector3 iValue)
        {
            return iValue.magnitude;
        }

        // A vector too short to have a direction gives zero.
        public static Vector3 Normalize(Vector3 iValue)
        {
            float Length = iValue.magnitude;
            return Length > 1e-5f ? iValue / Length : zero;
        }

        public static Vector3 Cross(Vector3 iA, Vector3 iB)
        {
            return new Vector3(iA.y * iB.z - iA.z * iB.y, iA.z * iB.x - iA.x * iB.z, iA.x * iB.y - iA.y * iB.x);
        }

        internal static float Dot(Vector3 iA, Vector3 iB)
        {
            return iA.x * iB.x + iA.y * iB.y + iA.z * iB.z;
        }

        internal static Vector3 Scale(Vector3 iA, Vector3 iB)
        {
            return new Vector3(iA.x * iB.x, iA.y * iB.y, iA.z * iB.z);
        }

        public static Vector3 Lerp(Vector3 iFrom, Vector3 iTo, float iT)
        {
            return new Vector3(Mathf.Lerp(iFrom.x, iTo.x, iT), Mathf.Lerp(iFrom.y, iTo.y, iT), Mathf.Lerp(iFrom.z, iTo.z, iT));
        }

        public static Vector3 operator +(Vector3 iA, Vector3 iB)
        {
            return new Vector3(iA.x + iB.x, iA.y + iB.y, iA.z + iB.z);
        }

        public static Vector3 operator -(Vector3 iA, Vector3 iB)
        {
            return new Vector3(iA.x - iB.x, iA.y - iB.y, iA.z - iB.z);
        }

        public static Vector3 operator -(Vector3 iA)
        {
            return new Vector3(-iA.x, -iA.y, -iA.z);
        }

        public static Vector3 operator *(Vector3 iA, float iScale)
        {
            return new Vector3(iA.x * iScale, iA.y * iScale, iA.z * iScale);
        }

        public static Vector3 operator /(Vector3 iA, float iScale)
        {
            return new Vector3(iA.x / iScale, iA.y / iScale, iA.z / iScale);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float iX, float iY, float iZ, float iW)
        {
            x = iX;
            y = iY;
            z = iZ;
            w = iW;
        }

        internal static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion operator *(Quaternion iA, Quaternion iB)
        {
            return new Quaternion(
                iA.w * iB.x + iA.x * iB.w + iA.y * iB.z - iA.z * iB.y,
                iA.w * iB.y - iA.x * iB.z + iA.y * iB.w + iA.z * iB.x,
                iA.w * iB.z + iA.x * iB.y - iA.y * iB.x + iA.z * iB.w,
                iA.w * iB.w - iA.x * iB.x - iA.y * iB.y - iA.z * iB.z);
        }

        public static Vector3 operator *(Quaternion iRotation, Vector3 iPoint)
        {
            Quaternion Turned = iRotation * new Quaternion(iPoint.x, iPoint.y, iPoint.z, 0) * Inverse(iRotation);
            return new Vector3(Turned.x, Turned.y, Turned.z);
        }

        internal static Quaternion Inverse(Quaternion iRotation)
        {
            return new Quaternion(-iRotation.x, -iRotation.y, -iRotation.z, iRotation.w);
        }

        static Quaternion AngleAxis(float iDegrees, Vector3 iAxis)
        {
            float Half = iDegrees * (float)Math.PI / 360f;
            Vector3 Axis = Vector3.Normalize(iAxis) * (float)Math.Sin(Half);
            return new Quaternion(Axis.x, Axis.y, Axis.z, (float)Math.Cos(Half));
        }

        public static Quaternion Euler(float iX, float iY, float iZ)
        {
            return AngleAxis(iY, Vector3.up) * AngleAxis(iX, new Vector3(1, 0, 0)) * AngleAxis(iZ, Vector3.forward);
        }

        public Vector3 eulerAngles
        {
            get
            {
                // Read back from the rotation matrix Ry * Rx * Rz.
                float M02 = 2 * (x * z + w * y), M22 = 1 - 2 * (x * x + y * y);
                float M10 = 2 * (x * y + w * z), M11 = 1 - 2 * (x * x + z * z), M12 = 2 * (y * z - w * x);
                float ToDegrees = 180f / (float)Math.PI;
                return new Vector3(Positive((float)Math.Asin(Math.Clamp(-M12, -1f, 1f)) * ToDegrees),
                    Positive((float)Math.Atan2(M02, M22) * ToDegrees), Positive((float)Math.Atan2(M10, M11) * ToDegrees));
            }
        }

        static float Positive(float iDegrees)
        {
            return iDegrees < 0 ? iDegrees + 360f : iDegrees;
        }

        internal static Quaternion FromToRotation(Vector3 iFrom, Vector3 iTo)
        {
            Vector3 From = Vector3.Normalize(iFrom), To = Vector3.Normalize(iTo);
            float Cos = Vector3.Dot(From, To);
            if (Cos < -0.99999f)
            {
                Vector3 Axis = Vector3.Cross(new Vector3(1, 0, 0), From);
                return AngleAxis(180, Axis.magnitude > 1e-5f ? Axis : Vector3.Cross(Vector3.up, From));
            }
            Vector3 Cross = Vector3.Cross(From, To);
            return Normalize(new Quaternion(Cross.x, Cross.y, Cross.z, 1 + Cos));
        }

        // The rotation that turns forward onto iForward and keeps up as near to iUp as it can.
        public static Quaternion LookRotation(Vector3 iForward, Vector3 iUp)
        {
            Vector3 Forward = Vector3.Normalize(iForward);
            Vector3 Right = Vector3.Normalize(Vector3.Cross(iUp, Forward));
            // A zero forward gives identity silently in this stub; Unity also gives identity but
            // logs that the viewing vector is zero.
            if (Forward.magnitude == 0)
                return identity;
            if (Right.magnitude == 0)
                return FromToRotation(Vector3.forward, Forward);
            Vector3 Up = Vector3.Cross(Forward, Right);
            float Trace = Right.x + Up.y + Forward.z;
            if (Trace > 0)
            {
                float S = (float)Math.Sqrt(Trace + 1) * 2;
                return Normalize(new Quaternion((Up.z - Forward.y) / S, (Forward.x - Right.z) / S, (Right.y - Up.x) / S, S / 4));
            }
            if (Right.x > Up.y && Right.x > Forward.z)
            {
                float S = (float)Math.Sqrt(1 + Right.x - Up.y - Forward.z) * 2;
                return Normalize(new Quaternion(S / 4, (Up.x + Right.y) / S, (Forward.x + Right.z) / S, (Up.z - Forward.y) / S));
            }
            if (Up.y > Forward.z)
            {
                float S = (float)Math.Sqrt(1 + Up.y - Right.x - Forward.z) * 2;
                return Normalize(new Quaternion((Up.x + Right.y) / S, S / 4, (Forward.y + Up.z) / S, (Forward.x - Right.z) / S));
            }
            float T = (float)Math.Sqrt(1 + Forward.z - Right.x - Up.y) * 2;
            return Normalize(new Quaternion((Forward.x + Right.z) / T, (Forward.y + Up.z) / T, T / 4, (Right.y - Up.x) / T));
        }

        static Quaternion Normalize(Quaternion iValue)
        {
            float Length = (float)Math.Sqrt(iValue.x * iValue.x + iValue.y * iValue.y + iValue.z * iValue.z + iValue.w * iValue.w);
            return new Quaternion(iValue.x / Length, iValue.y / Length, iValue.z / Length, iValue.w / Length);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float iR, float iG, float iB, float iA = 1)
        {
            r = iR;
            g = iG;
            b = iB;
            a = iA;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0); }
        }

        public static bool operator ==(Color iA, Color iB)
        {
            return Math.Abs(iA.r - iB.r) < 1e-5f && Math.Abs(iA.g - iB.g) < 1e-5f && Math.Abs(iA.b - iB.b) < 1e-5f && Math.Abs(iA.a - iB.a) < 1e-5f;
        }

        public static bool operator !=(Color iA, Color iB)
        {
            return !(iA == iB);
        }

        public override bool Equals(object iOther)
        {
            return iOther is Color Other && this == Other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public static implicit operator Color32(Color iColor)
        {
            return new Color32(ToByte(iColor.r), ToByte(iColor.g), ToByte(iColor.b), ToByte(iColor.a));
        }

        static byte ToByte(float iChannel)
        {
            return (byte)Math.Round(Math.Clamp(iChannel, 0f, 1f) * 255);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte iR, byte iG, byte iB, byte iA)
        {
            r = iR;
            g = iG;
            b = iB;
            a = iA;
        }

        public static Color32 Lerp(Color32 iFrom, Color32 iTo, float iT)
        {
            return new Color32(Channel(iFrom.r, iTo.r, iT), Channel(iFrom.g, iTo.g, iT), Channel(iFrom.b, iTo.b, iT), Channel(iFrom.a, iTo.a, iT));
        }

        static byte Channel(byte iFrom, byte iTo, float iT)
        {
            // This stub rounds each channel, whereas Unity's Color32.Lerp truncates. From 0 to 255
            // at t 0.5, Unity gives 127 where this gives 128.
            return (byte)Math.Round(Mathf.Lerp(iFrom, iTo, iT));
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float iX, float iY, float iWidth, float iHeight)
        {
            x = iX;
            y = iY;
            width = iWidth;
            height = iHeight;
        }
    }
}
