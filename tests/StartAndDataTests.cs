// The data tables, the start screen, the best score and the sound.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartAndDataTests
{
    [Fact]
    public void GameData_HoldsTheThreeTablesReadByXmlReader()
    {
        Game.Home();
        GameData data = GameData.Instance;
        // The level rows run from 0 to 3, and the level-2 row targets 8.
        Assert.Equal(new[] { 0, 1, 2, 3 }, data.m_dataLD.Select(row => row.level));
        Assert.Equal(8, data.m_dataLD[2].targetCount);
        // Each row's sum equals the total of its weights. The item table has one row per level,
        // and every item id lies from 1 to 5.
        Assert.All(data.m_dataLD, row => Assert.Equal(row.sum, row.weights.Sum()));
        Assert.Equal(data.m_dataLD.Length, data.m_dataID.Length);
        Assert.All(data.m_dataID, row => Assert.All(row.items, item => Assert.InRange(item, 1, 5)));
        // The last endless row holds totals: each of its ten band columns equals that band summed
        // over all the other rows.
        XmlReader.EndlessData totals = data.m_dataED.Last();
        for (int band = 0; band < 10; band++)
        {
            Assert.Equal(totals.weights[band], data.m_dataED.Take(data.m_dataED.Length - 1).Sum(row => row.weights[band]));
        }
    }

    [Fact]
    public void StartScreen_ShowsBestScore_AndStartsLevelMode()
    {
        Game.Home(best: 7);
        // A zero wait advances no time and only returns the current screen, which shows the stored
        // best score.
        Assert.Contains("Score: 7", Game.Run("wait 0"));
        Game.Run("click StartBtnLevel");
        Assert.Equal(0, Game.Alpha("StartLayer"));
        Assert.Equal(GameData.GameMode.LevelMode, GameData.Instance.m_gameMode);
        Assert.False(GameData.Instance.m_isGameOver);
        Assert.NotNull(Game.Find("Slider"));
    }

    [Fact]
    public void Escape_OpensExitPanel_OnDesktopAndAndroid_ContinueHides_ExitQuits()
    {
        Game.Home();
        Game.Run("key Escape");
        Assert.Equal(1, Game.Alpha("ExitLayer"));
        Game.Run("click btnContinue");
        Assert.Equal(0, Game.Alpha("ExitLayer"));

        // On Android, Escape first asks whether exit is supported and opens the exit ad, then
        // shows the same exit panel.
        Application.platform = RuntimePlatform.Android;
        string output = Game.Run("key Escape");
        Assert.Contains("[android] isSupportExit()", output);
        Assert.Contains("[android] openAd(exit_game)", output);
        Assert.Equal(1, Game.Alpha("ExitLayer"));
        Game.Run("click btnExit");
        // btnExit sets Host.quit.
        Assert.True(Host.quit);
    }

    [Fact]
    public void BestScore_IsKeptAndShown_AndNotLoweredByALowerRun()
    {
        Game.Home();
        // The first run scores 1 + 2 = 3 through the combo, and the second scores only 1.
        Game.Run("click StartBtnLevel", "land gap", "land gap", "land danger", "click passBtn");
        Assert.Contains("Score: 3", Game.Run("click homeBtn"));
        Game.Run("click StartBtnLevel", "land gap", "land danger", "click passBtn");
        Assert.Contains("Score: 3", Game.Run("click homeBtn"));
        // The lower run leaves the best at 3, both on screen and in HightestScore.
        Assert.Equal(3, PlayerPrefs.GetInt("HightestScore", 0));
    }

    [Fact]
    public void Sound_PlaysClipsByName_MusicPerScreen_MutedByAudioVolume()
    {
        Game.Home();
        // One run through level, death and home must play the looped level and hall music plus the
        // pass, bounce and lose clips.
        string output = Game.Run("click StartBtnLevel", "land gap", "land sector", "land danger", "click passBtn", "click homeBtn");
        Assert.Contains("[sound] bgmLevel (loop)", output);
        Assert.Contains("[sound] pass", output);
        Assert.Contains("[sound] bounce", output);
        Assert.Contains("[sound] lose", output);
        Assert.Contains("[sound] bgmHall (loop)", output);

        Game.Home(audioVolume: 0);
        // With audioVolume at 0 the music still starts, but it is marked muted.
        Assert.Contains("[sound] bgmLevel (loop) (muted)", Game.Run("click StartBtnLevel"));
    }
}
