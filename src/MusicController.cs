using UnityEngine;

public class MusicController : MonoBehaviour
{
    public AudioClip[] music;
    AudioSource _audioSource;
    // Start is called before the first frame update
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        // The first clip plays once. After that the second clip fires whenever nothing is playing,
        // which repeats it. Needs at least two clips.
        _audioSource.playOnAwake = false;
        _audioSource.clip = music[0];
        _audioSource.loop = false;
        _audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (!_audioSource.isPlaying)
        {
            _audioSource.PlayOneShot(music[1]);
        }
    }
}
