/*
 * Keeps a NavMeshAgent within maxDistance of Rarity: beyond it the agent follows at 1.5, beyond
 * twice that at 3, and inside it the agent is told to stay put.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavTest : MonoBehaviour
{
    [SerializeField] private Transform Rarity;
    [SerializeField] float maxDistance = 3;
    NavMeshAgent agent;
    [SerializeField] private HoovesManager hoovesManager;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        if (Vector3.Distance(transform.position, Rarity.position) > maxDistance)
        {
            agent.destination = Rarity.position;
            agent.speed = 1.5f;
            if (Vector3.Distance(transform.position, Rarity.position) > maxDistance * 2)
            {
                agent.speed = 3;
            }
            // The chosen speed is passed on only while following.
            hoovesManager.CheckSpeed(agent.speed);
        }
        else
        {
            agent.destination = transform.position;
        }
    }
}
