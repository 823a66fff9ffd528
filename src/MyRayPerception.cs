using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A helper class to collect rays perception for Humanlike
/// </summary>
public class MyRayPerception : MonoBehaviour
{
    /// <summary>
    /// Both buffers are reused: each call returns the same list and clears it first, and
    /// PerceiveVect clears the hit points Perceive collected.
    /// </summary>
    List<float> perceptionBuffer = new List<float>();
    List<Vector3> perceptionBufferVector = new List<Vector3>();


    private Vector3 endPosition;
    private RaycastHit hit;

    /// <summary>
    /// Creates perception vector to be used as part of an observation of an agent.
    /// </summary>
    /// <param name="rayDistance">Radius of rays</param>
    /// <param name="rayAngles">Anlges of rays (starting from (1,0) on unit circle).</param>
    /// <param name="detectableObjects">List of tags which correspond to object types agent can see</param>
    /// <param name="startOffset">Starting height offset of ray from center of agent.</param>
    /// <param name="endOffset">Ending height offset of ray from center of agent.</param>
    /// <returns></returns>
    public List<float> Perceive(float rayDistance, float[] rayAngles,
        string[] detectableObjects, float startOffset, float endOffset)
    {
        perceptionBuffer.Clear();
        perceptionBufferVector.Clear();
        // For each ray sublist stores categorial information on detected object
        // along with object distance.
        foreach (float angle in rayAngles)
        {

            // endPosition is a direction; its world y becomes endOffset, so rayDistance 10 with
            // endOffset -1 tilts the cast down about 5.7 degrees.
            endPosition = transform.TransformDirection(PolarToCartesian(rayDistance, angle));
            endPosition.y = endOffset;
            if (Application.isEditor)
            {
                Debug.DrawRay(transform.position + new Vector3(0f, startOffset, 0f), endPosition, Color.white, 0.01f, true);
            }

            // Per ray: one slot per tag, then a miss flag, then normalised distance; 2 tags and 3
            // angles give 12 floats.
            var rayPerceptionOutput = new float[detectableObjects.Length + 2];

            if (Physics.SphereCast(transform.position +
                new Vector3(0f, startOffset, 0f), 0.5f, endPosition, out hit, rayDistance))
            {
                // A hit on an untagged object leaves all slots 0, including the miss flag.
                for (int i = 0; i < detectableObjects.Length; i++)
                {
                    if (hit.collider.gameObject.CompareTag(detectableObjects[i]))
                    {
                        rayPerceptionOutput[i] = 1;
                        // Distance as a fraction of rayDistance: a hit 3 units away with
                        // rayDistance 10 gives 0.3.
                        rayPerceptionOutput[detectableObjects.Length + 1] = hit.distance / rayDistance;
                        perceptionBufferVector.Add(hit.point);
                        break;
                    }
                }
            }
            else
            {
                rayPerceptionOutput[detectableObjects.Length] = 1f;
            }
            perceptionBuffer.AddRange(rayPerceptionOutput);
        }
        return perceptionBuffer;
    }

    public List<Vector3> PerceiveVect(float rayDistance, float[] rayAngles, string[] detectableObjects, float startOffset, float endOffset)
    {
        perceptionBufferVector.Clear();
        // For each ray sublist stores categorial information on detected object
        // along with object distance.
        foreach (float angle in rayAngles)
        {
            endPosition = transform.TransformDirection(PolarToCartesian(rayDistance, angle));
            endPosition.y = endOffset;
            if (Application.isEditor)
            {
                Debug.DrawRay(transform.position + new Vector3(0f, startOffset, 0f), endPosition, Color.white, 0.01f, true);
            }
            
            if (Physics.SphereCast(transform.position + new Vector3(0f, startOffset, 0f), 0.5f, endPosition, out hit, rayDistance))
            {
                // Only tagged hits are kept, so entries need not line up with rayAngles.
                for (int i = 0; i < detectableObjects.Length; i++)
                {
                    if (hit.collider.gameObject.CompareTag(detectableObjects[i]))
                    {
                        perceptionBufferVector.Add(hit.point);
                        break;
                    }
                }
            }
        }
        return perceptionBufferVector;
    }

    /// <summary>
    /// Converts polar coordinate to cartesian coordinate.
    /// </summary>
    public static Vector3 PolarToCartesian(float radius, float angle)
    {
        //using (Transform.TransformDirection()) you can tilt the rays!
        float x = radius * Mathf.Cos(DegreeToRadian(angle));
        float z = radius * Mathf.Sin(DegreeToRadian(angle));
        // Angle 0 points along local +X and 90 along +Z; radius 10 at 90 gives (0, 0, 10).
        return new Vector3(x, 0f, z);
    }

    /// <summary>
    /// Converts degrees to radians.
    /// </summary>
    public static float DegreeToRadian(float degree)
    {
        return degree * Mathf.PI / 180f;
    }
}
