/*
 * Gives lazy access to a scene WebDataCon, found on first use and cached statically. It stores the
 * user's flag and tendency strings in PlayerPrefs so they persist between sessions.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebDataCon : MonoBehaviour
{
    static WebDataCon WebDataCon_instance { get; set; }

    public static WebDataCon WebDataCon_Instance
    {
        get
        {
            if (WebDataCon_instance == null)
            {
                WebDataCon_instance = FindObjectOfType<WebDataCon>();
            }
            return WebDataCon_instance;
        }
    }

    public string UserFlagInfo
    {
        get
        {
            // A missing key reads back as an empty string.
            return PlayerPrefs.GetString("MYFlag");
        }
        set
        {
            PlayerPrefs.SetString("MYFlag", value);
        }
    }

    public string UserTendency
    {
        get
        {
            return PlayerPrefs.GetString("UserTendency");
        }
        set
        {
            PlayerPrefs.SetString("UserTendency", value);
        }
    }
}
