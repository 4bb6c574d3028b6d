/*
 * Plays one-shot sound effects through a fixed ring of child AudioSources so that several clips
 * can overlap. Awake keeps the first instance alive across scene loads and copies the Inspector
 * count into the static MAXNUMBEROFSOUNDS. Start then builds that many sources, and Play hands
 * each new clip to the next source in turn. The pool lives in static fields, so Play needs Start
 * to have run first.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static int MAXNUMBEROFSOUNDS;
    public int MaxNumberOfSounds;

    public static AudioController Instance { get; private set; }

    private static AudioSource[] SFXSources;
    private static int currentSource;
    
    //awake
    //---------------------------------------------------------------------------------------//
    private void Awake() {
        if (Instance == null) {
            Instance = this;
            MAXNUMBEROFSOUNDS = MaxNumberOfSounds;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
    }
    //start
    //---------------------------------------------------------------------------------------//
    void Start() {
        currentSource = 0;

        SFXSources = new AudioSource[MAXNUMBEROFSOUNDS];
        for(int i = 0; i < MAXNUMBEROFSOUNDS; i++) {
            GameObject go = new GameObject();
            go.name = "AudioSource";
            go.transform.parent = gameObject.transform;
            SFXSources[i] = go.AddComponent<AudioSource>();
            SFXSources[i].volume = 1;
            SFXSources[i].playOnAwake = false;
            SFXSources[i].loop = false;
            // A spatialBlend of 0 makes the sources fully 2D, so the position set in Play does not
            // change loudness or panning.
            SFXSources[i].spatialBlend = 0;
        }
    }

    //interface
    //---------------------------------------------------------------------------------------//
    public static void Play(AudioClip audioClip, float pitch = 1, Vector3 position = default(Vector3)) {
        // The index advances before playing, so the first clip after Start goes to source 1 and
        // slot 0 is used only after wrapping. With 4 sources the order is 1, 2, 3, 0, 1 and so on,
        // and a source still playing is cut off when its turn comes again.
        currentSource++;
        if(currentSource >= MAXNUMBEROFSOUNDS)
            currentSource = 0;

        SFXSources[currentSource].pitch = pitch;
        SFXSources[currentSource].transform.position = position;
        SFXSources[currentSource].clip = audioClip;
        SFXSources[currentSource].Play();
    }
}
