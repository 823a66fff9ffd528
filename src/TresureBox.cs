using UnityEngine;

/// <summary>
/// Added by ItemAuto to boxes tagged tresure_box. Once open, its coin shows and spins and
/// FieldOfView stops listing it.
/// </summary>
public class TresureBox : MonoBehaviour
{
    public bool isDone;

    public void IsOpen()
    {
        isDone = true;
        GetComponent<ItemAuto>().isDone = true;
    }
}
