using UnityEngine;

/// <summary>
/// Hands out the flag sprites kept under Resources/Flags2.
/// </summary>
public class RSManager : MonoBehaviour
{
    /// <summary>
    /// A flag with no sprite of its own gets the default image, as Init.LoadFlags does.
    /// </summary>
    public Sprite GetFlagSprite(string _flag)
    {
        Sprite flagImage = Resources.Load<Sprite>("Flags2/" + _flag);
        if (flagImage == null)
        {
            flagImage = Resources.Load<Sprite>("Flags2/byungsin");
        }
        return flagImage;
    }
}
