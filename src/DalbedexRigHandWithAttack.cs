/*
 * Drives a tracked skeletal hand each frame and turns a hand gesture into a projectile attack.
 * UpdateHand first stores the palm centre and direction in shared fields, moves a tagged target
 * marker along that direction and runs the gesture check, which reads those fields. It then poses
 * the fingers, palm and forearm. With the palm turned, closing the hand spawns one fireball and
 * reopening it fires a ball, while hasBall and notClone carry the gesture state between frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Leap;

public class DalbedexRigHandWithAttack : SkeletalHand
{

    public float atteckRadius;

    private bool hasBall = false;
    public GameObject ball;
    private Vector3 fireDirection;
    private Vector3 targetCross;
    private Vector3 fireCenter;
    public float fireRate;
    private float nextFire;
    private bool fire = false;

    public GameObject fireball;

    public float filtering = 1.5f;
    private float ballDied = 2.0f;
    bool notClone = true;

    public float grabRange;
    private string handHolding;
    private GameObject Item_bottle;
    private GameObject Item_mushroom;
    private string holdingBefore;
    private GameObject gameManager;

    public override void InitHand()
    {
        base.InitHand();

    }

    public override void UpdateHand()
    {
        // Computed before drawTargetCross and GrabToAtteck because both read fireCenter and
        // fireDirection.
        fireCenter = GetPalmCenter();
        //product the ray with direction
        fireDirection = GetPalmDirection();

        drawTargetCross();
        GrabToAtteck();

        for (int f = 0; f < fingers.Length; f++)
        {
            if (fingers[f] != null)
                fingers[f].UpdateFinger();
        }

        if (palm != null)
        {
            Rigidbody rigidbody = palm.GetComponent<Rigidbody>();
            // A Rigidbody is moved through the physics step with MovePosition and MoveRotation;
            // without one the transform is set directly.
            if (rigidbody)
            {
                rigidbody.MovePosition(GetPalmCenter());
                rigidbody.MoveRotation(GetPalmRotation());
            }
            else
            {
                palm.position = GetPalmCenter();
                palm.rotation = GetPalmRotation();
            }

        }

        if (forearm != null)
        {
            CapsuleCollider collider = forearm.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                collider.direction = 2;   // z axis
                // Unit local scale keeps a scale on the forearm itself from stretching the radius
                // and height set below.
                forearm.localScale = new Vector3(1f, 1f, 1f);
                collider.radius = GetArmWidth() / 2;
                // Height is the arm length plus a half-width cap at each end; width 0.06 and
                // length 0.25 give radius 0.03 and height 0.31.
                collider.height = GetArmLength() + GetArmWidth();
            }

            Rigidbody rigidbody = forearm.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.MovePosition(GetArmCenter());
                rigidbody.MoveRotation(GetArmRotation());
            }
            else
            {
                forearm.position = GetArmCenter();
                forearm.rotation = GetArmRotation();
            }

        }
    }

    public void printall()
    {
    }

    public void GrabToAtteck()
    {
        // A quaternion w below 0.5 means a turn of more than 120 degrees from identity while w is
        // non-negative; otherwise no gesture is read.
        if (GetPalmRotation().w < 0.50f)
        {
            // A Leap sphere radius under 50 counts as a closed hand, and notClone lets only one
            // fireball spawn per closing.
            if (hand_.SphereRadius < 50f)
            {
                if(notClone)
                {
                Instantiate(fireball, fireCenter, Quaternion.identity);
                    notClone = false;

                    hasBall = true;
                    Debug.Log("create ball");
                }

            }
            else if (hasBall)
            {
                // Opening the hand while a fireball exists schedules every FireBall-tagged object
                // for removal after ballDied seconds, then fires.
                Debug.Log("fire it");

                GameObject[] Balls = GameObject.FindGameObjectsWithTag("FireBall");

                for (int i = 0; i < Balls.Length; i++)
                {
                    Destroy(Balls[i], ballDied);
                }

                Fire();

                hasBall = false;
                notClone = true;
            }
        }
    }

    public void Fire()
    {
        // With fireRate 0.5 and a shot at time 3, the next shot needs Time.time above 3.5; an
        // opening inside that window still clears hasBall without a shot.
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            GameObject newBall = Instantiate(ball, fireCenter, Quaternion.identity) as GameObject;
            newBall.transform.rotation = GetPalmRotation();

            Destroy(newBall, ballDied);
        }
    }

    public void drawTargetCross()
     {
        // The marker sits 2 units along the palm direction, so a palm at (0,1,0) pointing along
        // (0,0,1) puts it at (0,1,2).
        Vector3 targetCross = fireCenter + fireDirection * 2.0f;

        GameObject.FindGameObjectWithTag("Target").transform.position = targetCross;
        GameObject.FindGameObjectWithTag("Target").transform.rotation = GetPalmRotation();

    }
}
