// Stand-in for the AndroidNativeAudio plug-in (the device's native sound pool, not rebuilt):
// it keeps the files loaded and prints which one would play.
using System;
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    static readonly List<string> files = new List<string>();
    static int streams;

    public static void makePool(int maxStreams) { }

    public static int load(string audioFile, bool usePersistentDataPath, Action<int> callback)
    {
        files.Add(audioFile);
        callback?.Invoke(files.Count);
        return files.Count;
    }

    public static int play(int fileID, float leftVolume, float rightVolume, int priority, int loop, float rate)
    {
        Console.WriteLine("[native audio] plays " + files[fileID - 1]);
        return ++streams;
    }
}
