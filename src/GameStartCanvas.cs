/*
 * Runs the round's opening countdown and then releases the players. Awake collects every MyRobort,
 * and Start tells a RotationT, if one exists, that loading has finished before starting the
 * countdown coroutine. When the countdown ends, each player's isGameOver is set to false and the
 * canvas destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameStartCanvas : MonoBehaviour
{

    public Text text;
    public int initNum = 3;

    public MyRobort[] players;


    private RotationT rotationT;

    public void Awake()
    {
        players = FindObjectsOfType<MyRobort>();    
    }

    // Start is called before the first frame update
    void Start()
    {
        rotationT = FindObjectOfType<RotationT>();
        if (rotationT != null )
        {
            rotationT.FinishLoading();
        }

        StartCoroutine(GameStart());
    }

    IEnumerator GameStart()
    {
        float scaleAdjust = 1f;
        text.gameObject.SetActive(true);

        // With initNum 3, the text shows 2, 1, 0 and then START, one second apart; the loop ends
        // once initNum reaches -1.
        while (initNum > -1)
        {
            yield return new WaitForSeconds(1f);
            scaleAdjust = 1f;
            initNum--;

            if (initNum == -1)
            {
                text.text = "START";
                text.transform.localScale = new Vector3(scaleAdjust, scaleAdjust, scaleAdjust);
            }
            else
            {
                text.text = "" + initNum;

                // Shrinks each digit over nine 0.02 s steps, applying scales from 1.0 down to 0.2;
                // START is shown at full size.
                for (int i = 0; i < 9; i++)
                {
                    if (scaleAdjust < 0)
                    {
                        break;
                    }

                    yield return new WaitForSeconds(0.02f);
                    text.transform.localScale = new Vector3(scaleAdjust, scaleAdjust, scaleAdjust);
                    scaleAdjust -= 0.1f;
                }
            }
        }

        // Every player's isGameOver is cleared only after START has appeared.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].isGameOver = false;
        }

        Destroy(this.gameObject);
        yield return null;
    }
}
