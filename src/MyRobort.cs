/*
 * Drives one character, which may be the touch-controlled player, an AI hider or a policeman, and
 * shares a roster of the MyRobort components found at Start. The player's joystick moves the
 * movePoint object, and a FollowTargetController added at Start eases the body after it. AI
 * characters choose a destination in RobortMoving from treasure boxes, the exit, nearby particles
 * or hiders, and pass it to moveUnit. FindTargetRepeat periodically re-arms retargeting and sends
 * hiders to the exit once every box is done. Shots are raycasts throttled by bulletTimer, and
 * DestroyObject parks a caught hider off-map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TouchControlsKit;

public class MyRobort : MonoBehaviour
{
    public Animator firebtnAnimator;
    Rigidbody myRobortRigid;
    GameObject cam;
    /// <summary>
    /// Set by a collision with a collider tagged Ground and cleared by any collision exit;
    /// RobortJump only adds force while it is true.
    /// </summary>
    bool isGrounded;

    //안광술을 썻을 때 벽을 뚫는달까
    public bool chkCanIThroughWall;

    /// <summary>
    /// While true, Update returns at once and FollowTargetController stops. DestroyObject sets it,
    /// and a roster entry with it false counts as still in play.
    /// </summary>
    public bool isGameOver;
    /// <summary>
    /// Lets RobortMoving ask SetCurrentTarget or SetCurrentTargetOfPoliceMan for a target instead
    /// of using only the nearest particle.
    /// </summary>
    public bool findExit;
    [HideInInspector]
    public bool successfulExit;

    public FieldOfView fv;
    Transform Gun_point;
    /// <summary>
    /// The object the player's input actually moves; ChoosePlayer makes this character's follower
    /// trail it.
    /// </summary>
    public Transform movePoint;

    public GameObject wallEff;

    /// <summary>
    /// Receives destinations from RobortMoving; the result of its MoveTowardTarget decides whether
    /// oldDestination is updated.
    /// </summary>
    Unit moveUnit;

    [HideInInspector]
    public bool isEscaped;

    /// <summary>
    /// Running total of the item values added by OpenItems and PickUpItems, shown in the coin
    /// panel.
    /// </summary>
    [HideInInspector]
    public int myPocket;
    /// <summary>
    /// Set when myPocket changes, so Update pushes the coin UI once and then clears it.
    /// </summary>
    bool getItem;

    [Header("Player_Part")]
    public bool isPlayer;
    public bool isPoliceMan;
    public bool isfindEnemies;
    public UIManager uiManager;
    private CircleFollow circleFollow;

    [Header("Bullets")]
    public GameObject bullet;
    private Transform bullets;
    private Transform bulletStartPoint;
    private Transform bulletEndPoint;
    /// <summary>
    /// Non-null while a ShootingBullet coroutine waits out its delay. The fire methods only shoot
    /// when it is null, and that sets the fire rate.
    /// </summary>
    private Coroutine bulletTimer;
    private TimeManager timeManager;

    private CameraController cc;
    private FollowTargetController followController;

    [Header("MyInterface")]
    [HideInInspector]
    public GameObject myinfo;

    /// <summary>
    /// myinfo is this character's UI panel, and it is passed back to uiManager in each UI call made
    /// here.
    /// </summary>
    public void UIInit(GameObject _myInfo)
    {
        myinfo = _myInfo;
    }

    #region Wall Effect
    /// <summary>
    /// Each call instantiates a new copy of wallEff at the given point and plays its
    /// ParticleSystem; the copy isn't destroyed here.
    /// </summary>
    public void ShowWallEffect(Vector3  WallPosition)
    {
        GameObject tempGO = Instantiate(wallEff);
        tempGO.transform.position = WallPosition;
        tempGO.GetComponent<ParticleSystem>().Play();
    }
    #endregion

    /// <summary>
    /// Needs objects tagged MovePoint, circle, firebtn, Exit and bullets to exist, because members
    /// of each lookup result are used directly.
    /// </summary>
    void Start()
    {
        myRobortRigid = GetComponent<Rigidbody>();
        timeManager = FindObjectOfType<TimeManager>();
        fv = GetComponent<FieldOfView>();
        moveUnit = GetComponent<Unit>();

        uiManager = FindObjectOfType<UIManager>();
        cc = FindObjectOfType<CameraController>();
        cam = Camera.main.gameObject;
        // The follower is added here but stays idle; its Update returns until ChoosePlayer calls
        // SetTarget.
        followController = gameObject.AddComponent<FollowTargetController>();
        movePoint = GameObject.FindGameObjectWithTag("MovePoint").transform;
        circleFollow = GameObject.FindGameObjectWithTag("circle").GetComponent<CircleFollow>();

        // Fills Gun_point, bulletStartPoint and bulletEndPoint before any firing method reads
        // them.
        FindGunPoint(transform);

        //action Btn Animator
        firebtnAnimator = GameObject.FindGameObjectWithTag("firebtn").GetComponent<Animator>();
        StartCoroutine(FindTargetRepeat());

        // Every character, the player too, builds the roster and looks up the exit here.
        ExitPoint = GameObject.FindGameObjectWithTag("Exit").transform;
        // The roster includes this character itself, which is why the target searches skip this.
        // Characters created after Start aren't in it.
        myRobort = new List<MyRobort>();
        foreach (MyRobort m in FindObjectsOfType<MyRobort>())
        {
            myRobort.Add(m);
        }

        bullets = GameObject.FindGameObjectWithTag("bullets").transform;
        // Every character starts idle, and Update does nothing until isGameOver is cleared.
        isGameOver = true;

    }
    public void RevertUiManager()
    {
        uiManager.UpdateRevertUI(myinfo,isGameOver);
    }

    #region iChoose

    /// <summary>
    /// Choose By Click
    /// </summary>
    public void ChoosePlayerByView()
    {
        uiManager.UpdateIChoose(myinfo, true);
    }
    /// <summary>
    /// Makes this character the only player. It clears isPlayer on every roster entry, moves
    /// movePoint under this character, and points the circle and the follower at it.
    /// </summary>
    public void ChoosePlayer()
    {
        //현재조종중인 플레이어를 초기화 시키고
        //내가 왔다는것을 알림
        for (int i = 0; i < myRobort.Count; ++i)
        {
            if (myRobort[i].isPlayer)
            {
                myRobort[i].isPlayer = false;
            }
        }

        // Keeps movePoint's own y and takes this character's x and z, so the follower starts from
        // where the character stands instead of dragging it across the map.
        Vector3 pPos = new Vector3(transform.localPosition.x, movePoint.transform.localPosition.y, transform.localPosition.z);
        movePoint.transform.localPosition = pPos;

        uiManager.UpdateIChoose(myinfo);

        isPlayer = true;
        if (circleFollow != null)
        {
            circleFollow.target = transform;
        }
        followController.SetTarget(movePoint.gameObject);
        // smooth becomes playerSpeed, so at the default 8 the body closes about 8 × deltaTime of
        // the gap to movePoint each frame. Height 0 puts the follow point at y 0.
        followController.SetProperties(playerSpeed, 0, 0, 0);
    }
    public void SetCircleFollow()
    {
        if (circleFollow != null)
            circleFollow.target = transform;
    }
    #endregion

    #region player_Part : Use this Script

    public float playerSpeed = 8f;
    private float mouseSensitivity = 3f;
    private float jumpPower = 410.0f;

    /// <summary>
    /// Each frame runs in this order: stop if the game is over, then player input or AI movement,
    /// then the map bounds, item opening, the exit-distance UI, shooting at seen enemies and the
    /// exit check.
    /// </summary>
    void Update()
    {
        #region is GameOver
        if (isGameOver)
            return;
        #endregion is GameOver

        #region is Player
        if (!isPlayer)
        {
            RobortBehavior();
        }
        else
        {
            ButtonEventsInGAME();
            TouchMovement();
        }
        #endregion
       
        #region Limited Point
        // Runs after movement, so a character pushed past the bounds this frame is reset in the
        // same frame.
        LimitedPoint();
        #endregion

        #region open Items
        OpenItems();
        #endregion

        #region distance to exit UI
        if (!isPoliceMan)
        {
            // The cast to int truncates, so 12.8 units shows as 12.
            float tempDis = Vector3.Distance(transform.position, ExitPoint.position);
            uiManager.UpdateUIInfoPannel(myinfo, (int)tempDis);
            if (getItem)
            {
                uiManager.UpdateUIInfoPannelCoins(myinfo,myPocket);
                getItem = false;
            }
        }  
        #endregion

        #region if PoliceMan
        // Recomputed every frame from the list size, so it drops to false as soon as the list
        // empties.
        if (fv.enemyTargets.Count >0)
        {
            isfindEnemies = true;
        }
        else
        {
            isfindEnemies = false;
        }

        if (isfindEnemies)
        {
            FireByPoliceMan();
        }
        #endregion 

        // successfulExit is set once and never cleared here. Coming within the reach at which boxes
        // are opened (viewRadius / 1.5) of the Exit target marks it permanently.
        if (currentTarget == null)
            return;

        if(currentTarget.tag == "Exit" && Vector3.Distance(transform.position, currentTarget.position) < fv.viewRadius / 1.5f){
            successfulExit = true;
        }
    }
    /// <summary>
    /// Releasing fireBtn (the Up event) toggles the action state once per release.
    /// </summary>
    private void ButtonEventsInGAME()
    {
        //On Button Event
        if (TCKInput.GetAction("fireBtn", EActionEvent.Up))
        {
            ActionAnim();
        }
    }
    int actionCount;
    /// <summary>
    /// Even counts switch the action on and odd counts switch it off, so releases 1, 2 and 3 give
    /// on, off and on.
    /// </summary>
    private void ActionAnim()
    {
        if (actionCount % 2 == 0)
        {
            firebtnAnimator.SetBool("actionOn", true);
            chkCanIThroughWall = true;
        }
        else
        {
            firebtnAnimator.SetBool("actionOn", false);
            chkCanIThroughWall = false;
        }
        actionCount++;
    }
    /// <summary>
    /// The ray starts at the character's position, aims along the bulletStartPoint to
    /// bulletEndPoint direction and reaches 100 units.
    /// </summary>
    private void FireByPoliceMan()
    {
        //bulletEndPoint
        Vector3 tempBulletDir = (bulletEndPoint.position - bulletStartPoint.position).normalized;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, tempBulletDir, out hit, 100))
        {
            Transform tempObjTransform = hit.collider.transform;
            // The explosion, the bullet and the damage all happen only when no cooldown is
            // running, so there is at most one shot per 1.11 seconds.
            if (bulletTimer == null)
            {
                timeManager.DoExplosion(hit.point + Vector3.up);

                bulletTimer = StartCoroutine(ShootingBullet(hit.point, 1.11f));

                // The hit object must carry MyRobort. This side's call passes Player, which
                // GetAttackedByBullet ignores; the target gets enemies, which removes it unless it
                // is a policeman.
                if (tempObjTransform.tag == "enemies")
                {
                    GetAttackedByBullet("Player");
                    tempObjTransform.GetComponent<MyRobort>().GetAttackedByBullet("enemies");
                }
            }           
        }
    }
    /// <summary>
    /// Adds the ItemManager value of a treasure box's item to myPocket when a box lies within 10
    /// units along the aiming direction.
    /// </summary>
    private void PickUpItems()
    {
        Vector3 tempBulletDir = (bulletEndPoint.position - bulletStartPoint.position).normalized;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, tempBulletDir, out hit, 100))
        {
            if (Physics.Raycast(transform.position, tempBulletDir, out hit, 10))
            {
                Transform tempObj = hit.collider.transform;

                if (tempObj.tag == "tresure_box")
                {
                    if (tempObj.GetComponent<ItemAuto>())
                    {
                        ItemAuto item = tempObj.GetComponent<ItemAuto>();
                        if (item != null)
                        {
                            int pocket = ItemManager.itemManager_Instance.GetItemValue(item.ItemName);
                            myPocket += pocket;
                            getItem = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same ray, cooldown and damage as FireByPoliceMan.
    /// </summary>
    private void FireGoGo()
    {
        //bulletEndPoint
        Vector3 tempBulletDir = (bulletEndPoint.position - bulletStartPoint.position).normalized;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, tempBulletDir, out hit, 100))
        {
            Transform tempObjTransform = hit.collider.transform;
            if (bulletTimer == null)
            {
                timeManager.DoExplosion(hit.point + Vector3.up);

                bulletTimer = StartCoroutine(ShootingBullet(hit.point, 1.11f));
                
                if (tempObjTransform.tag == "enemies")
                {
                    GetAttackedByBullet("Player");
                    tempObjTransform.GetComponent<MyRobort>().GetAttackedByBullet("enemies");
                }
            }
        }
    }
    /// <summary>
    /// This is a depth-first search over the hierarchy that fills the three gun fields as a side
    /// effect. Each field keeps the last match found, and the recursive return can overwrite
    /// _gunPoint with null.
    /// </summary>
    private Transform FindGunPoint(Transform _currentTrans)
    {
        Transform _gunPoint = null;
        if(Gun_point == null || bulletStartPoint == null){
            for (int i = 0; i < _currentTrans.childCount; ++i)
            {
                if (_currentTrans.GetChild(i).tag == "Gun_Point")
                {
                    _gunPoint = _currentTrans.GetChild(i).transform;
                    Gun_point = _gunPoint;
                }
                else if (_currentTrans.GetChild(i).tag == "bulletStartPoint"){
                    bulletStartPoint = _currentTrans.GetChild(i).transform;
                    // bulletEndPoint is the first child of bulletStartPoint, so that child must
                    // exist. The pair defines every aiming direction in this class.
                    bulletEndPoint = bulletStartPoint.GetChild(0).transform;
                }
                else if (_currentTrans.childCount > 0)
                {
                    _gunPoint = FindGunPoint(_currentTrans.GetChild(i).transform);
                }
            }
        }

        return _gunPoint;
    }
    /// <summary>
    /// Spawns the bullet under the bullets parent at bulletStartPoint, facing the character's
    /// rotation, and gives BulletCollision its start and hit point. It then holds the cooldown.
    /// </summary>
    IEnumerator ShootingBullet(Vector3 _target, float delayTime)
    {
        GameObject tempBullet = Instantiate(bullet);
        tempBullet.transform.SetParent(bullets);
        tempBullet.transform.position = bulletStartPoint.position;
        tempBullet.transform.rotation = transform.rotation;
        tempBullet.GetComponent<BulletCollision>().SetInitPosition(bulletStartPoint.position, _target);
        tempBullet.SetActive(true);

        yield return new WaitForSeconds(delayTime);
        // Clearing bulletTimer after the delay is what re-enables firing.
        bulletTimer = null;

        yield return null;
    }



    /// <summary>
    /// The Player argument does nothing. Any other value knocks this character out unless it is a
    /// policeman.
    /// </summary>
    public void GetAttackedByBullet(string _name)
    {
        if (_name == "Player")
        {
        }
        else {
            if (isPoliceMan)
                return;

            uiManager.UpdateUIInfoPannel(myinfo, true);
            DestroyObject();
        }


    }
    /// <summary>
    /// Marks this character as out, decides whether the round is over, then parks the body far
    /// above the map.
    /// </summary>
    public void DestroyObject()
    {
        StopAllCoroutines();
        // Set before the roster scan, so this character already counts as out.
        isGameOver = true;

        bool anyRunnerLeft = false;
        for (int i = 0; i < myRobort.Count; ++i)
        {
            if (!myRobort[i].isPoliceMan)
            {
                if (myRobort[i].isGameOver == false)
                    anyRunnerLeft = true;
            }
        }

        // Example: three hiders, two already out, and the third caught here. No non-police entry
        // has isGameOver false, so EndGameOver runs. Policemen never keep the game going.
        if (!anyRunnerLeft)
        {
            uiManager.EndGameOver();
        }
        // Update stops at the isGameOver check, so LimitedPoint won't pull the parked body back,
        // and freezing Y keeps gravity from dropping it.
        transform.position = new Vector3(0, 1000, 0);
        myRobortRigid.velocity = Vector3.zero;
        myRobortRigid.constraints = RigidbodyConstraints.FreezePositionY;
    }

    #region Some Methods

    /// <summary>
    /// On the right mouse button, fires along the aim within 100 units, then takes an item from a
    /// treasure box within 10 units and holds it at Gun_point.
    /// </summary>
    void GetItemByClicking()
    {
        Debug.DrawLine(transform.position, transform.forward, Color.white);

        if (Input.GetMouseButtonDown(1))
        {
            Vector3 tempBulletDir = (bulletEndPoint.position - bulletStartPoint.position).normalized;

            RaycastHit hit;
            if (Physics.Raycast(transform.position, tempBulletDir, out hit, 100))
            {
                Transform tempObjTransform = hit.collider.transform;
                // The explosion effect plays on every click that hits, even during the cooldown;
                // only the bullet and the damage wait for it.
                timeManager.DoExplosion(hit.point + Vector3.up);
                if (bulletTimer == null)
                {
                    bulletTimer = StartCoroutine(ShootingBullet(hit.point, 0.11f));
                    if (tempObjTransform.tag == "enemies")
                    {
                        GetAttackedByBullet("Player");
                    }
                }
            }

            if (Physics.Raycast(transform.position, tempBulletDir, out hit, 10))
            {
                Transform tempObj = hit.collider.transform;

                if (tempObj.tag == "tresure_box")
                {
                    if (tempObj.GetComponent<ItemAuto>())
                    {
                        GameObject item = tempObj.GetComponent<ItemAuto>().GetItem();

                        if (item != null)
                        {
                            // Parented to Gun_point with zero local offset and rotation, so the
                            // item moves and turns with the gun.
                            item.transform.SetParent(Gun_point);
                            item.transform.localPosition = Vector3.zero;
                            item.transform.localRotation = Quaternion.identity;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// On a hit within 100 units, takes an item from a treasure box as GetItemByClicking does. Off
    /// cooldown, it then fires with a 3.51 second cooldown and damages an object tagged Player.
    /// </summary>
    public void GoAttack()
    {
        //bulletEndPoint
        Vector3 tempBulletDir = (bulletEndPoint.position - bulletStartPoint.position).normalized;

        RaycastHit hit;
        if (Physics.Raycast(transform.position, tempBulletDir, out hit, 100))
        {
            Transform tempObjTransform = hit.collider.transform;

            if (tempObjTransform.tag == "tresure_box")
            {
                if (tempObjTransform.GetComponent<ItemAuto>())
                {
                    GameObject item = tempObjTransform.GetComponent<ItemAuto>().GetItem();

                    if (item != null)
                    {
                        item.transform.SetParent(Gun_point);
                        item.transform.localPosition = Vector3.zero;
                        item.transform.localRotation = Quaternion.identity;
                    }
                }
            }

            if (bulletTimer == null)
            {
                bulletTimer = StartCoroutine(ShootingBullet(hit.point, 3.51f));

                Vector3 tempVecPoint = hit.point;
                float explosionJitter = 2;

                // Each axis shifts by a random float in [-2, 2], so a hit at (10, 0, 5) may become
                // (11.3, -0.7, 4.2) before Vector3.up is added.
                tempVecPoint = new Vector3(tempVecPoint.x + Random.Range(-explosionJitter, explosionJitter), tempVecPoint.y + Random.Range(-explosionJitter, explosionJitter), tempVecPoint.z + Random.Range(-explosionJitter, explosionJitter));
                timeManager.DoExplosion(tempVecPoint + Vector3.up);
                //attack to player
                if (tempObjTransform.tag == "Player")
                {
                    tempObjTransform.GetComponent<MyRobort>().GetAttackedByBullet("enemies");
                }
            }
        }
    }

    


    #endregion Some Methods

    /// <summary>
    /// Only the first entry of fv.ItemList is checked each frame, and it must carry TresureBox and
    /// ItemAuto. A box pays out only while its isDone is false.
    /// </summary>
    void OpenItems()
    {
        if(fv.ItemList.Count > 0)
        {
            TresureBox tempBox = fv.ItemList[0].GetComponent<TresureBox>();

            if(tempBox.isDone == false)
            {
                tempBox.IsOpen();

                ItemAuto item = tempBox.GetComponent<ItemAuto>();
                int pocket = ItemManager.itemManager_Instance.GetItemValue(item.ItemName);
                myPocket += pocket;
                getItem = true;
            }
        }
    }

    /// <summary>
    /// The joystick moves movePoint, not the body; the follower then eases the body after it.
    /// </summary>
    void TouchMovement()
    {
        // Get Input
        Vector2 axisVector = TCKInput.GetAxis("Joystick");
        Vector3 inputDir = new Vector3(axisVector.x, 0, axisVector.y);
        if (cc != null)
        {
            // The joystick axes are rotated to match the active camera. With the stick full right,
            // (1, 0), SubLeft gives (0, 0, -1), SubRight (0, 0, 1), SubBack (-1, 0, 0) and any
            // other camera (1, 0, 0).
            if (cc.currentCamera.name == "SubLeft")
            {
                inputDir = new Vector3(axisVector.y,0, -axisVector.x);
            }
            else if (cc.currentCamera.name == "SubRight")
            {
                inputDir = new Vector3(-axisVector.y, 0, axisVector.x);
            }
            else if (cc.currentCamera.name == "SubBack")
            {
                inputDir = new Vector3(-axisVector.x, 0, -axisVector.y);
            }
            else
            {
                inputDir = new Vector3(axisVector.x, 0, axisVector.y);
            }
        }

        // Move the player in world space
        Vector3 mydir = inputDir * playerSpeed * Time.deltaTime;

        //폴리스맨이나 플레이어가 마무작이 비비적 거리지 못하도록 velocity를
        //무조건 0으로 만든다. 
        if (movePoint.GetComponent<Rigidbody>().velocity != Vector3.zero)
        {
            movePoint.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        // At full stick and playerSpeed 8, movePoint moves 8 units per second, about 0.13 per
        // frame at 60 frames per second.
        movePoint.Translate(mydir, Space.World);

    }

    /// <summary>
    /// Keyboard version of TouchMovement, moving movePoint with the same camera remapping.
    /// </summary>
    void KeyDownMovement()
    {
        // Find a direction vector that moves the player sideways, but
        // flattened against the surface the player is standing on.
        Vector3 forward = cc.currentCamera.transform.forward;
        forward.y = 0;
        forward = forward.normalized;	// Make this a unit vector
        Vector3 right = cc.currentCamera.transform.right;
        right.y = 0;
        right = right.normalized;


        // Get Input
        float v = Input.GetAxis("Horizontal");
        // h holds the Vertical axis and v the Horizontal one; inputDir uses v for x and h for z.
        float h = Input.GetAxis("Vertical");

        Vector3 inputDir = new Vector3(v, 0, h);
        if (cc != null)
        {
            if (cc.currentCamera.name == "SubLeft")
            {
                inputDir = new Vector3( h, 0, -v);
            }
            else if (cc.currentCamera.name == "SubRight")
            {
                inputDir = new Vector3(- h, 0, v);
            }
            else if (cc.currentCamera.name == "SubBack")
            {
                inputDir = new Vector3(- v, 0, - h);
            }
            else
            {
                inputDir = new Vector3(v, 0, h);
            }
        }

        // Move the player in world space
        Vector3 mydir = inputDir * playerSpeed * Time.deltaTime;
        movePoint.Translate(mydir, Space.World);
    }

    //Touch Rotation
    void MouseRotation()
    {
        // Mouse X is scaled by mouseSensitivity 3 and applied as a yaw on top of the current local
        // rotation.
        float x = Input.GetAxis("Mouse X") * mouseSensitivity;
        transform.localRotation *= Quaternion.Euler(0, x, 0);

    }

    /// <summary>
    /// Takes the yaw from the current camera's forward direction and uses the input vector's x and
    /// z as pitch and roll angles in degrees.
    /// </summary>
    private void RotationCh(Vector3 _inputVect)
    {

        if (cc == null)
            return;
        if (cc.currentCamera == null)
            return;
        //카메라의 회전 방향에 맞게 로보의 회전축도 바뀌감
        var rotation = Quaternion.LookRotation(cc.currentCamera.transform.forward);

        float tempEulerY = rotation.eulerAngles.y;

        transform.rotation = Quaternion.Euler(new Vector3(_inputVect.x, tempEulerY, _inputVect.z));
    }

    #region 로보트 점프관련

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Ground")
        {
            isGrounded = true;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.tag == "Ground")
        {
            if (!isGrounded)
            {
                isGrounded = true;
            }
        }
    }

    /// <summary>
    /// Any collision exit clears isGrounded, even a non-ground one; OnCollisionStay sets it again
    /// while ground contact continues.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        if (isGrounded)
        {
            isGrounded = false;
        }
    }

    /// <summary>
    /// AddForce uses the default Force mode, so the speed gained from the 410 push shrinks as the
    /// body's mass grows. The jump sound plays only for the player.
    /// </summary>
    public void RobortJump()
    {
        if (isGrounded)
        {
            myRobortRigid.AddForce(Vector3.up * jumpPower);

            if (isPlayer)
            {
                SoundM.S_INSTANCE.Sound_Jump();
            }
        }
    }
    #endregion

    //플레이어의 위치를 제한해놓은것 맵밖으로 튕겨져나가지 못하도록
    private void LimitedPoint()
    {
        // Above local y 5 the vertical speed is eased toward -2, so the character sinks back. Lerp
        // with t equal to deltaTime keeps about deltaTime of the current velocity.
        if (transform.localPosition.y > 5)
        {
            float tempYpos = myRobortRigid.velocity.y;
            tempYpos = Mathf.Lerp(-2f, tempYpos, Time.deltaTime);
            Vector3 tempVec3 = new Vector3(myRobortRigid.velocity.x, tempYpos, myRobortRigid.velocity.z);
            myRobortRigid.velocity = tempVec3;
        }

        // Past ±100 on x or z, the character is put back at (0, 1.5, 0) with zero velocity. x =
        // 100.5 triggers this; x = 100 does not.
        if (transform.position.x > 100 || transform.position.x < -100)
        {
            myRobortRigid.velocity = Vector3.zero;
            transform.position = new Vector3(0, 1.5f, 0);
        }

        if (transform.position.z > 100 || transform.position.z < -100)
        {
            myRobortRigid.velocity = Vector3.zero;
            transform.position = new Vector3(0, 1.5f, 0);
        }
    }
    #endregion player_Part : Use this Script

    #region Find Target

    /// <summary>
    /// Once true, SetCurrentTarget returns ExitPoint for this hider, and RobortBehavior keeps
    /// re-pathing every frame.
    /// </summary>
    public bool isFindKey;
    public Transform currentTarget;

    /// <summary>
    /// Filled from the tresure_box tag by SetCurrentTarget when empty. FindTargetRepeat only checks
    /// whether every box is done once it is filled.
    /// </summary>
    public GameObject[] tresureBoxes;
    /// <summary>
    /// Roster of MyRobort components collected in Start, shared by target choice, the
    /// duplicate-destination check and the end-of-game test.
    /// </summary>
    List<MyRobort> myRobort;

    private Transform ExitPoint;

    /// <summary>
    /// Loops until its coroutines are stopped, as DestroyObject does. It waits, re-arms
    /// retargeting, waits again, then resets oldDestination and checks whether every box is done.
    /// </summary>
    IEnumerator FindTargetRepeat()
    {
        // The int overload of Random.Range excludes the maximum, so the wait is 2, 3 or 4 seconds,
        // and one loop takes twice that.
        float randomTimer = UnityEngine.Random.Range(2, 5);

        while (true)
        {
            yield return new WaitForSeconds(randomTimer);

            // These flags allow one retarget in RobortBehavior and are consumed there.
            behavCheck = true;
            findExit = true;

            yield return new WaitForSeconds(randomTimer);

            // Resetting to zero lets RobortMoving send the same destination to moveUnit again.
            oldDestination = Vector3.zero;
            //EXIT
            if (!isFindKey && tresureBoxes.Length > 0)
            {
                bool anyBoxLeft = false;
                for (int i = 0; i < tresureBoxes.Length; ++i)
                {
                    if (!anyBoxLeft && !tresureBoxes[i].GetComponent<TresureBox>().isDone)
                    {
                        anyBoxLeft = true;
                        break;
                    }
                }

                // This hider switches to the exit only when no box is left. The flag is mirrored
                // to uiManager, and behavCheck is forced so the switch is acted on.
                if (!anyBoxLeft)
                {
                    isFindKey = true;
                    uiManager.isFindKey = true;
                    behavCheck = true;
                }

            }
        }
    }

    /// <summary>
    /// Precedence: the exit once isFindKey is set, otherwise the nearest unfinished box within 100
    /// units, otherwise refill tresureBoxes and return null, so RobortMoving falls back to
    /// FindCloseTarget.
    /// </summary>
    private Transform SetCurrentTarget()
    {
        //인벤토리가 다 차면 출구를 찾아
        Transform _myTargetPos = null;

        //to find target
        if (isFindKey)
            _myTargetPos = ExitPoint;
        else if (tresureBoxes.Length > 0)
        {
            //Transform마다 다른 진짜 마지막 타겟 = _myTargetPos;
            float _distanceToTarget = 100f;
            Transform _distanceTargetPos = null;

            if (myRobort != null)
            {
                for (int j = 0; j < tresureBoxes.Length; ++j)
                {
                    // Each box is tested once per other active roster entry. With no other active
                    // character, the distance test is never reached and null is returned.
                    for (int i = 0; i < myRobort.Count; ++i)
                    {
                        if (myRobort[i] == null)
                            continue;
                        if (myRobort[i].isGameOver)
                            continue;
                        if (myRobort[i] == this)
                            continue;
                        if (tresureBoxes[j].GetComponent<TresureBox>().isDone == false)
                        {
                            float distance = Vector3.Distance(transform.position, tresureBoxes[j].transform.position);

                            if (_distanceToTarget > distance)
                            {
                                _distanceToTarget = distance;
                                _distanceTargetPos = tresureBoxes[j].transform;

                                // The nearest-distance bound still tightens when a box is skipped
                                // for being taken by any other active character, so a farther
                                // untaken box can remain the answer.
                                if (!myRobort.Exists(r => r != null && r != this && !r.isGameOver && r.currentTarget == _distanceTargetPos))
                                    _myTargetPos = _distanceTargetPos;
                            }
                        }
                
                    }
                }
            }
        }
        else
        {
            // A refill only helps on the next call; this call still returns null.
            tresureBoxes = GameObject.FindGameObjectsWithTag("tresure_box");
        }

        return _myTargetPos;
    }

    /// <summary>
    /// 경찰관이 찾아야하는 타겟은 플레이어
    /// </summary>
    private Transform SetCurrentTargetOfPoliceMan()
    {
        // Chooses the nearest enabled, still-playing non-police character within 100 units. With
        // none, it returns null and the caller falls back to FindCloseTarget.
        Transform _myTargetPos = null;

        float _distanceToTarget = 100f;
        float distance = 0;
        for (int i = 0; i < myRobort.Count; ++i)
        {
            if (myRobort[i] == null || !myRobort[i].enabled)
                continue;

            if (myRobort[i].isPoliceMan == false && myRobort[i].isGameOver == false)
            {
                Transform tempTrans = myRobort[i].transform;
                distance = Vector3.Distance(transform.position, tempTrans.position);
                if (distance < _distanceToTarget)
                {
                    _distanceToTarget = distance;
                    _myTargetPos = tempTrans;
                }
            }
        }

        return _myTargetPos;
    }

    public bool behavCheck;
    /// <summary>
    /// Policemen re-path every frame. Hiders move only when behavCheck is set; before the key is
    /// found one move consumes it, and afterwards it stays set.
    /// </summary>
    void RobortBehavior()
    {
        if (isPoliceMan)
        {
            RobortMoving();
        }
        else
        {

            if (behavCheck)
            {
                RobortMoving();

                if (!isFindKey)
                    behavCheck = false;
            }
        }
    }

    [HideInInspector]
    public Vector3 destination;
    /// <summary>
    /// The last destination moveUnit accepted. RobortMoving skips a repeat of it and retries a
    /// destination that MoveTowardTarget rejected.
    /// </summary>
    public Vector3 oldDestination;

    /// <summary>
    /// Chooses a destination, turns toward it, and passes it to moveUnit if it is non-zero and
    /// differs from oldDestination.
    /// </summary>
    public void RobortMoving()
    {

        // findExit starts false and only becomes true after the first timer in FindTargetRepeat.
        // Until then a character wanders toward particles.
        if (findExit)
        {
            if (isPoliceMan)
            {
                currentTarget = SetCurrentTargetOfPoliceMan();
            }
            else
            {
                currentTarget = SetCurrentTarget();
            }

            if (currentTarget == null)
                destination = FindCloseTarget();
            else
                destination = currentTarget.position;
        }
        else
        {
            destination = FindCloseTarget();
        }

        // A policeman with seen enemies replaces the chosen destination with the nearest one; a
        // zero result then means no move.
        if (isPoliceMan)
        {
            if (isfindEnemies)
                destination = FindCloseEnemyTargets();
        }

        RotationRobort(destination);
        if (destination != Vector3.zero && oldDestination != destination)
        {
            if (gameObject == null)
                return;

            if (moveUnit.MoveTowardTarget(destination))
            {
                oldDestination = destination;
            }
        }
    }

    /// <summary>
    /// The looked-at point lies on the line to _destination, so the character faces _destination
    /// itself.
    /// </summary>
    public void RotationRobort(Vector3 _destination)
    {
        transform.LookAt(Vector3.Lerp(transform.position, _destination, 3 * Time.deltaTime));

        float maxRotationXSpeed = -50;
        if (transform.localRotation.eulerAngles.x < maxRotationXSpeed)
        {
            transform.eulerAngles = new Vector3(maxRotationXSpeed, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
        }
    }
    /// <summary>
    /// Plays a footstep every half second and stops after the first step that finds isGameOver set.
    /// </summary>
    IEnumerator S_FootStep()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            SoundM.S_INSTANCE.Sound_FootStep();
            if (isGameOver)
            {
                break;
            }
        }
    }

    #endregion Find Target

    #region Fight

    Vector3 FindCloseEnemyTargets()
    {
        Vector3 result = Vector3.zero;

        // Only living seen hiders within 20 units count. With none, the result stays zero, which
        // RobortMoving treats as no target.
        float _distanceToTarget = 20; 

        foreach (Transform i in fv.enemyTargets)
        {
            if (i == null)
                continue;
            if (!i.GetComponent<MyRobort>().isGameOver)
            {
                float distance = Vector3.Distance(transform.position, i.position);
                if (_distanceToTarget > distance)
                {
                    _distanceToTarget = distance;
                    result = i.position;
                }
            }
        }

        if (result == Vector3.zero)
            return result;

        // A found position is flattened to y 1, matching the destinations from FindCloseTarget.
        return new Vector3(result.x, 1 , result.z);
    }

    #endregion Fight

    #region Basic Set

    /// <summary>
    /// Picks the nearest particle in fv.particleList within 20 units as a wandering point and sets
    /// it at y 1.
    /// </summary>
    Vector3 FindCloseTarget()
    {
        Vector3 result = Vector3.zero;

        float _distanceToTarget = 20;

        foreach (ParticleSystem.Particle i in fv.particleList)
        {
            float distance = Vector3.Distance(transform.position, i.position);
            if (_distanceToTarget > distance)
            {
                _distanceToTarget = distance;
                result = i.position;
            }
        }

        //초기화
        result = new Vector3(result.x, 1 , result.z);

        for (int i = 0; i < myRobort.Count; ++i)
        {
            if (myRobort[i] == null)
                continue;

            if (!myRobort[i].enabled || myRobort[i].isGameOver)
                continue;

            if (myRobort[i] == this)
                continue;

            // Clearing a point that another active character already heads to keeps two characters
            // from sharing a destination; the zero result then means no move in RobortMoving.
            if (result == myRobort[i].destination)
                result = Vector3.zero;
        }

        return result;
    }

    #endregion Basic Set

}
