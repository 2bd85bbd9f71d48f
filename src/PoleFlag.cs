using UnityEngine;

public class PoleFlag : MonoBehaviour
{
    private PickableObject pickableObject;

    // Start is called before the first frame update
    void Start()
    {
        pickableObject = GetComponent<PickableObject>();


    }

    // Update is called once per frame
    void Update()
    {

        // The flag stays kinematic until first picked up; then physics is enabled and this
        // component removes itself so it runs once.
        if (pickableObject.isPicked())
        {
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            Destroy(this);
        }

    }
}
