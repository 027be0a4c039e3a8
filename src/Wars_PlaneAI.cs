/*
 * Steers the Wars_PlaneManager on the same object toward m_Target by writing roll and pitch inputs
 * each frame. It aims at the target, or ahead of it when the target is also a plane. When the
 * plane is slow for its climb and aeroStatus is large, it switches to a nearly level point ahead.
 * It rolls the wings level when low and inverted, or when the target is almost straight ahead
 * sideways.
 */
using UnityEngine;

public class Wars_PlaneAI : MonoBehaviour 
{
	Wars_PlaneManager plane;
	public bool autolevel;

	public string debugString;

	[SerializeField] Transform m_Target;                            // The target the plane should follow

	public Vector3 sss;

	void Awake() 
	{
		plane = GetComponent<Wars_PlaneManager>();
		Debug.Log(plane.name);
	}


	private void Update()
	{
		if (m_Target != null)
		{
			//Position
			float f = Vector3.Dot(plane.transform.forward, Vector3.up);

			Vector3 tPos = m_Target.position;

			if (m_Target.GetComponent<Wars_PlaneManager>() != null)
			{
                // Lead distance along the target's forward is the range clamped between the
                // target's airSpeed and 360.
                tPos = m_Target.position + m_Target.transform.forward * Mathf.Clamp(Vector3.Distance(m_Target.position, transform.position), m_Target.GetComponent<Wars_PlaneManager>().airSpeed, 360f);
            }

			// Recovery: a level point 35 units ahead, nudged 3 up or down and 10 away from the
			// target's side.
			if (plane.airSpeedKM < f * plane.planeData.maxSpeed * 0.5f && Mathf.Abs(plane.aeroStatus) > 0.35f)
			{
				tPos = plane.transform.position + new Vector3(plane.transform.forward.x, 0f, plane.transform.forward.z) * 35f;
				tPos.y = tPos.y + (m_Target.position.y > plane.transform.position.y ? 3f : -3f);

				sss = plane.transform.InverseTransformPoint(m_Target.position);

				tPos.x = tPos.x + (sss.x > 0f ? -10f : 10f);
				
			}

			Vector3 localTarget = (tPos - plane.transform.position).normalized;

			Debug.DrawLine(plane.transform.position, tPos);
			//Level
			f = Vector3.Dot(plane.transform.up, Vector3.up);

			float _RollInput = Vector3.Dot(plane.transform.right, localTarget);
			float _PitchInput = Vector3.Dot(plane.transform.up, localTarget) * -1;

			if (transform.position.y <= 20 && f <= 0.1f)
			{
				autolevel = true;
			}
			else
			{
				autolevel = false;
			}

			if (Mathf.Abs(_RollInput) < 0.1f || autolevel)
			{
				// Roll input becomes right·up, which drives the wings back to level.
				_RollInput = Vector3.Dot(plane.transform.right, Vector3.up);
			}

			plane.RollInput = _RollInput * 2;
			plane.PitchInput = _PitchInput;
		}
	}

	public void SetTarget(Transform target) 
	{
		m_Target = target;
	}
}
