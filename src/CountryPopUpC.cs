/*
 * Shows one country's details in a popup and lets the player stage a coin contribution before
 * sending it. PutD_countryData stores the country and user records, clears any staged amount and
 * shows the panel. While the panel is enabled, a coroutine calls PutValues every second to fetch
 * fresh records from WebDB and redraw the labels. The three Support methods each stage a different
 * kind of contribution in givingGold, tpCount, tnCount and updatePath. CommitData sends that
 * staged state through WebDB and then clears it, and FalseExtraActive is the shared reset for the
 * staged state and the delta labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CountryPopUpC : MonoBehaviour
{
    #region INITDATA
    MstCountryInfo currentInfo;
    UserInfo userInfo;

    RSManager rsManager;
    WebDB webdb;

    // up
    [Header("UpPanel")]
    public Image countryFalg;
    public Text countryName;
    public Text countryMoney;
    public Text userNum;

    // down
    [Header("DownPanel")]
    public Text myCoins;

    // b_t
    [Header("B_title")]
    public Text PoliceManWageText;
    public Text PrisonerWageText;
    public Text TotalWageText;

    // b_d
    [Header("B_Data")]
    public Text PoliceManWageDataText;
    public Text PrisonerWageDataText;
    public Text TotalWageDataText;
    public Text TotalNationDataText;

    // mid N _ t
    [Header("midN_title")]
    public Text PoliceMenCountText;
    public Text PoliceMenPowerText;
    public Text PoliceMenMoneyText;
    public Text PrisonersCountText;

    // mid N _ d
    [Header("midN_Data")]
    public Text PoliceMenCountDataText;
    public Text PoliceMenPowerDataText;
    public Text PoliceMenMoneyDataText;
    public Text PrisonersCountDataText;

    // mid A _ t
    [Header("midA_title")]
    public Text Anti_PoliceMenCountText;
    public Text Anti_PoliceMenPowerText;
    public Text Anti_PoliceMenMoneyText;
    public Text Anti_PrisonersCountText;

    // mid A _ d
    [Header("midA_Data")]
    public Text Anti_PoliceMenCountDataText;
    public Text Anti_PoliceMenPowerDataText;
    public Text Anti_PoliceMenMoneyDataText;
    public Text Anti_PrisonersCountDataText;

    // extra
    [Header("ExtraDataText")]
    public Text CountryMoneyExtraText;
    public Text PrisonersCountExtraDataText;
    public Text Anti_PrisonersCountExtraDataText;
    #endregion

    /// <summary>
    /// Coins staged for the next commit. PutValues and the Support methods show it in brackets
    /// after the player's coin count, and FalseExtraActive sets it back to zero.
    /// </summary>
    public int givingGold = 0;
    /// <summary>
    /// Staged change counts for the two sides. The police and anti-police methods move them in
    /// opposite directions, so one can go negative, and the labels show them through Mathf.Abs.
    /// </summary>
    public int tpCount = 0;
    public int tnCount = 0;


    /// <summary>
    /// Which kind of contribution is staged: "sc", "tp" or "tn". It is set by whichever Support
    /// method last got past its early returns, and CommitData refuses to send while it is empty or
    /// null.
    /// </summary>
    public string updatePath;

    Coroutine InfoWithInterval;


    /// <summary>
    /// Each call raises the staged gift by 1000, capped at the player's coins, and clears any
    /// staged side counts. With 2500 coins, three presses give 1000, 2000, then 2500. With 0 coins
    /// it returns before staging anything, and int.Parse throws if u_coins is not a whole number.
    /// </summary>
    public void SupportToCountry()
    {
        if(!CountryMoneyExtraText.IsActive())
        {
            CountryMoneyExtraText.gameObject.SetActive(true);
        }

        int mycoins = int.Parse(userInfo.u_coins);
        if (mycoins == 0)
            return;

        updatePath = "sc";
        givingGold += 1000;
        tpCount = 0;
        tnCount = 0;

        if(mycoins <= givingGold)
        {
            givingGold = mycoins;
        }

        // GetMycoinsString drops the previous bracketed amount, so repeated presses replace the
        // suffix instead of stacking it.
        myCoins.text = "" + GetMycoinsString(myCoins.text) +"("+Mathf.Abs(givingGold)+")";

        CountryMoneyExtraText.text = "+" + givingGold;
        PrisonersCountExtraDataText.text = string.Empty;
        Anti_PrisonersCountExtraDataText.text = string.Empty;

    }

    /// <summary>
    /// Stages one more side-TP unit at 2000 coins each. givingGold is recomputed from tpCount, then
    /// one unit is added only if the total stays within the player's coins. Example: tpCount 1 with
    /// 5000 coins gives 2000 + 2000 = 4000, which fits, so tpCount becomes 2, tnCount -2 and
    /// givingGold 4000. A further press would need 6000, so the values stay at 4000.
    /// </summary>
    public void SupportToPolice()
    {
        if (!CountryMoneyExtraText.IsActive())
        {
            CountryMoneyExtraText.gameObject.SetActive(true);
        }

        if (!PrisonersCountExtraDataText.IsActive())
        {
            PrisonersCountExtraDataText.gameObject.SetActive(true);
        }

        if (!Anti_PrisonersCountExtraDataText.IsActive())
        {
            Anti_PrisonersCountExtraDataText.gameObject.SetActive(true);
        }

        int tp = int.Parse(currentInfo.TPCount);
        int tn = int.Parse(currentInfo.TNCount);

        int mycoins = int.Parse(userInfo.u_coins);

        
        if (tn == 0)
            return;


        // tpCount may never exceed the country's TN count; once they are equal, further presses
        // change nothing.
        if (tn <= tpCount)
            return;



        updatePath = "tp";
        givingGold = tpCount * (2000);

        if (((givingGold) + (2000)) <= mycoins)
        {
            tpCount++;
            tnCount--;
            givingGold += 2000;

        }

        myCoins.text = "" + GetMycoinsString(myCoins.text) + "(" + Mathf.Abs(givingGold) + ")";
        CountryMoneyExtraText.text = "+" + Mathf.Abs(givingGold);
        PrisonersCountExtraDataText.text = "+ " + Mathf.Abs(tpCount);
        Anti_PrisonersCountExtraDataText.text = "- " + Mathf.Abs(tnCount);
    }

    /// <summary>
    /// Mirror of SupportToPolice: raises tnCount and lowers tpCount, capped by the country's TP
    /// count and priced at 2000 coins per unit.
    /// </summary>
    public void SupportToAntiPolice()
    {
        if (!CountryMoneyExtraText.IsActive())
        {
            CountryMoneyExtraText.gameObject.SetActive(true);
        }

        if (!PrisonersCountExtraDataText.IsActive())
        {
            PrisonersCountExtraDataText.gameObject.SetActive(true);
        }

        if (!Anti_PrisonersCountExtraDataText.IsActive())
        {
            Anti_PrisonersCountExtraDataText.gameObject.SetActive(true);
        }

        int tp = int.Parse(currentInfo.TPCount);
        int tn = int.Parse(currentInfo.TNCount);

        int mycoins = int.Parse(userInfo.u_coins);


        

        if (tp == 0)
            return;


        if (tp <= tnCount)
            return;


        updatePath = "tn";
        givingGold = tnCount * (2000);

        if (((givingGold) + (2000)) <= mycoins)
        {
            tnCount++;
            tpCount--;
            givingGold += 2000;

        }

        myCoins.text = "" + GetMycoinsString(myCoins.text) + "(" + Mathf.Abs(givingGold) + ")";
        CountryMoneyExtraText.text = "+" + Mathf.Abs(givingGold);

        // The minus and plus signs are fixed text; Mathf.Abs keeps the negative counter from
        // showing a double sign.
        PrisonersCountExtraDataText.text = "- " + Mathf.Abs(tpCount);
        Anti_PrisonersCountExtraDataText.text = "+ " + Mathf.Abs(tnCount);
    }

    /// <summary>
    /// Returns the text before the first bracket. Split removes the bracket characters themselves,
    /// so whereNum stays 0 and only parts[0] is kept. For example, "My Coins : 5000(1000)" yields
    /// "My Coins : 5000", and text without brackets comes back whole.
    /// </summary>
    string GetMycoinsString(string _myCoinsText)
    {
        string[] parts = _myCoinsText.Split('(', ')');

        int whereNum = 0;
        for(int i = 0; i < parts.Length; i++)
        {
            if(parts[i] == "(")
            {
                whereNum = i;
            }
        }

        string returnStr = string.Empty;

        for (int i = 0; i < parts.Length; i++)
        {
            if(i <= whereNum)
            {
                returnStr += parts[i];
            }
        }

        return returnStr;
    }

    /// <summary>
    /// Sends the staged contribution and the player's power to WebDB, then clears the staged state
    /// and hides the delta labels. Nothing is sent when no path is staged or givingGold is zero.
    /// </summary>
    public void CommitData()
    {
        if (updatePath == string.Empty || updatePath == null)
        {
            Debug.Log("Path Nothing");
            return;
        }

        if (Mathf.Abs(givingGold) <= 0)
        {
            return;
        }


        int power = CalUserPower();
        webdb.CallUpdateByUsers(currentInfo.CountryFlag , givingGold , power , updatePath , tpCount.ToString() , tnCount.ToString());

        FalseExtraActive();
    }

    /// <summary>
    /// Power is 100 times the player's own TN count when their tendency is "T", and 100 times their
    /// TP count otherwise, with a floor of 1. Example: tendency "T" with u_TNCount "3" gives 300; a
    /// count of 0 gives 1.
    /// </summary>
    int CalUserPower()
    {
        int returnINT = 0;

        string userGiveGold = userInfo.uc_gv_coins;
        string userTendency = userInfo.u_Tendency;
        string userTP = userInfo.u_TPCount;
        string userTN = userInfo.u_TNCount;
        int userGiveGold_INT = int.Parse(userGiveGold);
        int userTP_INT = int.Parse(userTP);
        int userTN_INT = int.Parse(userTN);

        if (userTendency == "T")
        {
            returnINT = 100 * userTN_INT;
        }
        else
        {
            returnINT = 100 * userTP_INT;
        }



        if(returnINT == 0)
        {
            returnINT = 1;
        }

        return returnINT;

    }

    #region GetInfoAgain
    /// <summary>
    /// Stops the refresh loop whenever the popup is hidden, including the deactivation done in
    /// Start.
    /// </summary>
    private void OnDisable()
    {
        StopCoroutine(InfoWithInterval);
    }

    /// <summary>
    /// Each enable starts a fresh refresh loop and OnDisable stops it, so enable and disable stay
    /// paired.
    /// </summary>
    private void OnEnable()
    {
        InfoWithInterval = StartCoroutine(GetInfoAgain());
    }

    /// <summary>
    /// Waits before the first refresh. This lets the brief enable before Start deactivates the
    /// object end before PutValues needs webdb, rsManager and currentInfo.
    /// </summary>
    IEnumerator GetInfoAgain()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);
            PutValues();
        }
    }
    #endregion


    public void ResetAllText()
    {
        FalseExtraActive();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Looked up once here; PutValues and CommitData depend on both.
        rsManager = FindObjectOfType<RSManager>();
        webdb = FindObjectOfType<WebDB>();

        // The popup starts hidden; PutD_countryData is what shows it.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the staged contribution and hides the three delta labels. It is used after a commit,
    /// on reset and whenever new country data arrives.
    /// </summary>
    public void FalseExtraActive()
    {
        givingGold = 0;
        tpCount = 0;
        tnCount = 0;
        updatePath = string.Empty;

        CountryMoneyExtraText.gameObject.SetActive(false);
        PrisonersCountExtraDataText.gameObject.SetActive(false);
        Anti_PrisonersCountExtraDataText.gameObject.SetActive(false);
    }

    // get cur data from webdb
    public void ShowUPWithData(WebDB _webdb, string _flag)
    {
        _webdb.GetDetailCountryInfo(_flag , this);
    }

    /// <summary>
    /// Receives the records, drops any contribution staged for the previous country, fills the
    /// labels and shows the popup. Showing it triggers OnEnable, which starts the one-second
    /// refresh.
    /// </summary>
    public void PutD_countryData(MstCountryInfo _mstCountry , UserInfo _userInfo)
    {
        currentInfo = _mstCountry;
        userInfo = _userInfo;

        Debug.Log("here :: coins :: " + userInfo.u_coins);


        FalseExtraActive();

        if (currentInfo != null)
            PutValues();



        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Refetches the user record and the country record for the current flag from WebDB on every
    /// call, so currentInfo must already be set. The staged givingGold is a field, so it survives
    /// each refresh.
    /// </summary>
    void PutValues()
    {
        userInfo = webdb.GetUserInfoMST();

        string flagNum = currentInfo.CountryFlag.ToString();
        currentInfo = webdb.CallCurrentMSTCountry(flagNum);



        countryFalg.sprite = rsManager.GetFlagSprite(flagNum);
        // u_coins has no brackets, so GetMycoinsString returns it whole before the staged amount
        // is appended.
        myCoins.text = "My Coins : " + GetMycoinsString(userInfo.u_coins) + "(" + Mathf.Abs(givingGold) + ")";

        countryName.text = flagNum + ". " + currentInfo.CountryNameE;
        countryMoney.text = currentInfo.CountryTCoins + " Coins";
        userNum.text = currentInfo.UCount;


        PoliceManWageDataText.text = currentInfo.PWage;
        PrisonerWageDataText.text = currentInfo.AnitiWage;
        TotalWageDataText.text = currentInfo.TWage;
        TotalNationDataText.text = currentInfo.TTCount;

        PoliceMenCountDataText.text = currentInfo.UCount;
        PoliceMenPowerDataText.text = currentInfo.Pow;
        PoliceMenMoneyDataText.text = currentInfo.Coins;
        PrisonersCountDataText.text = currentInfo.TPCount;

        Anti_PoliceMenCountDataText.text = currentInfo.antiCount;
        Anti_PoliceMenPowerDataText.text = currentInfo.AntiPow;
        Anti_PoliceMenMoneyDataText.text = currentInfo.AntiCoins;
        Anti_PrisonersCountDataText.text = currentInfo.TNCount;
    }


}
