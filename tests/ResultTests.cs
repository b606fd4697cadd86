/*
 * Checks the ResultScene reached by clearing the last course: the board's bonuses for each stage,
 * the rolling total, the hopping model, and the rank that the total earns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ResultTests : Play
{
    // Clears course 9, the last, and goes on to the ResultScene with Y
    static void ToResultScene()
    {
        Course(9);
        Frames(60);
        // The boss is killed after 60 frames, and 190 more frames bring up the clear screen, where
        // Y goes on.
        Boss.hitPoint = 0;
        Frames(190);
        Press(Y);
        Frames(1);
    }

    [Fact]
    public void BoardListsTheBonusesRollsTheTotalAndShowsTheRank()
    {
        ToResultScene();
        Assert.Equal("ResultScene", SceneManager.GetActiveScene().name);
        int time = ResultManager.stageTimeBonus[8];
        Assert.Equal("Stage 9 : 00020 " + time.ToString("D5") + " 00100", Get<TextMesh>("Result Board/Bonuse Results/Text9").text);
        Assert.Equal("Stage 1 : 00000 00000 00000", Get<TextMesh>("Result Board/Bonuse Results/Text1").text);
        TextMesh total = Get<TextMesh>("Result Board/Total Result Text");
        Frames(40);
        Assert.Matches(@"^\d{5}$", total.text);
        Frames(30);
        // The total rolls through five-digit numbers, then settles on stage 9's 20 coins, plus its
        // 100 clear bonus, plus its time bonus.
        Assert.Equal((120 + time).ToString(), total.text);

        Transform model = Engine.Lookup("Result Model 2").transform;
        Assert.Equal(1, model.localScale.x);
        Assert.True(ResultModelHops(model));

        ResultText result = Get<ResultText>("ResultText");
        Press(B);
        // The first B shows the rank, here rank 0. The second B returns to the title.
        Assert.Same(result.projMats[0], result._Projector.material);
        Assert.True(result.AnimalSet[0].activeSelf);
        Press(B);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    // It rises a little and lands again, before its next hop could stack on this one
    static bool ResultModelHops(Transform model)
    {
        bool rose = false;
        for (int i = 0; i < 90; i++)
        {
            Frames(1);
            // Rising above 0.5 would mean hops stacking on one another, so the check fails at
            // once.
            if (model.position.y > 0.5f) return false;
            if (model.position.y > 0) rose = true;
            else if (rose) return true;
        }
        return false;
    }

    [Fact]
    public void RankThresholdsAre800And2000()
    {
        ToResultScene();
        ResultText result = Get<ResultText>("ResultText");
        foreach ((int money, int rank) in new[] { (799, 0), (800, 1), (1999, 1), (2000, 2) })
        {
            // Clearing displaied lets each B show the rank again. The values 799 and 1999 sit just
            // below each threshold.
            result.displaied = false;
            result.totalMoney = money;
            Press(B);
            Assert.Same(result.projMats[rank], result._Projector.material);
            Assert.True(result.AnimalSet[rank].activeSelf);
        }
    }
}
