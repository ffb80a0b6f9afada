/*
 * Plays piano notes and sound clips on a pool of AudioSource components ("strings") found on this
 * GameObject. Start loads the piano clips into allclips. KeyDown claims a string for a key and
 * plays it, KeyUp starts a fade coroutine on that string, and cancel_fadeout stops a running fade.
 * The parallel arrays inuse and infade record, per string, which key it holds (0 when free, 1 for
 * PlayClip) and which fade is running.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {
    [SerializeField]
    private AudioClip[] clips;

    public AudioSource audioSource;
    /// <summary>
    /// Sized 100 so the highest loaded index fits: B6 lands at 11 + 7*12 = 95. Slots outside
    /// octaves 2 to 6 stay null.
    /// </summary>
    private AudioClip[] allclips = new AudioClip[100];
    private static int nstrings = 8;
    private AudioSource[] strings;
    /// <summary>
    /// Indexed in step with strings; only the first nstrings sources are ever used.
    /// </summary>
    private int[] inuse = new int[nstrings];
    private IEnumerator[] infade = new IEnumerator[nstrings];

    private static float normalvol = 1.0F;



    private string[] notename = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

    void Start() {
        strings = GetComponents<AudioSource>();

        Debug.Log(string.Format("Created strings array {0}", strings.Length));

        for (int octave = 2; octave < 7; octave++) {
            for (int n = 0; n < 12; n++) {
                AudioClip clip = Resources.Load<AudioClip>(string.Format("Audio/Piano/{0}{1}", notename[n], octave));
                if (clip == null) {
                    Debug.Log("Music clip did not load!!!");
                }
                // Index is note + (octave + 1) * 12, so C4 lands at 0 + 5*12 = 60 and KeyDown's x
                // uses the same numbering.
                allclips[n + (octave + 1) * 12] = clip;
            }

        }

    }


    /// <summary>
    /// Prefers a string with inuse 0. Failing that, it takes over the first claimed string whose
    /// source has stopped, such as one whose fade ran to the end. Returns -1 when every string is
    /// busy; key is not used.
    /// </summary>
    private int find_free_string(int key) {
        // Find a free string

        for (int  i = 0; i < nstrings; i++) {
            if (inuse[i] == 0) return i;
        }

        // Find a string which is not playing
        for (int i = 0; i < nstrings; i++) {
            if (inuse[i] > 0 && !(strings[i].isPlaying)) {
                Debug.Log("Isplaying was false, so we can reuse this one");
                inuse[i] = 0;
                return i;
            }
        }

        return -1;
    }

    private int find_used_string(int key) {
        for (int i = 0; i < nstrings; i++) {
            if (inuse[i] == key) return i;
        }
        return -1;
    }

    public void PlayClip(SoundClips name, float vol) {
        // PlayClip marks its string with 1, so it reuses the first such string before looking for
        // a free one.
        int i = find_used_string(1);
        if (i < 0) {
            i = find_free_string(1);

        }
        if (i < 0) {
            Debug.Log("No strings left");
            return;
        }
        AudioSource s = strings[i];
        s.clip = clips[(int)name];
        s.volume = vol;
        s.Play();
        inuse[i] = 1;
        infade[i] = null;
    }

    public void KeyDown(int x, int vel) {
        int i = find_used_string(x);
        // A key already held plays again on the same string; any fade running on it is cut off
        // first.
        if (i >= 0) cancel_fadeout(i);

        if (i < 0) {
            i = find_free_string(x);
        }

        if (i < 0) {
            Debug.Log("No strings left");
            return;
        }

        AudioSource s = strings[i];

        if (x < 0) return;
        if (x >= allclips.Length) return;

        s.clip = allclips[x];
        // Velocity 0..127 maps linearly to volume, e.g. vel 64 gives 64/127, about 0.50.
        s.volume = (float)(normalvol * (vel / 127d));
        s.Play();
        inuse[i] = x;
        infade[i] = null;
    }

    /// <summary>
    /// Acts only while a fade is running: it stops the sound and the coroutine and marks the string
    /// free.
    /// </summary>
    public void cancel_fadeout(int s) {
        if (s < 0) return;
        if (infade[s] != null) /* assigned at fade */ {
            strings[s].Stop();
            StopCoroutine(infade[s]);
            infade[s] = null;
            inuse[s] = 0;
        }

    }


    // Called when a key is released.  Fade out the sound for that key.
    public void KeyUp(int x) {
        int i = find_used_string(x);
        if (i < 0) {
            return;
        }

        // Fade out over 0.5s
        cancel_fadeout(i);

        // If a fade was running, cancel_fadeout has just zeroed inuse[i], so no new fade starts.
        if (inuse[i] > 0) {

            IEnumerator e = AudioFadeOut.FadeOut(strings[i], 0.5f);
            StartCoroutine(e);
            // Kept so cancel_fadeout can stop this coroutine when the key is pressed again.
            infade[i] = e;
        }
    }
}
