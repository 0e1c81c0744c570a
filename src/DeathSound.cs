/*
 * Plays a given clip through the attached AudioSource at the stored volume, then destroys its own
 * object once a clip has been started and the animator's layer-0 state has run past its end.
 */
using Assets.Scripts;
using UnityEngine;

public class DeathSound : MonoBehaviour
{
    private AudioSource myAS;
    private bool played;

    public AudioClip myClip;
    public Animator myAnimator;

    private void Awake()
    {
        myAS = GetComponent<AudioSource>();
        myAS.volume = PersistentData.VolumeLevel;
        myAS.spatialBlend = 1;
        played = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A normalizedTime above 1 means the current state has played through at least once, so
        // the object is only removed after both conditions hold.
        if (myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && played)
            Destroy(gameObject);
    }

    public void PlaySound(AudioClip audioClip)
    {
        myAS.clip = audioClip;
        myAS.Play();
        played = true;
    }
}
