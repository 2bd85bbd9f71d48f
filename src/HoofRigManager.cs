/*
 * Drives four HoofRigCtrl feet toward their matching Goals while pushing body backward at speed.
 * Above speed 2 the feet move in diagonal pairs: 0 with 3 when foot 0 falls more than step behind
 * its goal, then 1 with 2 once foot 0 nears the top of its arc. At lower speeds, feet 0 and 1 step
 * one at a time and the back feet 2 and 3 alternate. A foot ignores NewPosition while it is still
 * mid-step.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoofRigManager : MonoBehaviour
{
    [SerializeField] private List<Transform> Goals;
    [SerializeField] private List<HoofRigCtrl> Hooves;
    [SerializeField] private float step = 1.3f; // Длина шага
    [SerializeField] private float speed = 1; // Скорость передвижения локомативом
    private int nextBackHoof = 2; // Индекс задней ноги, которая шагает следующей (2 или 3)
    [SerializeField] Transform body;

    private void Update()
    {
        body.Translate(Vector3.back * Time.deltaTime * speed);
        if (speed > 2)
        {
            // Waits for foot 1 so a new diagonal pair does not start while the other pair is
            // airborne.
            if (Vector3.Distance(Goals[0].position, Hooves[0].transform.position) > step && !Hooves[1].isStepping())
            {
                Hooves[0].NewPosition(Goals[0].position);
                Hooves[3].NewPosition(Goals[3].position);
            }
            // isHigh is true while foot 0's interpolation is between 0.5 and 0.6, which gives the
            // second pair a window of a few frames to start.
            if (Hooves[0].isHigh())
            {
                Hooves[1].NewPosition(Goals[1].position);
                Hooves[2].NewPosition(Goals[2].position);
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                if (Vector3.Distance(Goals[i].position, Hooves[i].transform.position) > step)
                {
                    bool anyStepping = false;
                    // Blocks a front step while either front foot is in the air, so only one front
                    // foot moves at a time.
                    for (int j = 0; j < 2; j++)
                    {
                        if (Hooves[j].isStepping())
                        { 
                            anyStepping = true; 
                        }
                    }
                    if (!anyStepping)
                    {
                        Hooves[i].NewPosition(Goals[i].position);
                    }
                }
            }
            if (Mathf.Abs(Hooves[0].transform.position.z - Hooves[1].transform.position.z) < 0.05f) // Фиксы для дыбов
            {
                // When the front feet are level in z but differ in height by more than 0.05, a
                // back foot is sent without checking its distance.
                if (Mathf.Abs(Hooves[0].transform.position.y - Hooves[1].transform.position.y) > 0.05f)
                {
                    bool anyStepping = false;

                    for (int j = 2; j < Hooves.Count; j++)
                    {
                        if (Hooves[j].isStepping())
                        {
                            anyStepping = true;
                        }
                    }
                    if (!anyStepping)
                    {
                        Hooves[nextBackHoof].NewPosition(Goals[nextBackHoof].position);
                        // The back foot alternates only when a step was actually issued.
                        nextBackHoof = (nextBackHoof == 3) ? 2 : 3;
                    }

                }
            }
            else
            {
                if (Vector3.Distance(Goals[nextBackHoof].position, Hooves[nextBackHoof].transform.position) > step)
                {
                    bool anyStepping = false;

                    for (int j = 2; j < Hooves.Count; j++)
                    {
                        if (Hooves[j].isStepping())
                        {
                            anyStepping = true;
                        }
                    }
                    if (!anyStepping)
                    {
                        Hooves[nextBackHoof].NewPosition(Goals[nextBackHoof].position);
                        nextBackHoof = (nextBackHoof == 3) ? 2 : 3;
                    }

                }
            }
        }
    }
}
