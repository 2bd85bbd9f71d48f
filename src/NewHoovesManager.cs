/*
 * Runs a trotting gait for four NewHoofRigCtrl feet in pairs, 0 with 2 and 1 with 3, while moving
 * body backward. Each pair starts when the other pair's lead foot passes 0.7 of its step. Targets
 * are refreshed until 0.9 so feet land on goals that moved with the body, and root bobs on a sine
 * while both pairs overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewHoovesManager : MonoBehaviour
{
    [SerializeField] private List<NewHoofRigCtrl> Hooves;
    [SerializeField] private List<Transform> Goals;
    [SerializeField] private float speed = 2f; // Скорость передвижения локомативом
    [SerializeField] private float distance = 1f;
    [SerializeField] private float time = 1f;
    [SerializeField] private float height = 1f; // Высота подскока тела вверх
    [SerializeField] private float bump = 1f; // Высота подскока тела вниз

    [SerializeField] private Transform body;
    [SerializeField] private Transform root;

    private bool start = true;

    private void Start()
    {
    }

    private void Update()
    {
        // Sets the global time scale from the time field every frame, so it affects the whole
        // game, not just this rig.
        Time.timeScale = time;
        body.Translate(Vector3.back * Time.deltaTime * speed);
        // The first pair waits until foot 0 is more than distance from its goal; once the second
        // pair has started, the alternation below needs no distance check.
        if (start)
        {
            if (Vector3.Distance(Hooves[0].transform.position, Goals[0].position) > distance)
            {
                Hooves[0].NewPosition(Goals[0].position);
                Hooves[2].NewPosition(Goals[2].position);
            }
            if (Hooves[0].lerp >= 0.7f && Hooves[0].stepping)
            {
                Hooves[1].NewPosition(Goals[1].position);
                Hooves[3].NewPosition(Goals[3].position);
                start = false;
            }
        }
        else
        {
            if (Hooves[0].lerp >= 0.7f && Hooves[0].stepping)
            {
                Hooves[1].NewPosition(Goals[1].position);
                Hooves[3].NewPosition(Goals[3].position);
            }
            if (Hooves[1].lerp >= 0.7f && Hooves[1].stepping)
            {
                Hooves[0].NewPosition(Goals[0].position);
                Hooves[2].NewPosition(Goals[2].position);
            }
        }


        if (Hooves[0].stepping && Hooves[0].lerp <= 0.9f )
        {
            Hooves[0].SetCurrentPosition(Goals[0].position);
            Hooves[2].SetCurrentPosition(Goals[2].position);

        }
        if (Hooves[1].stepping && Hooves[1].lerp <= 0.9f)
        {
            Hooves[1].SetCurrentPosition(Goals[1].position);
            Hooves[3].SetCurrentPosition(Goals[3].position);

        }

        // While both pairs move, root follows foot 0's arc early in its step and foot 1's
        // afterwards. Otherwise root lerps back to zero, and with neither moving the factor is 1,
        // so it snaps.
        if ( Hooves[0].stepping && Hooves[1].stepping)
        {
            if (Hooves[0].lerp < 0.3f)
                root.localPosition = Vector3.up * Mathf.Sin(Mathf.PI * Hooves[0].lerp) * height;
            else
                root.localPosition = Vector3.up * Mathf.Sin(Mathf.PI * Hooves[1].lerp) * height;
        }
        else if (Hooves[0].stepping)
        {
            root.localPosition = Vector3.Lerp(root.localPosition, Vector3.zero, Hooves[0].lerp);
        }
        else 
        {
            root.localPosition = Vector3.Lerp(root.localPosition, Vector3.zero, Hooves[1].lerp);
        }
    }
}
