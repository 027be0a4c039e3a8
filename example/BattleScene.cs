// The battle scene as the game spawns it: a ship whose model hands it a gun mount, one gun with its
// model, data and shell pool, set going through Wars_ApplyData and Wars_NavalGun; and a plane with
// its propeller models and splash, flown by Wars_PlaneAI toward a target. Each frame the ship's
// controls turn the gun toward the aim and work out the land point.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the battle objects in the world and holds the ones Program drives: the aim goes into
/// ship, the engine and throttle into plane, and Fire and Screen read the gun and its data.
/// </summary>
public class BattleScene
{
    public Wars_ShipLocalValue ship;
    public Wars_NavalGun gun;
    public Wars_LocalGunData gunL;
    public Wars_GlobalGunData gunG;
    public Wars_PlaneManager plane;
    public Wars_PlaneAI ai;
    public Transform target;
    /// <summary>
    /// The shell picked by the last Fire that went off; null until then.
    /// </summary>
    public Wars_BulletsControl lastShell;

    public BattleScene(int shipNumber = 101, int gunID = 90)
    {
        // Objects made from here on belong to this scene: World.Awake(first) at the end reaches
        // only them, not the menu objects made earlier.
        int first = World.objects.Count;
        // The gun's static step is the same fixed step World.Frame uses for each FixedUpdate.
        Wars_NavalGun.fixedTime = Time.fixedDeltaTime;

        Wars_ObjectData shipData = World.Make<Wars_ObjectData>("ShipData");
        shipData.objectNum = shipNumber;
        shipData.shipData = new[] { new Wars_ObjectData.ShipValues("Ship") };
        Wars_ObjectData.GunPos mountData = new Wars_ObjectData.GunPos();
        mountData.maxRotY = 150;
        mountData.mainGun = true;
        // A single gun set, so the ship gets one main-gun mount, with maxRotY 150.
        shipData.gunSets = new[] { mountData };
        ship = World.Make<Wars_ShipLocalValue>("Ship");
        ship.shipData = shipData;
        ship.isPlayer = true;

        Wars_ApplyData shipModel = World.Make<Wars_ApplyData>("ShipModel");
        Transform mount = World.Make("Mount", shipModel.transform).transform;
        // The mount sits 8 up and 20 forward in the ship model; the gun made under it below moves
        // with it.
        mount.localPosition = new Vector3(0, 8, 20);
        shipModel.gunPos = new[] { mount };
        shipModel.useMat = new Material();
        shipModel.ApplyDataToObject(ship.transform);
        shipModel.ApplyObjects(ship.transform);

        gunG = World.Make<Wars_GlobalGunData>("GunData");
        gunG.gunType = Wars_GlobalGunData.GunType.MT;
        gunG.gunID = gunID;
        gunG.maxReload = 3;
        gunG.shootForce = 150;
        gunG.bFlyTime = 30;
        gunG.rotateSpeed = 20;
        gunG.maxShootAngle = 30;
        gunG.recoilForce = 5;
        gunG.spread = new Vector2(1, 1);
        // One shell kind: both ammo sets point at this entry 0, and droppingForce 1 makes
        // Wars_BulletsControl drop the shell by full gravity each fixed step.
        gunG.bulletData = new[] { new Wars_GlobalGunData.BulletData() };
        gunG.bulletData[0].droppingForce = 1;

        gunL = World.Make<Wars_LocalGunData>("Gun", mount);
        gun = gunL.gameObject.AddComponent<Wars_NavalGun>();
        gunL.gunData = gunG;
        gunL.reloadTime = 3;
        // Two ammo sets holding 30 and 10 shells; Screen shows the count of whichever set
        // ship.ammoSetUsing picks.
        gunL.bullets = new[] { 30, 10 };
        gunL.bulletType = new[] { 0, 0 };
        gunL.mother = World.Make("Effects").transform;
        // A pool of four shells, put away at once: RequestBullet hands out the first inactive one,
        // and World sends no Awake or FixedUpdate to inactive objects.
        gunL.bulletPool = Enumerable.Range(1, 4).Select(i => World.Make<Wars_BulletsControl>("Shell" + i)).ToArray();
        foreach (Wars_BulletsControl shell in gunL.bulletPool)
            shell.gameObject.SetActive(false);

        // The barrel model faces backward, so a raised barrel has a positive local pitch; the
        // muzzle faces forward again.
        Wars_ApplyData gunModel = World.Make<Wars_ApplyData>("GunModel");
        Transform barrel = World.Make("Barrel", gunModel.transform).transform;
        barrel.localEulerAngles = new Vector3(0, 180, 0);
        Transform muzzle = World.Make("Muzzle", barrel).transform;
        // With the barrel turned 180, local z of -10 puts the muzzle 10 units ahead in the gun
        // model's frame, and its own 180 turn points it forward.
        muzzle.localPosition = new Vector3(0, 0, -10);
        muzzle.localEulerAngles = new Vector3(0, 180, 0);
        Wars_LocalGunData.GunData parts = new Wars_LocalGunData.GunData();
        parts.gunBarrel = new[] { barrel };
        parts.gunRecoiler = new[] { World.Make("Recoiler", barrel).transform };
        parts.firePosition = new[] { muzzle };
        parts.bulletObject = new[] { World.Make("LoadedShell", gunModel.transform).transform };
        // The muzzle fire lives under the effects object and starts hidden.
        parts.gunFire = new[] { World.Make<ParticleSystem>("MuzzleFire", gunL.mother) };
        parts.gunFire[0].gameObject.SetActive(false);
        parts.fireSound = new[] { gunModel.gameObject.AddComponent<AudioSource>() };
        gunModel.gundata = new[] { parts };
        gunModel.ApplyGunData(gunL.transform);

        gun.InitializeGun();
        gun.ApplyDataToGun(ship, 0);
        gun.SetGunEnabled(true);
        // The player has the main guns in hand.
        gun.isUsingMT = true;
        // Controls runs each frame after every Update and before LateUpdate; World.Unload clears
        // it.
        World.afterUpdate += Controls;

        Wars_ObjectData planeData = World.Make<Wars_ObjectData>("PlaneData");
        planeData.maxSpeed = 360;
        Wars_ObjectData.PlaneValues flight = new Wars_ObjectData.PlaneValues();
        flight.engineStatTime = 3;
        flight.minRPM = 600;
        flight.maxRPM = 2000;
        flight.maxDrag = 0.5f;
        flight.dirDrag = 1;
        flight.takeOffSpeed = 150;
        flight.enginePowerChange = 100;
        planeData.planeData = new[] { flight };
        GameObject planeObject = World.Make("Plane");
        planeObject.transform.position = new Vector3(0, 400, -300);
        Rigidbody body = planeObject.AddComponent<Rigidbody>();
        body.inertiaTensor = new Vector3(40, 40, 40);
        body.angularDrag = 2;
        plane = planeObject.AddComponent<Wars_PlaneManager>();
        plane.planeData = planeData;
        plane.m_PropellorModel = World.Make<Renderer>("Propeller", planeObject.transform).transform;
        plane.m_PropellorBlur = World.Make<Renderer>("PropellerBlur", planeObject.transform).transform;
        plane.m_PropellorBlurTextures = Enumerable.Range(0, 4).Select(i => new Texture2D()).ToArray();
        plane.hitWater = World.Make<Wars_HitParticles>("Splash");
        plane.hitWater.particle = plane.hitWater.gameObject.AddComponent<ParticleSystem>();
        ai = planeObject.AddComponent<Wars_PlaneAI>();
        target = World.Make("Target").transform;
        target.position = new Vector3(300, 150, 300);
        ai.SetTarget(target);

        // Awake goes out in the order the objects were made, and the hidden shells and muzzle fire
        // are skipped.
        World.Awake(first);
    }

    /// <summary>The ship's controls: the gun turns toward the aim, and the land point follows.</summary>
    void Controls()
    {
        // The turret turns first, so the land point is worked out after this frame's turn.
        gun.TurretRotation();
        gun.LandPoint();
    }

    /// <summary>Fires barrel 0 without spread, with the request to the server.</summary>
    public bool Fire()
    {
        // The free shell is taken before shooting and kept only if the shot goes off; with all
        // four shells in flight it is null.
        Wars_BulletsControl shell = gunL.RequestBullet();
        bool fired = gun.ShootGuns(0, 0, 0, ship.ammoSetUsing, true, 0.5f, 0.5f, 0, 0, 0, 0);
        if (fired)
            lastShell = shell;
        return fired;
    }

    public string Screen()
    {
        string screen = "gun: turret " + gun.transform.localEulerAngles.y.ToString("F1") + " target " + gun.targetAngle.ToString("F1")
            + " elevation " + gun.gunL.data.gunBarrel[0].localEulerAngles.x.ToString("F1")
            + (gun.deadAnlge ? " DEAD ANGLE" : "") + "  reloaded " + gun.reloaded + "/1  ammo " + gunL.bullets[ship.ammoSetUsing]
            + "  land point " + gun.lp + "\n";
        // Shown from the first shot that went off; it reads down once the shell puts itself away
        // at the end of its fly time or at the water.
        if (lastShell != null)
            screen += "shell: " + lastShell.transform.position + (lastShell.gameObject.activeSelf ? " flying" : " down") + "\n";
        return screen + "plane: rpm " + plane.rpm.ToString("F0") + "  throttle " + plane.throttle.ToString("F2")
            + "  speed " + plane.airSpeedKM.ToString("F0") + " km/h  height " + plane.transform.position.y.ToString("F1") + "\n";
    }
}
