/*
 * Periodically scans a robot's surroundings for pickable items, police robots and non-police
 * targets, and stores the results in public lists. Start reads the police flag from the MyRobort
 * component and launches a half-second polling loop for items and, for non-police robots, for
 * visible police. Police robots also get a second loop that collects visible non-police targets. A
 * target counts as visible when it lies inside a horizontal cone of viewAngle around forward and
 * no obstacleMask collider sits on the straight line to it. Each scan clears and rebuilds its
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldOfView : MonoBehaviour
{

    public float viewRadius;

    [Range(0, 360)]
    public float viewAngle;

    public LayerMask targetMask;
    public LayerMask obstacleMask;

    public bool isPoliceMan;

    public List<ParticleSystem.Particle> particleList = new List<ParticleSystem.Particle>();

    public List<Transform> enemyTargets = new List<Transform>();
    public List<Transform> policeMans = new List<Transform>();

    public List<Transform> ItemList = new List<Transform>();

    void Start()
    {
        StartCoroutine(FindTargetsWithDelay(0.5f));
        // The flag is read after the first coroutine starts, but that coroutine's first scan runs
        // only after its 0.5 s wait, so the flag is set by then.
        isPoliceMan = GetComponent<MyRobort>().isPoliceMan;
        if (isPoliceMan)
        {
            StartCoroutine(FindTargetWithDelayByPoliceMan(.5f));
        }
    }

    IEnumerator FindTargetsWithDelay(float delay)
    {
        while (true)
        {
            yield return new WaitForSeconds(delay);
            FindItems();
            if (!isPoliceMan) FindPoliceMen();
        }
    }

    IEnumerator FindTargetWithDelayByPoliceMan(float _delay)
    {
        while (true)
        {
            yield return new WaitForSeconds(_delay);
            FindEnemyVisibleTargets();
        }
    }

    /// <summary>
    /// 아이템 찾기
    /// </summary>
    void FindItems()
    {
        // Sweeps a sphere of radius viewRadius/1.5 upward by the same distance from the robot.
        // With viewRadius 9 that is a 6-unit sphere moved 6 units up.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, viewRadius / 1.5f, Vector3.up, viewRadius / 1.5f);
        ItemList.Clear();

        for (int i = 0; i < hits.Length; i++)
        {
            Transform tr = hits[i].transform;

            if (tr.GetComponent<ItemAuto>())
            {
                // Items whose isDone flag is set are left out, so the list holds only ones still
                // available.
                if (!tr.GetComponent<ItemAuto>().isDone)
                {
                    ItemList.Add(tr);
                }
            }
        }
    }

    void FindPoliceMen()
    {
        policeMans.Clear();
        // Non-police robots look for police out to 30 times viewRadius. No layer mask is passed
        // here, so the tag and component checks below do the filtering.
        Collider[] targetsInRange = Physics.OverlapSphere(transform.position, viewRadius * 30);

        for (int i = 0; i < targetsInRange.Length; i++)
        {
            Transform target = targetsInRange[i].transform;
            Vector3 dirToTarget = (target.position - transform.position).normalized;

            // The angle is split evenly on each side of forward: viewAngle 90 accepts targets up
            // to 45 degrees off forward.
            if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)
            {
                float dstToTarget = Vector3.Distance(transform.position, target.position);

                if (!Physics.Raycast(transform.position, dirToTarget, dstToTarget, obstacleMask))
                {
                    if (target.tag == "enemies")
                    {
                        if (target != this.transform)
                        {
                            if (target.GetComponent<MyRobort>().isPoliceMan)
                            {
                                // Guards against adding the same robot twice when several of its
                                // colliders are in range.
                                if (!policeMans.Contains(target))
                                {
                                    policeMans.Add(target);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void FindEnemyVisibleTargets()
    {
        enemyTargets.Clear();

        Collider[] targetsInRange = null;

        if (isPoliceMan)
        {
            // Police search out to 3 times viewRadius, while the other branch uses 30 times.
            // viewRadius 5 gives 15 versus 150 units.
            targetsInRange = Physics.OverlapSphere(transform.position, viewRadius * 3);
        }
        else
        {
            targetsInRange = Physics.OverlapSphere(transform.position, (viewRadius * 10) * 3);
        }

        for (int i = 0; i < targetsInRange.Length; i++)
        {
            Transform target = targetsInRange[i].transform;
            Vector3 dirToTarget = (target.position - transform.position).normalized;

            if (Vector3.Angle(transform.forward, dirToTarget) < viewAngle / 2)
            {
                float dstToTarget = Vector3.Distance(transform.position, target.position);

                if (!Physics.Raycast(transform.position, dirToTarget, dstToTarget, obstacleMask))
                {
                    if (isPoliceMan)
                    {
                        if (target.GetComponent<MyRobort>())
                        {
                            if (target.tag == "enemies")
                            {
                                if (target != this.transform)
                                {
                                    if (!target.GetComponent<MyRobort>().isPoliceMan)
                                    {
                                        if (!enemyTargets.Contains(target))
                                        {
                                            enemyTargets.Add(target);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (target.GetComponent<MyRobort>())
                    {
                        if (target.GetComponent<MyRobort>().isPoliceMan)
                        {
                            if (!policeMans.Contains(target))
                            {
                                policeMans.Add(target);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns a yaw angle in degrees, measured clockwise from +Z, into a unit vector on the XZ
    /// plane. A local angle first gets the object's own yaw added. For example, 90 global gives (1,
    /// 0, 0).
    /// </summary>
    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            angleInDegrees += transform.eulerAngles.y;
        }

        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}
