/*
 * Plays background music and sound effects and keeps the volumes in step between the saved game
 * data and the UI sliders. On Start it finds the other scripts on the "Controller" object and
 * pushes the saved music and sound levels to the sliders and sources. Outside the IntroA state,
 * each Update starts a new random track once the music source stops, avoiding the previous track
 * when more than one clip exists. PlaySoundEffect maps a SoundType to a clip and plays it one-shot
 * on SoundSourceB, except PanelWoosh, which goes to SoundSourceA.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    // LocalScripts
    GuiMainCtrl GuiMainScript;
    GlobalUtilities GlobalUtilitiesScript;
    GameController GameControllerScript;
    
    public AudioSource MusicSource;
    public AudioSource SoundSourceA;
    public AudioSource SoundSourceB;
    public UnityEngine.UI.Slider SoundSlider;
    public UnityEngine.UI.Slider MusicSlider;

    // Sounds
    public AudioClip[] MusicClips;
    
    public AudioClip Exception;

    public AudioClip ButtonPressed;
    public AudioClip ButtonNotActive;

    public AudioClip PanelWoosh;

    public AudioClip ObjectSelDesel;
    public AudioClip ObjectFailedToBeAdded;

    public AudioClip WinLevel;

    public AudioClip ZoomIn;
    public AudioClip ZoomOut;

    public AudioClip MovesEnded;

    public AudioClip Solution;

    public AudioClip ObjectAddedVariableModified;

    public enum SoundType
    {
        Exception,
        ButtonPressed,
        ButtonNotActive,
        PanelWoosh,
        ObjectSelDesel,
        ObjectAdded,
        ObjectFailedToBeAdded,
        WinLevel,
        ZoomIn,
        ZoomOut,
        MovesEnded,
        Solution,
        ObjectAddedVariableModified
    }

    /// <summary>
    /// -1 means no track has played yet, so the first pick is unrestricted.
    /// </summary>
    private int TrackIndex = -1;
    private int PrevTrackIndex = -1;

    public bool PressHasHadAnEffectElsewhere = false;

	// Use this for initialization
	void Start ()
    {
        GuiMainScript = GameObject.Find("Controller").GetComponent<GuiMainCtrl>();
        GlobalUtilitiesScript = GameObject.Find("Controller").GetComponent<GlobalUtilities>();
        GameControllerScript = GameObject.Find("Controller").GetComponent<GameController>();

        // 3 loads the music level and 2 loads the sound level from the saved data into the sliders
        // and sources; see SetVolumes.
        SetVolumes(3);
        SetVolumes(2);
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Tests the IntroA bit, so any state that includes IntroA keeps the music from starting.
        if (((GameControllerScript.MyGameState & GameController.GameState.IntroA) == 0) && (!MusicSource.isPlaying))
        {
            PlayNextMusic();
        }
	}
    
    /// <summary>
    /// What is a bit set. With bit value 2 the saved level is copied into the slider and the
    /// sources; without it the slider value is copied into the saved data and the sources. Bit
    /// value 1 picks music, otherwise both effect sources, so 3 loads music, 1 stores the music
    /// slider, 2 loads effects and 0 stores the effects slider.
    /// </summary>
    public void SetVolumes(int What)
    {
        float value;
        if ((What & 2) == 2)
        {
            if ((What & 1) == 1)
            {
                MusicSource.volume = MusicSlider.value = value = GlobalUtilitiesScript.MyGameData.MusicLevel;
            }
            else
            {
                SoundSourceA.volume = SoundSlider.value = value = GlobalUtilitiesScript.MyGameData.SoundLevel;

                // Both effect sources share one level.
                SoundSourceB.volume = value;
            }
        }
        else
        {
            if ((What & 1) == 1)
            {
                MusicSource.volume = GlobalUtilitiesScript.MyGameData.MusicLevel = value = MusicSlider.value;
            }
            else
            {
                SoundSourceA.volume = GlobalUtilitiesScript.MyGameData.SoundLevel = value = SoundSlider.value;

                SoundSourceB.volume = value;
            }
        }
    }


    public void PlayNextMusic()
    {
        TrackIndex = UnityEngine.Random.Range(0, MusicClips.Length);
        // Redraws while the pick equals the last track; with a single clip the loop is skipped and
        // that clip repeats. The integer Random.Range excludes its upper bound.
        while (TrackIndex == PrevTrackIndex && MusicClips.Length > 1)
        {
            TrackIndex = UnityEngine.Random.Range(0, MusicClips.Length);
        }
        PrevTrackIndex = TrackIndex;

        MusicSource.clip = MusicClips[TrackIndex];
        MusicSource.Play();
    }

    public void PlaySoundEffect(Sounds.SoundType What)
    {

        // Compares the whole state for equality, unlike the bit test in Update, so effects are
        // muted only when the state is exactly IntroA.
        if (GameControllerScript.MyGameState == GameController.GameState.IntroA)
        {
            return;
        }


        switch (What)
        {
            case SoundType.ButtonNotActive: SoundSourceB.PlayOneShot(ButtonNotActive); break;

            case SoundType.ButtonPressed: SoundSourceB.PlayOneShot(ButtonPressed); break;

            case SoundType.Exception: SoundSourceB.PlayOneShot(Exception); break;

            case SoundType.ObjectFailedToBeAdded: SoundSourceB.PlayOneShot(ObjectFailedToBeAdded); break;
            case SoundType.ObjectSelDesel: SoundSourceB.PlayOneShot(ObjectSelDesel); break;

            case SoundType.PanelWoosh: SoundSourceA.PlayOneShot(PanelWoosh); break;

            case SoundType.WinLevel: SoundSourceB.PlayOneShot(WinLevel); break;

            case SoundType.ZoomIn: SoundSourceB.PlayOneShot(ZoomIn); break;
            case SoundType.ZoomOut: SoundSourceB.PlayOneShot(ZoomOut); break;

            case SoundType.MovesEnded: SoundSourceB.PlayOneShot(MovesEnded); break;

            case SoundType.Solution: SoundSourceB.PlayOneShot(Solution); break;

            case SoundType.ObjectAddedVariableModified: SoundSourceB.PlayOneShot(ObjectAddedVariableModified); break;

            // Any SoundType without a case, such as ObjectAdded, is reported as an exception
            // message instead of being played.
            default: 
                GlobalUtilitiesScript.MySystemInfo.Set(
                    "No Such Sound :" + What.ToString(), GlobalUtilities.Severities.Exception, true, true
                );
             break;
        }
    }
}
