/*
 * Keeps one integer map setting in PlayerPrefs under the key "MapInfo", on an object kept across
 * scene loads.
 */
using UnityEngine;

public class DataConroller : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }
    public int MapInfo
    {
        get
        {
            return PlayerPrefs.GetInt(nameof(MapInfo));
        }
        set
        {
            PlayerPrefs.SetInt(nameof(MapInfo), value);
        }
    }
}
