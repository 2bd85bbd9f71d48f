/*
 * Plays a collision sound chosen by the hit's impulse. Above MaxImpulse it plays the loud clip.
 * Above 5 it plays the slight clip. At 5 or below it plays nothing.
 */
using UnityEngine;

public class PropSound : MonoBehaviour
{

    [SerializeField]
    private float LoudpitchModifier = 1, SlightpitchModifier = 1, MaxImpulse = 35;

    private Rigidbody rig;
    private AudioSource Sound;

    [SerializeField]
    private AudioClip Loud, Slight;


    /// <summary>
    /// Holds the magnitude of the last hit, shown in the Inspector.
    /// </summary>
    [SerializeField]
    private float impulse;

    // Start is called before the first frame update
    void Start()
    {
        rig = GetComponent<Rigidbody>();
        Sound = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        impulse = collision.impulse.magnitude;

        if (collision.impulse.magnitude > MaxImpulse)
        {
            // Assigning the clip and calling Play restarts the source, cutting off any sound still
            // playing.
            Sound.clip = Loud;
            // The pitch is a random factor from 1 to 1.2 times the modifier. For example, 1.1 ×
            // 0.8 gives 0.88.
            Sound.pitch = Random.Range(1f, 1.2f) * LoudpitchModifier;
            Sound.Play();
        }
        else
        {
            if (collision.impulse.magnitude > 5)
            {
                Sound.clip = Slight;
                Sound.pitch = Random.Range(1f, 1.2f) * SlightpitchModifier;
                Sound.Play();
            }
        }
        

    }
}
