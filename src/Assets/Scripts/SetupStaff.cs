/*
 * Spawns pickups on free floor tiles. Start probes a StageWidth × StageHight grid of unit cells
 * with overlap spheres and keeps the cells where every hit is tagged "Floor". ItemSpawn then
 * claims ItemSpawnNum distinct free cells at random, marks them in IsSpawnable and instantiates
 * SpawnObject at each cell centre, passing the cell index to PowerBall.MyAddress. Update repeats
 * this every SpawnInterval seconds while SceneController.ResultNum is 0.
 */
using UnityEngine;

public class SetupStaff : MonoBehaviour
{
    public SceneController cs_SceneController;
    public GameObject SpawnObject;

    /// <summary>
    /// A cell is free only if at least one collider on these layers is hit and every hit is tagged
    /// Floor. A cell with no hits is never free.
    /// </summary>
    public LayerMask SearchMask;
    public Vector3[] SpawnablePostions;
    public Vector3[] SpawnPostions;
    /// <summary>
    /// One flag per free cell, set to false once an item is placed there.
    /// </summary>
    public bool[] IsSpawnable;

    /// <summary>
    /// Grid size in tiles. Cell (i, j) is centred at i + 0.5 − (StageWidth / 2 + OffsetX), using
    /// integer division.
    /// </summary>
    public int StageWidth;
    public int StageHight;
    public int OffsetX; // ステージU字折りの時ズレが生じるのでそのズレを無くすため。
    public int OffsetZ; // そっちが真ん中になるように軸をずらしてる。
    public int ItemSpawnNum;
    public int[] SpawnAddress;

    public float SpawnInterval;
    public float SpawnTimer;

    // Start is called before the first frame update
    void Start()
    {
        // Requires an object named "SceneController" in the scene.
        cs_SceneController = GameObject.Find("SceneController").GetComponent<SceneController>();

        // 座標取得
        bool[,] freeTiles = new bool[StageWidth, StageHight];
        int count = 0;
        // ステージ横search回数
        for (int i = 0; i < StageWidth; i++)
        {
            // ステージ縦search回数
            for (int j = 0; j < StageHight; j++)
            {
                Vector3 SearchPosition = new Vector3(i + 0.5f, 0, j + 0.5f);
                // Integer division: with StageWidth 9 and OffsetX 0, 9 / 2 = 4, so cell 0 is
                // centred at x = -3.5.
                SearchPosition.x -= StageWidth / 2 + OffsetX;
                SearchPosition.z -= StageHight / 2 + OffsetZ;

                // A radius of 0.45 keeps the probe inside its own unit cell.
                Collider[] objList = Physics.OverlapSphere(SearchPosition, 0.45f, SearchMask);
                for (int k = 0; k < objList.Length; k++)
                {
                    if (!objList[k].CompareTag("Floor"))
                    {
                        // The first hit not tagged Floor rejects the cell.
                        break;
                    }
                    else if(k == objList.Length - 1 && objList[k].CompareTag("Floor"))
                    {
                        count++;
                        freeTiles[i, j] = true;
                    }
                }
            }
        }
        // The first pass counts free cells so the array can be sized, and the second fills it in
        // the same i, j order.
        SpawnablePostions = new Vector3[count];

        count = 0;
        for (int i = 0; i < StageWidth; i++)
        {
            for (int j = 0; j < StageHight; j++)
            {
                if (freeTiles[i, j])
                {
                    // Stores the cell corner without the 0.5 offset, which ItemSpawn adds back. y
                    // stays 0.
                    SpawnablePostions[count].x = i - StageWidth / 2 - OffsetX;
                    SpawnablePostions[count].z = j - StageHight / 2 - OffsetZ;
                    count++;
                }
            }
        }
        IsSpawnable = new bool[SpawnablePostions.Length];
        for (int i = 0; i < IsSpawnable.Length; i++)
        {
            IsSpawnable[i] = true;
        }
        SpawnPostions = new Vector3[ItemSpawnNum];
        SpawnAddress = new int[ItemSpawnNum];

        // The first batch spawns immediately rather than after one interval.
        ItemSpawn();
    }

    // Update is called once per frame
    void Update()
    {

        // Spawning stops while a result is shown.
        if(cs_SceneController.ResultNum == 0)
        {
            SpawnTimer -= Time.deltaTime;
            if(SpawnTimer <= 0)
            {
                SpawnTimer = SpawnInterval;
                ItemSpawn();
            }
        }
    }

    void ItemSpawn()
    {
        // 全スポーンする番号を決定
        for (int i = 0; i < ItemSpawnNum; i++)
        {
            int RandNum;
            int count = 0;
            // Rejection sampling over the free cells that gives up after StageHight × StageWidth
            // draws.
            do
            {
                count++;
                RandNum = Random.Range(0, IsSpawnable.Length);
                if(count > StageHight * StageWidth)
                {
                    // On giving up it frees the cells already claimed in this call and spawns
                    // nothing, so a batch is placed whole or not at all.
                    for (int k = 0; k < i; k++)
                    {
                        IsSpawnable[SpawnAddress[k]] = true;
                    }
                    return;
                }
            } while (!IsSpawnable[RandNum]);

            Vector3 position;
            position.x = SpawnablePostions[RandNum].x + 0.5f;
            position.y = 0;
            position.z = SpawnablePostions[RandNum].z + 0.5f;
            SpawnPostions[i] = position;
            SpawnAddress[i] = RandNum;
            IsSpawnable[RandNum] = false;
        }

        // スポーン
        for(int i = 0; i < ItemSpawnNum; i++)
        {
            // Every item is instantiated only after all its cells are chosen.
            GameObject ObjectTemp = Instantiate(SpawnObject, SpawnPostions[i], Quaternion.identity);
            ObjectTemp.GetComponent<PowerBall>().MyAddress = SpawnAddress[i];
        }
    }
}
