/*
 * Drives the match HUD for a robot chase round: it builds one info entry per non-police robot,
 * counts down a 120-second timer, and, when the timer reaches zero, marks every robot as game over
 * and opens a reward panel showing coins and catches. Robots and other scripts call the public
 * Update methods with their info entry, which is matched by reference against the entries built in
 * Start. Camera buttons either cycle a spectator view over the robots still in play through
 * ShowViewCamera, or switch back to direct control through CameraAlph1. Five seconds after Start,
 * CameraAlph1 runs on its own so that a playable robot gets selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;


public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Lazily finds the scene's UIManager on first access and caches it, so later calls skip the
    /// scene search.
    /// </summary>
    public static UIManager UI_INSTANCE
    {
        get
        {
            if (ui_instance == null)
            {
                ui_instance = FindObjectOfType<UIManager>();
            }
            return ui_instance;
        }
    }

    private static UIManager ui_instance { get; set; } 

    public Text TimeTick;
    public GameObject infoPannel;
    public GameObject infoPrefab;
    public GameObject foundTheKey;

    /// <summary>
    /// Info entries for non-police robots only, in the order FindObjectsOfType returned them in
    /// Start; every Update method searches this list by reference.
    /// </summary>
    private List<GameObject> UiInfoPannel = new List<GameObject>();

    /// <summary>
    /// Seconds remaining; Update subtracts frame time and ends the round when it reaches zero.
    /// </summary>
    private float timeLeft = 120f;

    [Header("data")]
    private int totalRobotCount;

    private int policeCount;

    public int d_Score;

    /// <summary>
    /// Filled by AllGameDone with escaped robots (police included) and their pocket coins, in
    /// parallel; GetTotalCoins sums coinCount.
    /// </summary>
    private List<MyRobort> rewardCount = new List<MyRobort>();
    private List<int> coinCount = new List<int>();

    [HideInInspector]
    public bool isFindKey;

    /// <summary>
    /// Parallel lists filled by AllGameDone for non-police robots only, so index i in both
    /// describes the same robot on the reward panel.
    /// </summary>
    private List<int> s_totalCoins = new List<int>();
    private List<bool> isEsList = new List<bool>();

    [HideInInspector]
    public bool isFirst;

    private FadeInOut fadeController;

    private CameraController cc;

    [Header("RewardPannel")]
    public GameObject rewardPannel;
    public Text CatchCountText;
    public Text TotalCoinsText;

    public GameObject escapedPrefab;
    public GameObject escapedprefabsParent;
    public AudioSource rewardSource;
    public AudioClip rewardClip;

    public void GetOutOfThisScene()
    {
        SceneManager.LoadScene(1);
    }

    private void Start()
    {
        fadeController = FindObjectOfType<FadeInOut>();

        // Police robots get no info entry and are only counted; every other robot receives a
        // freshly instantiated entry through UIInit.
        MyRobort[] robots = FindObjectsOfType<MyRobort>();
        totalRobotCount = robots.Length;

        for (var i = 0; i < totalRobotCount; i++)
        {
            if (!robots[i].isPoliceMan)
            {
                GameObject tempObj = GameObject.Instantiate(infoPrefab);
                tempObj.transform.SetParent(infoPannel.transform);
                // Reset after parenting so the UI entry keeps unit scale under the panel.
                tempObj.transform.localScale = Vector3.one;
                // set info pannel
                robots[i].UIInit(tempObj);

                UiInfoPannel.Add(tempObj);
            }
            else
            {
                policeCount++;
            }
        }

        cc = FindObjectOfType<CameraController>();

        // The delay gives the scene five seconds before CameraAlph1 hands control to a robot.
        StartCoroutine(DelayTimeStart());
    }

    IEnumerator DelayTimeStart()
    {
        yield return new WaitForSeconds(5f);
        CameraAlph1();
    }

    /// <summary>
    /// uI가 관찰하는 플레이어 조작 할 수 있는 유닛마다 갖고 있을 것
    /// </summary>
    public void UpdateIChoose(GameObject _myObject)
    {
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                obj.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                // Child 1 of an info entry is the status text, child 2 the distance and child 3
                // the coins, as the other Update methods also assume.
                obj.transform.GetChild(1).GetComponent<Text>().text = "Me";
                break;
            }
        }
    }

    /// <summary>
    /// uI가 관찰하는 플레이어 조작 할 수 있는 유닛마다 갖고 있을 것
    /// </summary>
    public void UpdateIChoose(GameObject _myObject, bool _isViewCamera)
    {
        // Highlights the matching entry and darkens every other one; the bool argument is not
        // read.
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                obj.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                obj.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            }
        }
    }

    /// <summary>
    /// Restores the highlight of the given entry and sets its status to green Alive, or red Catched
    /// when the game is over.
    /// </summary>
    public void UpdateRevertUI(GameObject _myObject, bool _isGameOver)
    {
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                obj.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                if (!_isGameOver)
                {
                    obj.transform.GetChild(1).GetComponent<Text>().color = Color.green;
                    obj.transform.GetChild(1).GetComponent<Text>().text = "Alive";
                }
                else
                {
                    obj.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                    obj.transform.GetChild(1).GetComponent<Text>().text = "Catched";
                }
            }
        }
    }

    public void UpdateUIInfoPannelCoins(GameObject _myObject, int _coins)
    {
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                obj.transform.GetChild(3).GetComponent<Text>().text = string.Empty + _coins + " (coins)";
            }
        }
    }

    /// <summary>
    /// Writes the distance as a whole number followed by the unit, e.g. 12 gives "12 (m)".
    /// </summary>
    public void UpdateUIInfoPannel(GameObject _myObject, int _distance)
    {
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                obj.transform.GetChild(2).GetComponent<Text>().text = string.Empty + _distance + " (m)";
            }
        }
    }

    /// <summary>
    /// Sets the final status of a robot's entry: red Catched when isdied is true, otherwise yellow
    /// Escaped.
    /// </summary>
    public void UpdateUIInfoPannel(GameObject _myObject, bool isdied)
    {
        foreach (var obj in UiInfoPannel)
        {
            if (obj == _myObject)
            {
                if (isdied)
                {
                    obj.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                    obj.transform.GetChild(1).GetComponent<Text>().text = "Catched";
                }
                else
                {
                    obj.transform.GetChild(1).GetComponent<Text>().color = Color.yellow;
                    obj.transform.GetChild(1).GetComponent<Text>().text = "Escaped";
                }                
            }
        }
    }

    private int timer;
    private bool gameDone;

    void Update()
    {
        // isFindKey is set from outside; isFirst makes the key banner show only once per round.
        if (isFindKey && !isFirst)
        {
            ShowFindTheKeyPannel();
            isFirst = true;
            Debug.Log("Show");
        }
        
        if (timeLeft <= 0f)
        {
            timeLeft = 0f;

            // gameDone guards the end sequence so it runs once even though timeLeft stays at zero
            // on later frames; AllGameDone must come first because it fills the lists the reward
            // panel reads.
            if (!gameDone)
            {
                // game over
                AllGameDone();

                ShowRewardPannel();
                gameDone = true;
            }
        }
        else
        {
            timeLeft -= 1f * Time.deltaTime;
        }

        // The display truncates, e.g. 119.7 seconds left shows 119.
        timer = (int)timeLeft;
        TimeTick.text = string.Empty + timer;

        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
    }

    private void ShowFindTheKeyPannel()
    {
        foundTheKey.SetActive(true);
        StartCoroutine(HideFoundTheKey());
    }

    IEnumerator HideFoundTheKey()
    {
        yield return new WaitForSeconds(3f);
        foundTheKey.SetActive(false);
    }

    private void AllGameDone()
    {
        // Every robot is flagged game over; escaped robots feed the coin total and non-police
        // robots feed the per-robot reward rows.
        MyRobort[] robots = FindObjectsOfType<MyRobort>();

        for (var i = 0; i < robots.Length; i++)
        {
            if (robots[i] != null)
            {
                robots[i].isGameOver = true;

                if (robots[i].isEscaped)
                {
                    rewardCount.Add(robots[i]);
                    coinCount.Add(robots[i].myPocket);
                }

                if (!robots[i].isPoliceMan)
                {
                    s_totalCoins.Add(robots[i].myPocket);
                    isEsList.Add(robots[i].isEscaped);
                }
            }
        }
    }

    private int GetTotalCoins()
    {
        int totalCoin = 0;

        if(coinCount.Count>0)
        {
            for (int i = 0; i < coinCount.Count; i++)
            {
                totalCoin += coinCount[i];
            }
        }

        return totalCoin;
    }

    /// <summary>
    /// Counts the displayed total up by 2 each frame, e.g. for 5 it shows 0, 2, 4 and then 5; any
    /// key press or touch jumps straight to the final value.
    /// </summary>
    IEnumerator ShowTextWithTime(int _totalCoin)
    {
        int tempCount = 0;

        while (true)
        {
            TotalCoinsText.text = string.Empty + tempCount;
            yield return new WaitForEndOfFrame();
            tempCount+= 2;

            if (tempCount >= _totalCoin || Input.anyKeyDown || Input.touches.Length > 0)
            {
                TotalCoinsText.text = string.Empty + _totalCoin;
                break;
            }
        }
    }

    private void ShowRewardPannel()
    {
        int totalCoin = GetTotalCoins();
        // set Game DB
        WebDB db = FindObjectOfType<WebDB>();
        // The summed coins of escaped robots are handed to WebDB before the panel animates them.
        db.SetGainGoldForWeb(totalCoin);

        StartCoroutine(ShowTextWithTime(totalCoin));
        int tempCount = 0;

        for (int i=0;i< s_totalCoins.Count; i++)
        {
            GameObject tempEscapedPrefab = GameObject.Instantiate(escapedPrefab);
            tempEscapedPrefab.transform.GetChild(2).GetComponent<Text>().text = string.Empty + s_totalCoins[i];

            // Robots that did not escape are labelled Catched in red and counted; CatchCountText
            // shows that count.
            if (!isEsList[i])
            {
                tempEscapedPrefab.transform.GetChild(1).GetComponent<Text>().text = "Catched";
                tempEscapedPrefab.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                tempCount++;
            }

            // Passing false keeps the prefab's local layout under the reward list parent.
            tempEscapedPrefab.transform.SetParent( escapedprefabsParent.transform, false);
        }

        CatchCountText.text = string.Empty + tempCount;
        rewardSource.clip = rewardClip;
        rewardSource.Play();
        rewardPannel.SetActive(true);
    }


    /// <summary>
    /// Hands control to the first robot found that is neither game over nor police; with none,
    /// nothing is selected.
    /// </summary>
    private void FindRandomPlayer()
    {
        MyRobort[] robots = FindObjectsOfType<MyRobort>();

        List<MyRobort> _robots = new List<MyRobort>();

        for (var i = 0; i < robots.Length; i++)
        {
            if (!robots[i].isGameOver&&!robots[i].isPoliceMan)
            {
                _robots.Add(robots[i]);
            }
        }

        if (_robots.Count > 0)
        {
            _robots[0].ChoosePlayer();
        }           
    }

    private int checkPressed;

    /// <summary>
    /// Each call releases the current player and moves the spectator camera to the next robot still
    /// in play, police included, cycling by checkPressed; e.g. with 3 such robots, calls pick
    /// indices 0, 1, 2 and then wrap back to 0.
    /// </summary>
    public void ShowViewCamera()
    {
        MyRobort[] robots = FindObjectsOfType<MyRobort>();
        List<MyRobort> _robots = new List<MyRobort>();

        GameObject currentTarget = null;
        currentRobort = null;

        for (var i = 0; i < robots.Length; i++)
        {
            if (robots[i].isPlayer)
            {
                currentTarget = robots[i].gameObject;
                robots[i].RevertUiManager();
                robots[i].isPlayer = false;
            } 
            
            if (!robots[i].isGameOver)
            {
                _robots.Add(robots[i]);
            }
        }

        if (_robots.Count == 0)
            return;

        if(checkPressed> _robots.Count-1)
        {
            checkPressed = 0;
        }

        currentTarget = _robots[checkPressed].gameObject;
        // Remembered so CameraAlph1 can give control back to the robot last viewed.
        currentRobort = currentTarget;
        _robots[checkPressed].SetCircleFollow();
        _robots[checkPressed].ChoosePlayerByView();
        cc.secondTarget = currentTarget;
        cc.SetViewCamera(true);
        checkPressed++;
    }

    private GameObject currentRobort;

    /// <summary>
    /// Leaves the spectator view and gives control to the last viewed robot, or to the first free
    /// non-police robot when that robot is police or none was viewed.
    /// </summary>
    public void CameraAlph1()
    {
        cc.secondTarget = null;
        cc.SetViewCamera(false);

        if (currentRobort != null)
        {
            MyRobort r = currentRobort.GetComponent<MyRobort>();

            if (!r.isPoliceMan)
            {
                r.ChoosePlayer();
                currentRobort = null;
            }
            else
            {
                // find another Player
                // do not add police
                FindRandomPlayer();
            }
        }
        else
        {
            FindRandomPlayer();
        }

        cc.TurnOnA();
    }

    public void CameraAlph2()
    {
        cc.TurnOnB();
    }

    public void CameraAlph3()
    {
        cc.TurnOnC();
    }

    public void CameraAlph4()
    {
        cc.TurnOnD();
    }

    public void EndGameOver()
    {
        // Zeroing the timer lets the next Update run the normal end-of-round sequence.
        timeLeft = 0f;
    }
}
