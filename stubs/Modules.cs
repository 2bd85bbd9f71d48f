// Stand-in for the Unity engine: the UI, text, navigation, scene and render-pipeline pieces the scripts use.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.AI
{
    /// <summary>No navigation mesh: it walks straight to the destination on the ground plane.</summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3? goal;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public Vector3 destination { get => goal ?? transform.position; set => goal = value; }

        public bool SetDestination(Vector3 target)
        {
            goal = target;
            return true;
        }

        /// <summary>One frame's walk, keeping its height and facing its way.</summary>
        internal void Walk(float dt)
        {
            if (isStopped || goal == null) return;
            Vector3 here = transform.position;
            Vector3 way = new Vector3(goal.Value.x - here.x, 0, goal.Value.z - here.z);
            float step = speed * dt;
            if (way.magnitude < 1e-4f) return;
            transform.rotation = Quaternion.LookRotation(way);
            transform.position = way.magnitude <= step ? new Vector3(goal.Value.x, here.y, goal.Value.z) : here + way.normalized * step;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Host.pendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : Component
    {
        public int volumeLayerMask { get; set; } = -1;
    }
}
