/*
 * Each frame, when a target is set, pulls this object toward it and turns it to face the
 * destination.
 */
using UnityEngine;

public class CircleFollow : MonoBehaviour {

    public Transform target; // 원점 오브젝트
    public Transform destination; //바라보는곳

    void Update()
    {
        if (target == null)
        {
            return;
        }

        // Lerp clamps its factor to 1, so at 100 fps or slower this snaps straight onto the
        // target.
        Vector3 targetPos = target.position;
        // 인터폴레이션
        transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime *100);

        transform.LookAt(destination);

    }

}
