using UnityEngine;

/// <summary>
/// Makes the explosion effect where a shot lands.
/// </summary>
public class TimeManager : MonoBehaviour
{
    // A prefab with a ParticleSystem.
    public GameObject explosionPrefab;
    public float explosionLifeTime = 1.5f;

    public void DoExplosion(Vector3 _point)
    {
        GameObject explosion = Instantiate(explosionPrefab);
        explosion.transform.position = _point;
        explosion.GetComponent<ParticleSystem>().Play();
        Destroy(explosion, explosionLifeTime);
    }
}
