/*
 * Serializable group pairing one audio clip and its sound-manager audio with play, pause and stop
 * buttons, a volume slider and a paused-status label.
 */
using UnityEngine;

[System.Serializable]
public struct EazySoundDemoAudioControls
{
    public AudioClip audioclip;
    public EazyTools.SoundManager.Audio audio;

    public UnityEngine.UI.Button playButton;
    public UnityEngine.UI.Button pauseButton;
    public UnityEngine.UI.Button stopButton;

    public UnityEngine.UI.Slider volumeSlider;
    public UnityEngine.UI.Text pausedStatusTxt;
}
