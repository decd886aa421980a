/*
 * Plays the "error" sound through the Android native audio pool. Start creates this pool with one
 * slot and must run before playSound.
 */
using UnityEngine;

public class audiosecondManager : MonoBehaviour
{
    public static AudioClip errorS;
    static AudioSource audioSrc;
    int soundId;
    int streamId;
    int errorSid;
    private void Start()
    {
        errorS = Resources.Load<AudioClip>("error");
        audioSrc = GetComponent<AudioSource>();
        AndroidNativeAudio.makePool(1);
        errorSid = AndroidNativeAudio.load("error.wav", false, null);
    }

    public void playSound(string clip)
    {
        switch (clip)
        {
            case "error":
                // Every call loads the sound again, replacing the id from Start. Other clip names
                // do nothing.
                errorSid = AndroidNativeAudio.load("error.wav", false, null);
                streamId = AndroidNativeAudio.play(errorSid, 1, -1, 1, 0, 1);
                break;
        }
    }
}
