/*
 * Holds UI references for two players' tendency icons, coins and IDs, plus a room number; Start
 * caches the MatchingSystem, the coroutine only waits one second and the text setter does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchingPanel : MonoBehaviour
{
    private MatchingSystem msSystem;

    [Header("Common")]
    public string RoomNum;

    [Header("LeftPannel")]
    public Image User_A_Tendency;
    public Text user_A_u_coins;
    public Text user_A_ID;

    [Header("RightPannel")]
    public Image User_B_Tendency;
    public Text user_B_u_coins;
    public Text user_B_ID;

    private void Start()
    {
        msSystem = FindObjectOfType<MatchingSystem>();
    }


    IEnumerator RoutineAllValues()
    {
        //시간지연
        yield return new WaitForSeconds(1.0f);
    }

    void SetTextValues()
    {
    }
}
