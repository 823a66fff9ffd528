using UnityEngine;

/// <summary>
/// The cube bullet of the cube field. A reused copy crosses the field along its row's direction
/// and is parked (inactive) once it has left the field.
/// </summary>
public class BulletFoward : PoolingInterface
{
    public bool ReadyForStarting;
    public float speed = 20f;
    // Half the width of the field; the rows stand at ±50.
    public float fieldHalfSize = 55f;

    Vector3 direction;

    void Start()
    {
        ReadyForStarting = true;
    }

    public override void PoolingGoFireBack(string _dirName)
    {
        switch (_dirName)
        {
            case "Dir_right":
                direction = Vector3.left;
                break;
            case "Dir_left":
                direction = Vector3.right;
                break;
            case "Dir_forward":
                direction = Vector3.forward;
                break;
            case "Dir_back":
                direction = Vector3.back;
                break;
        }
    }

    void Update()
    {
        if (direction == Vector3.zero)
            return;

        transform.position += direction * speed * Time.deltaTime;
        if (Mathf.Abs(transform.position.x) > fieldHalfSize || Mathf.Abs(transform.position.z) > fieldHalfSize)
        {
            direction = Vector3.zero;
            gameObject.SetActive(false);
        }
    }
}
