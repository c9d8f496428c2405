// Stand-in for the Everyplay video-recording SDK: no video is recorded; it keeps the recording state
// that its calls set.
public static class Everyplay
{
    static bool recording, paused;
    public static bool lastRecordingPlayed { get; private set; }
    public static void SetDisableSingleCoreDevices(bool disable) { }
    public static void Initialize() { }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return recording && paused; }
    public static void StartRecording() { recording = true; paused = false; }
    public static void StopRecording() { recording = false; paused = false; }
    public static void PauseRecording() { paused = recording; }
    public static void ResumeRecording() { paused = false; }
    public static void PlayLastRecording() { lastRecordingPlayed = true; }
}
