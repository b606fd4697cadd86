/*
 * Plays single courses and a battle to their ends: enemy spawning and patrols, hits on the boss,
 * the decoy and the treasure, the HUD, the clear and game-over screens with best times kept in
 * PlayerPrefs, and who wins a battle. Tests set hit points to force an ending, step frames, and
 * read the result text meshes through ResultLine. One test runs the example host twice, in
 * separate processes, to show that a best time outlasts the process. ResultManager's arrays count
 * from zero, so course 2 reads index 1.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : Play
{
    static TextMesh ResultLine(string name) => Get<TextMesh>("CameraJoint/Main Camera/Result/" + name);

    [Fact]
    public void EnemySpawnsPatrolsTakesHitsAndItsDefeatClearsTheStage()
    {
        Course(2);
        Enemy boss = Boss;
        ClearFruit();
        // After 178 frames the boss has sent out its first small dog and moved to negative x.
        Frames(178);
        Assert.Equal(1, Count("Small Dog(Clone)"));
        Assert.True(boss.transform.position.x < 0);

        Spawn(Dog.mouse, boss.transform.position.x, boss.transform.position.z);
        Frames(2);
        // A mouse dropped on the boss is used up by the hit, which leaves the boss 8 hit points.
        Assert.Equal(8, boss.hitPoint);
        Assert.Equal(0, Count("Mouse(Clone)"));

        int coins = ResultManager.stageCoin[1];
        boss.hitPoint = 0;
        Frames(1);
        Assert.Null(Engine.Lookup("Enemy"));
        Assert.Equal(coins + 20, ResultManager.stageCoin[1]);
        // A defeat adds 20 coins, and ResultNum 1 marks a clear.
        Assert.Equal(1, Controller.ResultNum);
    }

    [Fact]
    public void SpawnListLoopsAndThingsNearbyHastenIt()
    {
        Course(3);
        Enemy boss = Boss;
        Frames(178);
        Assert.Equal(1, boss.spawnOrder);
        Frames(300);
        Assert.Equal(0, boss.spawnOrder);
        // Three hundred more frames walk the spawn list back to its start, with the timer reset to
        // 3.
        Assert.Equal(3, boss.spawnTimer, 1);

        Dog.transform.position = boss.transform.position + new Vector3(2, 0, 0);
        Frames(61);
        // With the dog 2 units away, the timer falls from 3 to 1 in 61 frames, about one second.
        Assert.Equal(1, boss.spawnTimer, 1);

        Enemy decoy = Get<Enemy>("Decoy");
        decoy.transform.position += new Vector3(1, 0, 0);
        Frames(30);
        // A decoy pushed 1 unit off its start has walked halfway back after 30 frames.
        Assert.Equal(0.5f, (decoy.transform.position - decoy.startPos).magnitude, 1);
        int coins = ResultManager.stageCoin[2];
        decoy.hitPoint = 0;
        Frames(1);
        Assert.Null(Engine.Lookup("Decoy"));
        Assert.Equal(coins + 20, ResultManager.stageCoin[2]);
        // The decoy pays the same 20 coins, but the stage goes on.
        Assert.Equal(0, Controller.ResultNum);
    }

    [Fact]
    public void TreasureIsHurtOnlyByTheEnemysDogsAndItsLossEndsTheStage()
    {
        Course(2);
        Treasure treasure = Get<Treasure>("Treasure");
        Spawn(Dog.mouse, -0.5f, -4.5f);
        GameObject enemyMouse = Spawn(Dog.mouse, -0.5f, -4.5f);
        enemyMouse.GetComponent<Agent>().OwnerNumber = 2;
        Frames(3);
        Assert.Equal(10, treasure.hitPoint);
        Object.Destroy(enemyMouse);

        Spawn(EnemyDog, 1.5f, -4.5f);
        Frames(60);
        Assert.Equal(9, treasure.hitPoint);
        // The treasure's pie shows the lost share, so 9 of 10 hit points gives 0.1.
        Assert.Equal(0.1f, Get<Renderer>("CameraJoint/Main Camera/PresentPieGraph").material.GetFloat("_Threshold"), 2);

        treasure.hitPoint = 1;
        Spawn(EnemyDog, 0.5f, -3.5f);
        Frames(3);
        Assert.Null(Engine.Lookup("Treasure"));
        Assert.Equal(-1, Controller.ResultNum);
    }

    [Fact]
    public void AfterTheClearBodiesComeToRestAndSpareTheTreasure()
    {
        Course(2);
        Get<Treasure>("Treasure").hitPoint = 1;
        Transform enemyDog = Spawn(EnemyDog, 3.5f, -4.5f, 270).transform;
        Frames(40);
        Boss.hitPoint = 0;
        Frames(60);
        Vector3 stood = enemyDog.position;
        Frames(60);
        // With the boss down, an enemy dog still out must come to rest. The treasure at 1 hit
        // point must survive, which keeps the clear.
        Assert.True((enemyDog.position - stood).magnitude < 0.01f);
        Assert.NotNull(Engine.Lookup("Treasure"));
        Assert.Equal(1, Controller.ResultNum);
    }

    [Fact]
    public void HudCountsTimeFollowsEnergyAndHpAndPlacesResultModels()
    {
        Course(2);
        Frames(68);
        // The 2 frames of Course plus 68 make 70 frames, so the clock reads 1 and a tenths digit.
        Assert.Matches(@"^Time\n1\.[0-9]$", Get<TextMesh>("CameraJoint/Main Camera/TimeText").text);
        Boss.hitPoint = 5;
        Frames(60);
        Assert.Equal(0.5f, Get<Renderer>("CameraJoint/Main Camera/EnemyPieGraph").material.GetFloat("_Threshold"), 2);
        Assert.Equal(1 - Dog.energyCount / 10, Get<Renderer>("CameraJoint/Main Camera/PlayerPieGraph").material.GetFloat("_Threshold"), 1);

        Spawn(Dog.mouse, 3.5f, 1.5f);
        Spawn(EnemyDog, 3.5f, 1.5f);
        Frames(5);
        Vector3 breakPoint = Get<GameManager>("GameManager").breakInfo1P[0].breakPoint;
        Boss.hitPoint = 0;
        Frames(2);
        Assert.Equal(1, Count("Mouse Model(Clone)"));
        Assert.Equal(0, Count("Mouse Model 2P(Clone)"));
        // A mouse meeting an enemy dog records a break point for 1P. After the clear, a 1P mouse
        // model stands at that point's x, and no 2P model appears.
        Assert.Equal(breakPoint.x, Engine.Lookup("Mouse Model(Clone)").transform.position.x);
    }

    [Fact]
    public void ClearShowsTheResultAndYGoesOnWithTheBonusRecorded()
    {
        Course(2);
        PlayerPrefs.SetFloat("BestTime2", 9999);
        Frames(120);
        Boss.hitPoint = 0;
        Frames(170);
        // The result line is still empty 170 frames after the clear and is filled by 190.
        Assert.Equal("", ResultLine("ResultText").text);
        Frames(20);
        SceneController controller = Controller;
        Assert.Equal("Clear！", ResultLine("ResultText").text);
        Assert.Equal(controller.PlayTime + " sec\nBest time !!", ResultLine("TimeText").text);
        // With the stored best at 9999, any time beats it and is shown in the colour (1, 0.75, 0).
        Assert.Equal(new Color(1, 0.75f, 0, 1), ResultLine("TimeText").color);
        Assert.StartsWith("Ⓨ Y … Next stage", ResultLine("ButtonText").text);

        Press(Y);
        Assert.Equal("Stage 3", SceneManager.GetActiveScene().name);
        Assert.Equal(controller.PlayTime, PlayerPrefs.GetFloat("BestTime2"));
        // Y saves the new best and sets the time bonus to 120 less the play time, truncated. A
        // play of 3.4 s gives 116.
        Assert.Equal((int)(120 - controller.PlayTime), ResultManager.stageTimeBonus[1]);
        Assert.Equal(100, ResultManager.stageClearBonus[1]);

        Press("v");
        Assert.Equal("Stage 4", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BestTimeIsKeptUnlessBeaten()
    {
        Course(2);
        PlayerPrefs.SetFloat("BestTime2", 0.5f);
        Frames(60);
        Boss.hitPoint = 0;
        Frames(190);
        Assert.EndsWith("\nBest 0.5 sec", ResultLine("TimeText").text);
        Press(A);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // The stored 0.5 beats this run, so it is shown and kept, and A returns to the title.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("BestTime2"));
    }

    [Fact]
    public void BestTimeIsSavedForTheNextRunOfTheGame()
    {
        string dataFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string first = Regex.Match(RunTheGame(ClearCourse2(0), dataFolder), @"text ""([0-9.]+) sec\\nBest time !!""").Groups[1].Value;
        Assert.NotEqual("", first);
        // The second run waits 300 frames longer, so its time loses to the first run's saved best,
        // which is printed in white.
        Assert.Contains(@"\nBest " + first + @" sec"" color RGBA(1.00, 1.00, 1.00, 1.00)", RunTheGame(ClearCourse2(300), dataFolder));
        Directory.Delete(dataFolder, true);
    }

    // Course 2 after a wait, mice until the boss falls, the result shown, then A back to the title
    static string ClearCourse2(int wait) =>
        "joystick 1 button 1\n\njoystick 1 button 0\n\njoystick 1 button 2\n" + wait + "\n"
        + string.Concat(Enumerable.Repeat("59\njoystick 1 button 1\n", 14)) + "200\nshow CameraJoint/Main Camera/Result/TimeText\njoystick 1 button 0\n\n";

    [Fact]
    public void GameOverShowsNoRecordAndYGoesToTheResultScene()
    {
        Course(2);
        PlayerPrefs.SetFloat("BestTime2", 9999);
        Get<Treasure>("Treasure").hitPoint = 0;
        Frames(62);
        Assert.Equal("Game over", ResultLine("ResultText").text);
        Assert.Equal("No record", ResultLine("TimeText").text);
        Press(Y);
        Assert.Equal("ResultScene", SceneManager.GetActiveScene().name);
        Assert.Equal(0, ResultManager.stageTimeBonus[1]);
        Assert.Equal(0, ResultManager.stageClearBonus[1]);
        // A game over gives no bonuses and leaves the stored best untouched.
        Assert.Equal(9999, PlayerPrefs.GetFloat("BestTime2"));
    }

    [Fact]
    public void BattlePlayersShootEachOtherUntilOneFallsBelowZero()
    {
        BattleStage(1);
        Player opponent = Get<Player>("Opponent");
        Frames(60);
        Press("joystick 2 button 1");
        Frames(30);
        // The opponent fires its mouse with joystick 2's B, and the mouse targets the dog.
        Assert.Same(Dog.transform, Get<Agent>("Mouse(Clone)").target);

        for (int i = 0; i < 8 && Engine.Lookup("Opponent") != null; i++)
        {
            Frames(60);
            Press(B);
        }
        // Up to eight B shots, a second apart, drain the opponent's energy below zero and remove
        // it.
        Assert.Null(Engine.Lookup("Opponent"));
        Assert.True(opponent.energyCount < 0);
        Frames(180);
        Assert.Equal("1P win", ResultLine("ResultText").text);
        Press(X);
        Assert.Equal("Battle 1", SceneManager.GetActiveScene().name);
        Assert.NotNull(Engine.Lookup("Opponent"));
    }
}
