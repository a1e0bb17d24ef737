/*
 * Plays a named clip once through the singleton's audio source. Null, empty and unknown names play
 * nothing, and when names repeat, only the first matching clip plays.
 */
using UnityEngine;

public class AudioManager : BaseGenericSingleton<AudioManager>
{
    [SerializeField]
    protected AudioClip[] clips;
    [SerializeField]
    protected AudioSource audioSource;

    public static void PlaySound(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        foreach (var clip in Instance.clips)
        {
            if (clip.name == name)
            {
                Instance.audioSource.PlayOneShot(clip);
                return;
            }
        }
    }
}
