/*
 * Holds the game's country and user data in static fields and exchanges it with web services
 * through coroutines that POST forms. Country lists arrive either already parsed through
 * PushCountryData or as '$'-separated text. User info arrives either through PushUserInfo or from
 * a request keyed by the device identifier, and both paths also fill myCountryInfo for the user's
 * country. Write requests send the device identifier with gold or power changes. The update and
 * matching calls drive a RotationT loading indicator that Start must have found first, and a
 * stored Coroutine handle keeps matching requests from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Summary row for one country, used by the list views; every field keeps the server's text as a
/// string, including counts and coins.
/// </summary>
public class NormalCountry
{
    public string classification;
    public string nameK;
    public string nameE;
    public string flag;
    public string nation;
    public string tendency;
    public string coins;
}

/// <summary>
/// Full record of one country; its field order matches the 24 '$'-separated pieces that
/// SelectDetailCountryInfo reads by position.
/// </summary>
public class MstCountryInfo
{
    public string B_classification;
    public string CountryNameK;
    public string CountryNameE;
    public string CountryFlag;
    public string TUCount;
    public string Tendency;

    public string PolicePower;
    public string PrisonerPower;

    public string TPCount;
    public string TNCount;
    public string TTCount;

    public string PolicianPow;
    public string antiCount;

    public string PWage;
    public string AnitiWage;
    public string TWage;

    public string AntiUCount;
    public string AntiPow;
    public string AntiCoins;

    public string UCount;
    public string Pow;
    public string Coins;

    public string TTCoins;
    public string CountryTCoins;
}

/// <summary>
/// Per-device user record; GetUserInfo fills my_country through mc_country from the first 12 reply
/// pieces in declaration order, leaving deviceInfo and additionalCoins unset.
/// </summary>
public class UserInfo
{
    public string deviceInfo;
    public string my_country;
    public string ut_contribution;

    public string uc_gv_coins;
    public string uc_gg_coins;

    public string u_Tendency;

    public string u_TPCount;
    public string u_TNCount;
    public string u_antiCount;

    public string u_AnitiWage;
    public string u_PWage;
    public string u_coins;
    public string mc_country;

    public string additionalCoins;//오직 업데이트 전용
}

public class WebDB : MonoBehaviour {
    
    //  국가 정보(메인UI selecting 돋보기 팝업과 선택 팝업의 누적 출력값)
    public static List<NormalCountry> countryList = new List<NormalCountry>();
    /// <summary>
    /// These lists are static, so every WebDB instance shares them and they persist across scenes;
    /// loaders replace a list with a new one rather than editing it in place.
    /// </summary>
    public static List<MstCountryInfo> MSTcountryList = new List<MstCountryInfo>();

    // 현재 유저가 선택한 국가 정보 Main에 사용
    public static MstCountryInfo myCountryInfo = new MstCountryInfo();

    // 유저 정보
    public static UserInfo TuserInfo = new UserInfo();


    /// <summary>
    /// Builds a summary and a full record from each element, then swaps in both lists only after
    /// the loop completes. The summary's nation comes from the element's TTCount and its coins from
    /// CountryTCoins.
    /// </summary>
    public void PushCountryData(normalCuntS[] arrCountry)
    {
        List<NormalCountry> tempCountry = new List<NormalCountry>();
        List<MstCountryInfo> tempMstCountryInfo = new List<MstCountryInfo>();
        for (int i = 0; i < arrCountry.Length; i++)
        {
            NormalCountry nl = new NormalCountry();
            nl.classification = arrCountry[i].B_classification;
            nl.nameK = arrCountry[i].CountryNameK;
            nl.nameE = arrCountry[i].CountryNameE;
            nl.flag = arrCountry[i].CountryFlag;
            nl.nation = arrCountry[i].TTCount;
            nl.tendency = arrCountry[i].Tendency;
            nl.coins = arrCountry[i].CountryTCoins;
            tempCountry.Add(nl);


            MstCountryInfo msci = new MstCountryInfo();

            msci.B_classification = arrCountry[i].B_classification;
            msci.CountryNameK = arrCountry[i].CountryNameK;
            msci.CountryNameE = arrCountry[i].CountryNameE;
            msci.CountryFlag = arrCountry[i].CountryFlag;
            msci.TUCount = arrCountry[i].TUCount;
            msci.Tendency = arrCountry[i].Tendency;
            msci.PolicePower = arrCountry[i].PolicePower;
            msci.PrisonerPower = arrCountry[i].PrisonerPower;
            msci.TPCount = arrCountry[i].TPCount;
            msci.TNCount = arrCountry[i].TNCount;
            msci.TTCount = arrCountry[i].TTCount;
            msci.PolicianPow = arrCountry[i].PolicianPow;
            msci.antiCount = arrCountry[i].antiCount;
            msci.PWage = arrCountry[i].PWage;
            msci.AnitiWage = arrCountry[i].AnitiWage;
            msci.TWage = arrCountry[i].TWage;
            msci.AntiUCount = arrCountry[i].AntiUCount;
            msci.AntiPow = arrCountry[i].AntiPow;
            msci.AntiCoins = arrCountry[i].AntiCoins;
            msci.UCount = arrCountry[i].UCount;
            msci.Pow = arrCountry[i].Pow;
            msci.Coins = arrCountry[i].Coins;
            msci.TTCoins = arrCountry[i].TTCoins;
            msci.CountryTCoins = arrCountry[i].CountryTCoins;

            tempMstCountryInfo.Add(msci);



        }
        MSTcountryList = tempMstCountryInfo;
        countryList = tempCountry;
    }

    /// <summary>
    /// Returns the shared list itself, so any change a caller makes alters the stored country data.
    /// </summary>
    public List<NormalCountry> CallCountryData()
    {
        return countryList;
    }

    /// <summary>
    /// Scans every entry without stopping, so with duplicate flags the last match wins. With no
    /// match it returns a fresh record whose fields are all null, never null itself.
    /// </summary>
    public MstCountryInfo CallCurrentMSTCountry(string _flag)
    {
        MstCountryInfo temp = new MstCountryInfo();
        List<MstCountryInfo> tempCountryInfo = MSTcountryList;
        for (int i = 0; i < tempCountryInfo.Count; i++)
        {
            if(tempCountryInfo[i].CountryFlag == _flag)
            {
                temp = tempCountryInfo[i];
            }
        }
        return temp;
    }


    // 게임센터 연결 여부 파악
    public static string connectorsCount;
    /// <summary>
    /// connectorsCount is static, so every WebDB instance reads and writes the same string.
    /// </summary>
    public string GetConnectorsCount()
    {
        return connectorsCount;
    }
    public void SetConnectorsCount(string _str)
    {
        connectorsCount = _str;
    }



    /// <summary>
    /// Keeps this object when scenes change, so its running coroutines and its non-static matching
    /// state outlive the scene that started them.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

	/// <summary>
	/// Looks up the scene's RotationT and MatchingSystem once. SetUpdateByUsers and
	/// RequestMatchingSystem use them, so neither may run before Start, and the references are not
	/// looked up again after later scene loads.
	/// </summary>
	void Start ()
    {
        rotationT = FindObjectOfType<RotationT>();
        msSystem = FindObjectOfType<MatchingSystem>();
    }
    
    /// <summary>
    /// Replaces the user info, then points myCountryInfo at the last entry whose flag equals
    /// mc_country. If the list is empty or nothing matches, myCountryInfo keeps its previous value.
    /// </summary>
    public void PushUserInfo(UserInfo _refreshUserInfo)
    {
        TuserInfo = _refreshUserInfo;

        if(MSTcountryList.Count > 0)
        {
            for (int i = 0; i < MSTcountryList.Count; i++)
            {
                if (MSTcountryList[i].CountryFlag == TuserInfo.mc_country)
                {
                    myCountryInfo = MSTcountryList[i];
                }
            }
        }
    }
    
    public UserInfo GetUserInfoMST()
    {
        return TuserInfo;
    }

    /// <summary>
    /// Fetches this device's user record and then its country's details; isReadyForCalling turns
    /// true only after the detail request has returned.
    /// </summary>
    IEnumerator GetUserInfo()
    {
        //deviceInfo을 이어서 받아오기
        string deviceInfo = SystemInfo.deviceUniqueIdentifier;

        WWWForm wwf = new WWWForm();

        wwf.AddField("DeviceInfo", deviceInfo);

        WWW w_request = new WWW(selectUserInfoUrl, wwf);

        yield return w_request;

        // USER INFO는 각 $ 단위로 나눠서 옴
        // 대한민국 $ 0 $ 1000 $ 1000 $ T $ 0 $ 0 $ 1000 $ 0 $ 0 $ 1000 $ 대한민국 -선언

        char sC = '$';


        string data = w_request.text; // 일렬로 늘어 서 있음

        // Pieces are taken by position only, so a reply with more than 12 pieces still parses and
        // the extras are dropped. A short reply also leaves isReadyForCalling unchanged.
        string[] splitData = data.Split(sC);
        // A failed request or a short reply keeps the user info there is.
        if (splitData.Length < 12) yield break;

        // 유요한 자원일 수 있게 다시 초기화
        TuserInfo = null; 

        // No yield occurs between clearing TuserInfo above and assigning it below, so other
        // main-thread code never sees it as null.
        UserInfo temp = new UserInfo();


        temp.my_country = splitData[0];
        temp.ut_contribution = splitData[1];
        temp.uc_gv_coins = splitData[2];
        temp.uc_gg_coins = splitData[3];
        temp.u_Tendency = splitData[4];

        temp.u_TPCount = splitData[5];
        temp.u_TNCount = splitData[6];
        temp.u_antiCount = splitData[7];

        temp.u_AnitiWage = splitData[8];
        temp.u_PWage = splitData[9];
        temp.u_coins = splitData[10];
        temp.mc_country = splitData[11];
       

        TuserInfo = temp;

        // Re-encodes the name with the platform default encoding, decodes those bytes as UTF-8 and
        // strips '?' from both ends; SetGainGold and SetUpdateByUsers treat the flags they send
        // the same way.
        string tempMyCountry = TuserInfo.my_country;
        byte[] bytes = System.Text.Encoding.Default.GetBytes(tempMyCountry);
        tempMyCountry = System.Text.Encoding.UTF8.GetString(bytes);
        tempMyCountry = tempMyCountry.Trim('?');
        Debug.Log(tempMyCountry);

        Debug.Log("WEBDB :::: "+ temp.u_coins);

        // Waits for the detail request to finish. With the true flag its result goes into
        // myCountryInfo and the popup argument is never used, which is why null is passed.
        yield return StartCoroutine(SelectDetailCountryInfo(tempMyCountry, null, true));

        isReadyForCalling = true;
        yield return 0;

    }
    
    public MstCountryInfo GetMyCountryInfo()
    {
        return myCountryInfo;
    }


    /// <summary>
    /// Starts the request and returns at once, so the log below runs before the server replies.
    /// </summary>
    public void SetGainGoldForWeb(int _gold)
    {
        StartCoroutine(SetGainGold(_gold));

        Debug.Log("gain gold  :::: " + _gold);

    }

    /// <summary>
    /// Reads TuserInfo.my_country, so the user info must already hold a country: Encoding.GetBytes
    /// throws ArgumentNullException on a null string, which would end this coroutine.
    /// </summary>
    IEnumerator SetGainGold(int _gold)
    {
        Debug.Log("WEB DB STart " + _gold);

        string deviceInfo = SystemInfo.deviceUniqueIdentifier;

        string gainGold = _gold.ToString();
        string u_flag = TuserInfo.my_country;


        byte[] bytes = System.Text.Encoding.Default.GetBytes(u_flag);
        string en_flag = System.Text.Encoding.UTF8.GetString(bytes);
        en_flag = en_flag.Trim('?');

        WWWForm wwf = new WWWForm();
        wwf.AddField("DeviceInfo", deviceInfo);
        wwf.AddField("gainGold", gainGold);
        wwf.AddField("u_flag", en_flag);
        // 쿠폰에 해당하는 코인을 유저에게 전달하기

        WWW www = new WWW(gainGoldUrl, wwf);

        yield return www;
        Debug.Log(www.text); // Success

    }


    /// <summary>
    /// Returns at once; the coroutine shows the loading indicator until the reply arrives.
    /// </summary>
    public void CallUpdateByUsers(string _flag, int _givingGold, int _userPower, string _updatePath, string _tpCount, string _tnCount)
    {
        StartCoroutine(SetUpdateByUsers(_flag, _givingGold, _userPower, _updatePath, _tpCount, _tnCount));
    }
    /// <summary>
    /// Sends the gold, power, path and counts as form text along with the device identifier. The
    /// loading indicator starts first and finishes after the reply. The message reads "My Power Up"
    /// unless WWW reported an error, in which case the error text is shown instead.
    /// </summary>
    IEnumerator SetUpdateByUsers(string _flag, int _givingGold, int _userPower, string _updatePath, string _tpCount, string tnCount)
    {
        rotationT.SetLoading();

        string deviceInfo = SystemInfo.deviceUniqueIdentifier;

        string givingGold = _givingGold.ToString();
        string userPower = _userPower.ToString();
        string u_flag = _flag;

        byte[] bytes = System.Text.Encoding.Default.GetBytes(u_flag);
        u_flag = System.Text.Encoding.UTF8.GetString(bytes);
        u_flag = u_flag.Trim('?');

        WWWForm wwf = new WWWForm();
        wwf.AddField("DeviceInfo", deviceInfo);
        wwf.AddField("givingGold", givingGold);
        wwf.AddField("userPower", userPower);
        wwf.AddField("u_flag", u_flag);
        wwf.AddField("updatePath", _updatePath);
        wwf.AddField("TPCount", _tpCount);
        wwf.AddField("TNCount", tnCount);

        WWW www = new WWW(UpdateByUsersUrl, wwf);

        yield return www;

        string newMsg = string.IsNullOrEmpty(www.error) ? "My Power Up" : www.error;
        rotationT.SetMsg(newMsg);

        rotationT.FinishLoading();
    }


    /// <summary>
    /// The popup must be non-null, since the false flag routes the parsed record to it.
    /// </summary>
    public void GetDetailCountryInfo(string _flag, CountryPopUpC _countryPopUpC)
    {
        StartCoroutine(SelectDetailCountryInfo(_flag, _countryPopUpC,false));
    }

    /// <summary>
    /// Posts one country flag and parses the '$'-separated reply into a full record. A reply with
    /// fewer than 24 pieces ends the coroutine with no update and no popup call, and pieces past
    /// the 24th are ignored.
    /// </summary>
    IEnumerator SelectDetailCountryInfo(string _flag, CountryPopUpC _countryPopUpC, bool _isMycountryInfo)
    {
        WWWForm wwf = new WWWForm();

        wwf.AddField("CountryFlag", _flag);

        WWW w_request = new WWW(selectUrl, wwf);

        yield return w_request;

        char s_c = '$';

        string data = w_request.text;

        string[] splitData = data.Split(s_c);
        if (splitData.Length < 24) yield break;

        MstCountryInfo mstCountryInfo = new MstCountryInfo();

        mstCountryInfo.B_classification = splitData[0];
        mstCountryInfo.CountryNameK = splitData[1];
        mstCountryInfo.CountryNameE = splitData[2];
        mstCountryInfo.CountryFlag = splitData[3];
        mstCountryInfo.TUCount = splitData[4];
        mstCountryInfo.Tendency = splitData[5];

        mstCountryInfo.PolicePower = splitData[6];
        mstCountryInfo.PrisonerPower = splitData[7];

        mstCountryInfo.TPCount = splitData[8];
        mstCountryInfo.TNCount = splitData[9];
        mstCountryInfo.TTCount = splitData[10];

        mstCountryInfo.PolicianPow = splitData[11];
        mstCountryInfo.antiCount = splitData[12];
        mstCountryInfo.PWage = splitData[13];
        mstCountryInfo.AnitiWage = splitData[14];
        mstCountryInfo.TWage = splitData[15];

        mstCountryInfo.AntiUCount = splitData[16];
        mstCountryInfo.AntiPow = splitData[17];
        mstCountryInfo.AntiCoins = splitData[18];

        mstCountryInfo.UCount = splitData[19];
        mstCountryInfo.Pow = splitData[20];
        mstCountryInfo.Coins = splitData[21];

        mstCountryInfo.TTCoins = splitData[22];
        mstCountryInfo.CountryTCoins = splitData[23];

        if (_isMycountryInfo)
        {
            myCountryInfo = mstCountryInfo;
        }
        else
        {
            // The popup receives the current TuserInfo with the country, so it shows whatever user
            // data was loaded last.
            _countryPopUpC.PutD_countryData(mstCountryInfo, TuserInfo);
        }

        yield return 0;
    }

    /// <summary>
    /// Requests every country in summary form by sending the flag "0" together with the Master
    /// field, and rebuilds countryList from the reply.
    /// </summary>
    IEnumerator SelectCountryInfo()
    {
        List<NormalCountry> tempCountryList = new List<NormalCountry>();

        string pk_flag = "0";
        string Master = "Master";
        WWWForm wwf = new WWWForm();

        wwf.AddField("CountryFlag", pk_flag);
        wwf.AddField("Master", Master);

        WWW w_request = new WWW(selectUrl, wwf);

        yield return w_request;

        // '$' 단위로 나눈다.
        char s_c = '$';
        char ss_c = ',';
        string data = w_request.text;
        string[] splitData = data.Split(s_c);

        // Each country takes 7 consecutive pieces and a trailing remainder is dropped: 15 pieces
        // give 2 countries and piece 14 is ignored. An empty reply splits into one empty piece,
        // which gives 0 countries and an empty countryList.
        int s_length = splitData.Length / 7;

        int offset = 0;
        for (int i = 0; i < s_length; i++)
        {
            NormalCountry nl = new NormalCountry();
            // The English name keeps only the text before the first comma in its piece.
            string[] ssplitData = splitData[offset + 2].Split(ss_c);
            nl.classification = splitData[offset + 0];
            nl.nameK = splitData[offset + 1];
            if (ssplitData.Length > 0)
            {
                nl.nameE = ssplitData[0];
            }
            else
            {
                nl.nameE = splitData[offset + 2];
            }

            nl.flag = splitData[offset + 3];
            nl.nation = splitData[offset + 4];
            nl.tendency = splitData[offset + 5];
            nl.coins = splitData[offset + 6];
            tempCountryList.Add(nl);

            offset += 7;
        }
        // Only the summary list is replaced; MSTcountryList keeps its earlier contents.
        countryList = tempCountryList;

    }


    #region DB SYSTEM 

    string selectUrl = "http://gameserver.example/AppGame/policeAndThieves/CountryInfo/SelectCountryInfo.php";
    string selectUserInfoUrl = "http://gameserver.example/AppGame/policeAndThieves/UesrInfo/SelectUInfo.php";
    string gainGoldUrl = "https://gameapi.example/gainGold";
    string UpdateByUsersUrl = "https://gameapi.example/UpdateByUsers";

    #endregion





    #region MatchingSystem_localVersion

    MatchingSystem msSystem; // 메칭 담당 시스템
    string matchingCountDown;
    bool isMatching; // 메칭중일경우에 true가 리턴됨으로 UI는 메칭부분이 꺼지지 않습니다.


    /// <summary>
    /// Clearing the flag also resets the countdown to "00:00", so GetMathcingCountDown stops
    /// returning the last running value.
    /// </summary>
    public void SetMatchingInfo(bool _isMatching)
    {
        isMatching = _isMatching;
        if (!isMatching)
        {
            SetMatchingCountDown("00:00");
        }
    }

    public bool GetMatchingInfo()
    {
        return isMatching;
    }

    public void SetMatchingCountDown(string _matchingNum)
    {
        matchingCountDown = _matchingNum;
    }

    public string GetMathcingCountDown()
    {
        return matchingCountDown;
    }

 

    #endregion




    #region MatchingSystem

    RotationT rotationT;
    public bool isMainPage = true;
    /// <summary>
    /// GetUserInfo sets this to true after both of its requests finish; nothing here sets it back
    /// to false.
    /// </summary>
    public bool isReadyForCalling;


    /// <summary>
    /// Handle of the running matching request, or null when none is running.
    /// </summary>
    Coroutine matchingSys;


    public void RequestMatahcing() // 메인UI에서 버튼에서 매칭을 요청 할경우에 UI가 남아 있기를 요청하는 함수
    {
        // A second press while a request is pending does nothing, since the handle is cleared only
        // near the end of RequestMatchingSystem.
        if(matchingSys == null)
        {
            matchingSys = StartCoroutine(RequestMatchingSystem());
        }
    }

    /// <summary>
    /// Posts the device identifier with fixed tendency and coin values and waits for the reply,
    /// then two more seconds. Only after that does it free the handle, open the timer panel and
    /// stop the loading indicator. The reply text is never read.
    /// </summary>
    IEnumerator RequestMatchingSystem() // 메칭 요청
    {

        rotationT.SetLoading();

        string matchingUrl = "http://localhost:5000/matching";
        string u_deviceInfo = SystemInfo.deviceUniqueIdentifier;

        WWWForm wwf = new WWWForm();

        wwf.AddField("u_deviceInfo", u_deviceInfo);
        wwf.AddField("u_Tendency", "P");
        wwf.AddField("u_coins", "1000");


        WWW www = new WWW(matchingUrl, wwf);

        yield return www;

        yield return new WaitForSeconds(2);

        matchingSys = null;

        msSystem.ShowTimerPannel();

        rotationT.SetMsg(string.Format("Finish Checking Values"));
        rotationT.FinishLoading();
    }




    #endregion

}
