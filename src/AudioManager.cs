/*
 * Plays one-shot sounds through a rotating pool of AudioSources, looping 3D sounds on given
 * objects, and music and ambience tracks. IDs resolve through a dictionary built once from
 * soundList, so Initialize or Start must run before PlaySound. PlaySound records each ID in a
 * short list that Update clears after a quiet gap, which drops repeats in a burst. PlaySong only
 * requests a change, then Update fades out, swaps the clip with PlaySongNow and fades back in.
 * Volumes are the save file's percentage options divided by 100.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public List<AudioSource> soundEffectAudioSources;
    public List<Sound> soundList;
    private Dictionary<string, Sound> soundDictionary;
    private bool hasInitializedSoundDictionary = false;
    /// <summary>
    /// Index of the pool source the next one-shot sound uses. PlaySound steps it from 0 to 99 and
    /// then back to 0.
    /// </summary>
    private int lastAudioSourceUsed = 0;

    public AudioSource currentSong;
    public AudioSource currentAmbience;
    public List<Song> songList;
    public List<Song> ambienceList;

    public List<StepSoundInfo> stepSounds;

    /// <summary>
    /// A gap in seconds with no PlaySound call. Once it passes, the repeat list is cleared.
    /// </summary>
    private float soundNoRepeatTime = 0.05f;
    private string lastSongID;
    private string lastAmbienceID;

    private int currentSoundVolume;
    private string lastSoundIDPlayed;
    private float lastSoundTimer;
    private List<string> lastSoundsPlayed;


    private float songFadeSpeed = 2f;
    private string nextSongID;
    private MusicState currentMusicState = MusicState.Stopped;
    /// <summary>
    /// Fade multiplier from 0 to 1. It starts at 0, so the first PlaySong swaps songs on the first
    /// frame with no audible fade-out.
    /// </summary>
    private float songFadeVolume;

    private StepSoundType currentStepType;

    private void Sort()
    {
        soundList.Sort(SortSound);
    }

    /// <summary>
    /// Null entries sort after every sound, and the rest sort by soundID.
    /// </summary>
    private int SortSound(Sound x, Sound y)
    {
        if (x == null && y != null)
        {
            return 1;
        }
        if (x != null && y == null)
        {
            return -1;
        }
        if (x == null && y == null)
        {
            return 0;
        }
        return x.soundID.CompareTo(y.soundID);
    }

    public enum MusicState
    {
        Stopped,
        FadingIn,
        Playing,
        FadingOut
    }

    public enum StepSoundType
    {
        Default,
        Gravel,
        Sand,
        Water,
        OldWood
    }

    // Initialize dictionary of all sounds
    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (!hasInitializedSoundDictionary)
        {
            soundDictionary = new Dictionary<string, Sound>();
            foreach (Sound sound in soundList)
            {
                // A duplicate soundID makes Dictionary.Add throw.
                soundDictionary.Add(sound.soundID, sound);
            }
            lastSoundsPlayed = new List<string>();
            hasInitializedSoundDictionary = true;
        }
    }

    private void Update()
    {
        // The timer uses unscaled time, so suppression still works while the game's time scale is
        // 0.
        lastSoundTimer += Time.unscaledDeltaTime;
        // PlaySound resets the timer on every call. The list is only cleared after 0.05 s with no
        // sound at all, so steady calls keep older IDs suppressed.
        if (lastSoundTimer > soundNoRepeatTime && lastSoundsPlayed.Count > 0)
        {
            lastSoundsPlayed.Clear();
        }


        // Song fading management
        // Fade out to transition
        if (currentMusicState == MusicState.FadingOut)
        {
            // At speed 2, a full fade from 1 to 0 takes 0.5 s. The fade-in takes the same time.
            songFadeVolume -= Time.deltaTime * songFadeSpeed;
            float songVolume = SaveFile.Instance.musicVolumeOption / 100f;
            currentSong.volume = songVolume * songFadeVolume;

            if (songFadeVolume <= 0)
            {
                // After the swap the state becomes FadingIn, so the fade-in block below runs in
                // this same frame.
                PlaySongNow(nextSongID);
                nextSongID = "";
                songFadeVolume = 0f;
                currentMusicState = MusicState.FadingIn;
            }
        }

        // Fade in
        if (currentMusicState == MusicState.FadingIn)
        {
            songFadeVolume += Time.deltaTime * songFadeSpeed;
            float songVolume = SaveFile.Instance.musicVolumeOption / 100f;
            currentSong.volume = songVolume * songFadeVolume;

            if (songFadeVolume >= 1)
            {
                songFadeVolume = 1f;
                currentMusicState = MusicState.Playing;
            }
        }

    }

    public void PlaySound(string soundID, float overridePitch = 1f)
    {
        bool hasPlayedSoundAlready = false;
        // For example, with "hit" at 0 s, "miss" at 0.03 s and "hit" at 0.06 s, the second "hit"
        // is dropped because the timer was reset at 0.03 s.
        if (lastSoundsPlayed.Contains(soundID))
        {
            hasPlayedSoundAlready = true;
        }

        // The ID is recorded even when the sound ends up skipped, so a suppressed repeat still
        // extends the window.
        lastSoundTimer = 0;
        lastSoundIDPlayed = soundID;
        lastSoundsPlayed.Add(soundID);

        // "dialogueTextType" bypasses the check and plays on every call.
        if (hasPlayedSoundAlready && soundID != "dialogueTextType")
        {
            return;
        }

        if (!SaveFile.Instance.soundEffectAudioOption)
        {
            return;
        }
        currentSoundVolume = SaveFile.Instance.soundEffectVolumeOption;
        // The dictionary lookup throws for an unknown ID, before GetSound's null result would be
        // reached.
        AudioSource soundToPlay = soundDictionary[soundID].audioSource;
        AudioSource audioSourceUsed = soundEffectAudioSources[lastAudioSourceUsed];
        audioSourceUsed.clip = soundToPlay.clip;
        // The source's volume 0.5 with option 60 gives 0.5 × 0.6 = 0.3.
        audioSourceUsed.volume = soundToPlay.volume * ((float)currentSoundVolume / 100f);
        float newPitch = soundToPlay.pitch * overridePitch;
        float pitchVariance = GetSound(soundID).pitchVariance;
        // With base pitch 1, override 1.2 and variance 0.1, the pitch lands between 1.1 and 1.3.
        newPitch = newPitch + Random.Range(-pitchVariance, pitchVariance);
        audioSourceUsed.pitch = newPitch;
        audioSourceUsed.Play();

        lastAudioSourceUsed += 1;
        // The index returns to 0 only after 99, so the pool needs at least 100 sources for every
        // index to exist.
        if (lastAudioSourceUsed > 99)
        {
            lastAudioSourceUsed = 0;
        }
    }

    public void PlayLoopingSound(string soundID, GameObject gameobjectToPlaceSoundOn)
    {
        if (!SaveFile.Instance.soundEffectAudioOption)
        {
            return;
        }
        currentSoundVolume = SaveFile.Instance.soundEffectVolumeOption;
        AudioSource soundToPlay = soundDictionary[soundID].audioSource;
        if (gameobjectToPlaceSoundOn.GetComponent<AudioSource>() != null)
        {
            // Any existing AudioSource on the object is removed first, so each object carries one
            // looping sound from this method. Unity defers Destroy to the end of the frame.
            Destroy(gameobjectToPlaceSoundOn.GetComponent<AudioSource>());
        }
        AudioSource audioSourceFiller = gameobjectToPlaceSoundOn.AddComponent(typeof(AudioSource)) as AudioSource;
        audioSourceFiller.clip = soundToPlay.clip;
        audioSourceFiller.volume = soundToPlay.volume * ((float)currentSoundVolume / 100f);
        float newPitch = soundToPlay.pitch;
        float pitchVariance = GetSound(soundID).pitchVariance;
        newPitch = newPitch + Random.Range(-pitchVariance, pitchVariance);
        audioSourceFiller.pitch = newPitch;
        // Full 3D blend with linear rolloff makes the sound loudest up close and silent beyond 15
        // units.
        audioSourceFiller.spatialBlend = 1f;
        audioSourceFiller.rolloffMode = AudioRolloffMode.Linear;
        audioSourceFiller.minDistance = 0f;
        audioSourceFiller.maxDistance = 15f;
        audioSourceFiller.loop = true;
        audioSourceFiller.Play();
    }

    public void PlayRandomSound()
    {
        PlaySound(soundList[Random.Range(0, soundList.Count)].soundID);
    }

    public void PlaySong(string songID = "")
    {
        // Dont' restart a song that's currently playing
        if (songID == lastSongID && currentSong.isPlaying)
        {
            return;
        }

        // The volume resets to the full option level, and the fade-out in Update scales it down
        // from there.
        ChangeSongVolume();
        nextSongID = songID;
        currentMusicState = MusicState.FadingOut;
    }

    public void PlaySongNow(string songID = "")
    {
        // Dont' restart a song that's currently playing
        if (songID == lastSongID && currentSong.isPlaying)
        {
            return;
        }
        // An empty ID stops the music and records the empty ID as the last song.
        if (songID == "")
        {
            lastSongID = songID;
            currentSong.Stop();
            return;
        }
        AudioClip songToSet = null;
        foreach (Song song in songList)
        {
            // If several entries share the ID, the last match wins. With no match the clip is set
            // to null.
            if (song.songID == songID)
            {
                songToSet = song.songClip;
            }
        }
        lastSongID = songID;
        currentSong.clip = songToSet;
        ChangeSongVolume();
        currentSong.Play();
        // The clip is set and started first, then stopped straight away if music is turned off, so
        // lastSongID still records the choice.
        CheckIfSongsCanBePlayed();
    }

    public void PlayAmbience(string ambienceID = "")
    {
        // Dont' restart a song that's currently playing
        if (ambienceID == lastAmbienceID && currentAmbience.isPlaying)
        {
            return;
        }
        if (ambienceID == "")
        {
            lastAmbienceID = ambienceID;
            currentAmbience.Stop();
            return;
        }
        AudioClip songToSet = null;
        foreach (Song song in ambienceList)
        {
            if (song.songID == ambienceID)
            {
                songToSet = song.songClip;
            }
        }
        lastAmbienceID = ambienceID;
        currentAmbience.clip = songToSet;
        ChangeSongVolume();
        currentAmbience.Play();
        CheckIfSongsCanBePlayed();
    }

    public void CheckIfSongsCanBePlayed()
    {
        // When music is turned off in the save file, both the song and the ambience stop.
        if (!SaveFile.Instance.musicAudioOption)
        {
            currentSong.Stop();
            currentAmbience.Stop();
        }
    }

    public void PlayLastSong()
    {
        PlaySongNow(lastSongID);
    }

    public void StopSong()
    {
        currentSong.Stop();
    }

    private Sound GetSound(string soundID)
    {
        foreach (Sound sound in soundList)
        {
            if (sound.soundID == soundID)
            {
                return sound;
            }
        }
        return null;
    }

    public void ChangeSongVolume(bool forceMute = false)
    {
        float songVolume = SaveFile.Instance.musicVolumeOption / 100f;
        if (!SaveFile.Instance.musicAudioOption || forceMute)
        {
            // Music turned off or forceMute zeroes both tracks. Otherwise an option of 80 gives
            // 0.8.
            songVolume = 0f;
        }
        currentSong.volume = songVolume;
        currentAmbience.volume = songVolume;
    }

    public void PlayButtonPressSound()
    {
        PlaySound("menupress");
    }

    public void PlayButtonSelectSound()
    {
    }

    public void SetStepSoundType(StepSoundType newSoundType)
    {
        currentStepType = newSoundType;
    }

    public void PlayStepSound()
    {
        PlaySound(GetStepSoundID());
    }

    public string GetStepSoundID()
    {
        // The first entry for the current step type is used, and a missing type falls back to
        // "bootstomp1".
        foreach (StepSoundInfo info in stepSounds)
        {
            if (info.soundType == currentStepType)
            {
                return info.GetRandomID();
            }
        }
        return "bootstomp1";
    }

    [System.Serializable]
    public class Sound
    {
        public AudioSource audioSource;
        public string soundID;
        public float pitchVariance;
    }

    [System.Serializable]
    public class Song
    {
        public AudioClip songClip;
        public string songID;
    }

    [System.Serializable]
    public class StepSoundInfo
    {
        public StepSoundType soundType;
        public List<string> soundIDs;

        public string GetRandomID()
        {
            // The ID is picked at random from the whole list, and an empty list makes the index
            // throw.
            return soundIDs[Random.Range(0, soundIDs.Count)];
        }

    }

}
