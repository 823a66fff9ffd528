/*
 * Lets a new player pick a flag and a side, then registers them with the server before moving to
 * the next scene. Start shows one flag button, and each button's ADDInitClickEvent opens the
 * confirm panel with that button's flag. ChooseYes posts the chosen flag and currentTendency,
 * which the police and thief panel buttons set, through InitUserInfo. Only a recognised reply
 * stores them in WebDataCon and loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Init : MonoBehaviour
{
    [Header("ConfirmP")]
    public GameObject PoliceP;
    public GameObject ThiefP;

    public GameObject flagPrefab;
    public GameObject flagPrefabParent;

    public GameObject confirmPanel;

    public string currentFlag;
    public string currentTendency;

    public string localInit = "https://game-server.example/Init";

    private void Start()
    {
        // Defaults to "T", so a player who never opens the police panel is sent as thief;
        // OpenPlicePanel and OpenThiefPanel overwrite it.
        currentTendency = "T";
       string tempFlag = string.Empty;
       string imgCate = string.Empty;
                //임시로 대한민국 국기 고정
                tempFlag = string.Empty + 13;
                imgCate = "Flags2/" + tempFlag;
                Sprite flagImage = Resources.Load<Sprite>(imgCate);

                // Builds the button the same way LoadFlags does, then resets local position and
                // scale, since SetParent keeps the world transform and leaves odd local values
                // under the parent.
                GameObject obj = Instantiate(flagPrefab);
                obj.AddComponent<ADDInitClickEvent>();
                obj.GetComponent<ADDInitClickEvent>().flag = tempFlag;
                obj.GetComponent<Image>().sprite = flagImage;
                obj.transform.SetParent(flagPrefabParent.transform);

                //초기화
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
    }

    private void LoadFlags()
    {
        string tempFlag = string.Empty;
        string imgCate = string.Empty;
        // Tries resource names "1" to "213"; a missing sprite falls back to a default sprite, so
        // every index still gets a button.
        for (int i = 1; i < 214; i++)
        {
            tempFlag = string.Empty + i;
            imgCate = "Flags2/" + tempFlag;
            Sprite flagImage = Resources.Load<Sprite>(imgCate);

            if (flagImage == null)
            {
                string defaultFlag = "Flags2/byungsin";
                flagImage = Resources.Load<Sprite>(defaultFlag);
            }


            GameObject obj = Instantiate(flagPrefab);
            obj.AddComponent<ADDInitClickEvent>();
            obj.GetComponent<ADDInitClickEvent>().flag = tempFlag;
            obj.GetComponent<Image>().sprite = flagImage;
            // Unlike Start, these buttons keep whatever local position and scale SetParent leaves
            // them with.
            obj.transform.SetParent(flagPrefabParent.transform);
        }

    }

    public void OpenConfirmPanel(string _flag)
    {
        currentFlag = _flag;
        confirmPanel.SetActive(true);
    }

    public void CloseConfirmPanel()
    {
        confirmPanel.SetActive(false);
    }

    public void ChooseYes()
    {
        StartCoroutine(InitUserInfo());
    }

    public void ChooseNo()
    {
        CloseConfirmPanel();
    }

    public void OpenPlicePanel()
    {
        PoliceP.SetActive(true);
        ThiefP.SetActive(false);

        currentTendency = "P";
    }

    public void OpenThiefPanel()
    {
        ThiefP.SetActive(true);
        PoliceP.SetActive(false);

        currentTendency = "T";
    }

    IEnumerator InitUserInfo()
    {
        string deviceInfo = SystemInfo.deviceUniqueIdentifier;
        WWWForm wwf = new WWWForm();
        wwf.AddField("DeviceInfo", deviceInfo);
        wwf.AddField("my_country", currentFlag);
        wwf.AddField("u_Tendency", currentTendency);
        WWW www = new WWW(localInit, wwf);
        // The coroutine resumes only once the request has finished.
        yield return www;
        Debug.Log(www.text);

        string confirmStr = www.text;
        www.Dispose();
        // Trim strips surrounding whitespace so the exact comparisons below can match; any other
        // reply leaves the player on this screen with the confirm panel still open.
        confirmStr = confirmStr.Trim();
        if (confirmStr == "Welcome Back" || confirmStr == "Succ")
        {
            WebDataCon.WebDataCon_Instance.UserFlagInfo = currentFlag;
            WebDataCon.WebDataCon_Instance.UserTendency = currentTendency;
            Debug.Log("Load S");
            // LoadScene takes effect on the next frame, so FindObjectOfType below still sees the
            // current objects; adding NetworkManager runs its Awake, which opens the socket. A
            // WebDB object has to exist at this point.
            SceneManager.LoadScene(1);
            WebDB webDB = FindObjectOfType<WebDB>();
            if (!webDB.GetComponent<NetworkManager>())
            {
                webDB.gameObject.AddComponent<NetworkManager>();
            }

        }
    }

}


public class ADDInitClickEvent : MonoBehaviour
{
    public string flag;

    private void Start()
    {
        // The listener reads flag at click time, so the value assigned right after AddComponent is
        // the one passed on.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { CallBackFunc(); });
    }

    void CallBackFunc()
    {
        // Looks up Init on every click rather than keeping a reference.
        Init init = FindObjectOfType<Init>();
        init.OpenConfirmPanel(flag);
    }
}
