/*
 * Drives the matching screen. Showing the timer panel plays its animation, then marks matching as
 * started in WebDB and refreshes the countdown text from WebDB every second until isMatchingStart
 * turns false. Hiding plays the reverse animation and deactivates the panel a second later.
 * ShowMatching asks WebDB to send the request, and the object survives scene loads while also
 * handling the exit prompt and key shortcuts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MatchingSystem : MonoBehaviour
{
    public GameObject exitGame_p;

    private RotationT rotationT;
    private WebDB webdb;

    [Header("AnimationPart")]
    public Animator matchingFinderPannelAnimator;

    private GameObject matchingObj;

    private bool isMatchingStart;
    private Coroutine showAniRoutine; 
    void Start()
    {
        // Kept across scene loads, while the references below are looked up only once, in the
        // scene where Start runs.
        DontDestroyOnLoad(this);
        rotationT =FindObjectOfType<RotationT>();
        webdb = FindObjectOfType<WebDB>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowExitGame_p();
        }
        if(Input.GetKeyDown(KeyCode.Q))
        {
            // Q only clears the flag, which ends the countdown loop within a second without
            // telling WebDB; CloseMatchingPanel does both.
            isMatchingStart = false;
        }
        if(Input.GetKeyDown(KeyCode.T))
        {
            ShowTimerPannel();
        }
        if(Input.GetKeyDown(KeyCode.E))
        {
            HideTimerPannel();
        }
    }


    public void CloseMatchingPanel()
    {
        isMatchingStart = false;
        webdb.SetMatchingInfo(isMatchingStart);

        HideTimerPannel();
    }

    #region Show and Close Timer
    public void ShowTimerPannel()
    {
        // A show or hide still running, and its countdown, give way to this one.
        StopAllCoroutines();
        showAniRoutine = StartCoroutine(SetActiveTrueAndFalse(true));
    }

    public void HideTimerPannel()
    {
        StopAllCoroutines();
        showAniRoutine = StartCoroutine(SetActiveTrueAndFalse(false));
    }


    IEnumerator SetActiveTrueAndFalse(bool _needActive)
    {
        GameObject panel = matchingFinderPannelAnimator.gameObject;


        //매칭 카운트 타이머 설정
        if (matchingObj== null)
        {
            // Cached once: the panel's first grandchild, whose own first child holds the countdown
            // Text.
            matchingObj = panel.transform.GetChild(0).GetChild(0).gameObject;
        }

        //true일 때 애니메이션 재생
        if (!panel.activeSelf)
        {
            // Activated even when hiding, so the animator can play the closing transition.
            matchingFinderPannelAnimator.gameObject.SetActive(true);
        }

        if(_needActive)
        {
            matchingFinderPannelAnimator.SetBool("showTimer", true);
        }
        else
        {
            matchingFinderPannelAnimator.SetBool("showTimer", false);
        }


        // The one-second wait lets the animation play out before the panel is deactivated or the
        // countdown starts.
        yield return new WaitForSeconds(1.0f);

        if(panel.activeSelf && !_needActive)
        {
            matchingFinderPannelAnimator.gameObject.SetActive(false);
        }

        //일정 시간이 지나고 매칭 화면일 때
       if(_needActive)
        {
            //Timer Count's Value
            yield return StartCoroutine(SetCountDown());
        }

        //작업 끝
        showAniRoutine = null;
    }
    #endregion
    #region TimerCount
    IEnumerator SetCountDown()
    {
        Text matchingCounttext = matchingObj.transform.GetChild(0).GetComponent<Text>();

        isMatchingStart = true;
        webdb.SetMatchingInfo(isMatchingStart);

        // Runs until Q or CloseMatchingPanel clears isMatchingStart, or until a later show or hide
        // calls StopAllCoroutines; shown values can lag WebDB by up to a second.
        while (true)
        {
            if (isMatchingStart == false)
                break;

            matchingCounttext.text = webdb.GetMathcingCountDown();
            yield return new WaitForSeconds(1.0f);
        }

        yield return null;
    }
    #endregion

    void ShowExitGame_p()
    {
        exitGame_p.SetActive(true);
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    public void NoExitGame()
    {
        exitGame_p.SetActive(false);
    }

    #region MatchingPannel
    public void ShowMatching()
    {
        //Client->Server 매칭 요청 변수 보내기 
        webdb.RequestMatahcing();
    }
    #endregion
}

/// <summary>
/// Holds one user's ID and coins, both as strings.
/// </summary>
public class UserMatchingInfo
{
    public string userId;
    public string userCoins;
}
