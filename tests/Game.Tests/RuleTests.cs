/*
 * Exercises the game's rules end to end through the static helpers from Game: each test calls
 * Start, sometimes with a stored value such as "coins=3000", then steps through the game with Run
 * commands like "wait 0.04" or "click Play". The tests then assert on the climber's Rigidbody2D
 * and Animator, the last audio clip, sprite names and the level's flags. Get and Call use
 * reflection to reach private LevelManager members such as pools, folders and spawn methods.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void PlatformsBounceWoodBreaksAtTheSecondTouchAndTrampolinesThrowHigher()
    {
        Start();
        Launch();
        Still();
        Meet("Platform");
        Run("wait 0.04");
        Assert.Equal("jumpSound", Audio.soundsSource.clip.name);
        // The platform bounce, asserted to be between 60 and 80, is kept as the baseline that the
        // trampoline must beat by more than double.
        float bounce = Climber.Rb.velocity.y;
        Assert.InRange(bounce, 60, 80);
        Still();
        Meet("Trampoline");
        Run("wait 0.04");
        Assert.Equal("jumpTrampoline", Audio.soundsSource.clip.name);
        Assert.True(Climber.Rb.velocity.y > bounce * 2);
        Still();
        GameObject wood = Meet("PlatformWood");
        Run("wait 0.04");
        // The first touch only swaps the wood's sprite to its broken one; the object stays active
        // and still bounces the climber above 60.
        Assert.Equal("platformWoodBroken", wood.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(wood.activeSelf && Climber.Rb.velocity.y > 60);
        // Putting the climber back onto the wood makes the second touch, which must deactivate it
        // within one short wait.
        Climber.transform.position = wood.transform.position;
        Still();
        Run("wait 0.02");
        Assert.False(wood.activeSelf);
    }

    [Fact]
    public void CoinsPushOnlyBelowSpeed35()
    {
        Start();
        Launch();
        // The two speeds sit on either side of 35. At 30 the coin must lift vertical speed above
        // 60, and at 40 it must leave it at or below 70.
        foreach (float speed in new[] { 30f, 40f })
        {
            Climber.Rb.velocity = new Vector2(0, speed);
            Meet("Coin");
            Run("wait 0.04");
            Assert.Equal(speed < 35, Climber.Rb.velocity.y > speed + 30);
        }
    }

    [Fact]
    public void BandsPlaceCoinsOrPlatformsOneBandUp()
    {
        Start();
        Run("click Play");
        // Only coins with a positive height count as placed. The pool must have put between 11 and
        // 20 of them in the band from 40 to 400, within 10.25 of the centre.
        Vector3[] coins = Placed("coinsFolder", "Coin");
        Assert.InRange(coins.Length, 11, 20);
        Assert.All(coins, p => Assert.True(p.y >= 40 && p.y <= 400 && Mathf.Abs(p.x) <= 10.25f));
        // The area enum is a non-public nested type, so its PLATFORMS value is parsed by
        // reflection and passed to the private SpawnObj.
        object platforms = System.Enum.Parse(typeof(LevelManager).GetNestedType("typeOfSpawnedArea", System.Reflection.BindingFlags.NonPublic), "PLATFORMS");
        Call(Level, "SpawnObj", platforms);
        Vector3[] placed = Placed("platformFolder", "Platform");
        Assert.InRange(placed.Length, 11, 12);
        // Platforms must land between 240 and 400, higher than the lowest coins.
        Assert.All(placed, p => Assert.True(p.y >= 240 && p.y <= 400));
    }

    /// <summary>Where the pool's objects on a layer were placed; the unplaced ones wait at the LevelManager.</summary>
    static Vector3[] Placed(string folder, string layer)
    {
        // Children are filtered by layer name because one folder can hold several kinds. Those at
        // a height of 0 or below are treated as not placed.
        Transform parent = Get<GameObject>(Level, folder).transform;
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i))
            .Where(t => t.gameObject.layer == LayerMask.NameToLayer(layer) && t.position.y > 0).Select(t => t.position).ToArray();
    }

    [Fact]
    public void PoolingHidesAnObjectPlacedOnAnotherButNotOnItsOwnLastPlace()
    {
        Start();
        Run("click Play");
        // The spike at (5, 1000) is within reach of the first pooled place at (5, 1002), which is
        // why the queue's last object ends up hidden. The second place at (-5, 1100) is far from
        // it, so that object stays active.
        Place("Spike", new Vector3(5, 1000, 0));
        Queue<GameObject> pool = Get<Queue<GameObject>>(Level, "coinsQueue");
        Call(Level, "PoolObj", 5f, 1002f, pool);
        Assert.False(pool.Last().activeSelf);
        Call(Level, "PoolObj", -5f, 1100f, pool);
        Assert.True(pool.Last().activeSelf);
    }

    [Fact]
    public void PowerUpLastsLongerWithStarsBoughtInTheShop()
    {
        Start("coins=3000");
        // Two purchases of the first shop item are what stretch the rocket past 5.5 seconds. It
        // must then be over within one more second.
        Run("click Shop", "click Buy0", "click Buy0", "click Back");
        Launch();
        Meet("Rocket");
        ClearOfDebuffs(5.5f);
        Assert.True(Level.IsPowerUpOn());
        ClearOfDebuffs(1);
        Assert.False(Level.IsPowerUpOn());
    }

    /// <summary>Runs frames with the level's debuffs put away, so that none ends the power-up.</summary>
    static void ClearOfDebuffs(float seconds)
    {
        // Time advances by Engine.FrameTime per pass while each pass runs a 0.02 wait. Debuffs are
        // hidden on every pass so that any newly spawned one is caught too.
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            foreach (CircleCollider2D c in Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.gameObject.layer == LayerMask.NameToLayer("Debuff")))
                c.gameObject.SetActive(false);
            Run("wait 0.02");
        }
    }

    [Fact]
    public void PickupIsRefusedWhileAPowerUpOrADebuffRuns()
    {
        Start();
        Launch();
        Meet("Rocket");
        Run("wait 0.1");
        GameObject balloon = Meet("Balon");
        Run("wait 0.02");
        // The balloon met during the rocket is consumed, yet the animator keeps the rocket's value
        // 5.
        Assert.Equal((5, false), (Climber.Animator.GetInteger("powerUp"), balloon.activeSelf));
        Run("wait 2.5");
        Meet("Shrink");
        Run("wait 0.02");
        Meet("Magnet");
        Run("wait 0.02");
        // With Shrink running, a Magnet pickup must switch on neither a power-up nor the magnet.
        Assert.False(Level.IsPowerUpOn() || Level.powerUps.IsMagnet);
    }

    [Fact]
    public void WeightWaitsForTheRunningPowerUpThenAddsOneToTheMass()
    {
        Start();
        Launch();
        Meet("Rocket");
        Meet("Weight");
        Run("wait 0.02");
        // The weight waits while the rocket runs, so the mass stays 2. Once the rocket ends, the
        // mass is 3 and the animator shows 6. The mass returns to 2 after 2.5 seconds.
        Assert.Equal((true, 2f), (Level.IsPowerUpOn(), Climber.Rb.mass));
        Run("wait 0.1");
        Assert.Equal((false, 3f), (Level.IsPowerUpOn(), Climber.Rb.mass));
        Assert.Equal(6, Climber.Animator.GetInteger("powerUp"));
        Run("wait 2.5");
        Assert.Equal(2f, Climber.Rb.mass);
    }

    [Fact]
    public void InvisibleLetsSpikesPass()
    {
        Start();
        Launch();
        Meet("Invisible");
        Run("wait 0.02");
        Meet("Spike");
        Run("wait 0.02");
        Assert.False(Level.isGameOver);
    }

    [Fact]
    public void MagnetPullsCoinsAndTurnsLayer12NearOrFarIntoCoins()
    {
        Start();
        Launch();
        Meet("Magnet");
        Run("wait 0.02");
        GameObject coin = Meet("Coin", 4);
        // The objects sit at distances 0.5, 8 and 20. The near and far ones become coins and are
        // hidden, with a coin left at or beside each one's position, while the one at 8 stays
        // active.
        GameObject near = Meet("Rocket", 0.5f), middle = Meet("Balon", 8), far = Meet("Glasses", 20);
        Run("wait 0.02");
        Assert.True(coin.transform.position.x - Climber.transform.position.x < 3.5f);
        Assert.Equal((false, true, false), (near.activeSelf, middle.activeSelf, far.activeSelf));
        Vector3[] coins = Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.gameObject.layer == LayerMask.NameToLayer("Coin")).Select(c => c.transform.position).ToArray();
        Assert.Contains(far.transform.position, coins);
        Assert.Contains(coins, c => Vector3.Distance(c, near.transform.position) < 1);
        Assert.True(Level.powerUps.IsMagnet);
        // The Magnet pickup and the Balloon are the layer-12 query's two hits; a third platform met
        // stays past them in the shared array and is no layer-12 object.
        GameObject[] platforms = { Meet("Platform"), Meet("Platform"), Meet("Platform") };
        Run("wait 0.02");
        Assert.All(platforms, p => Assert.True(p.activeSelf));
    }

    [Fact]
    public void BestScoreIsKeptWhenTheRunDoesNotBeatIt()
    {
        Start("score=500");
        Launch();
        Meet("Spike");
        Run("wait 1.1");
        // The best stays 500, and lastScore is the run's MaxHeight rounded to an integer.
        Assert.Equal((500, Mathf.RoundToInt(Level.MaxHeight)), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("lastScore")));
        Assert.True(UI.HighScoreFolder.activeSelf && !UI.NewHighScoreText.gameObject.activeSelf);
        Assert.Equal("500 m", UI.HighScoreText.text);
    }

    [Fact]
    public void FallEndsTheRunOnceTheCameraHasNearlyStopped()
    {
        Start();
        Launch();
        // After 4 seconds of falling the run is still on. By 7 seconds it must be over, with the
        // climber below 35% of the viewport's height.
        Run("wait 4");
        Assert.False(Level.isGameOver);
        Run("wait 3");
        Assert.True(Level.isGameOver && UI.EndGameScreen.activeSelf);
        Assert.True(Camera.main.WorldToViewportPoint(Climber.transform.position).y < 0.35f);
    }
}
