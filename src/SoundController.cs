/*
 * Plays a clip once through the AudioSource on this object, reached through Instance, which Awake
 * sets.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public AudioClip EnemyDie;
    public AudioClip EnemyTakeHit;

    private void Awake()
    {
        Instance = this;
    }

    public static void PlaySoundEffect(AudioClip clip)
    {
        Instance.GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
