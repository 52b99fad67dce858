using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public AudioSource audio;

    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Playclip(AudioClip aud)
    {
        // Overlaps any playing sound, at 0.9 times the source volume.
        audio.PlayOneShot(aud, 0.9f);
    }
}
