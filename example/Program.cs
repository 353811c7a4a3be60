/*
 * Builds the game's scene in code, then turns each line of standard input into engine frames or
 * game calls. Each line is split into words. "wait" runs the nearest whole number of 1/60-second
 * frames. "down" and "up" move the mouse and run one frame. "shop" calls
 * GameSceneScript.ShopItemActive without running a frame. After each accepted command one status
 * line is printed, and an unknown line gets an error message instead. BuildScene wires every pool,
 * prefab and gun into GameSceneScript's fields before the root is switched on.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// Does the engine's part for the game: builds the scene in code, then runs frames and feeds the
/// mouse from commands read on standard input, one a line:
/// "wait S", "down X Y", "up X Y" (screen pixels) and "shop ID".
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances this much game time. In the stub, RunFrame multiplies it by
    /// Time.timeScale to get Time.deltaTime.
    /// </summary>
    public const float frameLength = 1.0f / 60.0f;

    static void Main()
    {
        // Seeded before the scene is built, so every draw from UnityEngine.Random follows the same
        // sequence for the same input.
        Random.InitState(1);
        GameSceneScript game = BuildScene();

        string line;
        // ReadLine gives null at the end of input, which ends the loop and the program.
        while ((line = System.Console.ReadLine()) != null)
        {
            // Repeated spaces make no empty words, and a blank line gives zero words and is
            // skipped without a status line.
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;

            // Indexes match the words, so numbers[0] stays 0 and is never read.
            float[] numbers = new float[words.Length];
            // A one-word line starts as not numeric, so "wait" with no argument falls through to
            // unknown. The &= does not short-circuit, so every argument is parsed, but one failure
            // keeps the whole line non-numeric.
            bool numeric = words.Length > 1;
            for (int i = 1; i < words.Length; i++)
            {
                // The invariant culture makes "0.5" parse the same whatever the machine's locale.
                numeric &= float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
            }

            if (words.Length == 2 && words[0] == "wait" && numeric)
            {
                // For example, "wait 1" gives 1 / (1/60) = 60 frames and "wait 0.01" gives 0.6,
                // which rounds to 1. "wait 0.005" gives 0.3, which rounds to 0, and a negative
                // wait also runs nothing; both still print a status.
                for (int i = 0; i < System.Math.Round(numbers[1] / frameLength); i++)
                {
                    Engine.RunFrame(frameLength);
                }
            }
            else if (words.Length == 3 && (words[0] == "down" || words[0] == "up") && numeric)
            {
                // In the stub, a second "down" in a row sets no new press edge, because the button
                // is already held. The frame that follows is the one in which scripts see the
                // edge, and RunFrame clears it at its end.
                Input.SetMouse(new Vector3(numbers[1], numbers[2], 0.0f), words[0] == "down");
                Engine.RunFrame(frameLength);
            }
            else if (words.Length == 2 && words[0] == "shop")
            {
                // The item id is passed on unchecked, and no frame runs, so any effect shows only
                // after a later wait or click.
                game.ShopItemActive(words[1]);
            }
            else
            {
                // Also reached by a known word with the wrong number of arguments or an unparsable
                // number. The continue skips the status line.
                System.Console.WriteLine("unknown command: " + line);
                continue;
            }

            System.Console.WriteLine(Status(game));
        }
    }

    public static string Status(GameSceneScript game)
    {
        // Tanks counted are the active objects of the bonus truck pool plus those of every tank
        // pool.
        int tanks = game.bonusTruckPool.GetAllActiveObjectsList().Count;
        foreach (ObjectPoolScript pool in game.tankPools)
        {
            tanks += pool.GetAllActiveObjectsList().Count;
        }

        // The fields are state, game time to two decimals, score, tokens, powerT to two decimals
        // and tank count, all formatted with a dot for decimals.
        return string.Format(CultureInfo.InvariantCulture, "{0} time {1:0.00} score {2} tokens {3} power {4:0.00} tanks {5}",
            game.GetState(), game.GetGameTime(), game.Score(), GameControllerScript.instance.tokens, game.powerT, tanks);
    }

    /// <summary>
    /// Builds the game's scene under one inactive root and then switches it on, so that every
    /// script wakes with its fields set. Prefabs are inactive objects; art is blank.
    /// </summary>
    public static GameSceneScript BuildScene()
    {
        GameObject root = new GameObject("Scene");
        // With the root inactive, fields can be set after AddComponent but before Awake.
        // ObjectPoolScript.Awake, for one, reads objectPrefab and poolSize as soon as it wakes.
        root.SetActive(false);

        GameObject cameraObject = Child(root, "Main Camera", new Vector3(0.0f, 10.0f, -14.0f));
        // From (0, 10, -14) the look direction (0, -10, 14) reaches exactly the origin.
        cameraObject.transform.rotation = Quaternion.LookRotation(new Vector3(0.0f, -10.0f, 14.0f), Vector3.up);
        cameraObject.AddComponent<Camera>();
        // TankScript fires its shells at this camera's position, so this sphere sits around that
        // target point.
        cameraObject.AddComponent<SphereCollider>().radius = 1.0f;

        GameObject ground = Child(root, "Ground", Vector3.zero);
        ground.AddComponent<GroundScript>();
        // A box 1 unit high centred at y = -0.5 puts the ground's top face at y = 0.
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.size = new Vector3(100.0f, 1.0f, 100.0f);
        groundBox.center = new Vector3(0.0f, -0.5f, 0.0f);

        Child(root, "ConfigCommon", Vector3.zero).AddComponent<ConfigCommonScript>();
        GameObject controller = Child(root, "GameController", Vector3.zero);
        // The controller and its panel share one object, and the panel is handed over directly.
        controller.AddComponent<GameControllerScript>().globalPanelScript = controller.AddComponent<GlobalPanelScript>();
        GameObject sfx = Child(root, "SFXController", Vector3.zero);
        sfx.AddComponent<AudioSource>();
        sfx.AddComponent<SFXControllerScript>();

        GameSceneScript game = Child(root, "GameScene", Vector3.zero).AddComponent<GameSceneScript>();
        // The camera object also carries CameraScript, which becomes GameSceneScript.gameCamera.
        game.gameCamera = cameraObject.AddComponent<CameraScript>();

        // There are two tank pools of 5, each with its own prefab, and a truck pool of 2. Status
        // adds all three up.
        game.tankPools = new ObjectPoolScript[] { Pool(root, TankPrefab(false), 5), Pool(root, TankPrefab(false), 5) };
        game.bonusTruckPool = Pool(root, TankPrefab(true), 2);

        GameObject track = Prefab("TankTrack");
        // The track starts hidden, and TankTrackScript.EnableTracks switches this renderer on and
        // off.
        track.AddComponent<MeshRenderer>().enabled = false;
        track.AddComponent<TankTrackScript>();
        game.tankTrackPool = Pool(root, track, 12);

        GameObject shockwave = Prefab("Shockwave");
        shockwave.AddComponent<ShockWaveScript>();
        // ShockWaveScript scales the object by its radius, which gives the right size only because
        // this sphere's radius is 1.
        SphereCollider shockwaveSphere = shockwave.AddComponent<SphereCollider>();
        shockwaveSphere.radius = 1.0f;
        shockwaveSphere.isTrigger = true;
        game.shockwavePool = Pool(root, shockwave, 10);

        GameObject explosion = Prefab("Explosion");
        // Each explosion carries a model of 8 cubes.
        explosion.AddComponent<ExplosionScript>().model = Model(explosion, 8);
        game.explosionPool = Pool(root, explosion, 6);

        // The debris pool holds 64 pieces and the token pool 5, both built from a Rigidbody and a
        // DebrisScript.
        game.debrisPool = Pool(root, DebrisPrefab("Debris"), 64);
        game.tokenPool = Pool(root, DebrisPrefab("Token"), 5);
        // A miss effect lasts 0.5 s and a tank explosion 1 s.
        game.explosionMissPool = Pool(root, EffectPrefab("ExplosionMiss", 0.5f), 3);
        game.tankExplosionPool = Pool(root, EffectPrefab("TankExplosion", 1.0f), 3);

        // Names and shockwave sizes pair by index, so Powershell gets 3 and Thundershell 4, while
        // the other four get 2.
        string[] gunNames = { "Normal", "Double", "Triple", "Repeater", "Powershell", "Thundershell" };
        float[] shockwaveSizes = { 2.0f, 2.0f, 2.0f, 2.0f, 3.0f, 4.0f };
        game.allGuns = new PlayerGunScript[gunNames.Length];
        for (int i = 0; i < gunNames.Length; i++)
        {
            game.allGuns[i] = Gun(root, gunNames[i], shockwaveSizes[i]);
            // Only the first gun, "Normal", starts active, and it is also the starting playerGun.
            game.allGuns[i].gameObject.SetActive(i == 0);
        }
        game.playerGun = game.allGuns[0];

        // The clip and sprite are empty and carry only names, which the tutorial log shows.
        game.explosionSounds = new AudioClip[] { new AudioClip { name = "explosion" } };
        game.tutorialSprite = new Sprite { name = "tutorial" };

        game.scenery = new SceneryScript[2];
        for (int i = 0; i < 2; i++)
        {
            // Two scenery pieces stand at x = -7 and x = 7, both at z = 1.
            GameObject scenery = Child(root, "Scenery", new Vector3(i == 0 ? -7.0f : 7.0f, 0.0f, 1.0f));
            scenery.AddComponent<ExplosionScript>().model = Model(scenery, 8);
            scenery.AddComponent<BoxCollider>().center = new Vector3(0.0f, 0.5f, 0.0f);
            game.scenery[i] = scenery.AddComponent<SceneryScript>();
        }

        GameObject powerBar = Child(root, "PowerBar", new Vector3(-3.0f, 1.0f, -8.0f));
        powerBar.AddComponent<MeshRenderer>();
        powerBar.AddComponent<PowerBarScript>();

        // Activating the root wakes every script beneath it, now that their fields are set.
        root.SetActive(true);
        return game;
    }

    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        // The parent is set before the position, so the given position is in world space.
        child.transform.parent = parent.transform;
        child.transform.position = position;
        return child;
    }

    /// <summary>
    /// A prefab stays inactive and sits outside the root; only its pooled copies are used.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    static ObjectPoolScript Pool(GameObject root, GameObject prefab, int size)
    {
        // The pool object is named after its prefab (for example "TankPool") and is placed under
        // the root, so it wakes with the scene.
        ObjectPoolScript pool = Child(root, prefab.name + "Pool", Vector3.zero).AddComponent<ObjectPoolScript>();
        pool.objectPrefab = prefab;
        pool.poolSize = size;
        return pool;
    }

    /// <summary>
    /// A model made of cubes, each a blank MeshRenderer, that an ExplosionScript throws as debris.
    /// </summary>
    static GameObject Model(GameObject owner, int cubes)
    {
        GameObject model = Child(owner, "Model", owner.transform.position);
        for (int i = 0; i < cubes; i++)
        {
            // i % 2 picks x, (i / 2) % 2 picks z and i / 4 picks y, each step being 0.5. For 8
            // cubes this fills a 2×2×2 block. For example, i = 5 gives (0.5, 0.5, 0) and i = 6
            // gives (0, 0.5, 0.5).
            Child(model, "Cube", owner.transform.position + new Vector3(i % 2, i / 4, (i / 2) % 2) * 0.5f).AddComponent<MeshRenderer>();
        }
        return model;
    }

    static GameObject TankPrefab(bool bonusTruck)
    {
        GameObject tank = Prefab(bonusTruck ? "BonusTruck" : "Tank");
        BoxCollider box = tank.AddComponent<BoxCollider>();
        // A box 1 high centred at y = 0.5 rests on the tank's base point.
        box.size = new Vector3(1.5f, 1.0f, 2.0f);
        box.center = new Vector3(0.0f, 0.5f, 0.0f);
        TankScript script = tank.AddComponent<TankScript>();
        script.bonusTruck = bonusTruck;
        // The prefab sits at the origin, so this world position puts the turret 1 unit above the
        // base.
        script.turret = Child(tank, "Turret", new Vector3(0.0f, 1.0f, 0.0f));
        return tank;
    }

    static GameObject DebrisPrefab(string name)
    {
        GameObject debris = Prefab(name);
        debris.AddComponent<Rigidbody>();
        debris.AddComponent<DebrisScript>();
        return debris;
    }

    static GameObject EffectPrefab(string name, float duration)
    {
        GameObject effect = Prefab(name);
        effect.AddComponent<OneShotEffectScript>().duration = duration;
        return effect;
    }

    /// <summary>
    /// A gun with its turret, the muzzle's gunfire effect, a pool of shells, a fire sound and a
    /// cube model that explodes when the player is hit.
    /// </summary>
    static PlayerGunScript Gun(GameObject root, string name, float shockwaveSize)
    {
        GameObject shell = Prefab(name + "Shell");
        shell.AddComponent<Rigidbody>();
        SphereCollider shellSphere = shell.AddComponent<SphereCollider>();
        // Shells are small triggers with a Rigidbody, and each carries the shockwave size its gun
        // was given.
        shellSphere.radius = 0.2f;
        shellSphere.isTrigger = true;
        shell.AddComponent<ProjectileScript>().shockwaveSize = shockwaveSize;

        // All six guns share one spot at (0, 0.5, -8). The muzzle sits 1 unit forward of the
        // turret along z.
        GameObject gunObject = Child(root, name + "Gun", new Vector3(0.0f, 0.5f, -8.0f));
        PlayerGunScript gun = gunObject.AddComponent<PlayerGunScript>();
        gun.playerTurret = Child(gunObject, "Turret", new Vector3(0.0f, 1.0f, -8.0f));
        gun.gunfireEffect = Child(gun.playerTurret, "Muzzle", new Vector3(0.0f, 1.0f, -7.0f)).AddComponent<OneShotEffectScript>();
        gun.gunfireEffect.duration = 0.2f;
        // Every gun has its own pool of 10 shells.
        gun.projectilePool = Pool(root, shell, 10);
        gun.fireSound = new AudioClip { name = name + "Fire" };
        gunObject.AddComponent<ExplosionScript>().model = Model(gunObject, 8);
        return gun;
    }
}
