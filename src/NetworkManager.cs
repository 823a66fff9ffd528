/*
 * Keeps a socket.io connection and relays server data into WebDB, while scrolling a banner through
 * queued chat messages. Awake connects and starts two coroutines: one polls each second for the
 * "topMsg" banner, the other keeps sending the device ID and asking for country, connector and
 * matching data. Start registers handlers that parse replies with JsonUtility and hand them to
 * WebDB. Chat lines wait in msgQ until Update scrolls the banner past its left limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using socket.io;
using System;
using UnityEngine.UI;

public class NetworkManager : MonoBehaviour
{
    private WebDB webdb;

    public GameObject topMsg;
    public GameObject topMsgChild;
    public Vector3 initTopMsgChildVect;
    public Text topMsgText;

    public bool isSetValues;
    Socket socket = new Socket();
    public string url = "http://game-server.example/";

    public string localUrl = "http://localhost:5000/Login";
    public string L_Url = "http://localhost:5000/";

    public Queue<MsgData> msgQ = new Queue<MsgData>();

    public struct MsgData
    {
        public string msg;
    }

    public struct MatchingResponseData
    {
        public string matchingCount;
    }
   


    private void Awake()
    {
          webdb = FindObjectOfType<WebDB>();
          // Replaces the field's default Socket; Awake runs before Start, so the handlers
          // registered there attach to this instance.
          socket = Socket.Connect(url);
            StartCoroutine(SetValues());
            StartCoroutine(Login());
   

    }

    IEnumerator Login()
    {
        // Starts true so the first connected cycle reports matching state. While WebDB says
        // matching, "True" is sent every cycle. On the first cycle where it says no, "False" is
        // sent once and the flag drops. Later cycles only reread WebDB, so a new match request
        // sets the flag back and "True" resumes on the following cycle.
        bool CheckMatchingOnce = true;
        while (true)
        {
            // Together with the inner wait, a connected cycle repeats about once a second; a
            // disconnected one retries every half second.
            yield return new WaitForSeconds(.5f);
            if (socket.IsConnected)
            {
                string deviceInfo = SystemInfo.deviceUniqueIdentifier;
                socket.Emit("transInfo", deviceInfo);
                yield return new WaitForSeconds(.5f);
                socket.Emit("countrydata", " ");


                socket.Emit("Connectors", " ");
                //매칭 중인 상태인지 한번만 체크하여 신호보내기
                if (CheckMatchingOnce)
                {
                    //이전에 매칭을 누른 적이 있다면 재매칭 해주기
                    bool isMatching = webdb.GetMatchingInfo();
                    if (isMatching)
                    {
                        socket.Emit("matchingCount", "True");
                    }
                    else
                    {
                        socket.Emit("matchingCount", "False");
                        CheckMatchingOnce = false;
                    }

                }
                else
                {
                    //매칭 중이 아니니 -> CheckMatchingOnce 초기화시키기
                    CheckMatchingOnce = webdb.GetMatchingInfo();
                }


            }
        }

    }
    public void SetInitValues()
    {
        //Client(Me), 초기 변수 계산
        topMsg = GameObject.FindGameObjectWithTag("topMsg");
        if (topMsg != null)
        {
            topMsgChild = topMsg.transform.GetChild(0).gameObject;
            // World position the banner returns to after each pass.
            initTopMsgChildVect = topMsgChild.transform.position;
            topMsgText = topMsgChild.transform.GetChild(0).GetComponent<Text>();
            isSetValues = true;
        }

       


    }
    /// <summary>
    /// Retries every second until a tagged banner exists, which may only happen in a later scene.
    /// </summary>
    IEnumerator SetValues()
    {
        while(true)
        {
            yield return new WaitForSeconds(1.0f);
            SetInitValues();
            if (isSetValues)
                break;
        }
    }
    private void Update()
    {
        if (topMsgChild == null)
            return;

        // Moves the banner left at 100 units per second; once x falls below 200 it jumps back and
        // SetText shows the next message, so with an empty queue the old text scrolls again.
        topMsgChild.transform.position += Vector3.left * 100.0f * Time.deltaTime;
        if (topMsgChild.transform.position.x < 200)
        {
            topMsgChild.transform.position = initTopMsgChildVect;
            SetText();
        }
    }

    private void Start()
    {
        #region Server request

        socket.On("connect", () =>
        {
            Debug.Log("connect socket");

        });

        socket.On("chat", (data) =>
        {
            MsgData tempData = JsonUtility.FromJson<MsgData>(data);
            msgQ.Enqueue(tempData);
        });
        //잠수함 커넥터 수 갱신 요청
        socket.On("Connectors", (data) =>
        {
            MsgData tempData = JsonUtility.FromJson<MsgData>(data);
            webdb.SetConnectorsCount(tempData.msg);
        });

        socket.On("transInfo", (data) =>
        {
            UserInfo initInfo = JsonUtility.FromJson<UserInfo>(data);

            if (webdb != null)
            {
                webdb.PushUserInfo(initInfo);
            }
        });

        socket.On("countrydata", (data) =>
        {
            normalCuntS[] countries = JsonHelper.getJsonArray<normalCuntS>(data);
            webdb.PushCountryData(countries);
        });

        socket.On("matchingCount", (data) =>
        {
            // A "0" reply is dropped, so WebDB keeps its last countdown value.
            if (data == "0")
                return;

            webdb.SetMatchingCountDown(data);
        });
        #endregion
    }

    void SetText()
    {
        //할거 없음
        if (msgQ.Count <= 0)
            return;

        //메시지 큐가 있을 때
        MsgData data = msgQ.Dequeue();
        topMsgText.text = string.Empty + data.msg;
    }
}
