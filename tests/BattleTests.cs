// B1 to B7: the battle scene as the example spawns it: the ship's gun aimed, fired and reloaded
// frame by frame, its shell's flight, and the plane's flight and AI.
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance of the test class for every test, so the field initializer builds a
/// fresh BattleScene each time and one test's changes never reach another.
/// </summary>
public class BattleTests : SceneTest
{
    BattleScene battle = new BattleScene();

    /// <summary>
    /// Sets the ship's aim and runs frames; the default 100 exceeds the 90 that B2 shows the turret
    /// needs to settle at 30 degrees.
    /// </summary>
    void Aim(float face, float elevation, int frames = 100)
    {
        battle.ship.faceAngle = face;
        battle.ship.shootAngle = elevation;
        World.Frames(frames);
    }

    /// <summary>
    /// The dot product is clamped to [-1, 1] because rounding can push it just past 1 for parallel
    /// vectors, where Acos would return NaN.
    /// </summary>
    static float Angle(Vector3 a, Vector3 b)
    {
        return (float)(Math.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg);
    }

    float Turret { get { return battle.gun.transform.localEulerAngles.y; } }

    [Fact]
    public void B1_Spawn_HandsPartsToShipAndGun_AndSetsTheGunGoing()
    {
        Wars_LocalGunData.GunData parts = battle.gunL.data;
        Assert.Equal("Mount", Assert.Single(battle.ship.gunPos).name);
        Assert.NotNull(battle.ship.useMat);
        Assert.Equal(new[] { false }, battle.ship.gunAssinged);
        Assert.Same(battle.ship.transform, battle.ship.gunPos[0].parent.parent);
        Assert.Null(battle.ship.gunPos[0].parent.GetComponent<Wars_ApplyData>());
        Assert.Equal("Barrel", parts.gunBarrel[0].name);
        Assert.Same(battle.gun.transform, parts.gunBarrel[0].parent.parent);
        // A new gun is loaded: reloaded 1 and timer 3, the same pair B4 expects after a reload.
        Assert.Equal(1, battle.gun.reloaded);
        Assert.Equal(3, battle.gun.reloadTimer[0]);

        // The assigned flags stay while the mount count does.
        battle.ship.gunAssinged[0] = true;
        Wars_ApplyData model = World.Make<Wars_ApplyData>("Model");
        model.gunPos = new[] { battle.ship.gunPos[0] };
        model.ApplyDataToObject(battle.ship.transform);
        Assert.Equal(new[] { true }, battle.ship.gunAssinged);
        model = World.Make<Wars_ApplyData>("Model");
        // The same mount is listed twice only to change the mount count from one to two.
        model.gunPos = new[] { battle.ship.gunPos[0], battle.ship.gunPos[0] };
        model.ApplyDataToObject(battle.ship.transform);
        Assert.Equal(new[] { false, false }, battle.ship.gunAssinged);

        model = World.Make<Wars_ApplyData>("Model");
        model.gundata = new[] { parts, new Wars_LocalGunData.GunData() };
        // Sent through SendMessage so the stub fills serializer defaults first, as the editor
        // does; the blank second GunData is expected to be dropped.
        model.SendMessage("OnValidate");
        Assert.Same(parts, Assert.Single(model.gundata));
    }

    [Fact]
    public void B1_GunWithMaxRotYZero_DoesNotTurn_AndShip107Gun91SpreadsMore()
    {
        battle.ship.shipData.gunSets[0].maxRotY = 0;
        battle.gun.ApplyDataToGun(battle.ship, 0);
        Aim(30, 0.5f, 50);
        Assert.Equal(0, Turret);

        float[] spread = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // Each pass unloads the earlier scene and builds ship 101, then 107, each with gun 91.
            World.Unload();
            battle = new BattleScene(i == 0 ? 101 : 107, 91);
            Aim(0, 0.5f);
            Transform muzzle = battle.gunL.data.firePosition[0];
            Wars_BulletsControl shell = battle.gunL.RequestBullet();
            Assert.True(battle.gun.ShootGuns(0, 0, 0, 0, false, 1, 0.5f, 0, 0, 0, 0));
            spread[i] = Angle(muzzle.forward, shell.velocity);
        }
        // Precision 2 rounds both sides to two decimals: the spread must be 1.00 degree for ship
        // 101 and 1.30 for ship 107.
        Assert.Equal(1f, spread[0], 2);
        Assert.Equal(1.3f, spread[1], 2);
    }

    [Fact]
    public void B2_Aim_TurnsTurretAtRotateSpeed_RaisesBarrels_DeadUntilWithin15()
    {
        // About 0.4 degrees a frame: near 4 after 10 frames, 28 after 70, and 30 after 90, where
        // it stops; barrels then sit at 15 degrees and barrelAngle is sin 15° ≈ 0.259.
        Aim(30, 0.5f, 10);
        Assert.InRange(Turret, 3, 4.1f);
        Assert.True(battle.gun.deadAnlge);
        World.Frames(60);
        Assert.InRange(Turret, 27, 28.1f);
        Assert.False(battle.gun.deadAnlge);
        World.Frames(20);
        Assert.Equal(30, Turret, 3);
        Assert.Equal(15, battle.gunL.data.gunBarrel[0].localEulerAngles.x, 3);
        Assert.Equal((float)Math.Sin(15 * Mathf.Deg2Rad), battle.gun.barrelAngle, 3);
    }

    [Fact]
    public void B2_AiTurret_TurnsEvery015Seconds_TenTimesFaster()
    {
        battle.ship.isPlayer = false;
        // 7 frames leave the turret at 0, the 8th turns it 4 degrees and eight more reach 8, so it
        // moves in steps.
        Aim(30, 0.5f, 7);
        Assert.Equal(0, Turret);
        World.Frame();
        Assert.Equal(4, Turret, 3);
        World.Frames(8);
        Assert.Equal(8, Turret, 3);
    }

    /// <summary>
    /// Columns: gun type, maxRotY, igRot, igAngle, face, expected deadAnlge, expected targetAngle;
    /// the target is the face clamped to ±maxRotY with 190 read as -170, so TD at 190 gives -150.
    /// </summary>
    [Theory]
    [InlineData(Wars_GlobalGunData.GunType.MT, 150, 0, 0, 170, true, 150)]
    [InlineData(Wars_GlobalGunData.GunType.TD, 150, 0, 0, 190, false, -150)]
    [InlineData(Wars_GlobalGunData.GunType.TD, 100, 0, 0, 150, true, 100)]
    [InlineData(Wars_GlobalGunData.GunType.MG, 100, 0, 0, 150, false, 100)]
    [InlineData(Wars_GlobalGunData.GunType.MG, 100, 0, 0, 170, true, 100)]
    [InlineData(Wars_GlobalGunData.GunType.HA, 150, 0, 0, 170, false, 150)]
    [InlineData(Wars_GlobalGunData.GunType.MT, 150, 20, 0, 10, true, 10)]
    [InlineData(Wars_GlobalGunData.GunType.MT, 150, 20, 10, 10, false, 10)]
    public void B2_TurretRotation_TargetLimitsAndDeadAngle(Wars_GlobalGunData.GunType type, float maxRotY, float igRot, float igAngle, float face, bool dead, float target)
    {
        battle.gunG.gunType = type;
        // Speed 1000 lets the turret reach its target within the 30 frames, so only the limits
        // decide.
        battle.gunG.rotateSpeed = 1000;
        Wars_ObjectData.GunPos mount = battle.ship.shipData.gunSets[0];
        mount.maxRotY = maxRotY;
        mount.igRot = igRot;
        mount.igAngle = igAngle;
        Aim(face, 0.5f, 30);
        Assert.Equal(dead, battle.gun.deadAnlge);
        Assert.Equal(target, battle.gun.targetAngle, 3);
    }

    [Fact]
    public void B3_Fire_LaunchesShellWithFireAndSound_CountsDown_AndSendsRequest109()
    {
        Connect();
        Aim(0, 0.5f);
        Wars_LocalGunData.GunData parts = battle.gunL.data;
        Wars_BulletsControl shell = battle.gunL.RequestBullet();
        Assert.True(battle.Fire());
        Vector3 position = parts.firePosition[0].position, direction = parts.firePosition[0].forward;
        Assert.True(shell.gameObject.activeSelf);
        Assert.Equal(position, shell.transform.position);
        Assert.True(Angle(direction, shell.velocity) < 0.01f);
        Assert.Equal(150, shell.velocity.magnitude, 2);
        Assert.True(parts.gunFire[0].isPlaying && parts.gunFire[0].gameObject.activeSelf);
        Assert.Same(parts.firePosition[0], parts.gunFire[0].transform.parent);
        Assert.True(parts.fireSound[0].isPlaying);
        // reloaded drops from 1 to 0, the timer from 3 to 0 and rounds from 30 to 29.
        Assert.Equal(0, battle.gun.reloaded);
        Assert.Equal(0, battle.gun.reloadTimer[0]);
        Assert.Equal(29, battle.gunL.bullets[0]);
        Assert.False(parts.bulletObject[0].gameObject.activeSelf);

        // Frames run until the server holds exactly one request, rather than checking in the
        // firing frame.
        Assert.True(World.RunUntil(() => server.Requests.Count == 1));
        GameServer.Request request = server.Requests[0];
        Assert.Equal(109, request.Code);
        // Sorting by key makes the check independent of dictionary order; the muzzle position and
        // forward fill sorted positions six to eleven and every other value is 0.
        Assert.Equal(new object[] { 0, 0, 0, 0, 0, position.x, position.y, position.z, direction.x, direction.y, direction.z, 0, 0, 0 },
            request.Parameters.OrderBy(p => p.Key).Select(p => p.Value));
        World.Frames(30);
        Assert.Same(battle.gunL.mother, parts.gunFire[0].transform.parent);
        Assert.False(parts.gunFire[0].gameObject.activeSelf);
    }

    [Fact]
    public void B3_Fire_RefusedOnDeadAngleReloadAmmoSunkDivingAndDeepTorpedo()
    {
        battle.gunG.rotateSpeed = 1000;
        // At 170 the gun is in its dead angle and refuses; at 0 it fires once and the immediate
        // second shot is refused.
        Aim(170, 0.5f, 30);
        Assert.True(battle.gun.deadAnlge);
        Assert.False(battle.Fire());
        Aim(0, 0.5f, 30);
        Assert.True(battle.Fire());
        Assert.False(battle.Fire());
        // 160 frames outlast the reload B4 shows finishing by 155, so each later refusal comes
        // from the condition set just before it.
        World.Frames(160);

        battle.gunL.bullets[0] = 0;
        Assert.False(battle.Fire());
        battle.gunL.bullets[0] = 5;
        battle.ship.sunk = true;
        Assert.False(battle.Fire());
        battle.ship.sunk = false;
        battle.ship.diving = true;
        Assert.False(battle.Fire());

        battle.gunG.gunType = Wars_GlobalGunData.GunType.TD;
        battle.ship.shipData.shipData[0].type = Wars_ObjectData.ShipValues.HULLClASSIFICATION.SS;
        battle.ship.shipData.subData = new[] { new Wars_ObjectData.SubmarineValues() };
        battle.ship.shipData.subData[0].torpDepth = 20;
        Assert.False(battle.Fire());
        battle.ship.shipData.subData[0].torpDepth = -20;
        // With audioPlayed at 2 the shot fires but the fire sound, cleared just before, stays off.
        battle.ship.audioPlayed = 2;
        battle.gunL.data.fireSound[0].isPlaying = false;
        Assert.True(battle.Fire());
        Assert.False(battle.gunL.data.fireSound[0].isPlaying);
    }

    [Fact]
    public void B3_ShootGunsNet_LaunchesAnotherShipsShot_InvisibleLeavesTheCounts()
    {
        Aim(0, 0.5f, 10);
        Transform muzzle = battle.gunL.data.firePosition[0];
        Vector3 before = muzzle.position;
        Wars_BulletsControl shell = battle.gunL.RequestBullet();
        // With the last argument true the shell flies from the given point and direction while
        // muzzle, reloaded, rounds and flash stay unchanged; false spends a round, clears reloaded
        // and shows the flash.
        battle.gun.ShootGunsNet(0, 0, new Vector3(5, 10, 15), Vector3.right, 3, 0.5f, 0.5f, 0, 0, true);
        Assert.Equal(new Vector3(5, 10, 15), shell.transform.position);
        Assert.True(Angle(Vector3.right, shell.velocity) < 0.01f);
        Assert.Equal(before, muzzle.position);
        Assert.Equal(1, battle.gun.reloaded);
        Assert.Equal(30, battle.gunL.bullets[0]);
        Assert.False(battle.gunL.data.gunFire[0].gameObject.activeSelf);

        battle.gun.ShootGunsNet(0, 0, new Vector3(5, 10, 15), Vector3.right, 3, 0.5f, 0.5f, 0, 0, false);
        Assert.Equal(0, battle.gun.reloaded);
        Assert.Equal(29, battle.gunL.bullets[0]);
        Assert.True(battle.gunL.data.gunFire[0].gameObject.activeSelf);
    }

    [Fact]
    public void B4_ReloadAndRecoil_OverReloadTime_ThenTheShellShowsAgain()
    {
        Aim(0, 0.5f);
        Transform recoiler = battle.gunL.data.gunRecoiler[0];
        Assert.True(battle.Fire());
        // After 5 frames the recoiler is 0.1 to 0.5 back; by 105 it is home yet unloaded, and by
        // 155 the gun is reloaded with the shell model shown.
        World.Frames(5);
        Assert.InRange(recoiler.localPosition.z, 0.1f, 0.5f);
        World.Frames(100);
        Assert.Equal(Vector3.zero, recoiler.localPosition);
        Assert.Equal(0, battle.gun.reloaded);
        Assert.False(battle.gunL.data.bulletObject[0].gameObject.activeSelf);
        World.Frames(50);
        Assert.Equal(1, battle.gun.reloaded);
        Assert.Equal(3, battle.gun.reloadTimer[0]);
        Assert.True(battle.gunL.data.bulletObject[0].gameObject.activeSelf);

        // Changing ammo restarts the reload, so an immediate shot is refused.
        battle.gun.ChangeAmmoSetReload();
        Assert.Equal(0, battle.gun.reloaded);
        Assert.Equal(0, battle.gun.reloadTimer[0]);
        Assert.False(battle.Fire());
    }

    [Fact]
    public void B5_LandPoint_IsWhereTheLaunchedShellComesDown()
    {
        Aim(40, 0.5f, 150);
        Vector3 landPoint = battle.gun.lp;
        Assert.InRange(Vector3.Distance(landPoint, battle.gun.transform.position), 1100, 1300);
        Wars_BulletsControl shell = battle.gunL.RequestBullet();
        Assert.True(battle.Fire());
        // Up to 10000 frames run until the shell deactivates; with its height zeroed it must come
        // down within 20 of lp.
        Assert.True(World.RunUntil(() => !shell.gameObject.activeSelf, 10000));
        Vector3 down = shell.transform.position;
        Assert.InRange(down.y, -3, 0);
        down.y = 0;
        Assert.InRange(Vector3.Distance(down, landPoint), 0, 20);
    }

    [Fact]
    public void B6_Plane_EngineStartRampsToIdle_ThenThrottleAndThrustSpeedItUp()
    {
        Wars_PlaneManager plane = battle.plane;
        // At full throttle input baseRPM reaches 300 within 75 frames with throttle still 0, then
        // 600 after 200 more.
        plane.throttleInput = 1;
        plane.engineStarted = true;
        World.Frames(75);
        Assert.Equal(300, plane.baseRPM, 0);
        Assert.Equal(0, plane.throttle);
        Assert.True(plane.m_PropellorModel.GetComponent<Renderer>().enabled);
        Assert.False(plane.m_PropellorBlur.GetComponent<Renderer>().enabled);

        World.Frames(200);
        Assert.Equal(600, plane.baseRPM);
        Assert.InRange(plane.throttle, 0.5f, 1);
        Assert.InRange(plane.rpm, 1600, 2600);
        Assert.True(plane.forwardSpeed > 5);
        // airSpeedKM must be exactly 18 times forwardSpeed, and the blur renderer must use texture
        // index 3.
        Assert.Equal(plane.forwardSpeed * 18, plane.airSpeedKM, 2);
        Assert.False(plane.m_PropellorModel.GetComponent<Renderer>().enabled);
        Assert.Same(plane.m_PropellorBlurTextures[3], plane.m_PropellorBlur.GetComponent<Renderer>().material.mainTexture);

        plane.engineStarted = false;
        World.Frames(200);
        Assert.Equal(0, plane.baseRPM);
    }

    [Fact]
    public void B6_Plane_LiftAndDragFollowTheAirflow_MoveAutoLevels()
    {
        Wars_PlaneManager plane = battle.plane;
        Rigidbody body = plane.GetComponent<Rigidbody>();
        battle.ai.SetTarget(null);
        // Nose-first at 20 the vertical speed stays within 0.1 and drag is 0.5; sideways, drag
        // rises to 1.4–1.5 and the plane sinks.
        body.velocity = plane.transform.forward * 20;
        World.Frames(5);
        Assert.InRange(body.velocity.y, -0.1f, 0.1f);
        Assert.Equal(0.5f, body.drag, 2);
        body.velocity = plane.transform.right * 20;
        World.Frame();
        Assert.InRange(body.drag, 1.4f, 1.5f);
        Assert.True(body.velocity.y < -0.1f);

        plane.transform.eulerAngles = new Vector3(0, 0, 30);
        // Rolled 30 degrees with no input, Move must give roll 30 × π/180 × 0.2 ≈ 0.105 and pitch
        // -0.25 × 0.5 = -0.125, passing the 0.5 throttle through.
        plane.Move(0, 0, 0, 0.5f, false);
        Assert.Equal(30 * Mathf.Deg2Rad * 0.2f, plane.RollInput, 3);
        Assert.Equal(-0.25f * 0.5f, plane.PitchInput, 3);
        Assert.Equal(0.5f, plane.throttleInput);
    }

    [Fact]
    public void B6_Plane_HittingTheWater_FreezesSplashesAndResetsAfter5Seconds()
    {
        Wars_PlaneManager plane = battle.plane;
        Rigidbody body = plane.GetComponent<Rigidbody>();
        plane.engineStarted = true;
        World.Frames(10);
        plane.transform.position = new Vector3(50, -1, 50);
        World.Frame();
        Assert.Equal(new Vector3(50, -1, 50), plane.hitWater.particle.transform.position);
        Assert.True(plane.hitWater.particle.isPlaying);
        Assert.NotEqual(RigidbodyConstraints.None, body.constraints);
        // frames starts at 1 to count the frame already run; the loop ends back at or above height
        // 0, or at 300, and the reset must come after 250 to 252 frames.
        int frames = 1;
        for (; plane.transform.position.y < 0 && frames < 300; frames++)
            World.Frame();
        Assert.InRange(frames, 250, 252);
        Assert.True(Vector3.Distance(new Vector3(0, 400, -300), plane.transform.position) < 0.01f);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.Equal(0, plane.baseRPM);
    }

    float[] Steer(Vector3 targetPosition)
    {
        battle.target.position = targetPosition;
        World.Frame();
        return new[] { battle.plane.RollInput, battle.plane.PitchInput };
    }

    [Fact]
    public void B7_PlaneAi_SteersTowardTheTarget_AndLeadsAPlaneTarget()
    {
        Vector3 plane = battle.plane.transform.position;
        // A target to the right must give roll above 0.5; one above, pitch below -0.5 with roll
        // near 0.
        float[] right = Steer(plane + new Vector3(100, 0, 100));
        Assert.True(right[0] > 0.5f);
        float[] above = Steer(plane + new Vector3(0, 100, 100));
        Assert.True(above[1] < -0.5f);
        Assert.Equal(0, above[0], 2);

        // Straight ahead but heading along +x and inactive; a roll above 0.5 shows the AI leads it
        // rather than aiming where it is.
        Wars_PlaneManager other = World.Make<Wars_PlaneManager>("Other");
        other.transform.position = plane + new Vector3(0, 0, 200);
        other.transform.eulerAngles = new Vector3(0, 90, 0);
        other.gameObject.SetActive(false);
        battle.ai.SetTarget(other.transform);
        World.Frame();
        Assert.True(battle.plane.RollInput > 0.5f);
    }

    [Fact]
    public void B7_PlaneAi_RegainsSpeedWhenSlowNoseUp_AndLevelsNearTheWater()
    {
        Wars_PlaneManager plane = battle.plane;
        // Pitched to -60 and moving forward at only 0.5 must leave ai.sss non-zero.
        plane.transform.eulerAngles = new Vector3(-60, 0, 0);
        plane.GetComponent<Rigidbody>().velocity = new Vector3(0, 2, 0.5f);
        World.Frame();
        Assert.NotEqual(Vector3.zero, battle.ai.sss);

        // At height 15, rolled 150 degrees, the AI must autolevel with roll input twice the dot of
        // the plane's right and world up.
        plane.transform.position = new Vector3(0, 15, 0);
        plane.transform.eulerAngles = new Vector3(0, 0, 150);
        battle.target.position = new Vector3(100, 15, 100);
        World.Frame();
        Assert.True(battle.ai.autolevel);
        Assert.Equal(Vector3.Dot(plane.transform.right, Vector3.up) * 2, plane.RollInput, 3);
    }
}
