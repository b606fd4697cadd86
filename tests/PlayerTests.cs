/*
 * Checks the dog's controls and energy on real stages: stick movement and facing, the dash gauge,
 * energy growth, the cost of each shot, fruit spawning on free tiles, and the tutorial's lessons.
 * Each test enters a course from the title with Course and steps frames with held buttons or stick
 * values. Fields such as energyCount and navigationStep are set directly so a case is reached in a
 * few frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void StickMovesAndTurnsTheDogDashDrainsAndEnergyPaysForShots()
    {
        Course(2);
        Player dog = Dog;
        Frames(40, "LStickH1=-1");
        Assert.True(dog.transform.position.x < -0.5f);
        // Yaw 270 is the heading toward negative x, the way the stick pushed the dog.
        Assert.Equal(270, dog.transform.eulerAngles.y, 0);

        // Holding Y for half a second drains dash energy into 1.4–1.6 and raises speedMax to 4,
        // and the gauge's y scale follows the energy. Forty idle frames then refill it to the
        // maximum.
        Frames(30, Y, "LStickH1=-1");
        Assert.InRange(dog.dashEnergy, 1.4f, 1.6f);
        Assert.Equal(4, dog.speedMax);
        Assert.Equal(dog.dashEnergy, dog.dashGauge.transform.localScale.y, 2);
        Frames(40);
        Assert.Equal(dog.dashEnergyMax, dog.dashEnergy);

        float energy = dog.energyCount;
        Frames(60);
        // Energy grows by one every 60 frames. The pie graph shows the spent share, so 3 energy
        // gives a _Threshold of 0.7.
        Assert.Equal(energy + 1, dog.energyCount, 1);
        Assert.Equal(1 - dog.energyCount / 10, Get<Renderer>("CameraJoint/Main Camera/PlayerPieGraph").material.GetFloat("_Threshold"), 1);

        dog.energyCount = 9;
        Press(B);
        Press(X);
        Press(A);
        Assert.Equal(1, Count("Mouse(Clone)"));
        Assert.Equal(1, Count("Chicken Cannon(Clone)"));
        Assert.Equal(1, Count("Elephant(Clone)"));
        // From 9 energy, B, X and A each fire once and leave almost nothing. The six frames of the
        // three presses regrow at most 0.1, hence the bound.
        Assert.InRange(dog.energyCount, 0, 0.1f);
    }

    [Fact]
    public void NoShotWithoutItsEnergy()
    {
        Course(2);
        Player dog = Dog;
        // Before each press, energy is set just under what that shot needs, so no shot fires and
        // nothing is spent.
        dog.energyCount = 0.5f;
        Press(B);
        dog.energyCount = 2.5f;
        Press(X);
        dog.energyCount = 4.5f;
        Press(A);
        Assert.Equal(0, Count("Mouse(Clone)") + Count("Chicken Cannon(Clone)") + Count("Elephant(Clone)"));
        Assert.InRange(dog.energyCount, 4.5f, 4.6f);
    }

    [Fact]
    public void FruitAppearsOnFreeTilesGrowsAndGivesEnergy()
    {
        Course(2);
        SetupStaff staff = Get<SetupStaff>("GameManager");
        // 100 tiles less the rotor's, the bounce wall's, the box's and those under the enemy and the treasure
        Assert.Equal(88, staff.SpawnablePostions.Length);
        Assert.DoesNotContain(new Vector3(-4, 0, -1), staff.SpawnablePostions);
        // After 30 frames the first round has put out two fruit at scale 0.5 and marked their
        // tiles as taken.
        Frames(30);
        PowerBall fruit = Get<PowerBall>("Fruit(Clone)");
        Assert.Equal(2, Count("Fruit(Clone)"));
        Assert.Equal(0.5f, fruit.transform.localScale.x);
        Assert.False(staff.IsSpawnable[fruit.MyAddress]);

        Player dog = Dog;
        dog.energyCount = 0;
        dog.transform.position = fruit.transform.position;
        // Standing on a fruit for two frames eats it: one more energy, one fruit fewer, and its
        // tile free again.
        Frames(2);
        Assert.InRange(dog.energyCount, 1, 1.1f);
        Assert.Equal(1, Count("Fruit(Clone)"));
        Assert.True(staff.IsSpawnable[fruit.MyAddress]);

        // One spawn timer in frames, plus three spare, brings the next round. Its fruit start
        // below scale 0.5, so the fruit left over at 0.5 is not counted.
        Frames((int)(staff.SpawnTimer * 60) + 3);
        Assert.Equal(2, Engine.Objects().Count(g => g.name == "Fruit(Clone)" && g.transform.localScale.x < 0.5f));

        // A field of 2 × 2 tiles shifted by its offsets, with room for 3 fruit a round: fruit falls on its
        // tiles, and a round that can't find room frees the tiles it chose
        SetupStaff shifted = new GameObject("Shifted").AddComponent<SetupStaff>();
        shifted.SpawnObject = staff.SpawnObject;
        shifted.SearchMask = staff.SearchMask;
        shifted.StageWidth = shifted.StageHight = 2;
        shifted.OffsetX = shifted.OffsetZ = 1;
        shifted.ItemSpawnNum = 3;
        Frames(10);
        Assert.Equal(new[] { new Vector3(-2, 0, -2), new Vector3(-2, 0, -1), new Vector3(-1, 0, -2), new Vector3(-1, 0, -1) }, shifted.SpawnablePostions);
        // The first round fills three of the four tiles. A later round finds one tile for three
        // fruit and takes none, so exactly one tile stays free.
        Assert.Equal(1, shifted.IsSpawnable.Count(free => free));
    }

    [Fact]
    public void TutorialStepsOnAsEachLessonIsMet()
    {
        Course(1);
        Tutorial tutorial = Get<Tutorial>("GameManager");
        TextMesh message = Get<TextMesh>("CameraJoint/Main Camera/MessageText");
        Player dog = Dog;
        ClearFruit();
        Frames(110, "LStickH1=-1");
        Frames(100, "LStickH1=1");
        Assert.Equal(1, tutorial.navigationStep);
        Assert.Equal(tutorial.Messages[1], message.text);
        // Moving left and then right meets the first lesson, and with the fruit cleared, energy
        // stays at 0.
        Assert.Equal(0, dog.energyCount);

        dog.energyCount = 2;
        // This one frame lets the tutorial see the new energy before the lesson's shots are
        // pressed.
        Frames(1);
        Press(B);
        Press(B);
        Assert.Equal(3, tutorial.navigationStep);
        Assert.True(tutorial.addFruits[0].activeSelf);

        dog.energyCount = 5;
        Frames(1);
        Assert.True(tutorial.addFruits[1].activeSelf);
        Press(A);
        Assert.Equal(5, tutorial.navigationStep);

        dog.energyCount = 3;
        Frames(1);
        Press(X);
        Assert.Equal(7, tutorial.navigationStep);
        Assert.Equal(tutorial.Messages[7], message.text);
        Assert.Equal(new[] { 2, 1, 1 }, new[] { "Mouse(Clone)", "Elephant(Clone)", "Chicken Cannon(Clone)" }.Select(Count));
    }

    [Fact]
    public void TutorialAllowsOnlyTheLessonsShot()
    {
        Course(1);
        Tutorial tutorial = Get<Tutorial>("GameManager");
        Player dog = Dog;
        dog.energyCount = 9;
        Press(B);
        Press(X);
        Press(A);
        // Outside its lesson no shot fires and nothing is spent. Forced to step 2, only B fires,
        // and it costs 1.
        Assert.Equal(9, dog.energyCount);

        tutorial.navigationStep = 2;
        Press(X);
        Press(A);
        Assert.Equal(9, dog.energyCount);
        Press(B);
        Assert.Equal(8, dog.energyCount);
    }
}
