/*
 * Steps a tutorial through Messages. Each frame it checks the current step's condition: enough
 * stick movement, an exact Player.energyCount, or release of pad A or X. When met, it shows the
 * next message, advances the step and sometimes activates an addFruits object. Step 6 reads
 * Messages[7], so Messages needs at least eight entries, and no case exists past step 6.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    [HideInInspector]
    public Enemy cs_Enemy;
    [HideInInspector]
    public Player cs_Player;
    [HideInInspector]
    public float TotalAxis;
    public GameObject[] addFruits;
    public int navigationStep;
    public string[] Messages;
    [HideInInspector]
    public TextMesh messageText;
    // Start is called before the first frame update
    void Start()
    {
        messageText = GameObject.Find("CameraJoint/Main Camera/MessageText").GetComponent<TextMesh>();
        // Shows the message for the step set in the inspector.
        messageText.text = Messages[navigationStep];

        cs_Player = GameObject.Find("Player").GetComponent<Player>();
        cs_Enemy = GameObject.Find("Enemy").GetComponent<Enemy>();
    }

    // Update is called once per frame
    void Update()
    {
        switch(navigationStep)
        {
            case 0:
            float AxisH = Input.GetAxis("LStickH1");
            float AxisV = Input.GetAxis("LStickV1");
            // Adds up absolute stick input per frame, so the total depends on frame rate: full
            // tilt on one axis at 60 fps passes 200 in about 3.3 s.
            TotalAxis += (Mathf.Abs(AxisH) + Mathf.Abs(AxisV));
            if(TotalAxis > 200)
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
            }
            break;
            case 1:
            // An exact equality test: the step advances only on a frame where energyCount is
            // exactly 2.
            if(cs_Player.energyCount == 2)
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
            }
            break;
            case 2:
            if(cs_Player.energyCount == 0)
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
                // addFruits[0] is activated again at step 5.
                addFruits[0].SetActive(true);
            }
            break;
            case 3:
            if(cs_Player.energyCount == 5)
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
                addFruits[1].SetActive(true);
            }
            break;
            case 4:
            // GetKeyUp fires on release, one frame per press.
            if(Input.GetKeyUp(SceneController.PadA))
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
            }
            break;
            case 5:
            if(cs_Player.energyCount == 3)
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
                addFruits[0].SetActive(true);
            }
            break;
            case 6:
            if(Input.GetKeyUp(SceneController.PadX))
            {
                messageText.text = Messages[navigationStep + 1];
                navigationStep++;
            }
            break;
        }
    }
}
