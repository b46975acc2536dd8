using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>One test a job of JOBS.md, from the start.</summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsSavedScoresCoinsShopAndSound()
    {
        Start("score=120 lastScore=45 coins=2600 stars_rocket=2 stars_magnet=5 music=1");
        Assert.Equal(new[] { "120 m", "45 m", "2600" }, new[] { UI.highScoreText.text, UI.lastScoreText.text, UI.coinsText.text });
        Assert.Equal(new[] { "2000", "MAX", "1000", "1000" }, UI.PowerUpsInfo.Select(r => r.text.text));
        Assert.Equal("starOn starOn starOff", string.Join(" ", UI.PowerUpsInfo[0].stars.Take(3).Select(s => s.sprite.name)));
        Assert.Equal(new[] { true, false, true, true }, UI.PowerUpsInfo.Select(r => r.coinBtn.interactable));
        Assert.All(UI.soundIcons, i => Assert.Equal("soundOff", i.sprite.name));
    }

    [Fact]
    public void LabelsFollowTheMachinesLanguageAndFallBackToEnglish()
    {
        Start(culture: "de-DE");
        Run("click Info");
        Assert.Equal("<b>BESTE</b>", Text("BestLabel"));
        Assert.Equal("Letzte", Text("LastLabel"));
        Assert.Equal("<font-weight=800>INFO</font-weight>", Text("InfoLabel"));
        Assert.Contains("lenken.\nSammle", Text("Instructions"));
        Assert.Equal("ergebnis", Text("ResultLabel"));
        Assert.Equal("NEUER REKORD!\n<b>BESTLEISTUNG</b>", Text("NewRecord"));
        Run("click Close", "click Shop");
        Assert.Equal("<color=#FFCC00>LADEN</color>", Text("ShopLabel"));
        foreach (string other in new[] { "sk-SK", "pl-PL" })
        {
            Start(culture: other);
            Assert.Equal("<b>BEST</b>", Text("BestLabel"));
            Assert.Equal("Top Score", Text("TopScoreLabel"));
        }
    }

    [Fact]
    public void ShopBuysStarsUntilMaxAndRefusesWithoutCoins()
    {
        Start("coins=2600 stars_glasses=4");
        Run("click Shop", "click Buy0", "click Buy0");
        Assert.Equal(new[] { "100", "2000" }, new[] { UI.coinsText.text, UI.PowerUpsInfo[0].text.text });
        Assert.Equal(2, UI.PowerUpsInfo[0].stars.Count(s => s.sprite.name == "starOn"));
        Run("click Buy0");
        Assert.Equal("red", Get<string>(UI.coinsText.GetComponent<Animator>(), "state"));
        Assert.Equal(new[] { "100", "2000" }, new[] { UI.coinsText.text, UI.PowerUpsInfo[0].text.text });
        PlayerPrefs.Save();
        Host.Start();
        Assert.Equal(new[] { "100", "2000" }, new[] { UI.coinsText.text, UI.PowerUpsInfo[0].text.text });
        PlayerPrefs.SetInt("coins", 3500);
        Host.Start();
        Run("click Shop", "click Buy3");
        Assert.Equal(new[] { "500", "MAX" }, new[] { UI.coinsText.text, UI.PowerUpsInfo[3].text.text });
        Assert.All(UI.PowerUpsInfo[3].stars, s => Assert.Equal("starOn", s.sprite.name));
        Assert.Equal("nothing was hit: Buy3\n", Run("click Buy3"));
    }

    [Fact]
    public void SoundMutesEverythingSwapsIconsAndIsKept()
    {
        Start();
        Run("click Sound");
        Assert.All(new[] { Audio.musicSource, Audio.soundsSource, Audio.soundsSource2 }, s => Assert.True(s.mute));
        Assert.All(UI.soundIcons, i => Assert.Equal("soundOff", i.sprite.name));
        PlayerPrefs.Save();
        Assert.Contains("music=1", File.ReadAllText(Engine.PrefsFile));
        Host.Start();
        Assert.True(Audio.musicSource.mute);
        Run("click Sound");
        Assert.False(Audio.soundsSource2.mute);
        Assert.All(UI.soundIcons, i => Assert.Equal("soundOn", i.sprite.name));
    }

    [Fact]
    public void InfoReturnsToTheMenuOrThePauseScreen()
    {
        Start();
        Run("click Info");
        Assert.Equal((false, true), (UI.MenuScreen.activeSelf, UI.InfoScreen.activeSelf));
        Run("click Close");
        Assert.Equal((true, false), (UI.MenuScreen.activeSelf, UI.InfoScreen.activeSelf));
        Launch();
        Run("click Pause", "click Info");
        Assert.Equal((false, true), (UI.PauseScreen.activeSelf, UI.InfoScreen.activeSelf));
        Run("click Close");
        Assert.Equal((true, false), (UI.PauseScreen.activeSelf, UI.InfoScreen.activeSelf));
    }

    [Fact]
    public void PlayAndLaunchPushThePlayerUpAndTheCameraFollows()
    {
        Start();
        Run("click Play");
        Assert.True(Screen("GameScreen").activeSelf && Level.isActiveAndEnabled);
        Assert.Equal("gameMusic", Audio.musicSource.clip.name);
        Run("down 540 900");
        Assert.Equal((false, true), (UI.spaceBtn.activeSelf, UI.tutorialAnim.activeSelf));
        Run("up");
        Assert.Equal("startBoostSound", Audio.soundsSource.clip.name);
        Assert.Equal((true, false), (UI.GamePlayScreen.activeSelf, UI.tutorialAnim.activeSelf));
        Run("wait 0.4");
        Assert.Equal(0, Climber.Rb.velocity.y);
        Run("wait 0.2");
        Assert.Null(Climber.transform.parent);
        Assert.True(Climber.GetComponent<SpriteRenderer>().enabled && Climber.ps.isPlaying);
        Assert.True(Climber.Rb.velocity.y > 200);
        float cameraY = Camera.main.transform.position.y;
        Run("wait 0.5");
        Assert.True(Camera.main.transform.position.y > cameraY + 50);
    }

    [Fact]
    public void ClimbSteersScoresCollectsAndWrapsAtTheEdges()
    {
        Start();
        Launch();
        Run("down 1000 900", "wait 0.5");
        Assert.True(Climber.transform.position.x > 5);
        Assert.Equal($"{Level.MaxHeight:0} m", UI.MetersScoreText.text);
        Run("up");
        Still();
        GameObject coin = Meet("Coin");
        Run("wait 0.04");
        Assert.False(coin.activeSelf);
        Assert.Equal("1", UI.CoinsScoreText.text);
        Assert.Equal("coinSound", Audio.soundsSource.clip.name);
        Assert.True(Climber.Rb.velocity.y > 60, Climber.Rb.velocity.ToString());
        Camera camera = Camera.main;
        foreach (float side in new[] { 1f, -1f })
        {
            Run("wait 0.02");
            Climber.transform.position = new Vector3(side * 13, camera.transform.position.y, 0);
            Run("wait 0.02");
            Assert.InRange(camera.WorldToScreenPoint(Climber.transform.position).x - (side < 0 ? 1080 : 0), -1, 200);
        }
    }

    [Fact]
    public void StagesAdvanceWithTheCamera()
    {
        Start();
        Run("click Play", "wait 0.02");
        Transform camera = Camera.main.transform;
        Transform cloud = Object.FindObjectsOfType<SpriteRenderer>().First(r => r.name == "Cloud").transform;
        float cloudY = cloud.position.y, cameraY = camera.position.y;
        HashSet<string> seen = new HashSet<string>();
        for (int y = 20; y <= 800; y += 10)
        {
            camera.position = new Vector3(0, y, -10);
            Run("wait 0.02");
            seen.UnionWith(Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.isVisible).Select(r => r.sprite.name));
        }
        Assert.Equal(LevelManager.Stage.STARS, Level.CurrentStage);
        Assert.Superset(new[] { "tree", "treeTop", "rockEnd", "whiteRockEnd", "sun", "starBunny", "cloudsTile", "spaceTile", "starsTile" }.ToHashSet(), seen);
        Assert.Equal(cloudY + 0.75f * (800 - cameraY), cloud.position.y, 1);
        Run("wait 6");
        Assert.True(Camera.main.backgroundColor.g < 0.8f);
        Assert.True(Object.FindObjectOfType<BackgroundGeneration>().starsParts[0].color.a > 0.5f);
    }

    [Theory]
    [InlineData("Rocket", 5, "rocketSound")]
    [InlineData("Balon", 1, "ballonSound")]
    [InlineData("Glasses", 2, "glassesSound")]
    [InlineData("Invisible", 3, null)]
    [InlineData("Magnet", 4, "magnetSound")]
    public void PowerUpsRunTheirEffectUnderTheBlueBarAndEnd(string tag, int animation, string sound)
    {
        Start();
        Launch();
        Meet(tag);
        Run("wait 0.02");
        Assert.Equal(animation, Climber.Animator.GetInteger("powerUp"));
        Assert.Equal(sound, Audio.soundsSource2.clip?.name);
        Assert.Equal("powerUpSound", Audio.soundsSource.clip.name);
        Assert.True(Level.IsPowerUpOn() && UI.powerUp.activeSelf);
        Assert.Equal("powerBar_modra", UI.powerUpFill.sprite.name);
        Assert.Equal(tag is "Rocket" or "Balon" or "Glasses", Climber.Rb.gravityScale == 0);
        Assert.Equal(tag == "Invisible", Climber.Collider.isTrigger && Level.powerUps.IsInvincible);
        Assert.Equal(tag == "Magnet", Level.powerUps.IsMagnet);
        Run("wait 1.2");
        Assert.Equal("1", UI.powerUpTimeText.text);
        Assert.InRange(UI.powerUpFill.fillAmount, 0.4f, 0.6f);
        Run("wait 1.3");
        Assert.False(Level.IsPowerUpOn() || UI.powerUp.activeSelf || Climber.Collider.isTrigger || Level.powerUps.IsMagnet);
        Assert.Equal(0, Climber.Animator.GetInteger("powerUp"));
        Assert.Equal(Level.Gravity, Climber.Rb.gravityScale);
        Assert.Same(Climber.initialColor, Climber.ps.colorOverLifetime.color.gradient);
    }

    [Fact]
    public void ShrinkHalvesThePlayerUnderTheRedBarAndEndsARunningPowerUp()
    {
        Start();
        Launch();
        Meet("Rocket");
        Run("wait 0.1");
        Meet("Shrink");
        Run("wait 0.02");
        Assert.Equal(0.5f, Climber.transform.localScale.x);
        Assert.Equal("powerBar_red", UI.powerUpFill.sprite.name);
        Run("wait 0.1");
        Assert.False(Level.IsPowerUpOn());
        Assert.True(Level.IsDebuffOn() && UI.powerUp.activeSelf);
        Run("wait 2.4");
        Assert.Equal(1, Climber.transform.localScale.x);
        Assert.False(Level.IsDebuffOn() || UI.powerUp.activeSelf);
    }

    [Fact]
    public void SpikeEndsTheRunShowsTheEndScreenAndSavesScoresAndCoins()
    {
        Start("coins=10");
        Launch();
        Level.MaxHeight = 45.6f;
        Meet("Spike");
        Run("wait 0.02");
        Assert.True(Level.isGameOver && Climber.Animator.GetBool("Dead"));
        Assert.Equal("deadSound", Audio.soundsSource2.clip.name);
        Assert.Equal(10 + Get<int>(Level, "coinsCollected"), PlayerPrefs.GetInt("coins"));
        Assert.Equal((46, 46), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("lastScore")));
        Assert.False(UI.EndGameScreen.activeSelf);
        Run("wait 1");
        Assert.True(UI.EndGameScreen.activeSelf && UI.NewHighScoreText.gameObject.activeSelf);
        Assert.False(UI.HighScoreFolder.activeSelf || UI.GamePlayScreen.activeSelf);
        Assert.Equal("46 m", UI.EndGameScoreText.text);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseButtonBackgroundAndBackKeyStopTimeUntilResume()
    {
        Start();
        Launch();
        foreach (string[] pause in new[] { new[] { "click Pause" }, new[] { "pause", "resume" }, new[] { "back" } })
        {
            Run(pause);
            Vector3 position = Climber.transform.position;
            Run("wait 0.5");
            Assert.Equal(position, Climber.transform.position);
            Assert.True(Time.timeScale == 0 && UI.PauseScreen.activeSelf);
            Run("click Resume");
            Assert.True(Time.timeScale == 1 && !UI.PauseScreen.activeSelf && UI.GamePlayScreen.activeSelf);
        }
        Meet("Spike");
        Run("wait 1.1", "pause", "back");
        Assert.False(UI.PauseScreen.activeSelf);
    }

    [Fact]
    public void MenuReloadsTheSceneWithTheNewScoresAndCoins()
    {
        Start("score=5 coins=7");
        Launch();
        Meet("Coin");
        Run("wait 0.02");
        Meet("Spike");
        Run("wait 1.1");
        string height = $"{Level.MaxHeight:0} m";
        int coins = 7 + Get<int>(Level, "coinsCollected");
        Run("click Menu");
        Assert.Equal(1, Time.timeScale);
        Assert.True(UI.MenuScreen.activeSelf && !Level.isActiveAndEnabled && !UI.EndGameScreen.activeSelf);
        Assert.Equal(new[] { height, height, coins.ToString() }, new[] { UI.lastScoreText.text, UI.highScoreText.text, UI.coinsText.text });
    }
}
