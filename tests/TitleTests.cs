/*
 * Checks the title screen's camera loop and the stage menu: the cursor's wrap-around, the switch
 * to the battle menu, and that starting a course keeps the same SceneController across the scene
 * load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : Play
{
    [Fact]
    public void TitleCameraGlidesFadesTheTitleInAndStartsOver()
    {
        TitleCameraMove camera = Get<TitleCameraMove>("Main Camera");
        Transform animal = Engine.Lookup("Title Animal 1").transform;
        int hops = 0;
        for (int i = 0; i < 150; i++)
        {
            bool grounded = animal.position.y == 0;
            Frames(1);
            // A hop counts when the animal stood at y 0 and is off the ground in the next frame.
            if (grounded && animal.position.y > 0) hops++;
        }
        Assert.True(hops >= 3);
        Assert.True(camera.MaskDisplayed);
        Assert.Equal(1, camera.WhiteMask.color.a);
        Assert.InRange(camera.TitleDisolve.GetFloat("_Threshold"), 0.06f, 0.99f);

        Frames(120);
        // After 270 frames the dissolve has finished at 0.06 and the start text is showing.
        Assert.Equal(0.06f, camera.TitleDisolve.GetFloat("_Threshold"));
        Assert.InRange(camera.StartText.color.a, 0.7f, 1f);

        Frames(220);
        Assert.True(camera.transform.position.z < camera.MaskDisplayZ);
        Assert.False(camera.MaskDisplayed);
        // After 220 more frames the camera is behind MaskDisplayZ, the mask is off and the title
        // is hidden again at 1, so the loop starts over.
        Assert.Equal(1, camera.TitleDisolve.GetFloat("_Threshold"));
    }

    [Fact]
    public void MenuStartsTheChosenCourseWithTheControllerKept()
    {
        SceneController controller = Controller;
        Press(B);
        Press(A);
        Frames(30);
        Assert.Equal(2, controller.selectStageNum);
        Assert.Equal(controller.padPositions[1].position.y, controller.pad.transform.position.y, 2);

        Press(X);
        Frames(2);
        Assert.Equal("Stage 2", SceneManager.GetActiveScene().name);
        Assert.Same(controller, Controller);
        Assert.Equal(2, controller.stageNum);
        Assert.Equal("Meadow", controller.stageText.text);
        float before = (controller.stageText.transform.position - controller.textPos.position).magnitude;
        Frames(200);
        // Within 200 frames the stage name must close more than 40% of its distance to textPos.
        Assert.True((controller.stageText.transform.position - controller.textPos.position).magnitude < before * 0.6f);
    }

    [Fact]
    public void MenuCursorWrapsAtBothEndsAndBTurnsBetweenMenus()
    {
        SceneController controller = Controller;
        Press(B);
        Press(Y);
        Assert.Equal(9, controller.selectStageNum);
        Press(A);
        // Y moves back from course 1 round to 9, and A moves forward from 9 round to 1. The battle
        // menu wraps the same way over its 3 stages.
        Assert.Equal(1, controller.selectStageNum);

        Press(B);
        Assert.True(controller.battleStageSelecting);
        Press(Y);
        Assert.Equal(3, controller.selectStageNum);
        Press(A);
        Assert.Equal(1, controller.selectStageNum);
        Press(B);
        // A third B closes stage selection, so BattleStage opens the menu again from the start.
        Assert.False(controller.stageSelecting);

        BattleStage(3);
        Assert.Equal("Battle 3", SceneManager.GetActiveScene().name);
    }
}
