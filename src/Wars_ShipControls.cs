using UnityEngine;

public class Wars_ShipControls : MonoBehaviour {
	/// <summary>
	/// Tells the server of the player's shot (request 109), each vector as three floats, so the
	/// other clients can repeat it with the same spread.
	/// </summary>
	public static void PlayerGunFire(int room, int number, int roomPos, int barrelUse, int gunNum, Vector3 firePos, Vector3 fireDir, int numX, int numY, int numB)
	{
		PhotonGlobal.Send(PhotonService.ClientEventCode.PlayerFireGun, room, number, roomPos, barrelUse, gunNum,
			firePos.x, firePos.y, firePos.z, fireDir.x, fireDir.y, fireDir.z, numX, numY, numB);
	}
}
