/*
 * Plays an AudioSource at its inspector volume scaled by the saved sound-effect volume, and does
 * nothing while sound effects are switched off. In SingleShot mode it can play once on Start, and
 * each PlaySound call is dropped when the main camera is out of range. In Looping mode, Update
 * restarts the source whenever it has stopped and the camera is in range, and stops it when the
 * camera leaves range.
 */
using UnityEngine;

public class SoundMaker : MonoBehaviour {

    public AudioSource audioSource;
    
    [Space]
    public SoundMakerMode mode;
    public bool PlayOnStart;

    [Space]
    public bool UseRangeCheck = false;
    public bool UseAudioSourceMaxDistance = false;
    public float MaxDistance;

    /// <summary>
    /// The inspector volume is stored on the first play, so scaling never compounds: a base of 0.8
    /// with the option at 50 always gives 0.4.
    /// </summary>
    private float baseVolume;
    private bool baseVolumeSet;

    void Start () {
        if (mode == SoundMakerMode.SingleShot && PlayOnStart) {
            PlaySound ();
        }
    }

    void Update () {
        if (mode == SoundMakerMode.Looping) {

            bool InRange = true;
            
            if (UseRangeCheck) {

                float MaxDist = MaxDistance;
                if (UseAudioSourceMaxDistance) {
                    MaxDist = audioSource.maxDistance;
                }

                if ((Camera.main.transform.position - transform.position).magnitude > MaxDist) {
                    InRange = false;
                }
            }

            if (InRange) {
                if (!audioSource.isPlaying) {
                    PlaySound ();
                }
            }
            else {
                if (audioSource.isPlaying) {
                    StopSound ();
                }
            }
        }
    }

    public void PlaySound () {

        // In Looping mode this early return lets Update call PlaySound again every frame while
        // nothing is playing.
        if(Singleton<SaveFile>.Instance.soundEffectAudioOption == false)
        {
            return;
        }
        if (mode == SoundMakerMode.SingleShot) {
            // Looping mode skips this check because Update has already made it.
            if (UseRangeCheck) {

                float MaxDist = MaxDistance;
                if (UseAudioSourceMaxDistance) {
                    MaxDist = audioSource.maxDistance;
                }

                if ((Camera.main.transform.position - transform.position).magnitude > MaxDist) {
                    return;
                }
            }
        }
        if (!baseVolumeSet) {
            baseVolume = audioSource.volume;
            baseVolumeSet = true;
        }
        audioSource.volume = baseVolume * (Singleton<SaveFile>.Instance.soundEffectVolumeOption/100f);
        audioSource.Play ();
    }

    public void StopSound () {
        audioSource.Stop ();
    }

}
