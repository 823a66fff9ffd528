/*
 * Builds an arena of cube launchers and fires pooled bullets from them. Start waits until the
 * bullet template reports ReadyForStarting, then places four direction folders of cubes and asks
 * DataPooling for 1000 bullet copies. FireCubes maps a direction index to a travel vector and
 * folder name, then starts a coroutine that fires one bullet per cube in that folder.
 * RandomAllDirFire cycles through the directions on a timer, and GameStart polls the robots to set
 * the isGameOver flag that stops that cycle.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EnvironmentR : MonoBehaviour
{
    /// <summary>
    /// This order fixes the direction indices used by allDir and FireCubes: 0 right, 1 left, 2
    /// forward, 3 back.
    /// </summary>
    string[] dirNames = { "right" , "left" , "forward" , "back" };

    /// <summary>
    /// Offset of each folder from the centre on x and z, so each folder sits at a corner; for
    /// example, right is placed at (50, 0, 50).
    /// </summary>
    float initX = 50;
    float initY = 50;

    /// <summary>
    /// One list of cube transforms per direction, in dirNames order, filled by CreateBasicField.
    /// </summary>
    List<List<Transform>> allDir = new List<List<Transform>>();

    public GameObject bulletParent;

    MyRobort[] myRobort;
    GameObject cubePrefab;
    GameObject cubeBullet;

    public int cubeCount;

    bool isGameOver = false;

    public float delayTime = 3;

    
    void Start()
    {
        // Child order matters: child 0 is the cube copied into the field, and child 1 is the
        // bullet template that also serves as the pool key.
        cubePrefab = transform.GetChild(0).gameObject;
        cubeBullet = transform.GetChild(1).gameObject;
        myRobort = FindObjectsOfType<MyRobort>();

        StopAllCoroutines();
        StartCoroutine(ReadyStart());
    }

    IEnumerator ReadyStart()
    {
        // Polls once a second; the field and the pool are only built after the bullet reports it
        // is ready.
        while(!cubeBullet.GetComponent<BulletFoward>().ReadyForStarting)
        {
            yield return new WaitForSeconds(1);
            Debug.Log("loop");
        }
        Debug.Log("done");
        CreateBasicField();
        CreateBulletData();

        yield return null;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1))
        {
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
        }

        if (isGameOver)
        {
            return;
        }
    }

    void CreateAllGame()
    {
        StartCoroutine(RandomAllDirFire());
    }

    void InitStartRobort()
    {
        for (int i = 0; i < myRobort.Length; i++)
        {
            myRobort[i].isGameOver = false;
        }
    }

    /// <summary>
    /// Polls every half second and ends the game once no robot has isGameOver false. With no robots
    /// found, it ends at the first check.
    /// </summary>
    IEnumerator GameStart()
    {
        InitStartRobort();

        bool check = false;
        isGameOver = false;
        while (true)
        {
            yield return new WaitForSeconds(.5f);

            check = false;
            for (int i = 0; i < myRobort.Length; i++)
            {
                if(!myRobort[i].isGameOver)
                {
                    check = true;
                }
            }

            if(!check)
            {
                isGameOver = true;
            }


            if(isGameOver)
            {
                break;
            }
        }

        
        Debug.Log("game over");
    }

   /// <summary>
   /// Each folder gets cubeCount cubes in a line at height 6, one unit apart, extending from the
   /// corner: right along -z, left along +z, forward along -x and back along +x.
   /// </summary>
   void CreateBasicField()
    {
        float x = 0;
        float y = 0;

        for (int i = 0; i < dirNames.Length; i++)
        {
            List<Transform> dirCubes = new List<Transform>();
            GameObject dirFolder = new GameObject();

            switch (dirNames[i])
            {
                case "right":
                    x = initX;
                    y = initY;
                    break;
                case "left":
                    x = -initX;
                    y = -initY;
                    break;
                case "forward":
                    x = initX;
                    y = -initY;
                    break;
                case "back":
                    x = -initX;
                    y = initY;
                    break;
            }

            //createfolder
            dirFolder.name = "Dir_" + dirNames[i];
            dirFolder.transform.SetParent(transform);
            dirFolder.transform.localPosition = new Vector3(x, 0 , y);

            //create cubes in current dir
            for (int j = 0; j < cubeCount; j++)
            {
                GameObject temp = Instantiate(cubePrefab);
                temp.name = "cube_" + j;
                temp.transform.SetParent(dirFolder.transform);

                float highPosY = 6;
                switch (dirNames[i])
                {
                    case "right":
                        temp.transform.localPosition = new Vector3(0, highPosY, -j);
                        break;
                    case "left":
                        temp.transform.localPosition = new Vector3(0, highPosY, j);
                        break;
                    case "forward":
                        temp.transform.localPosition = new Vector3(-j, highPosY, 0);
                        break;
                    case "back":
                        temp.transform.localPosition = new Vector3(j, highPosY, 0);
                        break;
                }

                //randomize
                if (j == 0)
                {
                    // The first cube in each line is raised by 2, 3 or 4 extra units, because the
                    // integer overload of Random.Range excludes its upper bound.
                    temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, 
                        temp.transform.localPosition.y + Random.Range(2, 5),
                        temp.transform.localPosition.z);
                }

                dirCubes.Add(temp.transform);
            }

            allDir.Add(dirCubes);
        }

    }

    void CreateBulletData()
    {
        // Bullets are parented under bulletParent; a second call with the same template adds
        // nothing.
        DataPooling.dInstance.CreateObj(cubeBullet, 1000 , bulletParent);
    }

    /// <summary>
    /// Index 3 is back, 2 is forward, 1 is left, and any other value takes the right vector and
    /// name. Each bullet starts one unit from its cube along the travel vector.
    /// </summary>
    public void FireCubes(int _allDirIndex)
    {
        List<Transform> tempList = allDir[_allDirIndex];
        Vector3 tempVec = new Vector3(0, 0, 0);
        string tempDirName = string.Empty;

        if (_allDirIndex == 3)
        {
            tempVec = new Vector3(0, 0, -1);
            tempDirName = "Dir_back";
        }
        else if(_allDirIndex == 2)
        {
            tempVec = new Vector3(0, 0, 1);
            tempDirName = "Dir_forward";
        }
        else if (_allDirIndex == 1)
        {
            tempVec = new Vector3(1, 0, 0);
            tempDirName = "Dir_left";
        }
        else
        {
            tempVec = new Vector3(-1, 0, 0);
            tempDirName = "Dir_right";
        }


        StartCoroutine(FireOneDirection(tempList, tempVec , tempDirName));
    }

    /// <summary>
    /// tempTick starts at 4, so the remainders run 0, 1, 2, 3, 0 and so on. After each direction-2
    /// volley, it waits delayTime plus 2 seconds and fires all four directions at once. isGameOver
    /// is checked only after a pass's volleys.
    /// </summary>
    IEnumerator RandomAllDirFire()
    {
        int tempTick = 4;
        int tempDivideInt = 4;

        while(true)
        {
            int remainder = tempTick % tempDivideInt;


            yield return new WaitForSeconds(delayTime);
            FireCubes(remainder);

            tempTick++;

            if(remainder == 2)
            {
                yield return new WaitForSeconds(delayTime + 2f);
                FireCubes(0);
                FireCubes(1);
                FireCubes(2);
                FireCubes(3);
            }


            if (isGameOver)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Fires one bullet per cube in list order, 0.1 s apart, and plays the fire sound for each. The
    /// folder name is passed on to the bullet's pooling script.
    /// </summary>
    IEnumerator FireOneDirection(List<Transform> tempL , Vector3 _tempV , string _tempDirName)
    {
        foreach (Transform tempTrans in tempL)
        {
            yield return new WaitForSeconds(0.1f);

            DataPooling.dInstance.ReUseObj(cubeBullet, tempTrans.position + _tempV
                , Quaternion.identity, _tempDirName);

            SoundM.S_INSTANCE.Sound_Fire();
        }
    }

    // 0,1,2,3  right, left , forward, back
    public void Btn_Left() { FireCubes(1); }
    public void Btn_Right() { FireCubes(0); }
    public void Btn_Back() { FireCubes(2); }
    public void Btn_Forward() { FireCubes(3); }
}
