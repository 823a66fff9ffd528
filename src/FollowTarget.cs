/*
 * Moves a camera toward a fixed offset from a target each frame and points it at the target. The
 * offset side comes from the object's cached name: SubLeft, SubRight, SubBack or, for any other
 * name, the main offset. Callers supply the target and the smoothing, height and distance values,
 * and must call GetName for the side to apply. CameraTurnOn starts a loop that every 0.3 s makes
 * wall-tagged objects near the camera translucent and restores the ones no longer near.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    Transform target;

    float smooth, height, distanceZ, dispearRadius;
    List<GameObject> fadedWalls = new List<GameObject>();

    CameraController myParentC;
    string cameraName;

    void Start()
    {
        myParentC = transform.parent.GetComponent<CameraController>();
    }

    public void CameraTurnOn()
    {
        StartCoroutine(ShowAndHide());
    }

    public void SetTarget(GameObject _target)
    {
        target = _target.transform;
    }

    public void GetName()
    {
        // Until this runs, cameraName is null, which falls through to the main offset in Update.
        cameraName = this.transform.name;
    }

    public void SetProperties(float _smooth, float _height, float _distanceZ, float _dispearRadius)
    {
        smooth = _smooth;
        height = _height;
        distanceZ = _distanceZ;
        dispearRadius = _dispearRadius;
    }

    void Update()
    {
        if (target == null) return;

        if (cameraName == "SubLeft")
        {
            CameraMovementForLeft();
        }
        else if (cameraName == "SubRight")
        {
            CameraMovementForRight();
        }
        else if (cameraName == "SubBack")
        {
            CameraMovementForBack();
        }
        else
        {
            CameraMovementForMain();
        }

        transform.LookAt(target);
    }

    void CameraMovementForBack()
    {
        float playerTargetX = target.position.x;
        float playerTargetZ = target.position.z;

        // Height is an absolute world Y, not an offset from the target.
        Vector3 Destination = new Vector3(playerTargetX, height, playerTargetZ - distanceZ);

        // Lerping by deltaTime*smooth each frame closes that fraction of the remaining gap. With
        // smooth 5 at 60 fps that is about 8% per frame, so the camera eases in rather than moving
        // at constant speed.
        transform.position = Vector3.Lerp(transform.position, Destination, Time.deltaTime * smooth);
    }

    void CameraMovementForRight()
    {
        float playerTargetX = target.position.x;
        float playerTargetZ = target.position.z;

        Vector3 Destination = new Vector3(playerTargetX - distanceZ, height, playerTargetZ);

        transform.position = Vector3.Lerp(transform.position, Destination, Time.deltaTime * smooth);
    }

    void CameraMovementForLeft()
    {
        float playerTargetX = target.position.x;
        float playerTargetZ = target.position.z;

        Vector3 Destination = new Vector3(playerTargetX + distanceZ, height, playerTargetZ);

        transform.position = Vector3.Lerp(transform.position, Destination, Time.deltaTime * smooth);
    }

    void CameraMovementForMain()
    {
        float playerTargetX = target.position.x;
        float playerTargetZ = target.position.z;

        Vector3 Destination = new Vector3(playerTargetX, height, playerTargetZ + distanceZ);

        transform.position = Vector3.Lerp(transform.position, Destination, Time.deltaTime * smooth);
    }

    IEnumerator ShowAndHide()
    {
        while (true)
        {
            yield return new WaitForSeconds(.3f);
            ShowAndHideWalls();
        }
    }

    void ShowAndHideWalls()
    {
        // The sphere cast starts at the camera and moves up by dispearRadius, so it catches walls
        // around the camera itself.
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, dispearRadius, Vector3.up, dispearRadius);
        List<GameObject> target_list = new List<GameObject>();

        for (int i = 0; i < hits.Length; i++)
        {
            GameObject collider_GameObj = hits[i].collider.gameObject;

            if (collider_GameObj.tag == "wall")
            {
                target_list.Add(collider_GameObj);
            }
        }

        for (int i = 0; i < target_list.Count; i++)
        {
            // Reading Renderer.material gives the renderer its own material instance, so only this
            // wall's colour changes. The colour is forced to white with 30% alpha.
            target_list[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, .3f);
        }

        ComeBackRenderersNew(target_list); //older object off
    }

    void ComeBackRenderersNew(List<GameObject> _currentHitList)
    {
        // Walls that were faded last time and are no longer hit get full alpha again.
        if (fadedWalls.Count > 0)
        {
            foreach (GameObject wall in fadedWalls)
            {
                if (!_currentHitList.Contains(wall))
                {
                    wall.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
                }
            }
        }

        // The current list replaces the old one, so the next pass restores only walls faded this
        // time.
        fadedWalls = _currentHitList;
    }
}
