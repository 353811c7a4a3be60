/*
 * Drives the whole game through the engine's frame loop as a player would. The constructor clears
 * the shared world, captures console text, seeds the random generator, builds the scene and runs
 * one frame, and each test then moves time on only in whole frames. Input goes through Mouse,
 * which turns a ground point into screen pixels through the main camera before each frame. Results
 * are read from the scene script's state, from the active objects its pools report and from logged
 * text such as sound and score lines.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each of the game's jobs, through the scene that the example builds and the
/// stand-in's frame loop, then the rules they rest on. The stand-in holds one world, so the tests
/// run one at a time.
/// </summary>
public class GameTests
{
    private GameSceneScript game;

    /// <summary>
    /// Console output is redirected here by the constructor, so tests can check logged lines such
    /// as "sound NormalFire 0.7", "BULLSEYE!" and "BONUS" with Contains.
    /// </summary>
    private StringWriter output = new StringWriter();

    public GameTests()
    {
        // The engine's object lists are static, so each test must clear them before building its
        // scene or it would see objects left by the previous test.
        Engine.Clear();
        System.Console.SetOut(output);
        // A fixed seed makes every random choice in the game repeat from run to run, which the
        // lane and spawn counts below depend on.
        UnityEngine.Random.InitState(7);
        game = Program.BuildScene();
        Engine.RunFrame(Program.frameLength);
    }

    static void Wait(float seconds)
    {
        // The frame count is rounded, so 0.45 s and 0.55 s fall on either side of a state change
        // at whole-frame precision, and a wait shorter than half a frame runs no frame at all.
        for (int i = 0; i < System.Math.Round(seconds / Program.frameLength); i++)
        {
            Engine.RunFrame(Program.frameLength);
        }
    }

    /// <summary>
    /// Moves the mouse over a ground point, presses or releases the button, and runs one frame.
    /// </summary>
    static void Mouse(Vector3 world, bool held)
    {
        // The viewport point is a fraction of the screen (0 to 1 on each axis), so scaling by
        // Screen.width and Screen.height gives the pixel position the input expects, with depth
        // dropped to 0.
        Vector3 viewport = Camera.main.WorldToViewportPoint(world);
        Input.SetMouse(new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, 0.0f), held);
        Engine.RunFrame(Program.frameLength);
    }

    static void Click()
    {
        // A press and a release each get their own frame, so the game sees the button go down and
        // then up at the world origin.
        Mouse(Vector3.zero, true);
        Mouse(Vector3.zero, false);
    }

    /// <summary>
    /// A click, a click past the tutorial and the countdown; tanks come slowly and rarely unless
    /// the test asks otherwise.
    /// </summary>
    void StartPlay(float tankTravelTime = 100.0f, float timeBetweenEmit = 100.0f)
    {
        // Set before the clicks so the first tank already uses them; the 100 s defaults keep
        // further tanks from arriving and the first one from reaching its end during a short test.
        game.tankTravelTimeEasy = tankTravelTime;
        game.timeBetweenEmitEasy = timeBetweenEmit;
        Click();
        Click();
        // 0.6 s is enough for the countdown, which the flow test shows ends between 0.45 and 0.55
        // s after the second click.
        Wait(0.6f);
    }

    List<TankScript> Tanks()
    {
        // The pool's list is copied before AddRange because GetAllActiveObjectsList hands back a
        // live list (the shells list in the tank test changes from empty to one item without being
        // fetched again), so adding to it directly would change the pool's own list.
        List<GameObject> all = new List<GameObject>(game.bonusTruckPool.GetAllActiveObjectsList());
        all.AddRange(game.tankPools[0].GetAllActiveObjectsList());
        all.AddRange(game.tankPools[1].GetAllActiveObjectsList());
        return all.ConvertAll(tank => tank.GetComponent<TankScript>());
    }

    [Fact]
    public void StartsAsTheOnlyInstanceAndResetClearsTheField()
    {
        Assert.Equal(GameSceneScript.EState.Setup, game.GetState());
        Assert.Empty(SceneManager.requestedScenes);
        // A second scene script added after the first must not take over the static instance.
        new GameObject("Second").AddComponent<GameSceneScript>();
        Assert.Same(game, GameSceneScript.instance);

        // With a tank every second, two seconds of play, a shot, an exploded scenery piece and a
        // lost game leave objects in every pool, which the switch to Intro must clear.
        StartPlay(100.0f, 1.0f);
        Wait(2.0f);
        Click();
        Wait(0.2f);
        game.scenery[0].Explode();
        game.TankProjectileHitPlayer();
        game.SetState(GameSceneScript.EState.Intro);

        ObjectPoolScript[] pools = { game.tankPools[0], game.tankPools[1], game.bonusTruckPool, game.debrisPool, game.playerGun.projectilePool, game.explosionPool, game.shockwavePool, game.tankTrackPool, game.explosionMissPool, game.tankExplosionPool };
        foreach (ObjectPoolScript pool in pools)
        {
            Assert.Empty(pool.GetAllActiveObjectsList());
        }
        Assert.Equal(ExplosionScript.EState.Idle, game.scenery[0].GetComponent<ExplosionScript>().GetState());
        Assert.Equal(ExplosionScript.EState.Idle, game.playerGun.GetComponent<ExplosionScript>().GetState());

        // The scene is rebuilt and its common config object destroyed before any frame has run;
        // the first frame must then ask for the config scene instead of playing.
        Engine.Clear();
        Program.BuildScene();
        Object.Destroy(ConfigCommonScript.instance.gameObject);
        Engine.RunFrame(Program.frameLength);
        Assert.Equal(new[] { "ConfigScene" }, SceneManager.requestedScenes);
    }

    [Fact]
    public void ClicksLeadFromStartThroughEndBackToStart()
    {
        Click();
        Assert.Equal(GameSceneScript.EState.Start, game.GetState());
        // The first click shows the tutorial, and the state stays in Start for as long as no
        // second click comes.
        Assert.True(GameControllerScript.instance.IsTutorialDisplayed());
        Wait(1.0f);
        Assert.Equal(GameSceneScript.EState.Start, game.GetState());
        Click();
        Wait(0.45f);
        Assert.Equal(GameSceneScript.EState.Start, game.GetState());
        Wait(0.1f);
        Assert.Equal(GameSceneScript.EState.Normal, game.GetState());

        game.TankProjectileHitPlayer();
        Engine.RunFrame(Program.frameLength);
        Assert.Equal(GameSceneScript.EState.End, game.GetState());
        // Ending the game slows time to a tenth, and the next click restores it to 1.
        Assert.Equal(0.1f, Time.timeScale);

        Click();
        Assert.Equal(GameSceneScript.EState.Intro, game.GetState());
        Assert.Equal(1.0f, Time.timeScale);
        // On the second round the click goes straight to Start with no tutorial shown.
        Click();
        Assert.Equal(GameSceneScript.EState.Start, game.GetState());
        Assert.False(GameControllerScript.instance.IsTutorialDisplayed());
    }

    [Fact]
    public void TanksComeInFreeLanesWithABonusTruckEverySeventh()
    {
        StartPlay(100.0f, 1.0f);
        TankScript first = Assert.Single(Tanks());
        Vector3 position = first.transform.position;
        // The first tank appears beyond half the screen width at its depth, and the sign test on x
        // times forward.x shows that it faces back toward the centre.
        Assert.True(Mathf.Abs(position.x) > game.FindWidthOfScreenInWorldSpaceAtPoint(position) * 0.5f);
        Assert.True(position.x * first.transform.forward.x < 0.0f);
        Assert.Same(first.transform, first.tracks.transform.parent);
        Assert.True(first.tracks.GetComponent<Renderer>().enabled);

        // After 4.5 s at one tank per second five tanks are on the field, and five distinct z
        // values show that each got its own lane.
        Wait(4.5f);
        List<TankScript> tanks = Tanks();
        Assert.Equal(5, new HashSet<float>(tanks.ConvertAll(tank => tank.transform.position.z)).Count);

        // Killing one tank leaves four track objects, so its tracks go back to their pool with it.
        tanks[0].Kill();
        Assert.Equal(4, game.tankTrackPool.GetAllActiveObjectsList().Count);
        Wait(1.0f);
        Assert.DoesNotContain(Tanks(), tank => tank.bonusTruck);
        // The sixth arrival is an ordinary tank; after a second kill the seventh is the bonus
        // truck, and it takes the lane that tanks[1] has just freed.
        tanks[1].Kill();
        Wait(1.0f);
        Assert.Equal(tanks[1].lane, Assert.Single(Tanks(), tank => tank.bonusTruck).lane);
    }

    [Fact]
    public void TankStopsAndFiresOneShellThatEndsTheGame()
    {
        StartPlay(5.0f, 100.0f);
        TankScript tank = Assert.Single(Tanks());
        // A live list, so it is read again after each wait without being fetched anew.
        List<GameObject> shells = game.allGuns[0].projectilePool.GetAllActiveObjectsList();

        // The run stops 0.05 s before the game time reaches the tank's maxLife; no shell has been
        // fired yet, and 0.1 s later exactly one tank shell exists.
        Wait(tank.maxLife - game.GetGameTime() - 0.05f);
        Assert.Empty(shells);
        Wait(0.1f);
        Vector3 stopped = tank.transform.position;
        Assert.False(Assert.Single(shells).GetComponent<ProjectileScript>().playerShell);

        // Four seconds on, the tank has not moved, the shell has ended the game, and both the
        // player's gun and the tank explosion pool are busy.
        Wait(4.0f);
        Assert.Equal(stopped, tank.transform.position);
        Assert.Equal(GameSceneScript.EState.End, game.GetState());
        Assert.NotEqual(ExplosionScript.EState.Idle, game.playerGun.GetComponent<ExplosionScript>().GetState());
        Assert.NotEmpty(game.tankExplosionPool.GetAllActiveObjectsList());
    }

    [Fact]
    public void BonusTruckCrossesAndLeavesWithoutFiring()
    {
        // With a bonus every first tank, the only arrival is a truck, which is past the centre at
        // 4.9 s of its 5 s crossing and gone by 5.1 s without firing.
        game.bonusTruckEveryX = 1;
        StartPlay(5.0f, 100.0f);
        TankScript truck = Assert.Single(Tanks());
        float startX = truck.transform.position.x;

        Wait(4.9f);
        Assert.True(truck.transform.position.x * startX < 0.0f);
        Wait(0.2f);
        Assert.Empty(Tanks());
        Assert.Empty(game.allGuns[0].projectilePool.GetAllActiveObjectsList());
    }

    [Fact]
    public void ChargingAimsAndReleaseFiresTowardTheMouse()
    {
        StartPlay();
        PowerBarScript powerBar = game.transform.parent.GetComponentInChildren<PowerBarScript>();
        Vector3 aim = new Vector3(3.0f, 0.0f, 0.0f);

        Mouse(aim, true);
        // Power rises at about 1 per second of holding, so 0.7 s gives between 0.7 and 0.73, and
        // the power bar's height is the matching lerp between its limits.
        Wait(0.7f);
        Assert.InRange(game.powerT, 0.7f, 0.73f);
        Assert.Equal(Mathf.Lerp(powerBar.minScale, powerBar.maxScale, game.powerT), powerBar.transform.localScale.y, 3);
        Assert.True(game.playerGun.transform.forward.x > 0.0f);
        // The release frame adds one more frame of charge before the shot, so the shot's power is
        // powerT plus one frame.
        float power = game.powerT + Program.frameLength;

        Mouse(aim, false);
        Assert.Contains("sound NormalFire 0.7", output.ToString());
        Assert.Equal(OneShotEffectScript.EState.Playing, game.playerGun.gunfireEffect.GetState());
        Assert.Single(game.playerGun.projectilePool.GetAllActiveObjectsList());

        Wait(1.0f);
        Vector3 landed = Assert.Single(game.explosionPool.GetAllActiveObjectsList()).transform.position;
        // Worked example: from (0,0,-14) toward aim (3,0,0) the direction is (0.21,0,0.98), so
        // range = 18 × 1.022 × power, about 13.2 for a power of 0.72; this puts the expected
        // landing near (2.77,0,-1.05), which must lie within 0.6 of the explosion.
        Vector3 camera = new Vector3(0.0f, 0.0f, -14.0f);
        Vector3 direction = (aim - camera).normalized;
        float range = 18.0f * Mathf.Sqrt(1.0f + direction.x * direction.x) * power;
        Assert.True(Vector3.Distance(camera + direction * range, landed) < 0.6f);

        // Once the global panel has received a pointer-down, the following press and release must
        // neither charge power nor fire.
        GameControllerScript.instance.globalPanelScript.OnPointerDown(new PointerEventData());
        Mouse(aim, true);
        Mouse(aim, false);
        Assert.Equal(0.0f, game.powerT);
        Assert.Empty(game.playerGun.projectilePool.GetAllActiveObjectsList());
    }

    [Theory]
    [InlineData("shopitem1", 0, 1)]
    [InlineData("shopitem2", 1, 2)]
    [InlineData("shopitem3", 2, 3)]
    [InlineData("shopitem4", 3, 3)]
    [InlineData("shopitem5", 4, 1)]
    [InlineData("shopitem6", 5, 1)]
    [InlineData("unknown", 0, 1)]
    public void ShopSelectsTheOnlyGunThatShowsAndFires(string itemID, int gunIndex, int shells)
    {
        StartPlay();
        // shopitem6 is chosen first so that each case switches away from another gun; an unknown
        // item falls back to gun 0, which fires one shell.
        game.ShopItemActive("shopitem6");
        game.ShopItemActive(itemID);
        Click();

        for (int i = 0; i < game.allGuns.Length; i++)
        {
            Assert.Equal(i == gunIndex, game.allGuns[i].gameObject.activeSelf);
            Assert.Equal(i == gunIndex ? shells : 0, game.allGuns[i].projectilePool.GetAllActiveObjectsList().Count);
        }
    }

    [Fact]
    public void ShellThroughATankAndSceneryHitsBothAndExplodesOnce()
    {
        StartPlay();
        TankScript tank = Assert.Single(Tanks());
        // The tank and the scenery are placed at the same point, so the one shell from a click
        // reaches both.
        tank.transform.position = new Vector3(0.0f, 0.0f, -4.0f);
        game.scenery[0].transform.position = tank.transform.position;

        Click();
        Wait(0.5f);

        // Both are hit for one score and one token, while the shell leaves exactly one of each
        // explosion kind, and the miss and tank explosions have finished within a further second.
        Assert.Contains("BULLSEYE!", output.ToString());
        Assert.False(tank.IsAlive());
        Assert.Equal(1, game.Score());
        Assert.Equal(1, GameControllerScript.instance.tokens);
        Assert.Equal(ExplosionScript.EState.Dying, game.scenery[0].GetComponent<ExplosionScript>().GetState());
        Assert.Empty(game.playerGun.projectilePool.GetAllActiveObjectsList());
        Assert.Single(game.explosionPool.GetAllActiveObjectsList());
        Assert.Single(game.explosionMissPool.GetAllActiveObjectsList());
        Assert.Single(game.tankExplosionPool.GetAllActiveObjectsList());

        Wait(1.0f);
        Assert.Empty(game.explosionMissPool.GetAllActiveObjectsList());
        Assert.Empty(game.tankExplosionPool.GetAllActiveObjectsList());
    }

    [Fact]
    public void ShockwaveDestroysTheTanksItReachesForScoreAndABonusToken()
    {
        // With a bonus every second tank, one of the two tanks moved below is a truck, which
        // accounts for the single token and the "BONUS" line.
        game.bonusTruckEveryX = 2;
        StartPlay(100.0f, 1.0f);
        Wait(1.0f);
        List<TankScript> tanks = Tanks();
        tanks[0].transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        tanks[1].transform.position = new Vector3(2.0f, 0.0f, 0.0f);

        game.TriggerShockwave(new Vector3(-1.0f, 0.0f, 0.0f), 2.5f);
        Wait(0.5f);

        Assert.Empty(Tanks());
        Assert.Equal(2, game.Score());
        Assert.Contains("BONUS", output.ToString());
        Assert.Equal(1, GameControllerScript.instance.tokens);
        Assert.Equal(2, game.tankExplosionPool.GetAllActiveObjectsList().Count);
        Assert.Empty(game.shockwavePool.GetAllActiveObjectsList());
    }

    [Fact]
    public void ExplosionThrowsItsCubesAndWaitsForEveryPiece()
    {
        // A far-off point, so nothing else reacts; the model is hidden and 8 debris cubes fly with
        // almost no spin.
        game.CreateExplosion(new Vector3(20.0f, 0.0f, 30.0f));
        ExplosionScript explosion = Assert.Single(game.explosionPool.GetAllActiveObjectsList()).GetComponent<ExplosionScript>();
        Assert.False(explosion.model.activeSelf);
        Assert.Equal(8, game.debrisPool.GetAllActiveObjectsList().Count);
        Assert.All(game.debrisPool.GetAllActiveObjectsList(), piece => Assert.True(piece.GetComponent<Rigidbody>().angularVelocity.magnitude < 0.01f));

        ExplosionScript gun = game.playerGun.GetComponent<ExplosionScript>();
        // Limiting the gun's explosion to 3 pieces takes the total to 11 debris objects.
        gun.maxDebris = 3;
        game.TankProjectileHitPlayer();
        Assert.Equal(11, game.debrisPool.GetAllActiveObjectsList().Count);

        // After 1 s the explosion is Dying and the debris is still above y = 1; by 2.1 s every
        // piece has been returned and the model still has its 8 children.
        Wait(1.0f);
        Assert.Equal(ExplosionScript.EState.Dying, explosion.GetState());
        Assert.True(game.debrisPool.GetAllActiveObjectsList()[0].transform.position.y > 1.0f);

        Wait(1.1f);
        Assert.Empty(game.debrisPool.GetAllActiveObjectsList());
        Assert.Empty(game.explosionPool.GetAllActiveObjectsList());
        Assert.Equal(8, explosion.model.transform.childCount);
        // The gun's explosion ends Dead while its object stays active, and Intro brings its model
        // back.
        Assert.Equal(ExplosionScript.EState.Dead, gun.GetState());
        Assert.True(gun.gameObject.activeSelf);

        game.SetState(GameSceneScript.EState.Intro);
        Assert.True(gun.model.activeSelf);
    }

    [Fact]
    public void TokenFliesUpAndIsAwarded()
    {
        // The token is awarded and logged at once, then rises without spin and is back in its pool
        // within 2.2 s.
        game.GenerateToken(new Vector3(5.0f, 1.0f, 20.0f), "BONUS");
        GameObject token = Assert.Single(game.tokenPool.GetAllActiveObjectsList());
        Assert.Equal(Vector3.zero, token.GetComponent<Rigidbody>().angularVelocity);
        Assert.Equal(1, GameControllerScript.instance.tokens);
        Assert.Contains("BONUS", output.ToString());

        Wait(0.2f);
        Assert.True(token.transform.position.y > 1.5f);
        Wait(2.0f);
        Assert.Empty(game.tokenPool.GetAllActiveObjectsList());
    }

    [Fact]
    public void QueriesAnswerFromTheGameState()
    {
        StartPlay();
        // Difficulty is 0.5 at a game time of 30 s and 1.0 at 61 s.
        Wait(30.0f - game.GetGameTime());
        Assert.Equal(30.0f, game.GetGameTime(), 1);
        Assert.Equal(0.5f, game.Difficulty(), 2);
        Assert.False(game.IsGameOver());
        Assert.Equal(GameSceneScript.EState.Normal, game.GetState());
        game.TriggerShockwave(Tanks()[0].transform.position, 1.0f);
        Wait(0.2f);
        Assert.Equal(1, game.Score());

        Wait(31.0f);
        Assert.Equal(1.0f, game.Difficulty());
        game.TankProjectileHitPlayer();
        Engine.RunFrame(Program.frameLength);
        Assert.True(game.IsGameOver());
    }

    [Fact]
    public void PoolHandsOutFreeCopiesAndGrowsOnlyWhenAsked()
    {
        ObjectPoolScript pool = game.bonusTruckPool;
        // This pool has two free trucks here: a third request without growing returns null, and
        // asking with growth makes three active.
        GameObject first = pool.GetFreeObject(false);
        Assert.True(first.activeSelf);
        Assert.NotSame(first, pool.GetFreeObject(false));
        Assert.Null(pool.GetFreeObject(false));
        Assert.NotNull(pool.GetFreeObject(true));
        Assert.Equal(3, pool.GetAllActiveObjectsList().Count);

        // Releasing the same object twice does no harm, and the released object is the next one
        // handed out.
        pool.ReleaseObject(first);
        pool.ReleaseObject(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.GetFreeObject(false));
        Assert.Null(pool.GetFreeObject(false));
    }

    [Fact]
    public void LaunchVelocityLandsOnTheTargetAndSlowerShellsArcHigher()
    {
        Vector3 from = new Vector3(0.0f, 1.0f, -7.0f);
        Vector3 to = new Vector3(3.0f, 0.0f, 2.0f);
        // Flight time is the horizontal distance over the speed: the length of (3,0,9) is 9.49, so
        // 0.949 s at speed 10 and 1.58 s at speed 6.
        float flightTime = new Vector3(3.0f, 0.0f, 9.0f).magnitude / 10.0f;

        Vector3 fast = MathsExtentionScript.GetVelocityForProjectileConstantSpeed(from, to, 10.0f, Physics.gravity);
        Vector3 slow = MathsExtentionScript.GetVelocityForProjectileConstantSpeed(from, to, 6.0f, Physics.gravity);

        Vector3 landed = from + fast * flightTime + Physics.gravity * (0.5f * flightTime * flightTime);
        Assert.True(Vector3.Distance(to, landed) < 0.001f);
        // Worked example: to drop 1 unit over those times, the vertical launch speeds are (−1 +
        // 0.5 × 9.81 × t²) / t, which gives 3.6 for the fast shell and 7.1 for the slow one.
        Assert.True(slow.y > fast.y);
    }
}
