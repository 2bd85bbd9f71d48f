/*
 * Digs ruts in a snow mesh under a moving transform. While Tramp is within 13 units, each physics
 * step lowers the nearby mesh vertices toward depth floors, then hands the mesh back to the filter
 * and collider. On quit, ResetTerrain sets every vertex height to 0.
 */
using UnityEngine;

public class SnowTramp : MonoBehaviour
{
    [SerializeField]
    private Transform Tramp;
    private MeshFilter meshFilter;
    private MeshCollider meshCollider;
    [SerializeField]
    private float height = -1.5f, speed = 0.15f, range = 2.7f;

    private void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshCollider = GetComponent<MeshCollider>();
    }

    void FixedUpdate()
    {
        // Outside 13 units, no vertices are touched, so the cost of looping over all vertices is
        // paid only nearby.
        if (Vector3.Distance(Tramp.position, transform.position) <= 13)
        {
            TerraformTerrain(Tramp.position);
        }
    }
    
    private void ResetTerrain()
    {
        // The shared mesh is edited in place, so any other filter that uses the same mesh sees the
        // ruts as well.
        Mesh mesh = meshFilter.sharedMesh;
        Vector3[] vertices =  mesh.vertices;
        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i].y = 0;
        }
        mesh.vertices = vertices;

        meshFilter.mesh = mesh;
        // Reassigning the collider's mesh makes physics match the edited vertices.
        meshCollider.sharedMesh = mesh;
    }
    private void TerraformTerrain(Vector3 position)
    {
        Mesh mesh = meshFilter.sharedMesh;
        Vector3[] vertices =  mesh.vertices;
        // Only the translation is removed, so the offset matches vertex space only if the object
        // has no rotation or scale.
        position -= meshFilter.transform.position;
        for (int i = 0; i < vertices.Length; i++)
        {
            // Within range vertices sink by speed each step down to a depth floor; the floor is
            // height inside range/4, 0.75 of it up to range/2, half up to 0.75 range, a quarter
            // beyond. With defaults -1.5, -1.125, -0.75, -0.375.
            if (Vector2.Distance(new Vector2(vertices[i].x, vertices[i].z), new Vector2(position.x, position.z)) <= range)
            {
                if (Vector2.Distance(new Vector2(vertices[i].x, vertices[i].z), new Vector2(position.x, position.z)) <= range * 0.75f)
                {
                    if (Vector2.Distance(new Vector2(vertices[i].x, vertices[i].z), new Vector2(position.x, position.z)) <= range / 4)
                    {
                        // A vertex above the floor drops a full step and can pass the floor. With
                        // defaults, a y of -1.4 becomes -1.55.
                        if (vertices[i].y > height) vertices[i] += Vector3.down * speed;
                    }
                    else if (Vector2.Distance(new Vector2(vertices[i].x, vertices[i].z), new Vector2(position.x, position.z)) <= range / 2)
                    {
                        if (vertices[i].y > height * 0.75f) vertices[i] += Vector3.down * speed;

                    }
                    else
                    {
                        if (vertices[i].y > height / 2) vertices[i] += Vector3.down * speed;

                    }
                }
                else
                {
                    if (vertices[i].y > height / 4) vertices[i] += Vector3.down * speed;
                }
            }
        }
        mesh.vertices = vertices;

        meshFilter.mesh = mesh;
        // This reassignment runs every physics step while Tramp is close, even if no vertex moved.
        meshCollider.sharedMesh = mesh;
    }

    private void OnApplicationQuit()
    {
        ResetTerrain();
    }
}
