using UnityEngine;

/// <summary>
/// A trigger collider that watches for one object. It is triggered while that object is inside and
/// ignores every other collider.
/// </summary>
public class TriggerCheck : MonoBehaviour
{
    [SerializeField] private GameObject ObjectToTrigger;

    private bool isTriggered = false;

    public bool Trigged => isTriggered;

    public bool GetIsTriggered()
    {
        return isTriggered;
    }

    public GameObject GetObjectToTrigger()
    {
        return ObjectToTrigger;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == ObjectToTrigger)
        {
            isTriggered = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == ObjectToTrigger)
        {
            isTriggered = false;
        }
    }
}
