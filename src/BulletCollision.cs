using UnityEngine;

/// <summary>
/// A shot bullet: flies from its start to its target and is removed when it gets there.
/// </summary>
public class BulletCollision : MonoBehaviour
{
    public float speed = 40f;

    Vector3 target;
    bool isFlying;

    public void SetInitPosition(Vector3 _start, Vector3 _target)
    {
        transform.position = _start;
        target = _target;
        isFlying = true;
    }

    void Update()
    {
        if (!isFlying)
            return;

        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (transform.position == target)
        {
            isFlying = false;
            Destroy(gameObject);
        }
    }
}
