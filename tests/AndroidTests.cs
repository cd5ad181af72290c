// The promoted icons and the Android bridge's calls and callbacks.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AndroidTests
{
    [Fact]
    public void Icons_AreDownloadedCachedAndShown_AClickReportsAndSetsThemAgain()
    {
        // A fresh folder for each run keeps the icon files from clashing with another run's.
        string folder = Path.Combine(Path.GetTempPath(), "eggdrop-icons-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "a.png"), new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Path.Combine(folder, "b.png"), new byte[] { 4, 5, 6 });
        // Two space-separated file URLs, which the Android stub serves as icons 0 and 1 in that
        // order.
        Environment.SetEnvironmentVariable("EGGDROP_ICON_URLS", "file://" + folder + "/a.png file://" + folder + "/b.png");
        try
        {
            Game.Home();
            Image second = Game.Find("iconBtn02").GetComponent<Image>();
            // The stub's EncodeToPNG hands back the bytes unchanged, so comparing bytes shows
            // which file reached which button.
            Assert.Equal(new byte[] { 1, 2, 3 }, Game.Find("iconBtn01").GetComponent<Image>().sprite.texture.EncodeToPNG());
            Assert.Equal(new byte[] { 4, 5, 6 }, second.sprite.texture.EncodeToPNG());
            // One cached file for each downloaded icon.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "ImageCache")).Length);

            Sprite shown = second.sprite;
            // The second button reports its zero-based index 1, and its icon is set again from the
            // local cache: a new sprite with the same bytes.
            string output = Game.Run("click iconBtn02");
            Assert.Contains("[android] OnIconClicked(1)", output);
            Assert.Contains("getting local image", output);
            Assert.NotSame(shown, second.sprite);
            Assert.Equal(new byte[] { 4, 5, 6 }, second.sprite.texture.EncodeToPNG());
        }
        finally
        {
            // Cleared even when an assertion fails, so later tests start with no promoted icons.
            Environment.SetEnvironmentVariable("EGGDROP_ICON_URLS", null);
        }
    }

    [Fact]
    public void Bridge_SendsEventsAndAds_CallbacksReviveTheEndlessRun()
    {
        Game.Home();
        // One gap and then a danger layer: the death asks whether a revive ad is ready, and the
        // stub answers with adReady, "1".
        string output = Game.Run("click StartBtnEndless", "land gap", "land danger");
        Assert.Contains("[android] TJCustomEvent(zltq_tap_home, unlimited)", output);
        Assert.Contains("[android] TJCustomEvent(zltq_unlimited, start)", output);
        Assert.Contains("[android] ShockPhone()", output);
        Assert.Contains("[android] isAdReady(level_fail_mfzs)", output);
        Assert.Equal(1, Game.Alpha("RevivePanel"));

        // The stub's openAd answers at once with adWatched, "1", so the revive happens within this
        // command.
        output = Game.Run("click freeReviveBtn");
        Assert.Contains("[android] openAd(level_fail_mfzs)", output);
        Assert.Contains("JavaAdCallBack:id=1  name=level_fail_mfzs", output);
        Assert.Equal(0, Game.Alpha("RevivePanel"));
        Assert.False(GameData.Instance.m_isGameOver);
        // The saved run score is still 1 after the revive.
        Assert.Equal(1, PlayerPrefs.GetInt("CurSorce", 0));
    }

    [Fact]
    public void SplashAd_IsStartedByTheActivity_OnlyWhenStartedAsAndroid()
    {
        // Runs in a new process, because the activity asks for the splash only when created under
        // Android, and this process's host started as desktop.
        string output = Start("--android");
        Assert.Contains("[android] openAd(splash)", output);
        Assert.Contains("调用了开屏广告!", output);

        output = Start("");
        Assert.DoesNotContain("openAd(splash)", output);
        Assert.DoesNotContain("调用了开屏广告!", output);
    }

    // The start in its own process, as a player runs it, told to quit at once.
    private static string Start(string arguments)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\" " + arguments);
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        // A fresh data folder, so saved settings from other runs cannot change what the start
        // prints.
        start.Environment["EGGDROP_DATA"] = Path.Combine(Path.GetTempPath(), "eggdrop-start-" + Guid.NewGuid().ToString("N"));
        using (Process process = Process.Start(start))
        {
            // Host.Start runs its frames before Program reads a line, so quit ends the process
            // after the start's output. Reading to the end before waiting keeps a full pipe from
            // blocking the exit.
            process.StandardInput.WriteLine("quit");
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
