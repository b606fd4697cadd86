// The scenes of the game, built in code from blank placeholders: the host's part of what the Unity
// editor's scene files hold, with the objects that the scripts look up and their Inspector values.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds every scene from code. Register must run first: MakePrefabs fills the static prefab
/// fields, and the builders that Engine calls later read them, so a builder run before it would
/// find nulls (Stage would throw on models[0]).
/// </summary>
public static class Scenes
{
    // Layers
    public const int AnimalLayer = 8, CannonLayer = 9, PlayerLayer = 10, EnemyLayer = 11, BlockLayer = 12, ItemLayer = 13, BulletLayer = 14;
    /// <summary>
    /// The floor is StageWidth by StageHight unit tiles centred on the origin: with integer halving
    /// 10 / 2 = 5, tile centres run i - 5 + 0.5, from -4.5 to 4.5, and the walls stand just outside
    /// at ±5.5.
    /// </summary>
    public const int StageWidth = 10, StageHight = 10;
    // The drag of the animals, the players and the boss: a body that nothing pushes any more slides on
    // for a sixth of its speed (half a unit from a mouse's 3) and comes to rest
    const float Drag = 6;
    // A result model's hop (an impulse of 5, every 0.3 s at the soonest) lands before the next
    const float ModelMass = 4;

    /// <summary>
    /// Index 0 is the title, so a stage's number is its index; Register starts at 1, and the title
    /// arrays below keep an empty entry 0 to line up with these.
    /// </summary>
    public static readonly string[] StageNames = { "Title", "Stage 1", "Stage 2", "Stage 3", "Stage 4", "Stage 5", "Stage 6", "Stage 7", "Stage 8", "Stage 9" };
    public static readonly string[] BattleStageNames = { "Title", "Battle 1", "Battle 2", "Battle 3" };
    static readonly string[] courseTitles = { "", "Tutorial", "Meadow", "Orchard", "Farm", "Bridge", "Forest", "Snowfield", "Castle", "Boss Room" };
    static readonly string[] battleTitles = { "", "Garden", "Park", "Arena" };

    // Prefabs, indexed by player number where each player has its own
    static GameObject[] mouse = new GameObject[3], elephant = new GameObject[3], chicken = new GameObject[3];
    /// <summary>
    /// Shared by both sides: one bullet, heal fruit and effect prefab serve every cannon and
    /// animal, and dog is handed only to the bosses as their spawned animal.
    /// </summary>
    static GameObject dog, bullet, healFruit, fruit, effect, collapsedSugar, spilledSugar;
    /// <summary>
    /// Six result models in the order of modelNames: the first player's mouse, chicken and
    /// elephant, then the second player's; Stage hands them to GameManager in that order.
    /// </summary>
    static GameObject[] models;

    public static void Register()
    {
        // Before any RegisterScene, since the registered builders read the prefabs only when
        // Engine calls them.
        MakePrefabs();
        Engine.RegisterScene("Title", Title);
        for (int i = 1; i < StageNames.Length; i++)
        {
            // A fresh copy per pass: a C# for-loop variable is one variable for the whole loop, so
            // a lambda capturing i would build every scene with its final value, 10 here and 4 in
            // the battle loop.
            int stage = i;
            Engine.RegisterScene(StageNames[i], () => Stage(stage, false));
        }
        for (int i = 1; i < BattleStageNames.Length; i++)
        {
            int stage = i;
            Engine.RegisterScene(BattleStageNames[i], () => Stage(stage, true));
        }
        Engine.RegisterScene("ResultScene", ResultScene);
    }

    /// <summary>
    /// Roots are made with new GameObject, children through Engine.Child under parent; the position
    /// goes to localPosition, and tag and layer default to Untagged and 0.
    /// </summary>
    static GameObject Obj(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", int layer = 0)
    {
        GameObject g = parent == null ? new GameObject(name) : Engine.Child(parent, name);
        g.tag = tag;
        g.layer = layer;
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// The setter runs on the new component before it is returned; a null setter is skipped.
    /// </summary>
    static T Add<T>(GameObject g, System.Action<T> set = null) where T : Component, new()
    {
        T component = g.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    /// <summary>
    /// Every body gets a collider of the given radius; with rigid false no Rigidbody is added and
    /// null is returned, so only a rigid call may be chained, as Dog does to set mass.
    /// </summary>
    static Rigidbody Body(GameObject g, float radius, bool trigger = false, bool rigid = true, float drag = 0)
    {
        Add<Collider>(g, c => { c.radius = radius; c.isTrigger = trigger; });
        return rigid ? Add<Rigidbody>(g, r => r.drag = drag) : null;
    }

    static TextMesh Text(GameObject parent, string name, string text, Vector3 position) =>
        Add<TextMesh>(Obj(name, position, parent), t => t.text = text);

    /// <summary>
    /// The material is named after the object, and that name is what show prints; a property, when
    /// given, seeds that one float on it.
    /// </summary>
    static GameObject Shown(GameObject parent, string name, Vector3 position, string property = null, float value = 0)
    {
        GameObject g = Obj(name, position, parent);
        Renderer renderer = Add<Renderer>(g, r => r.material.name = name);
        if (property != null) renderer.material.SetFloat(property, value);
        return g;
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// Like Obj, but for an object that Engine keeps as a prefab, with no position set.
    /// </summary>
    static GameObject Prefab(string name, string tag, int layer)
    {
        GameObject g = Engine.Prefab(name);
        g.tag = tag;
        g.layer = layer;
        return g;
    }

    // Prefabs: kept outside the scenes and copied by Instantiate
    static void MakePrefabs()
    {
        // Three Puff children 0.3 up at x -0.2, 0 and 0.2 (i * 0.2 - 0.2 for i = 0, 1, 2).
        effect = Engine.Prefab("Effect");
        for (int i = 0; i < 3; i++) Obj("Puff", V(i * 0.2f - 0.2f, 0.3f, 0), effect);
        Add<Effects>(effect, e => e.breakTimer = 0.3f);

        fruit = Prefab("Fruit", "PowerBall", ItemLayer);
        // Starts at a hundredth of its size, with a collider of radius 0.6 that is not a trigger
        // and no Rigidbody.
        fruit.transform.localScale = Vector3.one * 0.01f;
        Body(fruit, 0.6f, rigid: false);
        Add<PowerBall>(fruit);

        bullet = Shot("Bullet");
        healFruit = Shot("Heal Fruit");
        collapsedSugar = Engine.Prefab("Collapsed Sugar");
        spilledSugar = Engine.Prefab("Spilled Sugar");

        // An animal accelerates at Speed, so it runs at Speed / Drag
        dog = Animal("Small Dog", GameManager.agentType.SmallDog, 2, 1, 1, 9, 0.6f);
        // Only owners 1 and 2 are filled, so these arrays are indexed by player number and slot 0
        // stays null. By Speed / Drag a mouse runs at 18 / 6 = 3, and an elephant, with 10 hit
        // points and 5 damage, runs at 9 / 6 = 1.5, the same as the dog.
        for (int owner = 1; owner <= 2; owner++)
        {
            mouse[owner] = Animal("Mouse", GameManager.agentType.Mouse, owner, 1, 2, 18, 0.6f);
            elephant[owner] = Animal("Elephant", GameManager.agentType.Elephant, owner, 10, 5, 9, 1.2f);
            chicken[owner] = ChickenCannon(owner);
        }

        // Names ending in 2P are the second player's set, so index i and i + 3 hold the same
        // animal for the two players; each weighs ModelMass and starts with a JumpTimer of 0.5.
        string[] modelNames = { "Mouse Model", "Chicken Model", "Elephant Model", "Mouse Model 2P", "Chicken Model 2P", "Elephant Model 2P" };
        models = new GameObject[modelNames.Length];
        for (int i = 0; i < models.Length; i++)
        {
            models[i] = Engine.Prefab(modelNames[i]);
            Add<Rigidbody>(models[i], r => r.mass = ModelMass);
            Add<ResultModel>(models[i], m => m.JumpTimer = 0.5f);
        }
    }

    /// <summary>
    /// A trigger collider of 0.2 with a zero-drag Rigidbody on BulletLayer, a layer that the
    /// cannon's searchMask leaves out.
    /// </summary>
    static GameObject Shot(string name)
    {
        GameObject g = Prefab(name, "Untagged", BulletLayer);
        Body(g, 0.2f, trigger: true);
        Add<Bullet>(g);
        return g;
    }

    /// <summary>
    /// Every animal is tagged Agent on AnimalLayer, with a dragged Rigidbody, a NavMeshAgent, the
    /// shared effect and the same timer values; besides the name, only type, owner, hit points,
    /// damage, speed and radius differ.
    /// </summary>
    static GameObject Animal(string name, GameManager.agentType type, int owner, int hitPoint, int giveDamage, float speed, float radius)
    {
        GameObject g = Prefab(name, "Agent", AnimalLayer);
        Body(g, radius, drag: Drag);
        Add<NavMeshAgent>(g);
        Add<Agent>(g, a =>
        {
            a.myType = type;
            a.OwnerNumber = owner;
            a.hitPoint = hitPoint;
            a.giveDamage = giveDamage;
            a.Speed = speed;
            a.SetTimer = 0.3f;
            a.SetTMax = 1;
            a.rigidityTimeMax = a.rigidityTimer = 0.5f;
            a.myEffect = effect;
        });
        return g;
    }

    static GameObject ChickenCannon(int owner)
    {
        GameObject g = Prefab("Chicken Cannon", "Cannon", CannonLayer);
        // Muzzle sits 0.7 ahead along the cannon's local z, just past its 0.6 collider.
        Obj("Muzzle", V(0, 0, 0.7f), g);
        Body(g, 0.6f);
        Add<Cannon>(g, c =>
        {
            c.ob_Bullet = bullet;
            c.ob_HealDrug = healFruit;
            c.ob_Effects = effect;
            // Bits 8 to 12, 256 + 512 + 1024 + 2048 + 4096 = 7936: animals, cannons, players,
            // enemies and blocks, but not items or bullets; << binds tighter than |, so no
            // brackets are needed.
            c.searchMask = 1 << AnimalLayer | 1 << CannonLayer | 1 << PlayerLayer | 1 << EnemyLayer | 1 << BlockLayer;
            c.ShootRange = 4;
            c.ShootSpeed = 1;
            c.OwnerNumber = owner;
            c.hitPoint = 3;
        });
        return g;
    }

    // "Title": the SceneController, the gliding title camera with its menu boards, and hopping animals
    static void Title()
    {
        // Two AudioSources are added, and only the second reaches SceneController, as BGMAU.
        GameObject controller = Obj("SceneController", Vector3.zero);
        Add<AudioSource>(controller);
        AudioSource bgm = Add<AudioSource>(controller);
        Add<ResultManager>(controller);
        Add<SceneController>(controller, s =>
        {
            s.BGMAU = bgm;
            s.StageNames = StageNames;
            s.battleStageNames = BattleStageNames;
            s.stageTitles = courseTitles;
            // Indexed by stage number like StageNames, so slot 0, for the title, is 0; stages 1 to
            // 9 each give 120 and 100.
            s.timeBonusMoney = new float[] { 0, 120, 120, 120, 120, 120, 120, 120, 120, 120 };
            s.clearBonusMoney = new int[] { 0, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
            s.selectStageNum = 1;
        });

        GameObject camera = Obj("Main Camera", V(0, 1, 0));
        // _Threshold starts at 1, while the white mask and the start text start fully transparent
        // (alpha 0).
        GameObject disolve = Shown(camera, "Disolve Text", V(0, 0.2f, 2), "_Threshold", 1);
        GameObject mask = Shown(camera, "White Mask", V(0, 0, 3));
        mask.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        TextMesh start = Text(camera, "Start Text", "Ⓑ B … Start", V(0, -0.3f, 2));
        start.color = new Color(0.3f, 0.3f, 0.3f, 0);

        // The boards sit 0.32 right, 0.4 up and one unit ahead of the camera; the battle board is
        // placed 0.64 right of the course board.
        GameObject boards = Obj("Boards", V(0.32f, 0.4f, 1), camera);
        Obj("Pad", V(0, 0, -0.01f), boards);
        GameObject menu = Obj("Menu Board", Vector3.zero, boards);
        // Entry i sits at y 0.2 - i * 0.05, from 0.15 for course 1 down to -0.25 for course 9,
        // each with a Pad position child 0.12 to its left.
        for (int i = 1; i < courseTitles.Length; i++)
            Obj("Pad position", V(-0.12f, 0, 0), Text(menu, "Course title " + i, i + " " + courseTitles[i], V(0, 0.2f - i * 0.05f, 0)).gameObject);
        GameObject battleMenu = Obj("Battle Menu Board", V(0.64f, 0, 0), boards);
        // Battle entries are also named Course title i, so only their parent board tells them
        // apart in a path.
        for (int i = 1; i < battleTitles.Length; i++)
            Obj("Pad position", V(-0.12f, 0, 0), Text(battleMenu, "Course title " + i, "Battle " + i + " " + battleTitles[i], V(0, 0.2f - i * 0.05f, 0)).gameObject);

        Add<TitleCameraMove>(camera, m =>
        {
            m.DisolveText = disolve;
            m.WhiteMaskObj = mask;
            m.StartText = start;
            m.Speed = 3;
            m.MaskDisplayZ = 6;
            m.MoveEndZ = 24;
        });

        // A collider of radius 50 centred at y -50, so its top reaches y 0 under z 12, where the
        // three title animals stand at x -1, 0 and 1.
        GameObject floor = Obj("Floor", V(0, -50, 12), tag: "Floor");
        Body(floor, 50, rigid: false);
        for (int i = 0; i < 3; i++)
        {
            GameObject animal = Obj("Title Animal " + (i + 1), V(i - 1, 0, 12));
            Body(animal, 0.05f);
            Add<TitleMove>(animal);
        }
    }

    // A course (stage 1 is the tutorial) or a battle stage for two players
    static void Stage(int stage, bool battle)
    {
        // Only course 1 is the tutorial; battle 1 is not.
        bool tutorial = !battle && stage == 1;

        GameObject field = Obj("Field", Vector3.zero);
        for (int i = 0; i < StageWidth; i++)
            for (int j = 0; j < StageHight; j++)
                Body(Obj("Tile", V(i - StageWidth / 2 + 0.5f, 0, j - StageHight / 2 + 0.5f), field, "Floor"), 0.5f, rigid: false);
        // One wall beside each edge tile on all four sides, 40 in all, at ±5.5, tagged Wall and on
        // BlockLayer.
        for (int k = 0; k < StageWidth; k++)
        {
            float along = k - StageWidth / 2 + 0.5f, edge = StageWidth / 2 + 0.5f;
            foreach (Vector3 p in new[] { V(along, 0, edge), V(along, 0, -edge), V(edge, 0, along), V(-edge, 0, along) })
                Body(Obj("Wall", p, field, "Wall", BlockLayer), 0.5f, rigid: false);
        }

        // Three obstacles on BlockLayer: a rotor set to turn at 90, a bounce wall whose Jelly
        // child holds _JigglyTime, and a breakable box given the two sugar prefabs.
        GameObject rotor = Obj("Rotor", V(-3.5f, 0, -0.5f), layer: BlockLayer);
        Body(rotor, 0.5f, rigid: false);
        Add<Obstacles>(rotor, o => { o.myType = GameManager.obstacleType.rotor; o.rotationSpeed = 90; });
        GameObject bounceWall = Obj("BounceWall", V(2.5f, 0, -2.5f), layer: BlockLayer);
        Shown(bounceWall, "Jelly", Vector3.zero, "_JigglyTime", 0);
        Body(bounceWall, 0.5f, rigid: false);
        Add<BounceWall>(bounceWall, b => b.jigglyTimeMax = 0.5f);
        GameObject box = Obj("BreakableBox", V(0.5f, 0, 0.5f), layer: BlockLayer);
        Body(box, 0.5f, rigid: false);
        Add<BreakableBox>(box, b => { b.collapsedSuger = collapsedSugar; b.spilledSuger = spilledSugar; });

        GameObject manager = Obj("GameManager", Vector3.zero);
        Add<GameManager>(manager, g =>
        {
            g.breakInfo1P = new List<GameManager.breakAnimalsInfo>();
            g.breakInfo2P = new List<GameManager.breakAnimalsInfo>();
            // Small is the mouse, cannon is the chicken and big is the elephant; the _E fields
            // take the second player's set.
            g.smallAgent = models[0];
            g.cannonAgent = models[1];
            g.bigAgent = models[2];
            g.smallAgent_E = models[3];
            g.cannonAgent_E = models[4];
            g.bigAgent_E = models[5];
        });
        Add<SetupStaff>(manager, s =>
        {
            s.SpawnObject = fruit;
            // 1 + 4096 + 2048 = 6145: layer 0, where Obj puts scene objects by default, plus
            // blocks and enemies.
            s.SearchMask = 1 | 1 << BlockLayer | 1 << EnemyLayer;
            s.StageWidth = StageWidth;
            s.StageHight = StageHight;
            s.ItemSpawnNum = 2;
            s.SpawnInterval = s.SpawnTimer = 6;
        });
        if (tutorial)
        {
            // These get the fruit prefab's scale, collider and PowerBall, but are built in the
            // scene, inactive, at x 1.5 and -1.5 on the player's row, and handed to Tutorial as
            // addFruits.
            GameObject[] addFruits = { Obj("Fruit", V(1.5f, 0, -2.5f), tag: "PowerBall", layer: ItemLayer), Obj("Fruit", V(-1.5f, 0, -2.5f), tag: "PowerBall", layer: ItemLayer) };
            foreach (GameObject f in addFruits)
            {
                f.transform.localScale = Vector3.one * 0.01f;
                Body(f, 0.6f, rigid: false);
                Add<PowerBall>(f);
                f.SetActive(false);
            }
            Add<Tutorial>(manager, t =>
            {
                t.addFruits = addFruits;
                t.Messages = new[]
                {
                    "Move with the left stick", "Pick up fruit: 2 energy", "Ⓑ B … shoot mice until your energy is 0",
                    "Pick up fruit: 5 energy", "Ⓐ A … launch an elephant", "Pick up fruit: 3 energy",
                    "Ⓧ X … set a chicken cannon", "Now beat the boss!",
                };
            });
        }

        // The first player is in every stage; only the tutorial sets its tutorialMode.
        Dog("Player", 1, V(0.5f, 0, -2.5f), 0, tutorial);
        if (battle)
        {
            // The second player starts opposite at z 2.5, turned 180 degrees toward the first; a
            // battle has no boss and no treasure.
            Dog("Opponent", 2, V(0.5f, 0, 2.5f), 180, false);
        }
        else
        {
            Transform[] patrol = { Obj("Patrol Point 1", V(-2.5f, 0, 3.5f)).transform, Obj("Patrol Point 2", V(3.5f, 0, 3.5f)).transform };
            // The genuine boss patrols the two points; from stage 3 on, a decoy that is not
            // genuine and does not patrol stands at (-2.5, 1.5).
            Boss("Enemy", V(0.5f, 0, 3.5f), true, tutorial, patrol);
            if (stage >= 3) Boss("Decoy", V(-2.5f, 0, 1.5f), false, tutorial, patrol);
            // Two units behind the player's start, with 10 hit points.
            GameObject treasure = Obj("Treasure", V(0.5f, 0, -4.5f), tag: "Treasure", layer: BlockLayer);
            Body(treasure, 0.6f, rigid: false);
            Add<Treasure>(treasure, t => t.hitPoint = 10);
        }

        // The joint starts on the player's start at (0.5, -2.5), and the camera rides it 8 up and
        // 5 back.
        GameObject joint = Obj("CameraJoint", V(0.5f, 0, -2.5f));
        Add<CameraScroll>(joint, c => c.canScroll = true);
        GameObject camera = Obj("Main Camera", V(0, 8, -5), joint);
        // Two objects are named TimeText, this one and the one under Result, so only their parents
        // tell their paths apart.
        Text(camera, "TimeText", "", V(-0.5f, 0.4f, 1));
        Shown(camera, "PlayerPieGraph", V(-0.6f, -0.4f, 1), "_Threshold", 1);
        Shown(camera, "EnemyPieGraph", V(0.6f, -0.4f, 1), "_Threshold", 1);
        Shown(camera, "PresentPieGraph", V(0, -0.4f, 1), "_Threshold", 0);
        Obj("DashGauge", V(-0.7f, -0.2f, 1), camera);
        Obj("DashGauge 2P", V(0.7f, -0.2f, 1), camera);
        Obj("Damage", Vector3.zero, camera).transform.localScale = Vector3.one * 0.22f;
        GameObject result = Obj("Result", V(0, 0, 1), camera);
        Text(result, "ButtonText", "", V(0, -0.2f, 0));
        Text(result, "TimeText", "", V(0, 0, 0));
        Text(result, "ResultText", "", V(0, 0.2f, 0));
        Obj("TitleBack", V(0, 0, 0.01f), Text(camera, "StageTitle", "", V(0, 0, 1)).gameObject);
        Obj("TextPos", V(0, 0.45f, 1), camera);
        Text(camera, "MessageText", "", V(0, 0.3f, 1));
    }

    static void Dog(string name, int number, Vector3 position, float yaw, bool tutorial)
    {
        GameObject g = Obj(name, position, tag: "Player", layer: PlayerLayer);
        g.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Obj("Star", V(0, 1, 0), g).SetActive(false);
        // A Dog child under the root holds the Scarf, whose material carries _JigglyTime.
        Shown(Obj("Dog", Vector3.zero, g), "Scarf", V(0, 0.5f, 0), "_JigglyTime", 0);
        // Light, so that the force of 10 that Player pushes with reaches speedMax against the drag
        Body(g, 0.6f, drag: Drag).mass = 0.25f;
        Add<AudioSource>(g);
        Add<Player>(g, p =>
        {
            p.playerNumber = number;
            p.tutorialMode = tutorial;
            p.energyMax = 10;
            p.speed = 10;
            p.speedMax = 3;
            p.dashEnergyMax = 2;
            p.shootForce = 3;
            // Picked by player number, so number must be 1 or 2, since slot 0 of these arrays is
            // null.
            p.mouse = mouse[number];
            p.elephant = elephant[number];
            p.chicken = chicken[number];
            p.myEffect = p.fruitEffect = effect;
        });
    }

    static void Boss(string name, Vector3 position, bool genuine, bool tutorial, Transform[] patrol)
    {
        GameObject g = Obj(name, position, tag: "Enemy", layer: EnemyLayer);
        // Every boss is turned 180 degrees, toward the player's side at lower z.
        g.transform.rotation = Quaternion.Euler(0, 180, 0);
        Body(g, 0.8f, drag: Drag);
        Add<Enemy>(g, e =>
        {
            // Two spawnList entries, both type 0: time 3 with num 1 and time 5 with num 2;
            // animalAgents holds only the dog prefab.
            e.spawnList = new[] { new Enemy.pairI3 { time = 3, type = 0, num = 1 }, new Enemy.pairI3 { time = 5, type = 0, num = 2 } };
            e.animalAgents = new[] { dog };
            e.PatrolPoints = patrol;
            e.isGenuine = genuine;
            e.doPatrol = genuine;
            e.tutorialMode = tutorial;
            e.Speed = 1;
            e.shotForce = 2;
            e.HPMax = 10;
            // 512 + 1024 = 1536: cannons and players.
            e.searchLayer = 1 << CannonLayer | 1 << PlayerLayer;
            e.myEffect = e.myMiniEffect = e.fruitEffect = effect;
        });
    }

    // "ResultScene": the board of bonuses, the projector and an animal set for each rank
    static void ResultScene()
    {
        GameObject board = Obj("Result Board", V(0, 1, 3));
        Text(board, "Total Result Text", "", V(0, -0.6f, 0));
        GameObject list = Obj("Bonuse Results", Vector3.zero, board);
        // Nine bonus lines, 0.1 apart, from y 0.4 for Text1 down to -0.4 for Text9.
        for (int i = 1; i <= 9; i++) Text(list, "Text" + i, "", V(0, 0.5f - i * 0.1f, 0));
        Add<Projector>(Obj("Lighting Projector", V(0, 4, 0)), p => p.material = new Material { name = "Spotlight" });

        string[] ranks = { "Bronze", "Silver", "Gold" };
        GameObject[] animalSets = new GameObject[ranks.Length];
        // Rank r has r + 1 animals centred on x 0 by i - r * 0.5: Bronze at 0, Silver at -0.5 and
        // 0.5, Gold at -1, 0 and 1; each set starts inactive.
        for (int r = 0; r < ranks.Length; r++)
        {
            animalSets[r] = Obj(ranks[r] + " Animals", V(0, 0, 2));
            for (int i = 0; i <= r; i++)
            {
                GameObject model = Obj("Animal", V(i - r * 0.5f, 0, 0), animalSets[r]);
                Add<Rigidbody>(model, b => b.mass = ModelMass);
                Add<ResultModel>(model);
            }
            animalSets[r].SetActive(false);
        }
        Add<ResultText>(Obj("ResultText", Vector3.zero), t =>
        {
            // In the same rank order as AnimalSet, so index r of both arrays is one rank.
            t.projMats = new[] { new Material { name = ranks[0] }, new Material { name = ranks[1] }, new Material { name = ranks[2] } };
            t.AnimalSet = animalSets;
        });
        // Models stand at x -1 and 1; Add runs the setter before i moves on, so capturing i here
        // gives JumpTimers of 0 and 0.3 without a copy.
        for (int i = 0; i < 2; i++)
        {
            GameObject model = Obj("Result Model " + (i + 1), V(i * 2 - 1, 0, 1));
            Add<Rigidbody>(model, b => b.mass = ModelMass);
            Add<ResultModel>(model, m => m.JumpTimer = 0.3f * i);
        }
    }
}
