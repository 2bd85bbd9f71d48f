/*
 * Plays a serialized particle effect on demand through BurstBreath.
 */
using UnityEngine;

public class BreathParticleCtrl : MonoBehaviour
{
    [SerializeField] private ParticleSystem effect;

    public void BurstBreath()
    {
        effect.Play();
    }
}
