using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraController : MonoBehaviour {
    public GameObject[] Cameras;    // 여러대의 카메라들
    public GameObject currentCamera;   // 현재 카메라

    public GameObject target;   // 캐릭
    public GameObject secondTarget; // 2인칭 캐릭(?) 보는 카메라의 타겟으로 지정 됨

    public float smooth;    // 카메라의 부드러운 정도
    public enum TurnON
    {
        Main = 0,
        Left = 1,
        Right =2,
        Back = 3
    }
    // view 상태일때 카메라의 높이
    [Range(1, 100f)]
    public float height;
    [Range(-1, -100)]
    public float distanceZ;
    [Range(10.0f, 30.0f)]
    public float dispearRadius; // 캐릭이랑 서로 바라보느 카메라 이면 카메라가 멀어지는 거리


    // Use this for initialization
    void Start () {

        InitValues();

        StopAllCoroutines();    // 초기화 작업

        StartCoroutine(SetProperties());    // 다시 밸류 할당
    }

    // view에 진입할때 view용 셋팅 값
    public void SetViewCamera(bool _turnOn)
    {
        // on
        if (_turnOn)
        {
            height = 55;
        }
        else
        {
            height = 12;
        }
    }

    // Update is called once per frame
    void Update () {

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            TurnOnTheCamera(TurnON.Main);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            TurnOnTheCamera(TurnON.Left);
        }


        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            TurnOnTheCamera(TurnON.Right);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            TurnOnTheCamera(TurnON.Back);
        }

    }


    // UI Button에 연결 시키는 함수
    public void TurnOnA()
    {
        TurnOnTheCamera(TurnON.Main);
    }

    public void TurnOnB()
    {
        TurnOnTheCamera(TurnON.Left);
    }

    public void TurnOnC()
    {
        TurnOnTheCamera(TurnON.Right);
    }


    public void TurnOnD()
    {
        TurnOnTheCamera(TurnON.Back);
    }
    

    IEnumerator SetProperties()
    {
        while (true)
        {

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < Cameras.Length; i++)
            {
                Cameras[i].GetComponent<FollowTarget>().SetProperties(smooth, height, distanceZ, dispearRadius);

                // 카메라가 타겟을 바라보게 설정
                if (secondTarget == null)
                {
                    Cameras[i].GetComponent<FollowTarget>().SetTarget(target);
                }
                else
                {
                    Cameras[i].GetComponent<FollowTarget>().SetTarget(secondTarget);
                }
            }
        }
    }

    private void TurnOnTheCamera(TurnON _turnOn)
    {
        int index = GetIndexCamera(_turnOn);

        for (int i = 0; i < Cameras.Length; i++)
        {
            if (index == i)
            {
                if (currentCamera != null)
                {
                    Cameras[i].transform.position = currentCamera.transform.position;   // 현재 카메라의 포지션을 다음 카메라에 할당하여 연결성을 부여
                }
               

                Cameras[i].SetActive(true);
                Cameras[i].GetComponent<FollowTarget>().CameraTurnOn();
                currentCamera = Cameras[i];
            }
            else
            {
                Cameras[i].SetActive(false);
            }
        }
    }
    
    private void InitValues()
    {
        // A B C 순서가 존재

        for (int i = 0; i < Cameras.Length; i++)
        {
            Cameras[i].GetComponent<FollowTarget>().GetName();
        }

        TurnOnTheCamera(TurnON.Main);

    }

    // 매개변수(입력값)에 따른 인텍스 반환
    private int GetIndexCamera(TurnON _turnOn)
    {
        int _index = 0;

        switch (_turnOn)
        {

            case TurnON.Main:
                _index = 0;
                break;

            case TurnON.Left:
                _index = 1;
                break;

            case TurnON.Right:
                _index = 2;
                break;

            case TurnON.Back:
                _index = 3;
                break;

        }
        return _index;
    }


}
