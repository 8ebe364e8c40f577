/*
 * The playback states of a video: none, stopped, playing or paused.
 */
namespace RalriBex.Vr.Managers.Viewer
{
    public enum VideoStatus
    {
        None,
        Stopped,
        Playing,
        Paused
    }
}
