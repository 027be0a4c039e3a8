/*
 * Drives one ship turret: it turns the mount toward an aim bearing, raises the barrels, animates
 * recoil, tracks per-barrel reload and spawns bullets with random spread. InitializeGun and
 * ApplyDataToGun fill gunL, gunG, shipValue and the per-barrel arrays that Update, ShootGuns and
 * TurretRotation all read. TurretRotation computes targetAngle and deadAnlge. TurretRotate reads
 * targetAngle each frame, or every 0.15 s on AI ships, and ShootGuns refuses to fire while
 * deadAnlge is set. Firing zeroes a barrel's reload timer and recoil value, and Update's Reloading
 * advances both until the barrel counts as loaded again.
 */
using UnityEngine;
using System;

public class Wars_NavalGun : MonoBehaviour
{
	//Control by Wars_ShipControl
	[HideInInspector] public Wars_ObjectData shipData;
	[HideInInspector] public Wars_ShipLocalValue shipValue;
	[HideInInspector] public Wars_LocalGunData gunL;
	[HideInInspector] public Wars_GlobalGunData gunG;
	/// <summary>
	/// Index into shipData.gunSets and shipValue.gunPos for this mount.
	/// </summary>
	[HideInInspector] public int gunNum;
	[HideInInspector] public int landPosIndex = -1;
	private bool enableGun;

	//Main
	private int barrels;
	/// <summary>
	/// Seconds since each barrel last fired; a barrel may fire once its timer reaches
	/// gunL.reloadTime.
	/// </summary>
	public float[] reloadTimer;
	/// <summary>
	/// Count of barrels whose timer has reached reloadTime; Update skips Reloading once it equals
	/// barrels.
	/// </summary>
	public int reloaded;
	private Vector3[] recoilPos;
	/// <summary>
	/// Per barrel, 0 right after a shot and rising to 1 at rest; Recoiling turns it into a barrel
	/// offset.
	/// </summary>
	private float[] recoilValue;
	/// <summary>
	/// Set when the aim bearing is out of reach or the turret still lags far behind it; ShootGuns
	/// returns false while it is set.
	/// </summary>
	public bool deadAnlge;
	/// <summary>
	/// Set for mounts behind the parent's origin (local z &lt; 0); it flips the sign of
	/// shipValue.focusAngle in TurretRotation.
	/// </summary>
	private bool rear;

	//Counting for AI to shoot
	private float timeCount;
	//Audio (ignore)
	private bool audioPlayed;
	/// <summary>
	/// Shared by every gun; LandPoint uses it as its simulation step and does nothing while it is
	/// 0.
	/// </summary>
	public static float fixedTime;
	/// <summary>
	/// Local yaw the turret turns toward, wrapped into -180..180 and then clamped to ±maxRotY.
	/// </summary>
	public float targetAngle;
	private float faceDir;
	private float currentShipAngle;
	private float localFaceAngle;
	private float posAngle;
	[HideInInspector] public bool isUsingMT;
	private float firePosY;
	//Barrel angle of gun (player control)
	public float barrelAngle;
	/// <summary>
	/// Last predicted landing point, flattened to y = 0.
	/// </summary>
	public Vector3 lp = Vector3.zero;
	private Vector3 gunPos = Vector3.zero;
	/// <summary>
	/// Only the player branch of Update fills gunPos and gunFor, so LandPoint returns while gunFor
	/// is still zero.
	/// </summary>
	private Vector3 gunFor = Vector3.zero;

	//Test only (ignore)
	public float testFloat;
	public float testFloat2;
	public float testFloat3;

	/// <summary>
	/// When set, spread is scaled by 1.3 on x and 1.7 on y in both shooting methods.
	/// </summary>
	private bool addSpread;
	private object taLock = new object();
	/// <summary>
	/// Lets the first TurretRotation call run every check even if the turret already faces
	/// targetAngle.
	/// </summary>
	private bool firstCheckRotation;


	//Initializing gun when a ship is spawned
	public void InitializeGun()
	{
		gunL = GetComponent<Wars_LocalGunData>();
		gunG = gunL.gunData;

		barrels = gunL.data.gunBarrel.Length;
		reloadTimer = new float[barrels];

		recoilPos = new Vector3[barrels];
		recoilValue = new float[barrels];

		deadAnlge = false;

		for (int i = 0; i < gunL.data.gunBarrel.Length; i++)
		{
			// Timers start at gunG.maxReload and each barrel is counted as loaded.
			reloadTimer[i] = gunG.maxReload;
			if (gunL.data.gunRecoiler != null && gunL.data.gunRecoiler.Length > 0)
			{
				// Rest position of each recoiler; gunRecoiler is indexed by barrel, so when
				// present it needs at least one entry per barrel.
				recoilPos[i] = gunL.data.gunRecoiler[i].localPosition;
			}
			recoilValue[i] = 1;
			reloaded++;
		}
	}
	//Assigning the data to the gun when a ship is spawned
	public void ApplyDataToGun(Wars_ShipLocalValue inputValue, int sets)
	{
		shipValue = inputValue;
		shipData = shipValue.shipData;
		gunNum = sets;
		rear = transform.parent.localPosition.z < 0;
		//Turn off rotation if angle is 0
		if (shipData.gunSets[sets].maxRotY == 0)
		{
			canRotate = false;
		}
		else
		{
			canRotate = true;
		}
    }
	//Set whether the gun is usable (ignore)
	public void SetGunEnabled(bool enable)
	{
		enableGun = enable;
		//Special add spread to 107 main gun (ignore)
		if (shipValue != null && shipValue.shipData.objectNum == 107 && gunG.gunID == 91)
		{
			addSpread = true;
		}
	}
	// Update is called once per frame
	void Update()
	{
		//If gun is not usable or dead
		if (!enableGun)
		{
			return;
		}
		if (shipValue.sunk)
		{
			return;
		}
		if (shipValue.diving && gunG.gunType != Wars_GlobalGunData.GunType.TD)
		{
			return;
		}

		//Recording for turret rotation
		currentShipAngle = transform.root.eulerAngles.y;
		localFaceAngle = transform.localEulerAngles.y;
		posAngle = shipValue.gunPos[gunNum].eulerAngles.y;


		//Stop sounds and delete muzzle fire
		for (int i = 0; i < gunL.data.gunFire.Length; i++)
		{
			if (gunL.data.gunFire[i].gameObject.activeSelf)
			{
				if (!gunL.data.gunFire[i].isPlaying)
				{
					gunL.data.gunFire[i].gameObject.SetActive(false);
					gunL.data.gunFire[i].transform.parent = gunL.mother;
				}
			}
		}
		//AI control (ignore)
		if (!shipValue.isPlayer)
		{
			timeCount += Time.deltaTime;

			// AI turrets aim only every 0.15 seconds, which TurretRotate and BarrelRotation make
			// up for by turning at ten times the speed.
			if (timeCount >= 0.15f)
			{
				timeCount = 0;
				//Barrel rotation here
				BarrelRotation();
				//Turret rotation
				if (canRotate)
				{
					TurretRotate();
				}
			}
		}
		//Player control
		else
		{
			// Snapshot for LandPoint, taken only on player ships.
			barrelAngle = gunL.data.gunBarrel[0].forward.y * -1;
			gunPos = transform.position;
			gunFor = transform.forward;
			firePosY = gunL.data.firePosition[0].position.y;

			//Barrel rotation here
			BarrelRotation();
			//Turret rotation
			if (canRotate)
			{
				TurretRotate();
			}
		}

		//Reloading
		if (reloaded < barrels)
		{
			Reloading();
		}
	}
	//Reset audio played
	void LateUpdate()
	{
		// Resetting each frame lets each gun play at most one fire sound per frame.
		audioPlayed = false;
	}

	private void Reloading()
	{
		for (int i = 0; i < gunL.data.gunBarrel.Length; i++)
		{
			// Only barrels still reloading advance; the timer is clamped to reloadTime, so
			// reloaded is incremented once per barrel (reloadTime 3, timer 2.99, delta 0.02 gives
			// 3.01, clamped to 3).
			if (reloadTimer[i] < gunL.reloadTime)
			{
				if (gunL.data.gunRecoiler != null && gunL.data.gunRecoiler.Length > 0)
				{
					// Recoil runs only while the barrel reloads; it finishes at half of
					// reloadTime, so it always completes first.
					Recoiling(i);
				}
				reloadTimer[i] += Time.deltaTime;
				if (reloadTimer[i] >= gunL.reloadTime)
				{
					reloadTimer[i] = gunL.reloadTime;
					reloaded++;
					//Show bullet
					// Only MT guns have more than one ammo set, as in ShootGuns.
					if (gunL.data.bulletObject != null && i < gunL.data.bulletObject.Length && gunL.bullets[gunG.gunType == Wars_GlobalGunData.GunType.MT ? shipValue.ammoSetUsing : 0] > 0)
					{
						gunL.data.bulletObject[i].gameObject.SetActive(true);
					}
				}
			}
		}
	}

	//Shooting using the barrel
	public bool ShootGuns(int room, int number, int barrelUse, int ammoSet, bool useRPC, float x, float y, float b, int numX, int numY, int numB)
	{
		//dead by angle
		if (deadAnlge)
		{
			// Checks run in this order (angle, reload, ammo, sunk, diving, submarine depth), and
			// any failure returns false before anything changes.
			return false;
		}

		//not reloaded
		if (reloadTimer[barrelUse] < gunL.reloadTime)
		{
			return false;
		}

		//Main
		if (gunG.gunType != Wars_GlobalGunData.GunType.MT)
		{
			// Non-MT guns always draw from ammo set 0.
			ammoSet = 0;
		}

		//Out of ammo
		if (gunL.bullets[ammoSet] == 0)
		{
			return false;
		}

		//If ship is sunk or on
		if (shipValue.sunk)
		{
			return false;
		}
		if (shipValue.diving && gunG.gunType != Wars_GlobalGunData.GunType.TD)
		{
			return false;
		}
		if (gunG.gunType == Wars_GlobalGunData.GunType.TD && shipData.shipData[0].type == Wars_ObjectData.ShipValues.HULLClASSIFICATION.SS)
		{
			// A submarine can launch torpedoes only while the mount is at or above torpDepth.
			if (gunL.transform.position.y < shipData.subData[0].torpDepth)
			{
				return false;
			}
		}

		//Start fire
		if (gunL.data.gunFire != null && gunL.data.gunFire.Length > 0)
		{
			// The muzzle effect is parented to the fire point and zeroed; Update hides it and
			// moves it back when it finishes.
			gunL.data.gunFire[barrelUse].transform.parent = gunL.data.firePosition[barrelUse];
			gunL.data.gunFire[barrelUse].transform.localPosition = gunL.data.gunFire[barrelUse].transform.localEulerAngles = Vector3.zero;
			gunL.data.gunFire[barrelUse].gameObject.SetActive(true);
			gunL.data.gunFire[barrelUse].Play(true);
			// shipValue.audioPlayed caps fire sounds to two across the whole ship.
			if (!audioPlayed && shipValue.audioPlayed < 2)
			{
				gunL.data.fireSound[barrelUse].Play();
				audioPlayed = true;
				shipValue.audioPlayed++;
			}
		}

		//Shoot from gun with spread
		var angleBack = gunL.data.firePosition[barrelUse].localEulerAngles;
		// x and y, taken as 0..1, map to -1..1 times spread; x = 0.75 with spread.x 2 tilts +1
		// degree, or +1.3 with addSpread.
		gunL.data.firePosition[barrelUse].localEulerAngles = new Vector3(angleBack.x + ((x - 0.5f) * 2 * (gunG.spread.x * (addSpread ? 1.3f : 1f))), angleBack.y + ((y - 0.5f) * 2 * (gunG.spread.y * (addSpread ? 1.7f : 1f))), angleBack.z);
		// If RequestBullet returns null, no bullet flies but reload and ammo are still spent
		// below.
		Wars_BulletsControl newBullet = gunL.RequestBullet();
		if (newBullet != null)
		{
			newBullet.StartShooting(gunG.bulletData[gunL.bulletType[ammoSet]], gunG.shootForce, gunL.data.firePosition[barrelUse].position, gunL.data.firePosition[barrelUse].forward, gunG.bFlyTime, this, gunL.bulletType[ammoSet], -1, b, false);
		}
		// Restoring the angle keeps spread from building up across shots.
		gunL.data.firePosition[barrelUse].localEulerAngles = angleBack;

		//Reset reload and others
		reloadTimer[barrelUse] = 0;
		recoilValue[barrelUse] = 0;

		reloaded--;
		gunL.bullets[ammoSet]--;

		if (shipValue.isPlayer)
		{
			// Only player ships hide the loaded shell model; Reloading shows it again.
			if (gunL.data.bulletObject != null && barrelUse < gunL.data.bulletObject.Length)
			{
				gunL.data.bulletObject[barrelUse].gameObject.SetActive(false);
			}
		}

		if (useRPC)
		{
			// Position and forward are read after the spread has been undone, so the message
			// carries the unspread aim.
			Wars_ShipControls.PlayerGunFire(room, number, shipValue.roomPos, barrelUse, gunNum, gunL.data.firePosition[barrelUse].position, gunL.data.firePosition[barrelUse].forward, numX, numY, numB);
		}
		return true;
	}

	//Shooting with RPC (hitID side 0 = probablehit, side 1 = invisible, side 2 = visible wrong position)
	public void ShootGunsNet(int barrelUse, int ammoSet, Vector3 firePos, Vector3 fireDir, int hitID, float x, float y, float b, float delayed, bool invisible)
	{
		//Start fire
		if (!invisible)
		{
			// Invisible shots skip effects, sound, reload and ammo, and only spawn the bullet.
			if (gunL.data.gunFire != null && gunL.data.gunFire.Length > 0)
			{
				gunL.data.gunFire[barrelUse].transform.parent = gunL.data.firePosition[barrelUse];
				gunL.data.gunFire[barrelUse].transform.localPosition = gunL.data.gunFire[barrelUse].transform.localEulerAngles = Vector3.zero;
				gunL.data.gunFire[barrelUse].gameObject.SetActive(true);
				gunL.data.gunFire[barrelUse].Play(true);
				if (!audioPlayed && shipValue.audioPlayed < 2)
				{
					gunL.data.fireSound[barrelUse].Play();
					audioPlayed = true;
					shipValue.audioPlayed++;
				}
			}
		}

		//Main
		if (gunG.gunType != Wars_GlobalGunData.GunType.MT)
		{
			ammoSet = 0;
		}

		//Shoot from gun with spread
		var sPos = gunL.data.firePosition[barrelUse].position;
		gunL.data.firePosition[barrelUse].position = firePos;
		firePos = sPos;
		var sFor = gunL.data.firePosition[barrelUse].forward;
		gunL.data.firePosition[barrelUse].forward = fireDir;
		fireDir = sFor;

		var angleBack = gunL.data.firePosition[barrelUse].localEulerAngles;
		gunL.data.firePosition[barrelUse].localEulerAngles = new Vector3(angleBack.x + ((x - 0.5f) * 2 * (gunG.spread.x * (addSpread ? 1.3f : 1f))), angleBack.y + ((y - 0.5f) * 2 * (gunG.spread.y * (addSpread ? 1.7f : 1f))), angleBack.z);
		Wars_BulletsControl newBullet = gunL.RequestBullet();
		if (newBullet != null)
		{
			newBullet.StartShooting(gunG.bulletData[gunL.bulletType[ammoSet]], gunG.shootForce, gunL.data.firePosition[barrelUse].position, gunL.data.firePosition[barrelUse].forward, gunG.bFlyTime, this, gunL.bulletType[ammoSet], hitID, b, invisible);
		}
		// The local angle is restored first, then the original position and forward.
		gunL.data.firePosition[barrelUse].localEulerAngles = angleBack;
		gunL.data.firePosition[barrelUse].position = firePos;
		gunL.data.firePosition[barrelUse].forward = fireDir;

		if (!invisible)
		{
			//Reset reload and others
			reloadTimer[barrelUse] = 0;
			recoilValue[barrelUse] = 0;

			reloaded--;
			gunL.bullets[ammoSet]--;
		}
	}

	//From shipValue
	public void ChangeAmmoSetReload()
	{
		// gunG is null until InitializeGun has run.
		if (gunG == null)
		{
			return;
		}
		if (gunG.gunType != Wars_GlobalGunData.GunType.MT)
		{
			return;
		}
		// Switching ammo on an MT gun unloads every barrel, so each must reload from zero.
		for (int i = 0; i < reloadTimer.Length; i++)
		{
			reloadTimer[i] = 0;
		}
		reloaded = 0;
	}

	//Getting turret angle
	public void TurretRotation()
	{
		try
		{
			if (shipValue.sunk)
			{
				return;
			}
			if (shipValue.diving && gunG.gunType != Wars_GlobalGunData.GunType.TD)
			{
				return;
			}
			if (!enableGun)
			{
				return;
			}
			// The aim bearing relative to the ship's heading; its range picks which side
			// focusAngle is applied to.
			faceDir = shipValue.faceAngle - currentShipAngle;

			//Local angle and turn back angle
			float lFaceAngle = localFaceAngle;
			if (lFaceAngle > 180f)
			{
				lFaceAngle -= 360;
			}
			else if (lFaceAngle < -180)
			{
				lFaceAngle += 360;
			}

			lock (taLock)
			{
				// Example: faceAngle 90, ship heading 0, focusAngle 5, front mount, posAngle 10
				// gives faceDir 90, factor 1, target 90 + 5 - 10 = 85.
				targetAngle = shipValue.faceAngle + (shipValue.focusAngle * (rear ? -1f : 1f)) * ((faceDir >= -360 && faceDir <= -180 || faceDir >= 0 && faceDir <= 180) ? 1 : -1) - posAngle;
				if (targetAngle > 180f)
				{
					targetAngle -= 360f;
				}
				else if (targetAngle < -180)
				{
					targetAngle += 360;
				}

				//Not rotate if nothing changed
				if (lFaceAngle == targetAngle && firstCheckRotation)
				{
					return;
				}
				if (!firstCheckRotation)
				{
					firstCheckRotation = true;
				}

				//Set turn back and check turn low angle
				if (Mathf.Abs(targetAngle) > shipData.gunSets[gunNum].maxRotY && gunG.gunType != Wars_GlobalGunData.GunType.TD && gunG.gunType != Wars_GlobalGunData.GunType.HA && gunG.gunType != Wars_GlobalGunData.GunType.MG)
				{
					deadAnlge = true;
				}
				else if (gunG.gunType == Wars_GlobalGunData.GunType.TD && Mathf.Abs(targetAngle) > shipData.gunSets[gunNum].maxRotY + 45)
				{
					deadAnlge = true;
				}
				else if (gunG.gunType == Wars_GlobalGunData.GunType.MG && Mathf.Abs(targetAngle) > shipData.gunSets[gunNum].maxRotY + 60)
				{
					deadAnlge = true;
				}
				else if (gunG.rotateSpeed == 0)
				{
					deadAnlge = false;
				}
				else
				{
					deadAnlge = false;
					if (shipData.gunSets[gunNum].igRot != 0)
					{
						// Inside ±igRot of the mount's zero the gun is dead unless the barrel
						// elevation (shootAngle × maxShootAngle) reaches igAngle.
						if (Mathf.Abs(lFaceAngle) < shipData.gunSets[gunNum].igRot)
						{
							deadAnlge = true;
							if (shipData.gunSets[gunNum].igAngle != 0 && (shipValue.shootAngle * gunG.maxShootAngle) >= shipData.gunSets[gunNum].igAngle)
							{
								deadAnlge = false;
							}
						}
						else
						{
							deadAnlge = false;
						}
					}
				}

				//Set angle in 180 degress
				if (targetAngle <= shipData.gunSets[gunNum].maxRotY * -1)
				{
					targetAngle = shipData.gunSets[gunNum].maxRotY * -1;
				}
				else if (targetAngle >= shipData.gunSets[gunNum].maxRotY)
				{
					targetAngle = shipData.gunSets[gunNum].maxRotY;
				}
			}

			//Set turn low angle back
			if (gunG.gunType != Wars_GlobalGunData.GunType.TD && gunG.gunType != Wars_GlobalGunData.GunType.MG && gunG.rotateSpeed != 0 && Mathf.Abs(lFaceAngle - targetAngle) > 15)
			{
				deadAnlge = true;
			}
		}
		catch (Exception e)
		{
			// Exceptions are logged and swallowed, leaving targetAngle and deadAnlge at their last
			// values.
			Debug.Log(e);
		}
	}
	
	bool canRotate = true;
	void TurretRotate()
	{
		if (canRotate)
		{
			// GunsMoveToAngle receives the raw local yaw and wraps it into -180..180 itself.
			transform.localEulerAngles = new Vector3(0, GunsMoveToAngle(localFaceAngle, targetAngle, gunG.rotateSpeed * Time.deltaTime * (!shipValue.isPlayer ? 10f : 1f)), 0);
		}
	}

	//Calculating the landpoint for gunner
	public void LandPoint()
	{
		try
		{
			if (!isUsingMT)
			{
				return;
			}
			if (shipValue.sunk)
			{
				return;
			}
			if (!enableGun)
			{
				return;
			}
			if (shipValue.diving)
			{
				return;
			}
			if (gunG.gunType != Wars_GlobalGunData.GunType.MT)
			{
				return;
			}
			if (gunFor == Vector3.zero)
			{
				return;
			}
			if (fixedTime == 0)
			{
				return;
			}

			//Smallest float work because bullet gravity is added
			float yPos = firePosY;
			float gForce = 0;
			// Number of fixedTime steps the shell climbs: vertical speed over the speed lost per
			// step; with 0.5, 100, gravity -9.81, droppingForce 1 and 0.02 that is 50 / 0.1962,
			// truncated to 254.
			int oneStep = (int)(barrelAngle * gunG.shootForce / (Physics.gravity.y * gunG.bulletData[gunL.bulletType[shipValue.ammoSetUsing]].droppingForce * fixedTime * -1));
			int stepping = oneStep;
			int moveStep = 0;

			// gForce grows each step as downward speed; after the climbing steps, yPos drops by it
			// each step until it falls below 0, counting moveStep.
			while (yPos > 0)
			{
				gForce += Physics.gravity.y * gunG.bulletData[gunL.bulletType[shipValue.ammoSetUsing]].droppingForce * fixedTime * -1 * fixedTime;
				stepping--;
				if (stepping < 0)
				{
					yPos -= gForce;
					moveStep++;
				}
			}
			// Range is (2 × oneStep + moveStep) steps of horizontal speed shootForce × fixedTime ×
			// cos(elevation); the doubled climb covers the rise and the fall back to launch
			// height.
			lp = gunPos + (gunFor * ((oneStep * 2 * gunG.shootForce * fixedTime * Mathf.Cos(Mathf.Asin(barrelAngle))) + (moveStep * gunG.shootForce * fixedTime * Mathf.Cos(Mathf.Asin(barrelAngle)))));
			lp.y = 0;
		}
		catch (Exception e)
		{
			Debug.Log(e);
		}
	}

	//Barrel rotation by ship control
	private void BarrelRotation()
	{
		for (int i = 0; i < gunL.data.gunBarrel.Length; i++)
		{
			Vector3 bAngle = gunL.data.gunBarrel[i].localEulerAngles;
			// Target elevation is shootAngle × maxShootAngle degrees, moved at 45 degrees per
			// second, or ten times that on AI ships; shootAngle outside 0..1 leaves the barrels
			// unchanged.
			if (bAngle.x != (shipValue.shootAngle * gunG.maxShootAngle) && (shipValue.shootAngle >= 0 && shipValue.shootAngle <= 1))
			{
				gunL.data.gunBarrel[i].localEulerAngles = new Vector3(GunsMoveToAngle(gunL.data.gunBarrel[i].localEulerAngles.x, (shipValue.shootAngle * gunG.maxShootAngle), 45 * Time.deltaTime * (!shipValue.isPlayer ? 10f : 1f)), gunL.data.gunBarrel[i].localEulerAngles.y, gunL.data.gunBarrel[i].localEulerAngles.z);
			}
		}
	}

	#region Engine
	//Moving angle independently
	float GunsMoveToAngle(float current, float target, float speed)
	{
		// Wraps only current into -180..180, then steps toward target by speed and snaps when it
		// would overshoot; current 350 becomes -10, and with target 20 and speed 5 it returns -5.
		if (current > 180)
		{
			current -= 360;
		}
		if (current == target)
		{
			return target;
		}
		float before = current;
		current += (target - current) / Mathf.Abs(target - current) * speed;
		if (target - before > 0 && current > target)
		{
			return target;
		}
		else if (target - before < 0 && current < target)
		{
			return target;
		}
		return current;
	}

	//Recoiling gun
	private void Recoiling(int recoilUse)
	{
		// recoilValue rises from 0 to 1 over reloadTime / 2 seconds; the first 0.15 s push the
		// barrel back linearly to recoilForce / 10 along local forward.
		if (recoilValue[recoilUse] != 1)
		{
			recoilValue[recoilUse] += 1 / (gunL.reloadTime / 2) * Time.deltaTime;
			if (recoilValue[recoilUse] * (gunL.reloadTime / 2) <= 0.15f)
			{
				gunL.data.gunRecoiler[recoilUse].localPosition = recoilPos[recoilUse] + (recoilValue[recoilUse] * (gunL.reloadTime / 2) / 0.15f * (gunG.recoilForce / 10) * Vector3.forward);
			}
			else
			{
				// Eases from the full push at 0.15 seconds, recoilValue 0.15 / (reloadTime / 2).
				gunL.data.gunRecoiler[recoilUse].localPosition = recoilPos[recoilUse] + ((1f - ((recoilValue[recoilUse] - 0.15f / (gunL.reloadTime / 2)) / (1f - 0.15f / (gunL.reloadTime / 2)))) * (gunG.recoilForce / 10) * Vector3.forward);
			}
			// Snaps back to the exact rest position so rounding never leaves an offset.
			if (recoilValue[recoilUse] >= 1)
			{
				recoilValue[recoilUse] = 1;
				gunL.data.gunRecoiler[recoilUse].localPosition = recoilPos[recoilUse];
			}
		}
	}
	#endregion Engine
}
