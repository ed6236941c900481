using UnityEngine;

public class BusRange : MonoBehaviour {

    public Collider[] temp;
    public GameObject[] Traffic;


    public Transform SpherePosition;



	// Use this for initialization
	void Start () {

        // Traffic is captured once at Start, so vehicles tagged later are not included.
        Traffic = GameObject.FindGameObjectsWithTag("Traffic");

       
	}
	
	// Update is called once per frame
	void FixedUpdate () {


        
	}

    void OnDrawGizmos()
    {
    }
}
