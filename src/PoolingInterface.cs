using UnityEngine;

/// <summary>
/// Base of the objects DataPooling hands out again: told which row folder fired them.
/// </summary>
public abstract class PoolingInterface : MonoBehaviour
{
    public abstract void PoolingGoFireBack(string _dirName);
}
