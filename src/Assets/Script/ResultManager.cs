using UnityEngine;

public class ResultManager : MonoBehaviour {
    
    public static int[] stageTimeBonus;
    public static int[] stageClearBonus;
    public static int[] stageCoin;
    
	// Use this for initialization
	void Start () {
        // Nine zeroed stage slots, reset whenever a ResultManager starts. Statics outlive scene
        // loads.
        stageTimeBonus = new int[9];
        stageClearBonus = new int[9];
        stageCoin = new int[9];
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
