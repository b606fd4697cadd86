/*
 * Checks the course-2 behaviour of animals, cannons, bullets, obstacles, effects and the camera
 * against the values that Scenes sets up. Most tests load the course with Course, place prefabs
 * with Spawn or press a button, advance with Frames, then read component fields, clone counts by
 * name and positions. One test instead feeds typed lines to the game and reads the rotor's yaw
 * from the show output. The expected numbers follow from the scene values, such as the rotor's 90,
 * the elephant's 10 hit points and the cannon's range of 4.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AnimalTests : Play
{
    [Fact]
    public void AnimalsHeadForTheirTargetAndTwoSidesHurtEachOther()
    {
        Course(2);
        Player dog = Dog;
        dog.energyCount = 1;
        Press(B);
        Agent mouse = Get<Agent>("Mouse(Clone)");
        Frames(40);
        Assert.Same(Boss.transform, mouse.target);
        Assert.True(mouse.launched);
        // The bound is Speed itself, 18 for a mouse.
        Assert.True(mouse.myRigid.velocity.magnitude <= mouse.Speed + 0.01f);
        float distance = (Boss.transform.position - mouse.transform.position).magnitude;
        Frames(10);
        Assert.True((Boss.transform.position - mouse.transform.position).magnitude < distance);

        // An enemy dog one unit ahead and turned toward the mouse; ten frames later neither animal
        // is left, each side has one break logged, and the dog's target is the treasure.
        Vector3 ahead = mouse.transform.position + mouse.transform.forward;
        Agent enemyDog = Spawn(EnemyDog, ahead.x, ahead.z, 180).GetComponent<Agent>();
        Frames(10);
        Assert.Same(Engine.Lookup("Treasure").transform, enemyDog.target);
        Assert.Equal(0, Count("Mouse(Clone)") + Count("Small Dog(Clone)"));
        GameManager manager = Get<GameManager>("GameManager");
        Assert.Single(manager.breakInfo1P);
        Assert.Single(manager.breakInfo2P);
        Assert.Equal(5, ResultManager.stageCoin[1]);

        Agent elephant = Spawn(dog.elephant, -3.5f, 2.5f).GetComponent<Agent>();
        elephant.hitPoint = 50;
        Frames(60);
        Assert.Equal(0.875f, elephant.transform.localScale.x, 3);
    }

    [Fact]
    public void CannonTurnsToTheNearestTargetItSeesAndFires()
    {
        Course(2);
        Player dog = Dog;
        // Two units ahead of the player's start at z -2.5, inside the cannon's ShootRange of 4, so
        // the cannon set with X targets it and has a bullet out right after the press.
        Agent enemyDog = Spawn(EnemyDog, 0.5f, -0.5f, 180).GetComponent<Agent>();
        Frames(3);
        dog.energyCount = 3;
        Press(X);
        Cannon cannon = Get<Cannon>("Chicken Cannon(Clone)");
        Assert.Same(enemyDog.transform, cannon.Target);
        Assert.Equal(1, Count("Bullet(Clone)"));
        Frames(20);
        Assert.Equal(0, Count("Small Dog(Clone)"));

        int effects = Count("Effect(Clone)");
        // With zero hit points the cannon is gone within two frames, logged with type 1, and one
        // more effect exists.
        cannon.hitPoint = 0;
        Frames(2);
        Assert.Equal(0, Count("Chicken Cannon(Clone)"));
        Assert.Equal(1, Get<GameManager>("GameManager").breakInfo1P[0].type);
        Assert.Equal(effects + 1, Count("Effect(Clone)"));
    }

    [Fact]
    public void BulletFliesSevenUnitsOrUntilAHitThenShrinksAway()
    {
        Course(2);
        GameObject prefab = Dog.chicken.GetComponent<Cannon>().ob_Bullet;
        // Heading +x from x -4.5 with the fruit cleared: after 60 frames it has gone 6 units to x
        // 1.5 without breaking, and 30 frames later it is gone.
        Bullet bullet = Spawn(prefab, -4.5f, -1.5f, 90).GetComponent<Bullet>();
        bullet.OwnerNumber = 1;
        ClearFruit();
        Frames(60);
        Assert.False(bullet.Break);
        Assert.Equal(1.5f, bullet.transform.position.x, 1);
        Frames(30);
        Assert.Equal(0, Count("Bullet(Clone)"));

        Agent enemyDog = Spawn(EnemyDog, 0.5f, -0.5f).GetComponent<Agent>();
        enemyDog.hitPoint = 2;
        Frames(3);
        // Two units left of the enemy dog at (0.5, -0.5) and heading at it; the hit takes its 2
        // hit points to 1 and sets rigidity.
        bullet = Spawn(prefab, -1.5f, -0.5f, 90).GetComponent<Bullet>();
        bullet.OwnerNumber = 1;
        Frames(20);
        Assert.True(bullet.Break);
        Assert.Equal(1, enemyDog.hitPoint);
        Assert.True(enemyDog.rigidity);
    }

    [Fact]
    public void BulletsAndAnimalsSpareTheirOwnSide()
    {
        Course(2);
        Player dog = Dog;
        GameObject prefab = dog.chicken.GetComponent<Cannon>().ob_Bullet;
        Agent mouse = Spawn(dog.mouse, -2.5f, 2.5f).GetComponent<Agent>();
        Agent elephant = Spawn(dog.elephant, 2.5f, 1.5f).GetComponent<Agent>();
        Cannon cannon = Spawn(dog.chicken, -2.5f, 2.5f).GetComponent<Cannon>();
        Frames(3);
        Bullet atMouse = Spawn(prefab, -2.5f, 2.5f).GetComponent<Bullet>();
        Bullet atElephant = Spawn(prefab, 2.5f, 1.5f).GetComponent<Bullet>();
        // Owner 1, the same side as the mouse, elephant and cannon they start on.
        atMouse.OwnerNumber = atElephant.OwnerNumber = 1;
        Frames(2);
        Assert.False(atMouse.Break);
        Assert.Equal(1, mouse.hitPoint);
        Assert.Equal(3, cannon.hitPoint);
        Assert.True(atElephant.Break);
        // The elephant prefab gives 10 hit points, so 11 shows that the own-side bullet broke on
        // it and added one.
        Assert.Equal(11, elephant.hitPoint);

        Bullet atPlayer = Spawn(prefab, dog.transform.position.x, dog.transform.position.z).GetComponent<Bullet>();
        atPlayer.OwnerNumber = 2;
        float energy = dog.energyCount;
        Frames(2);
        // An owner-2 bullet on the player costs between 0.9 and 1 energy.
        Assert.InRange(dog.energyCount, energy - 1, energy - 0.9f);
        Assert.True(dog.Turning);
    }

    [Fact]
    public void ObstaclesTurnBounceAndBreak()
    {
        Course(2);
        Frames(40);
        Transform rotor = Engine.Lookup("Rotor").transform;
        float yaw = rotor.eulerAngles.y;
        Frames(30);
        // 30 frames of 1/60 s at 90 degrees per second turn the rotor by 45 degrees.
        Assert.Equal(yaw + 45, rotor.eulerAngles.y, 1);

        BounceWall wall = Get<BounceWall>("BounceWall");
        Player dog = Dog;
        // Placed 1.15 left of the wall at x 2.5 and moving toward it at 0.9 along x; after 10
        // frames the player is moving back and the wall is jiggling.
        dog.transform.position = new Vector3(1.35f, 0, -2.5f);
        dog.myRigid.velocity = new Vector3(0.9f, 0, 0);
        Frames(10);
        Assert.True(dog.myRigid.velocity.x < 0);
        Assert.True(wall.jigglyTimer > 0.3f);
        Agent mouse = Spawn(dog.mouse, 2.5f, -1.5f).GetComponent<Agent>();
        Frames(3);
        Assert.True(mouse.SetTimer > 0.5f);

        Spawn(EnemyDog, 0.5f, 1.5f);
        Frames(3);
        Assert.Null(Engine.Lookup("BreakableBox"));
        Assert.Equal(1, Count("Collapsed Sugar(Clone)"));
        Assert.Equal(1, Count("Spilled Sugar(Clone)"));
    }

    [Fact]
    public void ShowPrintsTheRotorsTurning()
    {
        // Three button presses, each followed by an empty idle line; "2" runs two idle frames
        // before the first show, and "30" runs 30 frames before the second.
        string output = RunTheGame("joystick 1 button 1\n\njoystick 1 button 0\n\njoystick 1 button 2\n2\nshow Rotor\n30\nshow Rotor\n");
        float[] yaws = Regex.Matches(output, @"Rotor: position \(.*?\) rotation \(0\.0, ([0-9.]+), 0\.0\) scale")
            .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.Equal(2, yaws.Length);
        Assert.Equal(yaws[0] + 45, yaws[1], 1);
    }

    [Fact]
    public void EffectShrinksAwayAndTheCameraFollowsThePlayer()
    {
        Course(2);
        Effects effect = Spawn(Boss.myEffect, 3.5f, 2.5f).GetComponent<Effects>();
        Frames(10);
        Assert.Equal(1, effect.effectChildren[0].transform.localScale.x);
        Frames(20);
        Assert.True(effect.effectChildren[0].transform.localScale.x < 1);
        Frames(60);
        Assert.Equal(0, Count("Effect(Clone)"));

        Transform joint = Engine.Lookup("CameraJoint").transform;
        Vector3 camera = joint.position, player = Dog.transform.position;
        // One frame after the player moves by 2 in x and 1 in z, the joint has moved by the same
        // amount.
        Dog.transform.position += new Vector3(2, 0, 1);
        Frames(1);
        Assert.Equal(camera.x + Dog.transform.position.x - player.x, joint.position.x, 3);
        Assert.Equal(camera.z + Dog.transform.position.z - player.z, joint.position.z, 3);
    }
}
