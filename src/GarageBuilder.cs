/*
 * Animates two sets of six walls, one set per player side, so that changing
 * GameData.CurrentPlayerType takes one garage apart and builds the other. Each wall has a static
 * offset that runs from 0, at its saved rest position, to 100, pushed away along a fixed axis.
 * Update lets enableCop or enableRacer move the offsets and then applies all twelve to the
 * transforms. The leaving set slides out first. The arriving set only starts once the leaving
 * set's first wall is past 10, and each wall in a set waits for the one before it.
 */
using UnityEngine;

public class GarageBuilder : MonoBehaviour
{

    public Transform racerWall1;
    public Transform racerWall2;
    public Transform racerWall3;
    public Transform racerWall4;
    public Transform racerWall5;
    public Transform racerWall6;

    public Transform copWall1;
    public Transform copWall2;
    public Transform copWall3;
    public Transform copWall4;
    public Transform copWall5;
    public Transform copWall6;

    /// <summary>
    /// Local rest positions are captured in Start, and Update adds the offset to them, so moving a
    /// wall in the editor moves where it rests.
    /// </summary>
    private Vector3 racerWall1Pos;
    private Vector3 racerWall2Pos;
    private Vector3 racerWall3Pos;
    private Vector3 racerWall4Pos;
    private Vector3 racerWall5Pos;
    private Vector3 racerWall6Pos;

    private Vector3 copWall1Pos;
    private Vector3 copWall2Pos;
    private Vector3 copWall3Pos;
    private Vector3 copWall4Pos;
    private Vector3 copWall5Pos;
    private Vector3 copWall6Pos;


    /// <summary>
    /// The offsets are static, so they outlive this component and a reloaded garage resumes from
    /// the last offsets instead of starting over.
    /// </summary>
    private static float racerWall1Val = 0;
    private static float racerWall2Val = 0;
    private static float racerWall3Val = 0;
    private static float racerWall4Val = 0;
    private static float racerWall5Val = 0;
    private static float racerWall6Val = 0;

    /// <summary>
    /// Cop walls start fully out and racer walls start at rest, so the racer garage is the one
    /// standing before any animation runs.
    /// </summary>
    private static float copWall1Val = 100f;
    private static float copWall2Val = 100f;
    private static float copWall3Val = 100f;
    private static float copWall4Val = 100f;
    private static float copWall5Val = 100f;
    private static float copWall6Val = 100f;

    public GameObject copBuilding;
    public GameObject racerBuilding;

    private int stateCop = 0;
    private int stateRacer = 0;
    /// <summary>
    /// Rate of the outgoing ease: each frame a wall covers animSpeed * deltaTime of its remaining
    /// distance to 100.
    /// </summary>
    private float animSpeed = 1;

    /// <summary>
    /// Cascade gap: an outgoing wall starts once the previous wall is past 10, and an incoming wall
    /// starts once the previous wall is below 100 - 10 = 90.
    /// </summary>
    private float stateVal=10;

    void Start()
    {
        racerWall1Pos = new Vector3(racerWall1.localPosition.x, racerWall1.localPosition.y, racerWall1.localPosition.z);
        racerWall2Pos = new Vector3(racerWall2.localPosition.x, racerWall2.localPosition.y, racerWall2.localPosition.z);
        racerWall3Pos = new Vector3(racerWall3.localPosition.x, racerWall3.localPosition.y, racerWall3.localPosition.z);
        racerWall4Pos = new Vector3(racerWall4.localPosition.x, racerWall4.localPosition.y, racerWall4.localPosition.z);
        racerWall5Pos = new Vector3(racerWall5.localPosition.x, racerWall5.localPosition.y, racerWall5.localPosition.z);
        racerWall6Pos = new Vector3(racerWall6.localPosition.x, racerWall6.localPosition.y, racerWall6.localPosition.z);

        copWall1Pos = new Vector3(copWall1.localPosition.x, copWall1.localPosition.y, copWall1.localPosition.z);
        copWall2Pos = new Vector3(copWall2.localPosition.x, copWall2.localPosition.y, copWall2.localPosition.z);
        copWall3Pos = new Vector3(copWall3.localPosition.x, copWall3.localPosition.y, copWall3.localPosition.z);
        copWall4Pos = new Vector3(copWall4.localPosition.x, copWall4.localPosition.y, copWall4.localPosition.z);
        copWall5Pos = new Vector3(copWall5.localPosition.x, copWall5.localPosition.y, copWall5.localPosition.z);
        copWall6Pos = new Vector3(copWall6.localPosition.x, copWall6.localPosition.y, copWall6.localPosition.z);
    }

    void Update()
    {

        // Checked every frame, so changing the player type mid-animation reverses the direction
        // from the current offsets.
        if (GameData.CurrentPlayerType == PlayerType.POLICE)
        {
            enableCop();

        }
        else
        {
            enableRacer();
        }


        // Each wall's axis is fixed: walls 1, 5 and 6 move back, wall 2 moves up, and walls 3 and
        // 4 move forward. An offset of 100 puts the wall 100 local units from rest.
        racerWall1.localPosition = racerWall1Pos + Vector3.back * racerWall1Val;
        racerWall2.localPosition = racerWall2Pos + Vector3.up * racerWall2Val;
        racerWall3.localPosition = racerWall3Pos + Vector3.forward * racerWall3Val;
        racerWall4.localPosition = racerWall4Pos + Vector3.forward * racerWall4Val;
        racerWall5.localPosition = racerWall5Pos + Vector3.back * racerWall5Val;
        racerWall6.localPosition = racerWall6Pos + Vector3.back * racerWall6Val;


        copWall1.localPosition = copWall1Pos + Vector3.back * copWall1Val;
        copWall2.localPosition = copWall2Pos + Vector3.up * copWall2Val;
        copWall3.localPosition = copWall3Pos + Vector3.forward * copWall3Val;
        copWall4.localPosition = copWall4Pos + Vector3.forward * copWall4Val;
        copWall5.localPosition = copWall5Pos + Vector3.back * copWall5Val;
        copWall6.localPosition = copWall6Pos + Vector3.back * copWall6Val;

    }

    /// <summary>
    /// Runs while the player is police: racer walls are pushed out every frame, and cop walls only
    /// come back after the gate below.
    /// </summary>
    private void enableCop()
    {
        // Racer wall 1 must already be 10 out before the cop building is shown and starts
        // rebuilding, so the old garage visibly leaves first.
        if (racerWall1Val > 10)
        {
            if (!copBuilding.activeSelf)
            {
                copBuilding.SetActive(true);
            }

            // The incoming ease speeds up as the wall nears rest: t = (101 - offset) * deltaTime *
            // 0.12. At offset 100 with deltaTime 0.02, t = 0.0024 and the wall moves 0.24. At
            // offset 50, t = 0.1224 and the offset drops to about 43.9. Using 101 keeps t above
            // zero at offset 100, where the wall would otherwise never move.
            copWall1Val = Mathf.Lerp(copWall1Val, 0, (101 - copWall1Val) * Time.deltaTime * 0.12f);
            if (copWall1Val < (100 - stateVal))
            {
                copWall2Val = Mathf.Lerp(copWall2Val, 0, (101 - copWall2Val) * Time.deltaTime * 0.12f);
            }

            if (copWall2Val < (100 - stateVal))
            {
                copWall3Val = Mathf.Lerp(copWall3Val, 0, (101 - copWall3Val) * Time.deltaTime * 0.12f);
            }
            if (copWall3Val < (100 - stateVal))
            {
                copWall4Val = Mathf.Lerp(copWall4Val, 0, (101 - copWall4Val) * Time.deltaTime * 0.12f);
            }
            if (copWall4Val < (100 - stateVal))
            {
                copWall5Val = Mathf.Lerp(copWall5Val, 0, (101 - copWall5Val) * Time.deltaTime * 0.12f);
            }
            if (copWall5Val < (100 - stateVal))
            {
                copWall6Val = Mathf.Lerp(copWall6Val, 0, (101 - copWall6Val) * Time.deltaTime * 0.12f);
            }
        }
        // The outgoing ease slows near the end: starting from 0 with deltaTime 0.02, the first
        // step is 2 units, and each step shrinks as the offset nears 100.
        racerWall1Val = Mathf.Lerp(racerWall1Val, 100, animSpeed * Time.deltaTime);

        // While this branch runs, a wall past 10 only grows, so each later wall keeps moving once
        // it has started.
        if (racerWall1Val > stateVal)
        {
            racerWall2Val = Mathf.Lerp(racerWall2Val, 100, animSpeed * Time.deltaTime);
        }
        if (racerWall2Val > stateVal)
        {
            racerWall3Val = Mathf.Lerp(racerWall3Val, 100, animSpeed * Time.deltaTime);
        }
        if (racerWall3Val > stateVal)
        {
            racerWall4Val = Mathf.Lerp(racerWall4Val, 100, animSpeed * Time.deltaTime);
        }
        if (racerWall4Val > stateVal)
        {
            racerWall5Val = Mathf.Lerp(racerWall5Val, 100, animSpeed * Time.deltaTime);
        }
        if (racerWall5Val > stateVal)
        {
            racerWall6Val = Mathf.Lerp(racerWall6Val, 100, animSpeed * Time.deltaTime);
        }


    }

    /// <summary>
    /// Mirror of enableCop with the roles swapped: cop walls slide out, and once cop wall 1 is past
    /// 10 the racer building is shown and its walls return to rest.
    /// </summary>
    private void enableRacer()
    {
        if (copWall1Val > 10)
        {

            if (!racerBuilding.activeSelf)
            {
                racerBuilding.SetActive(true);
            }
            racerWall1Val = Mathf.Lerp(racerWall1Val, 0, (101 - racerWall1Val) * Time.deltaTime * 0.12f);
            if (racerWall1Val < (100 - stateVal))
            {
                racerWall2Val = Mathf.Lerp(racerWall2Val, 0, (101 - racerWall2Val) * Time.deltaTime * 0.12f);
            }

            if (racerWall2Val < (100 - stateVal))
            {
                racerWall3Val = Mathf.Lerp(racerWall3Val, 0, (101 - racerWall3Val) * Time.deltaTime * 0.12f);
            }
            if (racerWall3Val < (100 - stateVal))
            {
                racerWall4Val = Mathf.Lerp(racerWall4Val, 0, (101 - racerWall4Val) * Time.deltaTime * 0.12f);
            }
            if (racerWall4Val < (100 - stateVal))
            {
                racerWall5Val = Mathf.Lerp(racerWall5Val, 0, (101 - racerWall5Val) * Time.deltaTime * 0.12f);
            }
            if (racerWall5Val < (100 - stateVal))
            {
                racerWall6Val = Mathf.Lerp(racerWall6Val, 0, (101 - racerWall6Val) * Time.deltaTime * 0.12f);
            }
        }
        copWall1Val = Mathf.Lerp(copWall1Val, 100, animSpeed * Time.deltaTime);

        if (copWall1Val > stateVal)
        {
            copWall2Val = Mathf.Lerp(copWall2Val, 100, animSpeed * Time.deltaTime);
        }
        if (copWall2Val > stateVal)
        {
            copWall3Val = Mathf.Lerp(copWall3Val, 100, animSpeed * Time.deltaTime);
        }
        if (copWall3Val > stateVal)
        {
            copWall4Val = Mathf.Lerp(copWall4Val, 100, animSpeed * Time.deltaTime);
        }
        if (copWall4Val > stateVal)
        {
            copWall5Val = Mathf.Lerp(copWall5Val, 100, animSpeed * Time.deltaTime);
        }
        if (copWall5Val > stateVal)
        {
            copWall6Val = Mathf.Lerp(copWall6Val, 100, animSpeed * Time.deltaTime);
        }

    }



}
