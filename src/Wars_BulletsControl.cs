using UnityEngine;

/// <summary>
/// A shell of a gun's pool. It flies from where it is launched and falls by gravity times its
/// droppingForce each fixed step, as Wars_NavalGun.LandPoint models it, until its fly time is spent
/// or it reaches the water; then its object is put away and the pool can hand it out again.
/// </summary>
public class Wars_BulletsControl : MonoBehaviour {
	public Vector3 velocity;
	public float flyTime;
	Wars_GlobalGunData.BulletData data;
	
	public void StartShooting(Wars_GlobalGunData.BulletData bullet, float force, Vector3 position, Vector3 direction, float bFlyTime, Wars_NavalGun gun, int bulletType, int hitID, float b, bool invisible)
	{
		data = bullet;
		transform.position = position;
		velocity = direction.normalized * force;
		flyTime = bFlyTime;
		gameObject.SetActive(true);
	}
	
	void FixedUpdate()
	{
		velocity.y += Physics.gravity.y * data.droppingForce * Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
		flyTime -= Time.deltaTime;
		if(flyTime <= 0 || transform.position.y <= 0)
		{ gameObject.SetActive(false); }
	}
}
