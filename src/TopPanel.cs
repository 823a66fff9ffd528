/*
 * Refreshes the top status panel once a second from WebDB data. When both the user's country and
 * the country flag are present, it fills the labels and then animates the shown wage and coin
 * numbers toward their new values, with sounds. The counters read their current value back from
 * their own Text, so these texts must hold plain integers. Each animation is awaited, so the next
 * poll waits until both finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour
{
    UISoundMM uisoundmm;

    WebDB webdb;

    MstCountryInfo myCountryInfo;
    UserInfo TuserInfo;

    [Header("Text")]
    public Text CountryMoneyText;
    public Text PoliceAndAnit_MoneyText;
    public Text MyCoinsText;

    [Header("TextData")]
    public Text CountryMoneyDataText;
    public Text PoliceAndAnit_MoneyDataText;
    public Text MyCoinsDataText;

    [Header("MYINFO TEXT")]
    public Text MyPowerText;
    public Text MyTendencyText;
    public Text MyWageText;
    public Text PrisonerorAnti_PrisonerCountText;
    public Text CountryNationCountText;

    [Header("MYINFO DATA")]
    public Text MyPowerDataText;
    public Text MyTendencyDataText;
    public Text MyWageDataText;
    public Text PrisonerorAnti_PrisonerCountDataText;
    public Text CountryNationCountDataText;

    [Header("EXTRA")]
    public Text connectorsCount;

    void Start()
    {
        webdb = FindObjectOfType<WebDB>();
        // The sound player is looked up after this coroutine starts, but the loop first uses it
        // only after a one-second wait.
        StartCoroutine(SetItems());
        uisoundmm = FindObjectOfType<UISoundMM>();
        // Seeds the counters with 0 so the first int.Parse in the animations succeeds.
        MyWageDataText.text = "" + 0;
        MyCoinsDataText.text = "" + 0;
    }

    IEnumerator SetItems()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            TuserInfo = webdb.GetUserInfoMST();
            myCountryInfo = webdb.GetMyCountryInfo();

            if (TuserInfo.my_country != null && myCountryInfo.CountryFlag != null)
            {
                SetAllData();

                yield return StartCoroutine(SetAdditionalValues(TuserInfo.additionalCoins)); // MyWage
                yield return StartCoroutine(SetNewMyCoinsByChecking());                      // MyCoins
            }
        }
    }

    IEnumerator SetNewMyCoinsByChecking()
    {
        int currentMyCoins = int.Parse(MyCoinsDataText.text);
        int compareU_Coins = int.Parse(TuserInfo.u_coins);
        int gapWithCoins = Mathf.Abs(currentMyCoins - compareU_Coins);

        int changeValue = 1;

        if (gapWithCoins != 0)
        {
            uisoundmm.S_Play_CoinsUP();
        }

        while (true)
        {
            currentMyCoins = int.Parse(MyCoinsDataText.text);
            // The target is re-read every step, so a change in TuserInfo.u_coins during the count
            // is followed.
            compareU_Coins = int.Parse(TuserInfo.u_coins);
            gapWithCoins = Mathf.Abs(currentMyCoins - compareU_Coins);


            // The step shrinks with the gap and is always smaller than it, so the count never
            // overshoots. From 0 to 12345 it moves 1000 per frame up to 3000, 500 up to 7500, 50
            // up to 11850, then 1 per frame.
            if (gapWithCoins > 100000)
            {
                changeValue = 10000;
            }
            else if (gapWithCoins > 10000)
            {
                changeValue = 1000;
            }
            else if (gapWithCoins > 5000)
            {
                changeValue = 500;
            }
            else if (gapWithCoins > 500)
            {
                changeValue = 50;
            }
            else
            {
                changeValue = 1;
            }


            // Each step waits for the end of a frame, so the count moves once per frame. On
            // reaching the target the looping coin sound is stopped.
            if (currentMyCoins != compareU_Coins)
            {
                if (currentMyCoins > compareU_Coins)
                {
                    yield return new WaitForEndOfFrame();
                    currentMyCoins -= changeValue;
                    MyCoinsDataText.text = "" + currentMyCoins;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                    currentMyCoins += changeValue;
                    MyCoinsDataText.text = "" + currentMyCoins;
                }
            }
            else
            {
                MyCoinsDataText.text = "" + compareU_Coins;
                break;
            }
        }

        uisoundmm.S_Play_Stop_CoinsUp();

        yield return null;
    }

    IEnumerator SetAdditionalValues(string _additionalValue)
    {
        int newMyWage = int.Parse(_additionalValue);
        int shownWage = int.Parse(MyWageDataText.text);
        int wageGap = newMyWage - shownWage;
        int incrementValue = 2;

        if (wageGap != 0)
        {
            uisoundmm.S_GetMyWage();
        }

        if (wageGap > 1000)
        {
            // Large raises finish in about 100 frames: a gap of 5000 steps by 50. Smaller raises
            // step by 2 and can pass the target by one before the final assignment fixes it.
            incrementValue = (wageGap / 100);
        }

        // For a drop or no change this only waits a frame. The loop then adds one step, which
        // already meets the target, so the text snaps to the new wage.
        if (wageGap <= 0)
        {
            MyWageDataText.text = "" + MyWageDataText.text;
            yield return null;
        }

        while (true)
        {
            yield return new WaitForEndOfFrame();

            shownWage += incrementValue;
            MyWageDataText.text = "" + shownWage;

            if (shownWage >= newMyWage)
            {
                MyWageDataText.text = "" + newMyWage;
                break;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Set TopMenuPanels Text
    /// </summary>
    void SetAllData()
    {
        string T_WorkTendency = string.Empty;
        string T_displaySum = string.Empty;
        string T_display = TuserInfo.u_TPCount + " / " + TuserInfo.u_TNCount;


        // Any tendency other than "T" is shown as Police.
        if (TuserInfo.u_Tendency == "T")
        {
            T_WorkTendency = "Theives";
            T_displaySum = TuserInfo.u_AnitiWage;
        }
        else
        {
            T_WorkTendency = "Police";
            T_displaySum = TuserInfo.u_PWage;
        }

        CountryMoneyDataText.text = myCountryInfo.CountryTCoins; // Country TGetCoins
        PoliceAndAnit_MoneyDataText.text = myCountryInfo.TPCount + " / " + myCountryInfo.TNCount; // Contry Anit or police count

        MyPowerDataText.text = TuserInfo.ut_contribution;
        MyTendencyDataText.text = T_WorkTendency;
        PrisonerorAnti_PrisonerCountDataText.text = T_display;
        CountryNationCountText.text = "Coins to my Country";
        CountryNationCountDataText.text = TuserInfo.uc_gv_coins;

        // The connector count is fetched from WebDB on each refresh.
        connectorsCount.text = "Connectors : " + webdb.GetConnectorsCount();
    }
}
