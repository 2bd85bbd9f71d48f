/*
 * Turns the dog toward the ball and pushes it forward each physics step until it is within the
 * sensitivity distance.
 */
using UnityEngine;

public class Dog : MonoBehaviour
{
    [SerializeField] private Transform Ball;
    [SerializeField] private float speed = 50;
    [SerializeField] private float sensetive = 1;
    Rigidbody rig;
    
    void Start()
    {
        rig = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        var vec = transform.rotation.eulerAngles;
        transform.LookAt(Ball);
        // Only the yaw from LookAt is kept while pitch and roll stay as before, so the dog does
        // not tilt up or down toward the ball.
        vec.y = transform.rotation.eulerAngles.y;
        transform.rotation = Quaternion.Euler(vec);
    }

    private void FixedUpdate( ) {
        if(Vector3.Distance(transform.position,Ball.position) >= sensetive) {
            rig.AddForce(transform.forward * speed,ForceMode.Impulse);
        }
    }
}
