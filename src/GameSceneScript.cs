/*
 * Runs one round of the tank game as a single scene-wide instance. It steps through Setup or
 * Intro, then Start, Normal and End. Setup and Intro clear the field, and Start runs a short
 * countdown that pauses while the tutorial is shown. Normal advances the clock, charges and fires
 * the player's gun from mouse input, and spawns tanks into free lanes at a rate that speeds up
 * with Difficulty. A hit on the player sets gameOver, which switches to End on the next frame.
 * Gameplay objects come from object pools, and Reset returns every active one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class GameSceneScript : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; projectiles, the power bar and explosions reach the scene
    /// through it.
    /// </summary>
    public static GameSceneScript instance { get; private set; }

    public CameraScript gameCamera;

    public ObjectPoolScript shockwavePool;
    public ObjectPoolScript[] tankPools;
    public ObjectPoolScript explosionPool;
    public ObjectPoolScript debrisPool;
    public ObjectPoolScript tankTrackPool;
    public ObjectPoolScript explosionMissPool;
    public ObjectPoolScript tankExplosionPool;
    public ObjectPoolScript bonusTruckPool;
    public ObjectPoolScript tokenPool;

    public PlayerGunScript[] allGuns;
    public PlayerGunScript playerGun;


    [Header ("Audio")]
    public AudioClip[] explosionSounds;

    public Sprite tutorialSprite;

    public SceneryScript[] scenery;

    [Header ("Emitter")]
    public float timeBetweenEmitEasy = 1.0f;
    public float timeBetweenEmitHard = 0.25f;
    public float timeBetweenEasyAndHard = 60.0f;

    public float tankTravelTimeEasy = 5.0f;

    public int numberTankLanes = 5;

    public float laneSpacing = 2.0f;

    public float gunSlerp = 3.0f;

    /// <summary>
    /// Every bonusTruckEveryX-th successful spawn uses the bonus truck pool instead of a tank pool.
    /// </summary>
    public int bonusTruckEveryX = 7;

    /// <summary>
    /// The order must match allGuns, because SetGun uses each value as an index into that array;
    /// Noof is the count, not a gun.
    /// </summary>
    public enum EGun
    {
        Normal,
        Double,
        Triple,
        Repeater,
        Powershell,
        Thundershell,
        Noof
    }

    public enum EState
    {
        Invalid,
        Setup,
        IntroOnStart,
        Intro,
        Start,
        Normal,
        End
    };

    private EState state;

    private int score;

    private float time;

    private float audioTimer;

    private float timeTillNextEmit;

    private bool gameOver;

    private bool powerUp;

    /// <summary>
    /// Shot charge from 0 to 1, read every frame by PowerBarScript.
    /// </summary>
    public float powerT { get; private set; }

    /// <summary>
    /// One flag per lane. A spawn marks a lane, FreeLane clears it, and a spawn only picks lanes
    /// that are clear.
    /// </summary>
    private bool[] lanesOccupied;

    private float countdown;

    private int tanksSpawned;
    
    private bool firstPlay = true;

    private EGun gun;

    void Awake()
    {
        // A second instance destroys itself, leaving the first as the shared instance.
        if (GameSceneScript.instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            GameSceneScript.instance = this;
            // Sized once here, so numberTankLanes must not change after Awake.
            lanesOccupied = new bool[numberTankLanes];
        }
    }

    void Start()
    {
        SetState(EState.Setup);
    }

    /// <summary>
    /// Returns the origin when the ray is parallel to the plane or points away from it, so a missed
    /// ray aims at the world centre.
    /// </summary>
    Vector3 GetPointOnPlaneFromRay(Plane plane, Ray ray)
    {
        float distance;
        Vector3 point = Vector3.zero;

        if(plane.Raycast(ray, out distance))
        {
            point = ray.GetPoint(distance);
        }

        return point;
    }

    void Update()
    {
        UpdateState();
    }

    public void SetState(EState newState)
    {
        ExitState(newState);

        switch (newState)
        {
            case EState.Setup:
                {
                    // The config scene is only loaded when no config instance exists yet; the
                    // field is cleared either way.
                    if(ConfigCommonScript.instance == null)
                    {
                        SceneManager.LoadSceneAsync("ConfigScene");
                    }

                    Reset();
                    break;
                }
            case EState.IntroOnStart:
            case EState.Intro:
                {
                    Reset();
                    break;
                }
            case EState.Start:
                {
                    score = 0;
                    // Half a second that only counts down while the tutorial is hidden (see
                    // UpdateState).
                    countdown = 0.5f;

                    if (firstPlay && tutorialSprite != null)
                    {
                        firstPlay = false;
                        GameControllerScript.instance.DisplayTutorial(tutorialSprite);
                    }

                    break;
                }
            case EState.Normal:
                {

                    break;
                }
            case EState.End:
                {
                    // Time runs at a tenth of normal speed in End; leaving End restores it in
                    // ExitState.
                    GameControllerScript.instance.SetTimeScale(0.1f);
                    break;
                }
        }
        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Setup:
                {

                    break;
                }
            case EState.IntroOnStart:
            case EState.Intro:
                {
                    UpdateAmbientAudio();

                    break;
                }
            case EState.Start:
                {
                    if (GameControllerScript.instance.IsTutorialDisplayed() == false)
                    {
                        countdown -= Time.deltaTime;

                        if (countdown <= 0)
                        {
                            SetState(EState.Normal);
                        }
                    }

                    break;
                }
            case EState.Normal:
                {
                    time += Time.deltaTime;

                    HandleInput();

                    timeTillNextEmit -= Time.deltaTime;
                    if (timeTillNextEmit <= 0.0f)
                    {
                        // Difficulty grows from 0 to 1 over timeBetweenEasyAndHard seconds, so
                        // with the defaults the gap is 1 s at the start, 0.625 s after 30 s and
                        // 0.25 s from 60 s on.
                        timeTillNextEmit = Mathf.Lerp(timeBetweenEmitEasy, timeBetweenEmitHard, Difficulty());
                        // With bonusTruckEveryX = 7 this is true when 6, 13, 20 … tanks have
                        // already spawned, so the 7th, 14th and so on is a bonus truck.
                        // tanksSpawned only grows on a successful spawn, so a blocked bonus
                        // attempt is retried on the next emit.
                        SpawnTank(((tanksSpawned % bonusTruckEveryX) == (bonusTruckEveryX - 1)));
                    }

                    // gameOver is set by TankProjectileHitPlayer; the switch to End waits until
                    // this point in the frame.
                    if (gameOver)
                    {
                        SetState(EState.End);
                    }

                    break;
                }
            case EState.End:
                {
                    break;
                }
        }
    }

    void ExitState(EState nextState)
    {
        switch (state)
        {
            case EState.IntroOnStart:
                {
                    break;
                }
            case EState.Normal:
                {
                    break;
                }
            case EState.End:
                {
                    // Undoes the slow motion set when entering End, whichever state comes next.
                    GameControllerScript.instance.SetTimeScale(1.0f);
                    break;
                }
        }
    }

    private void UpdateAmbientAudio()
    {

    }

    void SpawnTank(bool bonusTruck = false)
    {
        //Find an empty lane
        List<int> emptyLaneIDs = new List<int>();
        for(int laneID = 0; laneID < numberTankLanes; laneID++)
        {
            if (lanesOccupied[laneID] == false) emptyLaneIDs.Add(laneID);
        }

        //If there are no free lanes, don't spawn
        if (emptyLaneIDs.Count == 0) return;

        ObjectPoolScript pool = tankPools[Random.Range(0, tankPools.Length)];

        if (bonusTruck == true)
        {
            pool = bonusTruckPool;
        }


        GameObject freeObject = pool.GetFreeObject(false);

        if (freeObject == null) return;

        tanksSpawned++;

        TankScript tank = freeObject.GetComponent<TankScript>();

        //Get free lane
        int index = emptyLaneIDs[Random.Range(0, emptyLaneIDs.Count)];
        lanesOccupied[index] = true;

        bool evenLane = ((index % 2) == 0);

        // Centres the lanes on z = 0. With 5 lanes 2 apart, indices 0 to 4 give depths -4, -2, 0,
        // 2 and 4.
        float depth = -((numberTankLanes - 1) * laneSpacing) * 0.5f + index * laneSpacing;

        Vector3 bottomVP = new Vector3(0, 0, depth);

        //Work out how far from centre line it needs to be
        float targetCentre = FindWidthOfScreenInWorldSpaceAtPoint(bottomVP) * 0.5f + freeObject.GetComponent<BoxCollider>().size.z;

        // Even lanes start on the left and face right, and odd lanes start on the right and face
        // left, so neighbouring lanes move in opposite directions.
        if (evenLane == true) targetCentre = -targetCentre;

        //Setup parameters
        tank.Reset();
        tank.lane = index;
        tank.myPool = pool;
        // The distance to the same point on the far side, divided by the travel time, so a tank
        // crosses the screen in tankTravelTimeEasy seconds.
        tank.speed = Mathf.Abs(targetCentre * 2.0f) / tankTravelTimeEasy;
        // With the default of 5 s, a normal tank gets between 1.25 s and 3.75 s and a bonus truck
        // gets the full 5 s.
        tank.maxLife = tankTravelTimeEasy * (bonusTruck ? 1 : Random.Range(0.25f, 0.75f));

        tank.transform.position = new Vector3(targetCentre, 0.0f, depth);
        if (evenLane == true)
        {
            tank.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
        }
        else
        {
            tank.transform.rotation = Quaternion.LookRotation(Vector3.left, Vector3.up);
        }


        tank.SetupTurret();


        GameObject trackObject = tankTrackPool.GetFreeObject(false);


        if(trackObject != null)
        {
            TankTrackScript track = trackObject.GetComponent<TankTrackScript>();

            // The track is parented to the tank with zeroed local offsets, so it moves with the
            // tank.
            track.transform.parent= tank.transform;
            track.transform.localPosition = Vector3.zero;
            track.transform.localRotation = Quaternion.identity;
            track.myPool = tankTrackPool;


            tank.tracks = track;

            track.EnableTracks(true);
        }

    }

    public void GenerateToken(Vector3 position, string text)
    {
        GameObject freeObject = tokenPool.GetFreeObject(false);

        if (freeObject != null)
        {
            DebrisScript newDebris = freeObject.GetComponent<DebrisScript>();
            newDebris.Reset();
            newDebris.transform.position = position;

            Vector3 velocity = Vector3.up * 7.0f;
            newDebris.GetComponent<Rigidbody>().AddForceAtPosition(velocity, position, ForceMode.Impulse);
            newDebris.SetPool(tokenPool);
        }

        // Tokens are awarded even when the pool has no visual token to show.
        GameControllerScript.instance.AwardTokens(1, text);
    }

    /// <summary>
    /// Keeps the point's viewport depth, so the width is measured at that distance from the camera.
    /// </summary>
    public float FindWidthOfScreenInWorldSpaceAtPoint(Vector3 position)
    {
        //Find the viewport-space of the point leftmost point
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(position);
        viewportPoint.x = 0.0f;

        //Convert back into world space
        Vector3 insideWorldSpace = Camera.main.ViewportToWorldPoint(viewportPoint);

        //And get the position of the same point, at the centre of the screen
        viewportPoint.x = 0.5f;
        Vector3 outsideWorldSpace = Camera.main.ViewportToWorldPoint(viewportPoint);

        // From the left edge to the centre, doubled, gives the full width at that depth.
        return (outsideWorldSpace.x - insideWorldSpace.x) * 2.0f;
    }

    public void CreateExplosion(Vector3 position)
    {
        GameObject freeObject = explosionPool.GetFreeObject(false);

        // If the explosion pool is empty, the miss effect is not played either.
        if (freeObject == null) return;
        
        ExplosionScript newExplosion = freeObject.GetComponent<ExplosionScript>();

        newExplosion.transform.position = position;
        // Reset shows the model before Dying hides it and breaks it up.
        newExplosion.Reset();
        newExplosion.SetState(ExplosionScript.EState.Dying);
        newExplosion.myPool = explosionPool;



        GameObject freeExplosionMissObject = explosionMissPool.GetFreeObject(true);


        if (freeExplosionMissObject != null)
        {
            OneShotEffectScript missEffect = freeExplosionMissObject.GetComponent<OneShotEffectScript> ();
            missEffect.Reset();
            missEffect.fromPool = explosionMissPool;
            missEffect.transform.position = position;
            missEffect.Play();
        }
    }

    public void TriggerShockwave(Vector3 position, float size)
    {
        // Shockwaves sit on the ground plane, whatever height the projectile was at.
        position.y = 0;

        GameObject shockWaveObject = shockwavePool.GetFreeObject(false);

        // No free shockwave means no explosion either, because CreateExplosion is only reached
        // from here.
        if (shockWaveObject == null) return;


        ShockWaveScript shockWave = shockWaveObject.GetComponent<ShockWaveScript>();
        shockWave.Reset();

        shockWave.myPool = shockwavePool;
        shockWave.maxRadius = size;
        shockWave.transform.position = position;

        CreateExplosion(position);
    }

    void HandleInput()
    {
        // Pressing starts a charge from zero, unless the global panel button is pressed.
        if (Input.GetMouseButtonDown(0) && GameControllerScript.instance.globalPanelScript.IsDramemexPressed() == false)
        {
            powerT = 0;
            powerUp = true;
        }

        if (powerUp == true)
        {
            // Grows by elapsed time and stops at 1, so a full charge takes one second of holding.
            powerT = Mathf.Min(powerT + Time.deltaTime, 1.0f);
        }

        if (Input.GetMouseButtonUp(0) && powerUp == true)
        {
            powerUp = false;

            // The cursor is projected onto the ground plane; with the camera's height also zeroed,
            // dir stays horizontal.
            Vector3 position = GetPointOnPlaneFromRay(new Plane(Vector3.up, Vector3.zero), Camera.main.ScreenPointToRay(Input.mousePosition));

            Vector3 cameraPosition = Camera.main.transform.position;

            cameraPosition.y = 0;

            Vector3 dir = position - cameraPosition;

            Vector3 normalDir = dir.normalized;

            // Offsets along z from the camera to the far and near lane rows (±half the lane span).
            // Scaling each z offset by the aim's x component gives a vector whose length is the
            // range along the aim.
            float farLaneOffset = ((numberTankLanes - 1) * laneSpacing) * 0.5f - cameraPosition.z;

            Vector3 toFarLane = new Vector3(normalDir.x * farLaneOffset, 0.0f, farLaneOffset);

            float nearLaneOffset = -((numberTankLanes - 1) * laneSpacing) * 0.5f - cameraPosition.z;

            Vector3 toNearLane = new Vector3(normalDir.x * nearLaneOffset, 0.0f, nearLaneOffset);

            Vector3 projectilePosition = playerGun.gunfireEffect.transform.position;

            // Range is the larger of the near-row distance and the far-row distance scaled by
            // charge. With the camera at z = -10 and aiming straight ahead, that is 6 to 14, and
            // half a charge gives max(6, 7) = 7.
            FireProjectile(projectilePosition, cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT));

            playerGun.gunfireEffect.Play();

            SFXControllerScript.instance.PlaySound(playerGun.fireSound, 0.7f);

            if (gun == EGun.Double || gun == EGun.Triple)
            {
                // Double and Triple add one or two extra shells aimed within ±2 units of the main
                // target on x and z.
                FireProjectile(projectilePosition, cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT) + new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), 0.0f, UnityEngine.Random.Range(-2.0f, 2.0f)));
            }

            if (gun == EGun.Triple)
            {
                FireProjectile(projectilePosition, cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT) + new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), 0.0f, UnityEngine.Random.Range(-2.0f, 2.0f)));
            }

            if (gun == EGun.Repeater)
            {
                // Repeater adds two more shells at the same target with 0.8 and 0.6 of the normal
                // speed.
                FireProjectile(projectilePosition, cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT), 0.8f);
                FireProjectile(projectilePosition, cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT), 0.6f);
            }

            // Clearing powerT also hides the power bar until the next press.
            powerT = 0;
        }

        UpdateGun();
    }

    /// <summary>
    /// Runs every Normal frame so the gun follows the cursor while the shot charges.
    /// </summary>
    void UpdateGun()
    {
        Vector3 position = GetPointOnPlaneFromRay(new Plane(Vector3.up, Vector3.zero), Camera.main.ScreenPointToRay(Input.mousePosition));

        Vector3 cameraPosition = Camera.main.transform.position;

        cameraPosition.y = 0;

        Vector3 dir = position - cameraPosition;

        Vector3 normalDir = dir.normalized;

        float farLaneOffset = ((numberTankLanes - 1) * laneSpacing) * 0.5f - cameraPosition.z;

        Vector3 toFarLane = new Vector3(normalDir.x * farLaneOffset, 0.0f, farLaneOffset);

        float nearLaneOffset = -((numberTankLanes - 1) * laneSpacing) * 0.5f - cameraPosition.z;

        Vector3 toNearLane = new Vector3(normalDir.x * nearLaneOffset, 0.0f, nearLaneOffset);

        Vector3 gunPosition = playerGun.playerTurret.transform.position;

        // The same range formula as HandleInput, so the gun points where a release would fire.
        Vector3 target = cameraPosition + normalDir * Mathf.Max(toNearLane.magnitude, toFarLane.magnitude * powerT);
        
        Vector3 newTarget = MathsExtentionScript.GetVelocityForProjectileConstantSpeed(gunPosition,target, playerGun.projectilePool.objectPrefab.GetComponent<ProjectileScript>().projectileSpeed, Physics.gravity).normalized;

        Vector3 flattenMissileDir = newTarget;

        // The y-zeroed copy gives the yaw for the gun body. The other copy keeps only its pitch in
        // the local y–z plane, with z rebuilt so the vector stays unit length.
        newTarget.y = 0.0f;
        flattenMissileDir.x = 0.0f;

        flattenMissileDir.z = Mathf.Sqrt(1.0f - flattenMissileDir.y * flattenMissileDir.y);
        

        // Slerping by gunSlerp × deltaTime closes a fixed share of the remaining angle each frame,
        // so the gun eases toward the aim instead of snapping.
        playerGun.transform.rotation = Quaternion.Slerp(playerGun.transform.rotation, Quaternion.LookRotation(newTarget, Vector3.up), gunSlerp * Time.deltaTime);
        playerGun.playerTurret.transform.localRotation = Quaternion.Slerp(playerGun.playerTurret.transform.localRotation, Quaternion.FromToRotation(Vector3.forward, flattenMissileDir), gunSlerp * Time.deltaTime);
    }

    public void FireProjectile(Vector3 source, Vector3 target, float speedMultiplier = 1.0f, bool playerShell = true)
    {
        ObjectPoolScript pool = playerGun.projectilePool;

        if (playerShell == false)
        {
            pool = allGuns[0].projectilePool; // bot shots are normal missiles; same as player norm
        }

        GameObject freeObject = pool.GetFreeObject(false);


        if (freeObject != null)
        {
            ProjectileScript newBomb = freeObject.GetComponent<ProjectileScript>();
            newBomb.Reset();
            newBomb.myPool = pool;

            newBomb.transform.position = source;

            // Set after Reset, because Reset puts playerShell back to true.
            newBomb.playerShell = playerShell;

            newBomb.SetVelocity(MathsExtentionScript.GetVelocityForProjectileConstantSpeed(newBomb.transform.position, target, newBomb.projectileSpeed * speedMultiplier, Physics.gravity));
            newBomb.SetVelocityRot(new Vector3(UnityEngine.Random.Range(-2.0f, 2.0f), UnityEngine.Random.Range(-2.0f, 2.0f), UnityEngine.Random.Range(-2.0f, 2.0f)));
        }
    }

    /// <summary>
    /// Only living tanks react. Score and tokens are only granted in Normal, but the explosion
    /// effect plays in any state.
    /// </summary>
    public void ShockWaveHitTank(ShockWaveScript shockwave, TankScript tank, bool directHit = false)
    {
        if (tank.IsAlive() == true)
        {
            tank.HitByShockwave();

            if (state == EState.Normal)
            {
                score++;

                if (directHit == true)
                {
                    // A projectile hitting a tank directly passes directHit, which earns a token
                    // even for normal tanks.
                    GenerateToken(tank.transform.position, "BULLSEYE!");
                }
                else
                {
                    if (tank.bonusTruck == true)
                    {
                        GenerateToken(tank.transform.position, "BONUS");
                    }
                }
            }


            GameObject freeObject = tankExplosionPool.GetFreeObject(true);
            if (freeObject != null)
            {
                OneShotEffectScript explosionEffect = freeObject.GetComponent<OneShotEffectScript>();
                explosionEffect.Reset();
                explosionEffect.fromPool = tankExplosionPool;
                explosionEffect.transform.position = tank.transform.position;
                explosionEffect.Play();
            }
            
        }
    }

    public void TankProjectileHitPlayer()
    {
        if (gameOver == false)
        {
            // The gun's own ExplosionScript breaks it into debris.
            ExplosionScript explosion = playerGun.GetComponent<ExplosionScript>();

            explosion.SetState(ExplosionScript.EState.Dying);
            powerT = 0;

            GameObject freeObject = tankExplosionPool.GetFreeObject(true);
            if (freeObject != null)
            {
                OneShotEffectScript explosionEffect = freeObject.GetComponent<OneShotEffectScript>();
                explosionEffect.Reset();
                explosionEffect.fromPool = tankExplosionPool;
                explosionEffect.transform.position = playerGun.transform.position;
                explosionEffect.Play();
            }
        }

        // Set even on repeated hits, but the gun only explodes on the first.
        gameOver = true;
    }

    public EState GetState()
    {
        return state;
    }

    /// <summary>
    /// The index is the lane that SpawnTank stored on the tank.
    /// </summary>
    public void FreeLane(int laneToFree)
    {
        lanesOccupied[laneToFree] = false;
    }

    private void Reset()
    {
        time = 0;
        timeTillNextEmit = 0;

        gameOver = false;
        powerUp = false;
        tanksSpawned = 0;


        // Each active list is walked from the end so the loop stays valid if releasing an object
        // removes it from that list.
        foreach(ObjectPoolScript pool in tankPools)
        {
            List<GameObject> allActive = pool.GetAllActiveObjectsList();

            for (int i = allActive.Count - 1; i >= 0; i--)
            {
                GameObject obj = allActive[i];

                TankScript resetObject = obj.GetComponent<TankScript>();

                resetObject.Kill();
            }
        }

        List<GameObject> allActiveBonus = bonusTruckPool.GetAllActiveObjectsList();

        for (int i = allActiveBonus.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveBonus[i];

            TankScript resetObject = obj.GetComponent<TankScript>();

            resetObject.Kill();
        }


        List<GameObject> allDebrisActive = debrisPool.GetAllActiveObjectsList();

        for (int i = allDebrisActive.Count - 1; i >= 0; i--)
        {
            GameObject obj = allDebrisActive[i];

            DebrisScript resetObject = obj.GetComponent<DebrisScript>();

            resetObject.Release();
        }

        foreach (PlayerGunScript gun in allGuns)
        {
            List<GameObject> allActiveProj = gun.projectilePool.GetAllActiveObjectsList();

            for (int i = allActiveProj.Count - 1; i >= 0; i--)
            {
                GameObject obj = allActiveProj[i];

                ProjectileScript resetObject = obj.GetComponent<ProjectileScript>();

                resetObject.Kill();
            }

        }


       

        List<GameObject> allActiveExplosion = explosionPool.GetAllActiveObjectsList();

        for (int i = allActiveExplosion.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveExplosion[i];

            ExplosionScript resetObject = obj.GetComponent<ExplosionScript>();

            resetObject.Kill();
        }

       

        List<GameObject> allActiveShockwave = shockwavePool.GetAllActiveObjectsList();

        for (int i = allActiveShockwave.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveShockwave[i];

            ShockWaveScript resetObject = obj.GetComponent<ShockWaveScript>();

            resetObject.Die();
        }


        List<GameObject> allActiveTracks = tankTrackPool.GetAllActiveObjectsList();

        for (int i = allActiveTracks.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveTracks[i];

            TankTrackScript resetObject = obj.GetComponent<TankTrackScript>();

            resetObject.Reset();
        }


        foreach (SceneryScript obj in scenery)
        {
            obj.Reset();
        }


        List<GameObject> allActiveMiss = explosionMissPool.GetAllActiveObjectsList();

        for (int i = allActiveMiss.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveMiss[i];

            OneShotEffectScript explosion = obj.GetComponent<OneShotEffectScript>();

            explosion.Reset();
        }


        List<GameObject> allActiveExplode = tankExplosionPool.GetAllActiveObjectsList();

        for (int i = allActiveExplode.Count - 1; i >= 0; i--)
        {
            GameObject obj = allActiveExplode[i];

            OneShotEffectScript explosion = obj.GetComponent<OneShotEffectScript>();

            explosion.Reset();
        }



        // All lanes are marked free after their tanks are gone.
        for (int i = 0; i < numberTankLanes; i++)
        {
            lanesOccupied[i] = false;
        }



        ExplosionScript playerExplosion = playerGun.GetComponent<ExplosionScript>();
        // Returns the player's gun model to Idle and makes it visible again after a game over.
        playerExplosion.Reset();
    }

    public int Score()
    {
        return score;
    }

    public float GetGameTime()
    {
        return time;
    }

    public void ShopItemActive(string itemID)
    {
        if (itemID.CompareTo("shopitem1") == 0)
        {
            SetGun(EGun.Normal);
        }
        else if (itemID.CompareTo("shopitem2") == 0)
        {
            SetGun(EGun.Double);
        }
        else if (itemID.CompareTo("shopitem3") == 0)
        {
            SetGun(EGun.Triple);
        }
        else if (itemID.CompareTo("shopitem4") == 0)
        {
            SetGun(EGun.Repeater);
        }
        else if (itemID.CompareTo("shopitem5") == 0)
        {
            SetGun(EGun.Powershell);
        }
        else if (itemID.CompareTo("shopitem6") == 0)
        {
            SetGun(EGun.Thundershell);
        }
        else
        {
            // Unknown item ids fall back to the normal gun.
            SetGun(EGun.Normal);
        }
    }

    private void SetGun(EGun newGun)
    {
        // Shows only the chosen gun and makes it playerGun; allGuns needs at least Noof entries.
        for(int i = 0; i < (int)EGun.Noof; i++)
        {
            if((int)newGun == i)
            {
                allGuns[i].gameObject.SetActive(true);
                playerGun = allGuns[i];
            }
            else
            {
                allGuns[i].gameObject.SetActive(false);
            }
        }

        gun = newGun;
    }

    public bool IsGameOver()
    {
        // Checks the state, not the gameOver flag, so it turns true one frame after the hit, when
        // End is entered.
        return state == EState.End;
    }

    public float Difficulty()
    {
        // Elapsed Normal-state time over timeBetweenEasyAndHard, clamped to 0–1; 30 s of 60 gives
        // 0.5.
        return Mathf.Clamp((time / timeBetweenEasyAndHard), 0.0f, 1.0f);
    }
}
