/*
 * Builds the end-of-game board from ResultManager's nine-stage bonus arrays, then animates the
 * total by rolling random digits before showing the real sum. The first B press picks a projector
 * material and animal set by total money. After that the board slides away, and a second press
 * loads the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResultText : MonoBehaviour
{
    public int[] TimeBonus;
    public int[] ClearBonus;
    public int[] CoinBonus;

    public int totalMoney;

    public TextMesh[] resultTexts;
    public TextMesh totalResult;
    public float totalDisplayTimer;

    public Projector _Projector;
    public Material[] projMats;
    public GameObject ResultBoard;
    public GameObject[] AnimalSet;

    public bool displaied;

    void Start()
    {
        totalResult = GameObject.Find("Result Board/Total Result Text").GetComponent<TextMesh>();
        // These are ResultManager's static arrays, allocated with nine entries in its Start, and
        // they must exist before the loop below reads indices 0 to 8.
        TimeBonus = ResultManager.stageTimeBonus;
        ClearBonus = ResultManager.stageClearBonus;
        CoinBonus = ResultManager.stageCoin;
        resultTexts = new TextMesh[9];
        for(int i=0;i<9;i++) {
            resultTexts[i] = GameObject.Find("Result Board/Bonuse Results/Text" + (i+1)).GetComponent<TextMesh>();
            // D5 pads to five digits, so a coin bonus of 120 prints as 00120.
            resultTexts[i].text = "Stage " + (i+1) + " : " + CoinBonus[i].ToString("D5") + " " + TimeBonus[i].ToString("D5") + " " + ClearBonus[i].ToString("D5");
            totalMoney += CoinBonus[i] + TimeBonus[i] + ClearBonus[i];
        }

        _Projector = GameObject.Find ("Lighting Projector").GetComponent<Projector> ();
        ResultBoard = GameObject.Find ("Result Board");

        totalDisplayTimer = 2.0f;
    }

    void Update()
    {
        totalDisplayTimer -= Time.deltaTime;
        // From 2.0 to 1.5 s left the text is untouched; from 1.5 to 1.0 it shows a new random
        // five-digit roll each frame; below 1.0 it shows the real total.
        if(totalDisplayTimer < 1.5f && totalDisplayTimer >= 1.0f) {
            int rolled = Random.Range(0,100000);
            totalResult.text = rolled.ToString("D5");
        } else if(totalDisplayTimer < 1.0f) {
            totalResult.text = totalMoney.ToString();
        }

        //画面が止まったらここを実行
        if (!displaied && Input.GetKeyDown(SceneController.PadB))
        {
            // A total of 2000 or more uses index 2, 800 to 1999 uses index 1, and anything less
            // uses index 0, so 1500 selects index 1.
            if (totalMoney >= 2000)
            {
                _Projector.material = projMats[2];
                AnimalSet[2].SetActive(true);
            }
            else if (totalMoney >= 800)
            {
                _Projector.material = projMats[1];
                AnimalSet[1].SetActive(true);
            }
            else
            {
                _Projector.material = projMats[0];
                AnimalSet[0].SetActive(true);
            }
            displaied = true;
        }
        else if (displaied)
        {
            ResultBoard.transform.Translate(0, 0, 1f * Time.deltaTime);
            if (Input.GetKeyDown(SceneController.PadB)) SceneManager.LoadScene("Title");
        }

    }
}
