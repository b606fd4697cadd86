/*
 * Tracks a treasure's hit points and eases a HUD pie graph toward 1 minus hitPoint/10. When hit
 * points reach zero it ends the round by writing ResultNum -1 with a two-second ResultTimer.
 * GameManager handles -1 as player 2's win.
 */
using UnityEngine;

public class Treasure : MonoBehaviour {

    public SceneController cs_SceneController;

    public Renderer grRendPresent;

    public bool damaged;

    public int hitPoint;
    public float presentThreshould;

    // Use this for initialization
    void Start() {
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
        grRendPresent = GameObject.Find("CameraJoint/Main Camera/PresentPieGraph").GetComponent<Renderer>();

    }

    // Update is called once per frame
    void Update() {

        grRendPresent.material.SetFloat("_Threshold", presentThreshould);
        // With 7 hit points the target is 0.3; the shader receives the pre-update value each
        // frame.
        presentThreshould = Mathf.Lerp(presentThreshould, 1 - hitPoint / 10f, 6 * Time.deltaTime);

        if (hitPoint <= 0) {
            whenBroken();
        }

    }

    private void OnCollisionEnter(Collision other) {
        if (other.gameObject.CompareTag("Agent")) {
            Agent tmp = other.gameObject.GetComponent<Agent>();
            // Only small-dog agents owned by player 2 do damage, and each contact costs both the
            // agent and the treasure one hit point.
            if (tmp.OwnerNumber == 2) {
                if (tmp.myType == GameManager.agentType.SmallDog) {
                    if (!damaged) {
                        damaged = true;
                        tmp.hitPoint--;
                        hitPoint--;
                        damaged = false;
                    }
                }
            }

        }
    }

    void whenBroken() {
        cs_SceneController.ShowResult = true;
        cs_SceneController.ResultNum = -1;
        cs_SceneController.ResultTimer = 2.0f;
        // Forces the graph to full before the object is destroyed, since Update no longer runs to
        // finish the easing.
        grRendPresent.material.SetFloat("_Threshold", 1);
        Destroy(gameObject);
    }
}
