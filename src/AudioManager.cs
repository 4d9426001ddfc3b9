/*
 * Plays background music and sound effects through two child AudioSources, and keeps their volume
 * in step with the on/off settings stored in ArchiveData. Awake sets the static instance and
 * builds a name-to-clip dictionary from every clip ResourceManager loads. It then finds the child
 * sources and applies the saved settings, and every play call depends on that order having run.
 * Clips are looked up by the enum value's name, so each MusicType or SoundType name must match a
 * loaded clip's name. Sound effects share a duplicate filter that Update clears every half second.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    AudioSource _musicAudioSource;
    AudioSource _soundAudioSource;

    public List<AudioClip> clipList;
    /// <summary>
    /// Keyed by clip name and filled once by LoadAllAudioClip; a second clip with the same name
    /// would make Add throw.
    /// </summary>
    public Dictionary<string, AudioClip> allAudioClip = new Dictionary<string, AudioClip>();
    bool isLoad = true;

    float _targetMusicVolume = 0.1f;
    bool _isSoundVolumeOn = true;
    public bool _isMusicVolumeOn = true;
    public bool isSoundVolumeOn
    {
        get
        {
            return _isSoundVolumeOn;
        }
        // Assignment ignores the value and runs SoundVolume, which reloads the saved setting and
        // applies it to the sound source.
        set
        {
            SoundVolume();
        }
    }

    public bool isMusicVolumeOn
    {
        get
        {
            return _isMusicVolumeOn;
        }
        set
        {
            MusicVolume();
        }
    }

    float currentACTime;
    AudioClip _currnetAC;

    const float _m_minVolume = 0.0f;
    
    public bool isMusicMute;
    public bool isSoundMute;

    public float GetSourcesVolume()
    {
        // This assignment goes through the setter, so it also refreshes the sound source's volume
        // before the value is returned.
        isSoundVolumeOn = ArchiveData.GetInstance().GetSoundIsOn();
        return (isSoundVolumeOn) ? 1.0f : 0.0f;
    }

    public void MusicVolume()
    {
        _isMusicVolumeOn = ArchiveData.GetInstance().GetMusicIsOn();
        float newVolume = (_isMusicVolumeOn) ? 1.0f : 0.0f;
        _musicAudioSource.volume = newVolume;
    }

    public void SoundVolume()
    {
        _isSoundVolumeOn = ArchiveData.GetInstance().GetSoundIsOn();
        float newVolume = (isSoundVolumeOn) ? 1.0f : 0.0f;
        _soundAudioSource.volume = newVolume;
    }
    void Awake()
    {
        instance = this;
        LoadAllAudioClip();

        _musicAudioSource = transform.Find("AudioSource_Music").GetComponent<AudioSource>();
        _soundAudioSource = transform.Find("AudioSource_Sound").GetComponent<AudioSource>();
        MusicVolume();
        SoundVolume();
    }
    void LoadAllAudioClip()
    {
        if (isLoad)
        {
            clipList = ResourceManager.GetInstance().GetAllAudioClip();
            foreach (var item in clipList)
            {
                allAudioClip.Add(item.name, item);
            }
            isLoad = false;
        }
    }
    public void PauseBackgroundMusic()
    {
        _musicAudioSource.Pause();
    }
    AudioClip GetMusinAudioClip(MusicType musicType)
    {        
        return allAudioClip[musicType.ToString()];
    }
    AudioClip GetSoundAudioClip(SoundType soundType)
    {        
        return allAudioClip[soundType.ToString()];
    }
    AudioClip GetSoundAudioClip(string soundType)
    {        
        return allAudioClip[soundType];
    }
    public void PlayBackGroundMusic(MusicType musicType, bool loop = true)
    {
        // The early return keeps a repeated request for the track already playing from restarting
        // it; a different track, or the same one stopped, is swapped in.
        if (_musicAudioSource.clip == GetMusinAudioClip(musicType) && _musicAudioSource.isPlaying)
            return;

        // Unmuting undoes StopPlayGameingMusic, which leaves the source muted.
        _musicAudioSource.mute = false;
        _musicAudioSource.clip = GetMusinAudioClip(musicType);
        _musicAudioSource.Play();
        _musicAudioSource.loop = loop;
    }
    public void StopPlayGameingMusic()
    {
        _musicAudioSource.mute = true;
        _musicAudioSource.Stop();
        _musicAudioSource.loop = false;
    }
    public void PlayEffect(SoundType soundType)
    {
        AudioClip tempAC = GetSoundAudioClip(soundType);
        // With sound off the volume is 0, so nothing plays and the duplicate filter is left
        // unchanged.
        if (_soundAudioSource.volume == _m_minVolume)
        {
            return;
        }
        // A clip with the same name is ignored until Update clears _currnetAC, so repeated calls
        // inside one half-second window play it once.
        if (_currnetAC != null && tempAC != null && _currnetAC.name.Equals(tempAC.name))
            return;
        // The volume scale is the source's own volume, which is 1 when sound is on.
        _soundAudioSource.PlayOneShot(tempAC, _soundAudioSource.volume);

        _currnetAC = tempAC;
    }
    public void PlayEffect(string soundType)
    {
        AudioClip tempAC = GetSoundAudioClip(soundType);
        if (_soundAudioSource.volume == _m_minVolume)
        {
            return;
        }
        if (_currnetAC != null && tempAC != null && _currnetAC.name.Equals(tempAC.name))
            return;
        _soundAudioSource.PlayOneShot(tempAC, _soundAudioSource.volume);

        _currnetAC = tempAC;
    }

    public void SetMusicAndSoundVolume()
    {
        isMusicMute = !isMusicVolumeOn;
        isSoundMute = !isSoundVolumeOn;
    }

    public void ReduceVolume()
    {
        _musicAudioSource.mute = true;
        _soundAudioSource.mute = true;
    }
    public void RefusedVolume()
    {
        _musicAudioSource.mute = true;
        _soundAudioSource.mute = true;
    }
    public void ResumeVolume()
    {
        _musicAudioSource.mute = false;
        _soundAudioSource.mute = false;
    }

    void Update()
    {
        currentACTime += UnityEngine.Time.deltaTime;
        // Example: at 60 fps a deltaTime of about 0.0167 crosses 0.5 after 30 frames; the reset
        // runs on this fixed timer, not half a second after each effect.
        if (currentACTime >= 0.5f)
        {
            _currnetAC = null;
            currentACTime = 0.0f;
        }
    }
}
