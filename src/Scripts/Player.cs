/*
 * Drives one joystick-controlled character. Update handles dash, stun and damage effects, turning
 * toward the left stick, speed capping and energy regeneration, while JoyController spends energy
 * to spawn mouse, chicken or elephant agents. Hits from agents of another owner cost energy, and
 * power balls refill it and free their slot in SetupStaff. GameManager reads energyCount for its
 * pie graph, and when it drops below zero whenDestroy writes the outcome into SceneController and
 * removes the player.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    //　ジョイスティックのためのボタン番号を管理しやすいように宣言
    // applicationSettingはInputに設定したButton番号を参照
    private const string PadA = " button 0";
    private const string PadB = " button 1";
    private const string PadX = " button 2";
    private const string PadY = " button 3";

    [HideInInspector] public SceneController cs_SceneController;
    [HideInInspector] public SetupStaff cs_SetupStaff;
    [HideInInspector] public Tutorial cs_Tutorial;
    public AudioClip damageClip;
    [HideInInspector] public AudioSource myAudioSource;

    //モード用フラグ
    public bool tutorialMode;

    [HideInInspector]
    public bool Turning;

    //ダメージ受けた時の演出
    [HideInInspector]
    public bool duringEffect;
    //チートモード用フラグ
    public bool godMode;
    //スティックが脱力状態か否か
    [HideInInspector]
    public bool stickLInputting;
    //ダメージを受けた時の演出用タイマー
    [HideInInspector]
    public float damageEffectTimer;
    /// <summary>
    /// Spent on agents and lost on hits; it regenerates one per second up to energyMax, and going
    /// below zero ends the round.
    /// </summary>
    public float energyCount;
    public float energyMax;
    public float speed;
    public float speedMax;
    [HideInInspector]
    public float dashEnergy;
    public float dashEnergyMax;
    public float shootForce;
    [HideInInspector]
    public float turningTimer;

    //エージェント格納用
    public GameObject mouse;
    public GameObject elephant;
    public GameObject chicken;

    //衝突エフェクト用
    public GameObject myEffect;
    public GameObject fruitEffect;
    public GameObject scarf;
    [HideInInspector]
    public GameObject dashGauge;
    [HideInInspector]
    public GameObject Star;

    [HideInInspector]
    public GameObject damageEffect;

    //プレイヤー格納用
    public int playerNumber;
    public Material scarfMat;
    [HideInInspector]
    public Quaternion destRotation;
    [HideInInspector]
    public Rigidbody myRigid;
    [HideInInspector]
    public Vector2 moveVector;

    void Start() {
        myAudioSource = GetComponent<AudioSource>();
        myRigid = GetComponent<Rigidbody>();
        if (tutorialMode)   {
            // cs_Tutorial is set only in tutorial mode; JoyController reads it only then, because
            // its checks short-circuit otherwise.
            cs_Tutorial = GameObject.Find("GameManager").GetComponent<Tutorial>();
        }
        Star = transform.Find("Star").gameObject;
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        cs_SetupStaff = GameObject.Find("GameManager").GetComponent<SetupStaff> ();
        damageEffect = GameObject.Find("CameraJoint/Main Camera").transform.Find("Damage").gameObject;
        damageEffect.SetActive(false);

        dashGauge = GameObject.Find(playerNumber == 1 ? "CameraJoint/Main Camera/DashGauge" : "CameraJoint/Main Camera/DashGauge 2P");

        dashEnergy = dashEnergyMax;
        destRotation = transform.rotation;

        scarf = transform.Find("Dog/Scarf").gameObject;
        scarfMat = scarf.GetComponent<Renderer>().material;
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKey("joystick " + playerNumber.ToString() + PadY) && dashEnergy > 0) {
            dashEnergy -= Time.deltaTime;
            speed = 10;
            speedMax = 4;
            scarf.transform.localEulerAngles = new Vector3(-90, 0, -90);
            float newTime = scarfMat.GetFloat("_JigglyTime");
            newTime += Time.deltaTime;
            scarfMat.SetFloat("_JigglyTime", newTime);
        } else {
            // Holding Y with an empty gauge neither drains nor refills it; refilling starts once Y
            // is released.
            if (!Input.GetKey("joystick " + playerNumber.ToString() + PadY)) dashEnergy += Time.deltaTime;
            speed = 10;
            speedMax = 3;
            scarf.transform.localEulerAngles = new Vector3(-150, 0, -90);
        }
        dashEnergy = System.Math.Min(dashEnergy, dashEnergyMax);
        Vector3 scale = dashGauge.transform.localScale;
        // The gauge's y scale runs from 0 to 2, so half the dash energy shows as 1.
        scale.y = dashEnergy / dashEnergyMax * 2;
        dashGauge.transform.localScale = scale;


        if(stickLInputting) myRigid.velocity *= 0.98f;

        if(duringEffect) {
            damageEffect.SetActive(true);
            damageEffectTimer -= Time.deltaTime;
            // The effect grows 1% per frame for the first half of its 0.15 s and shrinks 1% per
            // frame for the second half, then resets its size, timer and a random roll for the
            // next hit.
            if(damageEffectTimer > 0.15f * 0.5f) damageEffect.transform.localScale *= 1.01f;
            else if(damageEffectTimer > 0f) damageEffect.transform.localScale *= 0.99f;
            else { 
                damageEffectTimer = 0.15f;
                damageEffect.SetActive(false);
                damageEffect.transform.localScale = Vector3.one * 0.22f;
                Vector3 tmp = damageEffect.transform.localEulerAngles;
                tmp.z = UnityEngine.Random.Range(0,360);
                damageEffect.transform.localEulerAngles = tmp;
                duringEffect = false;
            }
        }
        // Adds one per frame; the clamp at the end of Update holds it at energyMax.
        if (godMode) energyCount++;
        if(Turning) {
            Star.SetActive(true);
            turningTimer -= Time.deltaTime;
            Star.transform.Rotate(0, 900 * Time.deltaTime, 0);
            if(turningTimer <= 0) {
                Star.SetActive(false);
                turningTimer = 0;
                Turning = false;
            }
        }

        //滑らかな方向転換 キー入力
        Quaternion rot = transform.rotation;
        // rot keeps the current rotation unless the stick sets a new one during play; the Lerp
        // then turns 20*deltaTime of the way there each frame.
        if (cs_SceneController.ResultNum == 0) JoyController(ref rot);
        transform.rotation = Quaternion.Lerp(transform.rotation, rot, 20 * Time.deltaTime);

        // Above the cap, velocity is replaced by the facing direction at speedMax: moving at 5
        // with a cap of 3 gives 3 along transform.forward.
        if (myRigid.velocity.magnitude > speedMax) myRigid.velocity = transform.forward * speedMax;
        // Destroy is deferred to the end of the frame, so the rest of Update still runs after
        // whenDestroy.
        if (energyCount < 0) whenDestroy();
        if(energyCount < energyMax) { 
            if(!tutorialMode) energyCount += Time.deltaTime;
        }else energyCount = energyMax;
    }

    // 衝突判定
    void OnCollisionEnter(Collision col) {
        if (cs_SceneController.ResultNum == 0) {
            GameObject other = col.gameObject;
            if (other.CompareTag("Agent")) {
                Agent tmp = other.GetComponent<Agent>();
                // The player's own agents have no effect. Another owner's agent stuns the player
                // for one second, takes giveDamage off energy and has its hitPoint set to 0.
                if (tmp.OwnerNumber != playerNumber) {
                    Turning = true;
                    turningTimer = 1f;
                    myAudioSource.PlayOneShot(damageClip);
                    energyCount -= tmp.giveDamage;
                    tmp.hitPoint = 0;
                    duringEffect = true;
                    Destroy(Instantiate(myEffect, transform.position, Quaternion.identity),2f);
                }
            } else if (other.CompareTag("PowerBall")) {
                // One unit is added only below the cap, so 9.5 of 10 becomes 10.5 until Update
                // clamps it; at the cap a fruit effect plays instead.
                if (energyCount < energyMax) {
                    energyCount++;
                } else {
                    Instantiate(fruitEffect, transform.position, Quaternion.identity);
                }
                PowerBall tmp = other.GetComponent<PowerBall>();
                if (!tutorialMode)  cs_SetupStaff.IsSpawnable[tmp.MyAddress] = true;
                Destroy(other);
            }
        }
    }

    void whenDestroy() {
        for (int i = 0; i < 3; i++) {
            Instantiate(myEffect, transform.position, Quaternion.identity);
        }
        cs_SceneController.ShowResult = true;
        // A loss by player 1 writes -1 and a loss by player 2 writes 1; any other number leaves
        // ResultNum as it was.
        if (playerNumber == 1) {
            cs_SceneController.ResultNum = -1;
        } else if (playerNumber == 2) {
            cs_SceneController.ResultNum = 1;
        }
        cs_SceneController.ResultTimer = 2f;
        Destroy(gameObject);
    }

    void JoyController(ref Quaternion rot) {
        // Each agent needs its cost in energy. In tutorial mode it also needs the matching
        // navigationStep: 2 for the mouse, 6 for the chicken and 4 for the elephant.
        bool isMouse = energyCount >= 1 && (!tutorialMode || cs_Tutorial.navigationStep == 2);
        bool isChicken = energyCount >= 3 && (!tutorialMode || cs_Tutorial.navigationStep == 6);
        bool isElephant = energyCount >=5 && (!tutorialMode || cs_Tutorial.navigationStep == 4);

        moveVector = new Vector2 (Input.GetAxis("LStickH" + playerNumber.ToString()), -Input.GetAxis("LStickV" + playerNumber.ToString()));
        // Velocity loses 1% every frame, plus a further 5% with the stick idle, about 6% in all.
        myRigid.velocity *= 0.99f;
        if (moveVector == Vector2.zero) {
            myRigid.velocity *= 0.95f;
        } else {
            // Atan2(x, y) measures yaw from the stick's y axis: (1, 0) gives 90 degrees and (0, 1)
            // gives 0.
            float theta = Mathf.Atan2(moveVector.x, moveVector.y);
            rot = Quaternion.Euler(0, theta * 180 / Mathf.PI, 0);
            myRigid.AddForce(transform.forward*speed,ForceMode.Force);
        }
        // The else-if chain spawns at most one agent per frame, checking B (mouse) first, then X
        // (chicken), then A (elephant).
        if (Input.GetKeyDown("joystick " + playerNumber.ToString() + PadB) & isMouse) {
            Vector3 pos = transform.position;
            pos.y = 0f;
            GameObject shootMouse = Instantiate(mouse, pos, rot);
            // With the stick idle the mouse gets a tenth of shootForce forward; otherwise the
            // impulse follows the stick and grows with how far it is pushed.
            if(moveVector == Vector2.zero) {
                shootMouse.GetComponent<Rigidbody>().AddForce(transform.forward * shootForce*0.1f, ForceMode.Impulse);
            } else {
                Vector3 dir = new Vector3(moveVector.x,0,moveVector.y);
                shootMouse.GetComponent<Rigidbody>().AddForce(dir * shootForce, ForceMode.Impulse);
            }
            energyCount--;
        } else if (Input.GetKeyDown("joystick " + playerNumber.ToString() + PadX) & isChicken) {
            Vector3 pos = transform.position;
            pos += transform.forward * 0.1f;
            pos.y = 0;
            // The chicken gets no impulse; it is placed 0.1 ahead of the player at y 0.
            Instantiate(chicken, pos, rot);
            energyCount -= 3f;
        } else if (Input.GetKeyDown("joystick " + playerNumber.ToString() + PadA) & isElephant) {
            Vector3 pos = transform.position;
            pos.y = 0f;
            GameObject shootElephant = Instantiate(elephant,pos,rot);
            if(moveVector == Vector2.zero) {
                shootElephant.GetComponent<Rigidbody>().AddForce(transform.forward * shootForce*0.1f, ForceMode.Impulse);
            } else {
                Vector3 dir = new Vector3(moveVector.x,0,moveVector.y);
                // An aimed elephant gets 60% of shootForce along the stick, while an idle one gets
                // a tenth forward; either costs 5 energy.
                shootElephant.GetComponent<Rigidbody>().AddForce(dir * shootForce * 0.6f, ForceMode.Impulse);
            }
            energyCount -= 5f;
        }
    }


}
