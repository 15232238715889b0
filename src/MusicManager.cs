/*
 * Plays one looping music track chosen by TRACK, which is used as an index into Tracks. Tracks
 * must therefore hold at least one clip per TRACK value, or the lookup throws.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public enum TRACK
    {
        NEIGE
    }

    public static MusicManager Instance;

    public AudioSource MusicAudioSource;
    public AudioClip[] Tracks;      // indexed by TRACK

    void Awake()
    {
        Instance = this;
    }

    public void PlayTrack(TRACK track)
    {
        MusicAudioSource.clip = Tracks[(int)track];
        MusicAudioSource.loop = true;
        MusicAudioSource.Play();
    }
}
