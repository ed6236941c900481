/*
 * Places this wheel mesh each frame by casting a ray down the WheelCollider's up axis.
 */
using UnityEngine;

public class WheelAI : MonoBehaviour {
	public WheelCollider wheelCollider ;

	RaycastHit hit ;
	Ray ray ;

	Vector3 wheelPosition = new Vector3 ();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		ray.origin = wheelCollider.transform.position;
		ray.direction =-wheelCollider.transform.up;

		Debug.DrawRay(ray.origin,ray.direction,Color.blue);

		// On a hit within radius plus suspension travel, the centre sits one radius above it;
		// otherwise it hangs at full suspension drop.
		if(Physics.Raycast(ray, out hit, wheelCollider.radius+wheelCollider.suspensionDistance)){
			wheelPosition  = hit.point  + (wheelCollider.transform.up*wheelCollider.radius);
		}
		else{
			wheelPosition  = wheelCollider.transform.position - (wheelCollider.transform.up*wheelCollider.suspensionDistance);
		}
		transform.position = wheelPosition;
		
	}
}
