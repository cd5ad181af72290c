// Endless mode and the egg's star: the score bands, the star's impact and EggTrriger's smashes.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EndlessTests
{
    [Fact]
    public void Endless_PlaysDiesSettlesWithBest_AgainReloads_HomeShowsBest()
    {
        Game.Home();
        // The loop flag in the sound line shows the endless music repeats.
        string output = Game.Run("click StartBtnEndless");
        Assert.Contains("[sound] bgmEndless (loop)", output);
        Assert.DoesNotContain("zltq_end", output);
        Assert.NotNull(Game.Find("EndlessGameCtrl"));
        Assert.Equal(GameData.GameMode.EndlessMode, GameData.Instance.m_gameMode);

        Game.Run("land gap", "land gap");
        Assert.Equal(3, EndlessGameCtrl.Instance.m_score);
        // The wait adds 50 more frames so that any late repeat would show; zltq_end must appear
        // exactly once.
        string died = Game.Run("land danger") + Game.Run("wait 1");
        Assert.Contains("curText: 3", died);
        Assert.Single(Regex.Matches(died, "zltq_end"));
        Assert.Equal(1, Game.Alpha("RevivePanel"));
        // Declining the revive leads to the settle screen, which reports the end event with the
        // score 3.
        string screen = Game.Run("click passBtn");
        Assert.Contains("TJCustomEvent(zltq_end, 3)", screen);
        Assert.Contains("curScoreText: 3", screen);
        Assert.Contains("bestScoreText: 3", screen);

        // Playing again reloads the endless scene with the score back at 0 and the settle panel
        // hidden.
        Game.Run("click againBtn");
        Assert.NotNull(Game.Find("EndlessGameCtrl"));
        Assert.Equal(0, EndlessGameCtrl.Instance.m_score);
        Assert.Equal(0, Game.Alpha("SettlePanel"));
        Game.Run("land gap", "land danger", "click passBtn");
        // The home screen still shows the best score of 3 after the second run.
        Assert.Contains("Score: 3", Game.Run("click homeBtn"));
        Assert.Equal(1, Game.Alpha("StartLayer"));
    }

    [Fact]
    public void EndlessItems_FollowTheScoreBands()
    {
        Game.Home();
        Game.Run("click StartBtnEndless");
        // The first layer is skipped, and every other layer must come from the low score band.
        Assert.All(Game.Layers("Cylinder0").Skip(1), name => Assert.Contains(name, new[] { "layer1(Clone)", "layer2(Clone)", "layer3(Clone)" }));

        // A high score puts the next refill in the top band. The loop lands through gaps, at most
        // 6 times, until the cylinder tagged Cylinder1 has come down to y 0 or below.
        EndlessGameCtrl.Instance.m_score = 2000;
        for (int i = 0; i < 6 && GameObject.FindGameObjectWithTag("Cylinder1").transform.position.y > 0; i++)
        {
            Game.Run("land gap");
        }
        string[] refill = Game.Layers("Cylinder1");
        // The refilled cylinder holds 7 layers, each from the top band.
        Assert.Equal(7, refill.Length);
        Assert.All(refill, name => Assert.Contains(name, new[] { "layer4(Clone)", "layer5(Clone)" }));
    }

    [Fact]
    public void Star_GivesImpact_AndTheTriggerSmashesLayersEvenOnDanger()
    {
        Game.Home();
        Game.Run("click StartBtnEndless");
        string output = Game.Run("land star");
        // Lands through gaps until a layer with a star is below the egg, giving up after 200
        // tries; Land prints "has no star" for each miss.
        for (int i = 0; i < 200 && output.Contains("has no star"); i++)
        {
            Game.Run("land gap");
            output = Game.Run("land star");
        }
        Assert.Contains("[sound] star", output);
        // The star sets the impact to 10 and turns on the egg's trigger object.
        Assert.Equal(10, EggMove.Instance.m_eggImpact);
        Assert.True(EggMove.Instance.m_eggTrriger.activeInHierarchy);

        int score = EndlessGameCtrl.Instance.m_score;
        // With the trigger on, a sector is smashed: the impact drops to 9 and the score rises by
        // one.
        output = Game.Run("land sector");
        Assert.Contains("[sound] clear", output);
        Assert.Equal(9, EggMove.Instance.m_eggImpact);
        Assert.Equal(score + 1, EndlessGameCtrl.Instance.m_score);
        // Even a danger part is smashed, costing one impact (down to 8) without ending the game.
        Game.Run("land danger");
        Assert.Equal(8, EggMove.Instance.m_eggImpact);
        Assert.False(GameData.Instance.m_isGameOver);
    }
}
