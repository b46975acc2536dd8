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
        Assert.True(UI.coinsText.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("red"));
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
        HashSet<string> seen = new HashSet<string>();
        for (int y = 20; y <= 800; y += 10)
        {
            camera.position = new Vector3(0, y, -10);
            Run("wait 0.02");
            seen.UnionWith(Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.isVisible).Select(r => r.sprite.name));
        }
        Assert.Equal(LevelManager.Stage.STARS, Level.CurrentStage);
        Assert.Superset(new[] { "tree", "treeTop", "rockEnd", "whiteRockEnd", "sun", "starBunny", "cloudsTile", "spaceTile", "starsTile" }.ToHashSet(), seen);
        Assert.Equal(40 + 0.75f * 790, cloud.position.y, 1);
        Run("wait 6");
        Assert.True(Camera.main.backgroundColor.g < 0.8f);
        Assert.True(Object.FindObjectOfType<BackgroundGeneration>().starsParts[0].color.a > 0.5f);
    }
}
