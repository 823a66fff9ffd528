/*
 * Moves this object toward a point built from the target's x and z, easing with Lerp each frame,
 * and turns it to face the target while any key is held. It does nothing until SetTarget has run,
 * and it acts only while the attached MyRobort is the player and not game over.
 */
using UnityEngine;

public class FollowTargetController : MonoBehaviour
{
    private MyRobort thisRobort;

    private Transform target;

    private float smooth;
    private float height;
    private float distanceZ;
    private float dispearRadius;

    public void SetTarget(GameObject _target)
    {
        target = _target.transform;
        thisRobort = transform.GetComponent<MyRobort>();
    }
    public void SetProperties(float _smooth, float _height, float _distanceZ, float _dispearRadius)
    {
        smooth = _smooth;
        height = _height;
        distanceZ = _distanceZ;
        dispearRadius = _dispearRadius;
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null) return;
        if (thisRobort == null) return;
        if (thisRobort.isGameOver) return;
        if (!thisRobort.isPlayer) return;

        Vector3 tempPos = new Vector3(target.position.x, height, target.position.z + distanceZ);

        // With smooth 8 at 60 frames per second, t is about 0.13, so each frame closes about 13%
        // of the remaining gap.
        transform.position = Vector3.Lerp(transform.position, tempPos, Time.deltaTime * smooth);
        if (Input.anyKey)
        {
            Vector3 lookAtTarget = new Vector3(target.position.x, transform.position.y, target.position.z);
            transform.LookAt(lookAtTarget);
        }

    }
}
