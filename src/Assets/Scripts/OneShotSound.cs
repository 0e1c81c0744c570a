// A sound played once where something happened (e.g. a freighter's death), on its own object so it outlives that thing.
// The object is gone when the sound has played, as DeathSound does.

using Assets.Scripts;
using UnityEngine;

public class OneShotSound : MonoBehaviour
{
    private AudioSource myAS;
    private bool played;

    private void Awake()
    {
        myAS = GetComponent<AudioSource>();
        myAS.volume = PersistentData.VolumeLevel;
        myAS.spatialBlend = 1;
        played = false;
    }

    void Update()
    {
        if (played && !myAS.isPlaying)
            Destroy(gameObject);
    }

    public void PlaySound(AudioClip audioClip)
    {
        myAS.clip = audioClip;
        myAS.Play();
        played = true;
    }
}
