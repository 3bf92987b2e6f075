/*
 * Keeps the game's persistent data and a one-message on-screen notice system, plus logging and
 * color helpers used by other scripts. On Start it finds the sound script, builds the InfoSystem
 * around a text nested under InfoDitch, and then loads GameData. GameData reads a gzip-compressed
 * binary save from the persistent data path, or falls back to a bundled level resource. Any
 * component can queue a message with MySystemInfo.Set, and Update shows it on the next frame and
 * clears the pending flag. Exception reporting combines the notice system with stack-trace
 * helpers, and GetColor and GetColorIndex convert between ColorCode values and RGB colors.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using CCNet;

/// <summary>
/// 
/// Holds the gamedata and utility methods available at global or local scope.
/// 
/// </summary>
public class GlobalUtilities : MonoBehaviour
{
    // Local Scripts
    GameController GameControllerScript;
    GuiMainCtrl GuiMainScript;
    Sounds SoundsScript;

    // Global Utilities

    public GameObject ButtonOk;
    public GameObject InfoDitch;

    /// <summary>
    /// Other scripts read and write the volume levels and levels pack through this field, so Load
    /// overwrites this object's fields instead of replacing the object.
    /// </summary>
    public GameData MyGameData;
    public InfoSystem MySystemInfo;


    /// <summary>
    /// Named palette used by GetColor and GetColorIndex; Transparent and None have no case in
    /// GetColor, so both yield fully transparent black.
    /// </summary>
    public enum ColorCode
    {
        Grey,
        DarkGrey,
        White,
        Red, Pink, Purple,
        Blue, Celest,
        Green, Yellow, Orange,
        Black, BlackTrans,
        Transparent,
        None
    }


    /// <summary>
    /// Chooses the text color in InfoSystem.Show; only Exception also plays a sound.
    /// </summary>
    public enum Severities
    {
        Info,
        Warning,
        Exception
    }

    /// <summary>
    /// Needed by BinaryFormatter, which serializes the whole object graph, Levels included.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public LevelsPack Levels;
        public float MusicLevel;
        public float SoundLevel;
        public GameData()
        {
            // Both levels start at 0.2 until a save is loaded.
            MusicLevel = SoundLevel = 0.2f;
        }

        /// <summary>
        /// Writes this instance, gzip-compressed, to "SaveGame" under the persistent data path; any
        /// failure is shown through the notice system rather than thrown to the caller.
        /// </summary>
        public void Save(GlobalUtilities GlobalUtilitiesScript)
        {
            string DataPath = Application.persistentDataPath;
            try
            {
                if (!Directory.Exists(DataPath))
                {
                    Directory.CreateDirectory(DataPath);
                }

                FileStream MyFile;

                if (!File.Exists(DataPath + "/SaveGame"))
                {
                    MyFile = File.Create(DataPath + "/SaveGame");
                }
                else
                {
                    MyFile = File.OpenWrite(DataPath + "/SaveGame");
                    // Truncates the existing file so a shorter new save does not leave trailing
                    // bytes of an older, longer one.
                    MyFile.SetLength(0);
                }

                using (var gzipStream = new Unity.IO.Compression.GZipStream(MyFile, Unity.IO.Compression.CompressionMode.Compress))
                {
                    BinaryFormatter Myformatter = new BinaryFormatter();
                    Myformatter.Serialize(gzipStream, this);
                }

                MyFile.Close();
            }
            catch (Exception e)
            {
                GlobalUtilitiesScript.MySystemInfo.Set(
                      "Could not Save Savefile. " + "\n Message: " + e.Message + "Folder : " + DataPath + "\n" + GlobalUtilitiesScript.GetTrace(e)
                    , Severities.Exception, true, true
                );
            }
        }
        /// <summary>
        /// With no save file the bundled levels are used. A file that cannot be opened,
        /// decompressed or deserialized is reported and also falls back to the bundled levels, and
        /// in both fallback cases the volume levels keep their current values.
        /// </summary>
        public void Load(GlobalUtilities GlobalUtilitiesScript)
        {
            string DataPath = Application.persistentDataPath;
            if (!File.Exists(DataPath + "/SaveGame"))
            {
                LoadDefaultLevels(GlobalUtilitiesScript);
            }
            else
            {
                try
                {
                    using (var MyFile = File.OpenRead(DataPath + "/SaveGame"))
                    {
                        using (var gzipStream = new Unity.IO.Compression.GZipStream(MyFile, Unity.IO.Compression.CompressionMode.Decompress))
                        {
                            BinaryFormatter Myformatter = new BinaryFormatter();
                            // The as cast yields null for an object of another type; the next line
                            // then throws, and the catch turns that into the default fallback.
                            GameData MyData = Myformatter.Deserialize(gzipStream) as GameData;

                            // Fields are copied one by one because a method cannot replace this,
                            // and callers keep a reference to this same instance.
                            MusicLevel = MyData.MusicLevel;
                            SoundLevel = MyData.SoundLevel;
                            Levels = MyData.Levels;

                            MyFile.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    GlobalUtilitiesScript.MySystemInfo.Set(
                      "Could not Load Savefile. Falling Back to Defaults... " + "\n Message: " + e.Message + "Folder : " + DataPath + "\n" + GlobalUtilitiesScript.GetTrace(e)
                      , Severities.Exception, true, true
                    );

                    LoadDefaultLevels(GlobalUtilitiesScript);

                }
            }
        }

        /// <summary>
        /// Parses the "SavedLevels" text asset bundled in Resources. If the asset is missing (null,
        /// so reading bytes throws) or fails to parse, the error is shown and Levels is built from
        /// the persistent data path instead.
        /// </summary>
        private void LoadDefaultLevels(GlobalUtilities GlobalUtilitiesScript)
        {
            try
            {
                TextAsset ResourcePackAsset = Resources.Load("SavedLevels") as TextAsset;
                Levels = LevelsPack.LoadMe(new MemoryStream(ResourcePackAsset.bytes), true);
            }
            catch (Exception e)
            {
                GlobalUtilitiesScript.MySystemInfo.Set(
                    "Could not Load Default SaveFile. Please reistall... " + "\n Message : " + e.Message + "\n Trace : " + GlobalUtilitiesScript.GetTrace(e) + "\n Line : " + GlobalUtilitiesScript.GetLine(e)
                    , Severities.Exception, true, true
                    );

                Levels = new LevelsPack(Application.persistentDataPath + "/");
            }
        }

    }

    public void Start()
    {
        SoundsScript = GameObject.Find("Main Camera").GetComponent<Sounds>();
        // The text is the first child, three levels deep, under InfoDitch; its grandparent must
        // carry the ScrollRect that Show resets.
        MySystemInfo = new InfoSystem(
            SoundsScript, ButtonOk, InfoDitch.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>()
        );
        GameControllerScript = GetComponent<GameController>();
        GuiMainScript = GetComponent<GuiMainCtrl>();

        // Runs only after MySystemInfo exists, because load failures are reported through it.
        MyGameData.Load(this);
    }

    public void Update()
    {
        // A message set during any frame is displayed here on the next Update; several Set calls
        // in between leave only the last message.
        if (MySystemInfo.GetIsSet())
        {
            MySystemInfo.Show();
            GuiMainScript.SetEditActive(4, -1);
        }
    }

    /// <summary>
    /// Holds at most one pending message. Set stores it and raises IsSet, and Show writes it to the
    /// text and clears IsSet, so each Set is displayed once.
    /// </summary>
    public class InfoSystem
    {
        string Message;
        Severities Severity;
        bool Centered;
        bool NeedsAcknowledge;
        public bool Acknowledged;
        bool IsSet;

        UnityEngine.UI.Text TargetText;

        Sounds LocalSoundsScript;

        GameObject ButtonOk;

        public InfoSystem(Sounds iSoundsScript, GameObject iButtonOkObj, Text iTargetText)
        {
            LocalSoundsScript = iSoundsScript;
            ButtonOk = iButtonOkObj;
            TargetText = iTargetText;
            Message = string.Empty;
            Severity = Severities.Info;
            Centered = true;
            NeedsAcknowledge = true;
            // Starts acknowledged with nothing pending; Acknowledged is public, and within this
            // class only Set changes it.
            Acknowledged = true;
            IsSet = false;
        }

        public bool GetIsSet()
        {
            return IsSet;
        }

        public void Set(string iMessage, Severities iSeverity, bool iCentered, bool iNeedsAcknowledge)
        {
            Message = iMessage;
            Severity = iSeverity;
            Centered = iCentered;
            NeedsAcknowledge = iNeedsAcknowledge;
            // A message that needs acknowledging starts unacknowledged, and one that does not
            // counts as acknowledged at once.
            Acknowledged = !NeedsAcknowledge;
            IsSet = true;
        }

        public void Show()
        {
            switch (Severity)
            {
                case Severities.Info:
                    // Same RGB as ColorCode.Celest in GetColor.
                    TargetText.color = new Color(0 / 255.0f, 255 / 255.0f, 246 / 255.0f, 255 / 255.0f);

                    break;
                case Severities.Warning:

                    TargetText.color = new Color(255 / 255.0f, 84 / 255.0f, 0 / 255.0f, 255 / 255.0f);

                    break;
                case Severities.Exception:
                    LocalSoundsScript.PlaySoundEffect(Sounds.SoundType.Exception);

                    TargetText.color = new Color(255 / 255.0f, 0 / 255.0f, 0 / 255.0f, 255 / 255.0f);
                    break;
            }

            TargetText.text = Message;

            if (Centered)
            {
                TargetText.alignment = TextAnchor.MiddleCenter;
            }
            else
            {
                TargetText.alignment = TextAnchor.MiddleLeft;
            }

            // Scrolls the message view back to the top, since 1 is the top end of a vertical
            // ScrollRect.
            TargetText.rectTransform.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;

            // The OK button is shown only for messages that need acknowledging.
            if (NeedsAcknowledge)
            {
                ButtonOk.SetActive(true);
            }
            else
            {
                ButtonOk.SetActive(false);
            }

            // Clearing the flag stops Update from showing the same message again every frame.
            IsSet = false;
        }
    }


    // PRINTS AND UTILS
    public bool PrintEnabled = true;
    /// <summary>
    /// These are initial values, and as public fields they can be changed in the Inspector;
    /// PrintMainEnabled and PrintSecondEnabled start false.
    /// </summary>
    public bool PrintExceptionsEnabled = true;
    public bool PrintMainEnabled;
    public bool PrintSecondEnabled;


    public void MY_PRINTF(string ToPrint)
    {
        if (PrintEnabled)
        {
            UnityEngine.Debug.Log("MYLOG                        " + ": " + ToPrint);
        }
    }

    public void MY_PRINTF_MAIN(string ToPrint)
    {
        if (PrintMainEnabled)
        {
            UnityEngine.Debug.Log("MYLOG           MAIN         " + ": " + ToPrint);
        }
    }
    public void MY_PRINTF_SECOND(string ToPrint)
    {
        if (PrintSecondEnabled)
        {
            UnityEngine.Debug.Log("MYLOG           SECOND       " + ": " + ToPrint);
        }
    }

    /// <summary>
    /// Reports an exception on screen and, independently, to the Unity console. The on-screen
    /// message is queued only if none is pending, so the player sees the first exception since the
    /// last Show.
    /// </summary>
    public void MY_PRINTF_EXCEPTIONS(int ID, Exception e)
    {
        // For Visual Feedback
        if (!MySystemInfo.GetIsSet())
        {
            string Msg =
            "\r\n Exception ID :" + ID +
            "\r\n Message : " + e.Message +
            "\r\n File Name : " + GetFile(e) +
            "\r\n Line Number : " + GetLine(e) +
            "\r\n Trace : " + GetTrace(e);

            MySystemInfo.Set(Msg, Severities.Exception, true, true);
        }

        // For Devs
        if (PrintExceptionsEnabled)
        {
            string Msg =
            " Exception ID :" + ID +
            "----- Message : " + e.Message +
            "----- File Name : " + GetFile(e) +
            "----- Line Number : " + GetLine(e) +
            "----- Trace : " + GetTrace(e);

            UnityEngine.Debug.Log("MYLOG           EXCEPTION       " + ": " + Msg);
        }
    }

    /// <summary>
    /// Frame 0 is the frame where the exception was thrown; with file info requested, the line is 0
    /// when debug symbols are unavailable.
    /// </summary>
    public int GetLine(Exception E)
    {
        StackTrace st = new StackTrace(E, true);
        StackFrame sf = st.GetFrame(0);
        return sf.GetFileLineNumber();
    }

    /// <summary>
    /// Returns the source file of the throwing frame, or null when no debug symbols are available.
    /// </summary>
    public string GetFile(Exception E)
    {
        StackTrace st = new StackTrace(E, true);
        StackFrame sf = st.GetFrame(0);
        return sf.GetFileName();
    }

    /// <summary>
    /// Full trace text, with files and lines where symbols allow; the on-screen error messages
    /// embed it.
    /// </summary>
    public string GetTrace(Exception E)
    {
        StackTrace st = new StackTrace(E, true);
        return st.ToString();
    }

    /// <summary>
    /// Transparency is scaled to 0 to 255 and truncated; for example, 0.5 gives 127, an alpha of
    /// 127/255, about 0.498.
    /// </summary>
    public Color GetColor(ColorCode Code, float Transparency = 1)
    {
        int Transp = (int)(255 * Transparency);

        switch (Code)
        {
            case ColorCode.Grey: return new Color(100 / 255.0f, 100 / 255.0f, 100 / 255.0f, (Transp / 255.0f));

            case ColorCode.DarkGrey: return new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f, (Transp / 255.0f));

            case ColorCode.White: return new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, (Transp / 255.0f));

            case ColorCode.Red: return new Color(255 / 255.0f, 0 / 255.0f, 0 / 255.0f, (Transp / 255.0f));
            case ColorCode.Pink: return new Color(255 / 255.0f, 0 / 255.0f, 204 / 255.0f, (Transp / 255.0f));
            case ColorCode.Purple: return new Color(192 / 255.0f, 0 / 255.0f, 255 / 255.0f, (Transp / 255.0f));

            case ColorCode.Blue: return new Color(18 / 255.0f, 0 / 255.0f, 255 / 255.0f, (Transp / 255.0f));
            case ColorCode.Celest: return new Color(0 / 255.0f, 255 / 255.0f, 246 / 255.0f, (Transp / 255.0f));

            case ColorCode.Green: return new Color(30 / 255.0f, 255 / 255.0f, 0 / 255.0f, (Transp / 255.0f));

            case ColorCode.Yellow: return new Color(255 / 255.0f, 246 / 255.0f, 0 / 255.0f, (Transp / 255.0f));
            case ColorCode.Orange: return new Color(255 / 255.0f, 125 / 255.0f, 0 / 255.0f, (Transp / 255.0f));

            case ColorCode.Black: return new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, (Transp / 255.0f));
            // BlackTrans ignores Transparency and always has alpha 180/255.
            case ColorCode.BlackTrans: return new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, (180 / 255.0f));

            default: return new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, 0);

        }
    }

    /// <summary>
    /// Reverses GetColor for opaque colors, since the three-argument constructor gives alpha 1. A
    /// color with any other alpha matches only Transparent (black with alpha 0) and otherwise
    /// returns None, which includes the result of GetColor(BlackTrans).
    /// </summary>
    public ColorCode GetColorIndex(Color MyColor)
    {
        if (MyColor == new Color(100 / 255.0f, 100 / 255.0f, 100 / 255.0f))
        {
            return ColorCode.Grey;
        }
        else if (MyColor == new Color(50 / 255.0f, 50 / 255.0f, 50 / 255.0f))
        {
            return ColorCode.DarkGrey;
        }
        else if (MyColor == new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f))
        {
            return ColorCode.White;
        }
        else if (MyColor == new Color(255 / 255.0f, 0 / 255.0f, 0 / 255.0f))
        {
            return ColorCode.Red;
        }
        else if (MyColor == new Color(255 / 255.0f, 0 / 255.0f, 204 / 255.0f))
        {
            return ColorCode.Pink;
        }
        else if (MyColor == new Color(192 / 255.0f, 0 / 255.0f, 255 / 255.0f))
        {
            return ColorCode.Purple;
        }
        else if (MyColor == new Color(18 / 255.0f, 0 / 255.0f, 255 / 255.0f))
        {
            return ColorCode.Blue;
        }
        else if (MyColor == new Color(0 / 255.0f, 255 / 255.0f, 246 / 255.0f))
        {
            return ColorCode.Celest;
        }
        else if (MyColor == new Color(30 / 255.0f, 255 / 255.0f, 0 / 255.0f))
        {
            return ColorCode.Green;
        }
        else if (MyColor == new Color(255 / 255.0f, 246 / 255.0f, 0 / 255.0f))
        {
            return ColorCode.Yellow;
        }
        else if (MyColor == new Color(255 / 255.0f, 125 / 255.0f, 0 / 255.0f))
        {
            return ColorCode.Orange;
        }
        else if (MyColor == new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f))
        {
            return ColorCode.Black;
        }
        else if (MyColor == new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, 0))
        {
            return ColorCode.Transparent;
        }
        else
        {
            return ColorCode.None;
        }
    }
}
