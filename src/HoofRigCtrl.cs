using UnityEngine;

/// <summary>
/// Moves one hoof along an arc from where it stood to a new point. A new step is accepted only
/// after the previous one has finished.
/// </summary>
public class HoofRigCtrl : MonoBehaviour
{
    private Vector3 CurrentPosition; // Позиция носка в данный момент
    private Vector3 OldPosition; // Позиция носка в прошлом

    private void Start()
    {
        CurrentPosition = transform.position;
    }

    private void Update()
    {
        if (lerp < 1)
        {
            Vector3 newPosition = Vector3.Lerp(OldPosition, CurrentPosition, lerp);
            // The lift is zero at both ends and peaks at lerp 0.5. For example, with height 0.5
            // the hoof is 0.5 higher at mid-step.
            newPosition.y += Mathf.Sin(lerp * Mathf.PI) * height;
            transform.position = newPosition;
            // Clamp01 makes lerp land on exactly 1, which the equality check in NewPosition relies
            // on. At speed 2 a step lasts about 0.5 s.
            lerp = Mathf.Clamp01(lerp + Time.deltaTime * speed);
        }
        else
        {
            transform.position = CurrentPosition;
        }
    }

    public void NewPosition(Vector3 NewPos) // Проецирует место, где должен быть носок, вызывает передвижение
    {
        // Calls made while a step is under way are ignored.
        if (lerp == 1f)
        {
            OldPosition = transform.position;
            CurrentPosition = NewPos;
            lerp = 0;
        }
    }

    public bool isStepping()
    {
        if (lerp < 1f)
        {
            return true;
        }

        return false;
    }

    public bool isHigh()
    {
        // This is a narrow window near the top of the arc. At speed 2, a frame longer than 0.05 s
        // can pass over it.
        if (lerp >= 0.5f && lerp <= 0.6f)
        {
            return true;
        }
        return false;
    }

    private float lerp = 1; // Интерполяция шага носка (от 0 до 1).
    [SerializeField] private float speed = 2.0f; // Скорость шага носка
    [SerializeField] private float height = 0.5f; // Высота подъёма носка
}
