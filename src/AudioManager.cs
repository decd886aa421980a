/*
 * Plays a game sound chosen by name. "collection" goes through the Android native audio pool that
 * Start creates and loads. "error" goes through the attached AudioSource. Start must run before
 * playSound, because it sets both the handle and the clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioClip collection, errorS;
    static AudioSource audioSrc;
    int soundId;
    int streamId;
    int errorSid;
    private void Start()
    {
        collection = Resources.Load<AudioClip>("collection");
        errorS = Resources.Load<AudioClip>("error");
        audioSrc = GetComponent<AudioSource>();
        AndroidNativeAudio.makePool(1);
        soundId = AndroidNativeAudio.load("collection.mp3", false, null);
    }

    public void playSound(string clip)
    {
        // Any name other than these two cases plays nothing.
        switch(clip) 
        {
            case "collection":
                streamId = AndroidNativeAudio.play(soundId, 1, -1, 1, 0, 1);
                break;
            case "error":
                audioSrc.PlayOneShot(errorS);
                break;
        }
    }



}
