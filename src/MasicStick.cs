/*
 * Handles collisions with objects tagged "enemies" that carry a MyRobort. A robot that has found
 * the key escapes if it also reached a successful exit, or if it is the player. Its info panel is
 * updated, it is marked escaped and destroyed, and then FindIsGameDone runs. That check scans
 * every MyRobort and ends the game once no non-police robot still has isGameOver false.
 */
using UnityEngine;

public class MasicStick : MonoBehaviour
{
    void FindIsGameDone()
    {
        // Police robots are skipped. If the list is empty or holds only police, anyRunnerLeft
        // stays false and the game ends.
        MyRobort[] robotList = FindObjectsOfType<MyRobort>();
        bool anyRunnerLeft = false;

        for (int i = 0; i < robotList.Length; i++)
        {
            if (robotList[i].isPoliceMan == false)
            {
                if (robotList[i].isGameOver == false)
                {
                    anyRunnerLeft = true;
                }
            }
        }

        if (anyRunnerLeft == false)
        {
            UIManager.UI_INSTANCE.EndGameOver();
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "enemies")
        {
            MyRobort enemy = collision.collider.GetComponent<MyRobort>();

            bool isFindKey = enemy.isFindKey;
            bool successExit = enemy.successfulExit;
            bool isPlayer = enemy.isPlayer;
            //found the secret key and hit successful exit
            if (isFindKey && successExit)
            {
                UIManager.UI_INSTANCE.UpdateUIInfoPannel(enemy.myinfo, false);
                enemy.isEscaped = true;
                enemy.DestroyObject();

                FindIsGameDone();
            }

            else if (isFindKey && isPlayer)
            {
                // Same result as the exit branch: the player needs only the key, not a successful
                // exit.
                UIManager.UI_INSTANCE.UpdateUIInfoPannel(enemy.myinfo,false);
                enemy.isEscaped = true;
                enemy.DestroyObject();

                FindIsGameDone();
            }

        }
    }
    /// <summary>
    /// The stay and exit handlers are empty and have no effect.
    /// </summary>
    private void OnCollisionStay(Collision collision)
    {
    }

    private void OnCollisionExit(Collision collision)
    {
    }

}
