using UnityEngine;

/// <summary>
/// Music and sound effects. MasterVolume is 1 when on and -80 when off, kept with DataManager.
/// </summary>
public class MusicManager : Singleton<MusicManager>
{
    AudioSource musicSource;
    AudioSource effectSource;
    float masterVolume;

    public float MasterVolume
    {
        get { return masterVolume; }
        set
        {
            masterVolume = value;
            DataManager.SetMusic(value > 0);
        }
    }

    public override void Awake()
    {
        base.Awake();
        musicSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
        masterVolume = DataManager.GetMusic() ? 1 : -80;
    }

    public void PlayOneShot(AudioClip clip)
    {
        if (MasterVolume <= 0 || clip == null)
        {
            return;
        }
        effectSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Loops one of the clips, picked at random.
    /// </summary>
    public void RandomizeMusic(params AudioClip[] clips)
    {
        musicSource.clip = clips[Random.Range(0, clips.Length)];
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PauseMusic()
    {
        musicSource.Pause();
    }

    public void UnPauseMusic()
    {
        musicSource.UnPause();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }
}
