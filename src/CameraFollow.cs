using UnityEngine;

/// <summary>
/// The follow camera: eases each frame toward a point behind and above its target. VehicleSwitching,
/// UIManager and ChallenegeManager hand it a new target and switch it off and on by message.
/// </summary>
public class CameraFollow : MonoBehaviour 
{
	public Transform target;
	public float distance = 10f;
	public float height = 4f;

	private void LateUpdate () 
	{
		// Lerping by deltaTime eases as MainMenuCam does.
		transform.position = Vector3.Lerp (transform.position, target.position - target.forward * distance + target.up * height, Time.deltaTime);
		transform.rotation = Quaternion.Lerp (transform.rotation, target.rotation, Time.deltaTime);
	}

	public void changeTarget(Transform newTarget)
	{
		target = newTarget;
	}

	public void disableThisScript()
	{
		enabled = false;
	}

	public void EnableThisScript()
	{
		enabled = true;
	}
}
