using UnityEngine;

public static class Sound
{
    static AudioSource source;

    /// <summary>
    /// Plays the clip named from Resources/Sounds on one source kept across scenes.
    /// </summary>
    public static void Play(string name, float volume = 1, float pitch = 1, bool loop = false)
    {
        if (source == null)
        {
            GameObject player = new GameObject("Sound");
            Object.DontDestroyOnLoad(player);
            source = player.AddComponent<AudioSource>();
        }
        source.clip = Resources.Load("Sounds/" + name) as AudioClip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
    }
}
