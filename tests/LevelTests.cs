// Level play, the egg and the layers, the victory; and the rules they rest on.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelStart_ThemesAndBuildsFirstCylinder_DragTurnsColumnAndClosesGuide()
    {
        foreach (RuntimePlatform platform in new[] { RuntimePlatform.WindowsEditor, RuntimePlatform.Android })
        {
            Game.Home(2);
            // The platform is set after Home and before the start click, so the level starts under
            // each platform in turn.
            Application.platform = platform;
            string screen = Game.Run("click StartBtnLevel");
            // Level 2 is expected to pick index 1 of both the danger and the cylinder colour
            // tables.
            Assert.Equal(GameData.Instance.m_colorsDanger[1], GameControll.Instance.m_dangerMaterial.color);
            Assert.Equal(GameData.Instance.m_colorsCylinder[1], GameControll.Instance.m_cylinderMaterial.color);
            string[] layers = Game.Layers("Cylinder0");
            // The first cylinder is built with seven layers, and the safe layer comes first at
            // index 0.
            Assert.Equal(7, layers.Length);
            Assert.Equal("safe(Clone)", layers[0]);
            // The progress text starts at 0% before any layer is passed.
            Assert.Contains("已完成：0%", screen);
            Assert.True(GameControll.Instance.m_noviceGuide.activeInHierarchy);

            // Only the y component of the rotation quaternion is compared, so a drag that turns
            // the column must change that component.
            float before = Game.Find("GameCylinder").transform.rotation.y;
            Game.Run("drag 30");
            Assert.NotEqual(before, Game.Find("GameCylinder").transform.rotation.y);
            // The first drag both hides the novice guide and stores IsNoviceGuide as 1.
            Assert.False(GameControll.Instance.m_noviceGuide.activeInHierarchy);
            Assert.Equal(1, PlayerPrefs.GetInt("IsNoviceGuide", 0));
        }
        // Three malformed or argument-less commands run in one call must each print the usage
        // line, which gives three matches in the joined output.
        string usage = Game.Run("drag x", "key", "wait");
        Assert.Equal(3, Regex.Matches(usage, "commands: ").Count);
    }

    [Fact]
    public void Egg_PassesLayer_BouncesOnSector_MoveSignMovesAndRefillsOtherCylinder()
    {
        Game.Home();
        Game.Run("click StartBtnLevel");
        // Child 3 of the first cylinder is held before landing, so the test can check that its
        // pieces are gone once the egg passes through it.
        Transform safe = GameObject.FindGameObjectWithTag("Cylinder0").transform.GetChild(3);
        string output = Game.Run("land gap");
        Assert.Equal(1, GameControll.Instance.m_score);
        Assert.Contains("[sound] pass", output);
        Assert.Equal(0, safe.childCount);

        output = Game.Run("land sector");
        Assert.Contains("[sound] bounce", output);
        // After a bounce, the egg height must equal the fixed level plus half a unit plus
        // EggMove's bounce height, to two decimals.
        Assert.Equal(23 + 0.5f + EggMove.Instance.m_hight, Game.Egg.position.y, 2);

        float camera = Game.Find("GameCamera").transform.position.y;
        // Four more passes must pull the camera down more than 8 units, move the second cylinder
        // to -28, and refill it.
        for (int i = 0; i < 4; i++)
        {
            Game.Run("land gap");
        }
        Assert.True(Game.Find("GameCamera").transform.position.y < camera - 8);
        Transform other = GameObject.FindGameObjectWithTag("Cylinder1").transform;
        Assert.Equal(-28, other.position.y);
        string[] refill = Game.Layers("Cylinder1");
        // The refill holds five layers that end with the window, and a moveSign is placed among
        // the cylinder's children.
        Assert.Equal(5, refill.Length);
        Assert.Equal("window(Clone)", refill.Last());
        Assert.Contains("moveSign(Clone)", Enumerable.Range(0, other.childCount).Select(i => other.GetChild(i).name));
    }

    [Fact]
    public void Obstacles_Animate()
    {
        Game.Home(3);
        Game.Run("click StartBtnLevel");
        // Every active object named snag or carrying a Rotator is collected, and its local pose is
        // recorded before the one-second wait.
        Transform[] moving = Engine.objects.Where(o => o.activeInHierarchy && (o.name == "snag" || o.GetComponent<Rotator>() != null)).Select(o => o.transform).ToArray();
        Quaternion[] rotations = moving.Select(t => t.localRotation).ToArray();
        Vector3[] positions = moving.Select(t => t.localPosition).ToArray();
        Game.Run("wait 1");
        // This is checked after the wait, so a level with no moving obstacles fails instead of
        // passing the loop with nothing to compare.
        Assert.NotEmpty(moving);
        for (int i = 0; i < moving.Length; i++)
        {
            // Each obstacle must have changed its rotation or its position, and the parent's name
            // becomes the failure message.
            Assert.True(!rotations[i].Equals(moving[i].localRotation) || !positions[i].Equals(moving[i].localPosition), moving[i].parent.name);
        }
    }

    [Fact]
    public void PassScoring_GrowsByCombo_AndSmashGivesTen_ThenComboResets()
    {
        Game.Home();
        Game.Run("click StartBtnLevel");
        int[] gains = new int[6];
        string[] commands = { "land gap", "land gap", "land gap", "land gap", "land sector", "land gap" };
        string smash = "";
        for (int i = 0; i < commands.Length; i++)
        {
            int before = GameControll.Instance.m_score;
            string output = Game.Run(commands[i]);
            // Only the output of the fifth command, the sector landing, is kept for the
            // clear-sound check.
            smash = i == 4 ? output : smash;
            gains[i] = GameControll.Instance.m_score - before;
        }
        // The gains 1, 2, 3, 4 show a combo that grows by one with each pass in a row. The sector
        // landing scores 10, and the next pass drops back to 1.
        Assert.Equal(new[] { 1, 2, 3, 4, 10, 1 }, gains);
        Assert.Contains("[sound] clear", smash);
    }

    [Fact]
    public void LevelItems_AreDrawnOnlyFromWeightedEntries()
    {
        Game.Home(1);
        Game.Run("click StartBtnLevel");
        // Skip(1) leaves out the safe first layer, and every other layer of level 1 must be one of
        // the three layer prefabs.
        Assert.All(Game.Layers("Cylinder0").Skip(1), name => Assert.Contains(name, new[] { "layer1(Clone)", "layer2(Clone)", "layer3(Clone)" }));
    }

    [Fact]
    public void Victory_SavesNextLevel_NextReplaysWithoutStartScreen()
    {
        PlayToVictory(1);
        // Winning level 1 stores 2 as GameLevel and fills the progress slider to 100.
        Assert.Equal(2, PlayerPrefs.GetInt("GameLevel", 1));
        Assert.Equal(100, GameControll.Instance.m_slider.value);

        Game.Run("click nextBtn");
        // nextBtn goes straight into level 2 with the start screen hidden and the game running.
        Assert.Equal(0, Game.Alpha("StartLayer"));
        Assert.Equal(2, GameControll.Instance.m_level);
        Assert.False(GameData.Instance.m_isGameOver);
    }

    [Fact]
    public void LastLevel_StaysTheLastAfterVictory_AndLoadsAgain()
    {
        PlayToVictory(3);
        // Level 3 is the highest row in the level table, so winning it keeps GameLevel at 3
        // instead of moving past it.
        Assert.Equal(3, PlayerPrefs.GetInt("GameLevel", 1));

        Game.Run("click victoryHomeBtn");
        Assert.Equal(1, Game.Alpha("StartLayer"));
        Game.Run("click StartBtnLevel");
        Assert.Equal(3, GameControll.Instance.m_level);
        // Going home and starting again rebuilds a fresh seven-layer first cylinder for level 3.
        Assert.Equal(7, Game.Layers("Cylinder0").Length);
    }

    // Starts the level from the start screen and falls through every layer to the window.
    private static void PlayToVictory(int level)
    {
        Game.Home(level);
        Game.Run("click StartBtnLevel");
        // The loop stops as soon as the victory panel shows. The 30-pass cap ends a level that
        // never finishes, and the assert below then fails.
        for (int i = 0; i < 30 && Game.Alpha("VictoryPanel") == 0; i++)
        {
            Game.Run("land gap");
        }
        Assert.Equal(1, Game.Alpha("VictoryPanel"));
    }
}
