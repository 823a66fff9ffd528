/*
 * Fades a wall's material alpha between 1 and 0.3 when it is hit or released, and keeps it fully
 * opaque while a MovePoint object touches it. Robots tagged enemies that bump the wall either
 * rotate its parent by 90 degrees or, for police, start a countdown that destroys the wall unless
 * the police robot leaves first.
 */
using UnityEngine;
using System.Collections;

public class WallController : MonoBehaviour
{
    public Material originMaterial;

    public bool isHitted;

    private float r;
    private float g;
    private float b;
    private float a = 1f;
    private float mini_a = 0.3f;

    public bool isTransition;

    public bool canControle = true;
    public bool canTelpo;

    private bool isTresure_box;

    public int WallHP = 3;

    void Start()
    {
        // Only the base RGB is cached; alpha is tracked separately in a so fades can rebuild the
        // colour each frame.
        r = GetComponent<Renderer>().material.color.r;
        g = GetComponent<Renderer>().material.color.g;
        b = GetComponent<Renderer>().material.color.b;

        if (tag == "tresure_box")
        {
            isTresure_box = true;
        }
    }

    void Update()
    {
        if (canControle)
        {
            if (!isTransition)
            {
                return;
            }

            if (isHitted)
            {
                // Alpha changes by one unit per second, so a fade-out from 1 passes below 0.3
                // after about 0.7 seconds.
                a -= Time.deltaTime;
            }
            else
            {
                a += Time.deltaTime;
            }


            GetComponent<Renderer>().material.color = new Color(r, g, b, a);

            // GetHitted starts alpha at the opposite end, and the transition ends once it crosses
            // the bound. A fade-out is then clamped to mini_a.
            if (a < mini_a || a > 1f)
            {
                isTransition = false;

                if (a < mini_a)
                {
                    GetComponent<Renderer>().material.color = new Color(r, g, b, mini_a);
                }

            }
        }
        else
        {
            // While a MovePoint touches the wall, the wall is held at full opacity every frame.
            if (!isTransition)
            {
                return;
            }

            GetComponent<Renderer>().material.color = new Color(r, g, b, 1f);
        }
    }

    public void GetHitted(bool _isHitted)
    {
        isTransition = true;
        isHitted = _isHitted;

        // Starting alpha is the opposite end of the fade: 1 when fading out, 0.3 when fading back
        // in.
        a = isHitted ? 1f : mini_a;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "MovePoint")
        {
            canControle = false;
            isTransition = true;
        }

        // Objects tagged tresure_box never react to robots.
        if (collision.collider.tag == "enemies" && !isTresure_box)
        {
            MyRobort iam = collision.collider.GetComponent<MyRobort>();

            if (iam.isPlayer)
            {
                if (iam.chkCanIThroughWall)
                {
                    // pass through wall
                    transform.parent.transform.Rotate(Vector3.up * 90f);
                }
            }
            else if (iam.isPoliceMan)
            {
                policeR = iam;

                // The stored coroutine prevents a second countdown while the police robot keeps
                // colliding.
                if (CalWallHP == null)
                {
                    CalWallHP = StartCoroutine(CalculationByWall());
                }

            }
            else
            {
                transform.parent.transform.Rotate(Vector3.up * 90f);
            }
        }
    }
    
    Coroutine CalWallHP;
    private MyRobort policeR;

    /// <summary>
    /// Lowers WallHP four times 0.8 seconds apart, so about 3.4 seconds after contact the police
    /// robot shows its effect and the wall is destroyed.
    /// </summary>
    IEnumerator CalculationByWall()
    {
        for (var i = 0; i < 4; i++)
        {
            WallHP--;

            yield return new WaitForSeconds(0.8f);
        }
        policeR.ShowWallEffect(transform.position);
        yield return new WaitForSeconds(0.2f);
        Destroy( this.gameObject);
        
    }

    void OnCollisionStay(Collision collision)
    {
        if (collision.collider.tag == "MovePoint")
        {
            canControle = false;
            isTransition = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.collider.tag == "MovePoint")
        {
            canControle = true;
            isTransition = false;
        }

        MyRobort iam = collision.collider.GetComponent<MyRobort>();

        if (iam != null)
        {
            // A police robot leaving stops the countdown; WallHP keeps whatever value it had
            // reached.
            if (iam.isPoliceMan)
            {
                if (CalWallHP != null)
                {
                    StopCoroutine(CalWallHP);
                    CalWallHP = null;
                    policeR = null;
                }
            }
        }
    }
}
