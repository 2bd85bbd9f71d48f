/*
 * Moves one foot along a sine arc from where it was to a target as Lerp goes from 0 to 1.
 * NewPosition and Step start a step only when none is running. SetCurrentPosition moves the target
 * mid-step so the foot can follow a moving goal.
 */
using UnityEngine;

public class NewHoofRigCtrl : MonoBehaviour
{
    private Vector3 CurrentPosition; // Позиция носка в данный момент
    private Vector3 OldPosition; // Позиция носка в прошлом

    [SerializeField] private Transform Goal; // Цель шага носка
    private float Lerp = 1; // Интерполяция шага носка (от 0 до 1).
    public float lerp
    {
        get { return Lerp; }
    }
    public bool stepping
    {
        get { return (Lerp < 1) ? true : false; }
    }
    [SerializeField] private float speed = 3.0f; // Скорость шага носка
    [SerializeField] private float height = 1.0f; // Высота подъёма носка

    private void Start()
    {
        CurrentPosition = transform.position;
    }

    private void Update()
    {
        if (Lerp < 1)
        {
            Vector3 newPosition = Vector3.Lerp(OldPosition, CurrentPosition, Lerp);
            newPosition += Vector3.up * Mathf.Sin(Lerp * Mathf.PI) * height;
            transform.position = newPosition;
            Lerp = Mathf.Clamp01(Lerp + Time.deltaTime * speed);

            // Inside these two windows a frame keeps only a quarter of its advance, so lift-off
            // and landing are slow: at speed 3, the fast 0.6 of the arc takes about 0.2 s and the
            // slow 0.4 about 0.53 s.
            if ((Lerp > 0.1f && Lerp < 0.3f) || (Lerp > 0.7f && Lerp < 0.9f))
            {
                Lerp = Mathf.Clamp01(Lerp - Time.deltaTime * speed * 0.75f);
            }
        }
        else
        {
            transform.position = CurrentPosition;
        }
    }

    public void NewPosition(Vector3 NewPos) // Проецирует место, где должен быть носок, вызывает передвижение
    {
        // The exact comparison holds because Mathf.Clamp01 returns exactly 1 at the end.
        if (Lerp == 1)
        {
            OldPosition = transform.position;
            CurrentPosition = NewPos;
            Lerp = 0f;
        }
    }

    public void SetCurrentPosition(Vector3 pos)
    {
        CurrentPosition = pos;
    }

    public void Step(bool half = true)
    {
        if (Lerp == 1)
        {
            OldPosition = transform.position;
            CurrentPosition = Goal.position;
            Lerp = 0f;
        }
    }

    private bool CheckGround()
    {
        float groundDistance = 0.17f;
        if (Physics.Raycast(transform.position, Vector3.down, groundDistance))
            return true;

        return false;
    }
}
