/*
 * Plays a hoofstep sound once each time a short downward ray from this object reaches ground. On
 * terrain, the dominant splatmap layer under the hit is matched against TextureSounds by diffuse
 * texture. Colliders named WoodSurface or StoneSurface use their own clip sets. The step flag
 * stays set while the ray keeps hitting and clears when it misses, so the hoof must lift past
 * height and land again before another sound plays.
 */
using UnityEngine;

public class ClopSound : MonoBehaviour
{
    [System.Serializable] private class TextureSound
    {
        public Texture Albedo;
        public AudioClip[] Clip;
    }
    private AudioSource sound;

    [SerializeField] private TextureSound[] TextureSounds;
    [SerializeField] private TextureSound WoodTextureSound;
    [SerializeField] private TextureSound StoneTextureSound;
    [SerializeField, Range(1, 2)] private float pitchModifier = 1f;
    [SerializeField, Range(0, 1)] private float height;

    private bool step = false;

    private void Start()
    {
        sound = GetComponent<AudioSource>();
    }

    private void Update()
    {
        AirboirnCheck();
    }

    /// <summary>
    /// Returns false when grounded and true when airborne; Update ignores the result.
    /// </summary>
    private bool AirboirnCheck()
    {
        RaycastHit hit;
        Vector3 startLocation = transform.position;
        if (Physics.Raycast(startLocation, Vector3.down, out hit, height))
        {
            Debug.DrawLine(startLocation, hit.point, Color.red);
            if (hit.collider.TryGetComponent(out Terrain terrain))
            {
                var VecPosition = hit.point - terrain.transform.position;
                var terrainData = terrain.terrainData;
                // Normalises the hit to 0..1 across the terrain; a hit 25 units into a
                // 100-unit-wide terrain with a 512-texel alphamap lands on texel 128.
                var SplatMapVectorPosition = new Vector3(VecPosition.x / terrainData.size.x, 0, VecPosition.z / terrainData.size.z);
                int locationOnSplatmapY = Mathf.FloorToInt(SplatMapVectorPosition.x * terrainData.alphamapWidth);
                int locationOnSplatmapX = Mathf.FloorToInt(SplatMapVectorPosition.z * terrainData.alphamapHeight);
                // Reads a single texel, so the array is 1 by 1 by layer count and the loop below
                // scans only the layer weights to find the heaviest.
                float[,,] splatmap = terrainData.GetAlphamaps(locationOnSplatmapY, locationOnSplatmapX, 1, 1);
                int index = 0;
                for (int i = 1; i < splatmap.Length; i++) 
                {
                    if (splatmap[0, 0, i] > splatmap[0, 0, index])
                    {
                        index = i;
                    }                    
                }
                foreach (var item in TextureSounds)
                {
                    if (item.Albedo == terrainData.terrainLayers[index].diffuseTexture)
                    {
                        // A sound has already played for this contact, so stop without another.
                        if (step)
                        {
                            break;
                        }
                        sound.pitch = Random.Range(1f, 1.2f) * pitchModifier;
                        int clipindex = Random.Range(0, item.Clip.Length);
                        sound.clip = item.Clip[clipindex];
                        sound.Play();
                        step = true;
                        break;
                    }
                }
            }
            else if (hit.collider.name == "WoodSurface")
            {
                if (!step)
                {
                    sound.pitch = Random.Range(1f, 1.2f) * pitchModifier;
                    int clipindex = Random.Range(0, WoodTextureSound.Clip.Length);
                    sound.clip = WoodTextureSound.Clip[clipindex];
                    sound.Play();
                    step = true;
                }
            }
            else if (hit.collider.name == "StoneSurface")
            {
                if (!step)
                {
                    // Stone uses a higher pitch band (1.2 to 1.4) than wood and terrain (1 to 1.2)
                    // before pitchModifier scales it.
                    sound.pitch = Random.Range(1.2f, 1.4f) * pitchModifier;
                    int clipindex = Random.Range(0, StoneTextureSound.Clip.Length);
                    sound.clip = StoneTextureSound.Clip[clipindex];
                    sound.Play();
                    step = true;
                }
            }
            return false;
        }
        else
        {
            Debug.DrawRay(startLocation, Vector3.down * height, Color.green);
        }
        // Reached only when the ray misses, which rearms the next landing.
        step = false;
        return true;
    }
}
