// Death, the revive panel and the rewarded ad, the settle panel; the revive limit and the ad's answers.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ReviveTests
{
    [Fact]
    public void Danger_ShowsRevive_FreeReviveContinues_SecondDeathGoesToSettle()
    {
        Game.Home();
        // One pass comes before the death, so the score is above zero when the egg dies.
        Game.Run("click StartBtnLevel", "land gap");
        string screen = Game.Run("land danger");
        Assert.Equal(1, Game.Alpha("RevivePanel"));
        Assert.Contains("timer: 9", screen);
        Assert.True(GameData.Instance.m_isGameOver);
        // zltq_end must be reported exactly once across the death and the following second, so the
        // running countdown does not send it again.
        Assert.Single(Regex.Matches(screen + Game.Run("wait 1"), "zltq_end"));

        float y = Game.Egg.position.y;
        int safeLayers = Engine.objects.Count(o => o.name == "safe(Clone)");
        Game.Run("click freeReviveBtn");
        Assert.Equal(0, Game.Alpha("RevivePanel"));
        Assert.False(GameData.Instance.m_isGameOver);
        // A free revive lifts the egg by m_revivePosY and adds one more safe layer.
        Assert.Equal(y + EggMove.Instance.m_revivePosY, Game.Egg.position.y, 2);
        Assert.Equal(safeLayers + 1, Engine.objects.Count(o => o.name == "safe(Clone)"));
        int score = GameControll.Instance.m_score;
        Game.Run("land gap");
        // After the revive, the next pass scores exactly one point.
        Assert.Equal(score + 1, GameControll.Instance.m_score);

        // A second death skips the revive panel and goes straight to the settle panel, so one run
        // allows only one revive.
        Game.Run("land danger");
        Assert.Equal(0, Game.Alpha("RevivePanel"));
        Assert.Equal(1, Game.Alpha("SettlePanel"));
    }

    [Fact]
    public void PassCloseOrCountdown_ShowSettle_AgainReplays_HomeShowsStart()
    {
        foreach (string end in new[] { "click passBtn", "click closeBtn", "wait 10" })
        {
            Game.Home();
            Game.Run("click StartBtnLevel", "land gap", "land danger");
            string screen = Game.Run(end);
            Assert.Equal(0, Game.Alpha("RevivePanel"));
            Assert.Equal(1, Game.Alpha("SettlePanel"));
            Assert.Contains("degreeTxt: 完成：8%", screen);
            Assert.Contains("TJCustomEvent(zltq_end, 1)", screen);
        }
        // Again replays the level without the start screen and without sending a new end event.
        Assert.DoesNotContain("zltq_end", Game.Run("click againBtn"));
        Assert.Equal(0, Game.Alpha("StartLayer"));
        Assert.Equal(0, Game.Alpha("SettlePanel"));
        Assert.False(GameData.Instance.m_isGameOver);

        Game.Run("land gap", "land danger", "click passBtn", "click homeBtn");
        Assert.Equal(1, Game.Alpha("StartLayer"));
    }

    [Fact]
    public void AdNotReady_OrNotWatched_GoesToSettle()
    {
        Game.Home();
        // If the ad is not ready, death skips the revive panel entirely.
        UnityPlayerActivity.adReady = "0";
        Game.Run("click StartBtnLevel", "land gap", "land danger");
        Assert.Equal(0, Game.Alpha("RevivePanel"));
        Assert.Equal(1, Game.Alpha("SettlePanel"));

        Game.Home();
        // If the ad is not watched, clicking revive falls through to the settle panel and the game
        // stays over.
        UnityPlayerActivity.adWatched = "0";
        Game.Run("click StartBtnLevel", "land gap", "land danger", "click freeReviveBtn");
        Assert.Equal(1, Game.Alpha("SettlePanel"));
        Assert.True(GameData.Instance.m_isGameOver);
    }
}
