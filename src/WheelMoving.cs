using UnityEngine;

public class WheelMoving : MonoBehaviour {

	public WheelCollider collier;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// rpm / 60 * 360 is degrees per second, so 60 rpm is one turn a second.
		transform.Rotate(new Vector3(((collier.rpm/60*360)*Time.deltaTime) ,0f,0f));
	}
}
