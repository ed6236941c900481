/*
 * Drives a speedometer and cycles which vehicle the camera follows. Each physics step reads a
 * speed, from CarAI on the selected vehicle in levels 0 and 1 or from PlayerBusSpeed on
 * VehiclesParent elsewhere, then sets a gear label from speed bands and turns the needle.
 * SwitchVehicle and CameraSwitching change vehicleIndex and CurrentView, which FixedUpdate reads,
 * and send messages to other components on this GameObject.
 */
using UnityEngine;

public class VehicleSwitching : MonoBehaviour {

	public GameObject VehiclesParent;
	public Transform[] Vehicles;
	public UILabel				gearLabel;
	public GameObject			needle;
	/// <summary>
	/// Index into Vehicles of the selected vehicle; AssignVehicle wraps it to 0 past the end.
	/// </summary>
	int vehicleIndex;
	float value;
	/// <summary>
	/// At 0 the camera is left to the component sent EnableThisScript; at 1 FixedUpdate moves it to
	/// the vehicle's first child.
	/// </summary>
	int CurrentView;

	void Start(){
		CurrentView = 0;
		if(Application.loadedLevel==1 || Application.loadedLevel==0){
			// Rebuilds Vehicles from VehiclesParent's children in hierarchy order; in other levels
			// the inspector array is kept.
			Vehicles = new Transform[VehiclesParent.transform.childCount];
			for(int y=0;y<Vehicles.Length;y++){
				Vehicles[y] = VehiclesParent.transform.GetChild(y);
			}
		}
	}

	void FixedUpdate(){

		if(Application.loadedLevel==1 || Application.loadedLevel==0){
			if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed<-2f){
				gearLabel.text = "R";
			}
			// A new if, not else-if: below -2 every test in this chain fails, so the R set above
			// stays. A speed of 45 shows 2.
			if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed>=-2f && Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed<=2f){
				gearLabel.text = "0";
			}
			else if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed>2f && Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed<=30f){
				gearLabel.text = "1";
			}
			else if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed>30f && Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed<=60f){
				gearLabel.text = "2";
			}
			else if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed>60f && Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed<=90f){
				gearLabel.text = "3";
			}
			else if(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed>90f){
				gearLabel.text = "4";
			}
			value = 0.00791666666666666666666666666667f * Mathf.Abs(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed);
			// The needle's z angle is -2 degrees per unit of absolute speed, so a speed of 45
			// gives -90.
			needle.transform.localEulerAngles = new Vector3(0f,0f, Mathf.Abs(Vehicles[vehicleIndex].GetComponent<CarAI>().currentSpeed)*-2f);
		}
		else{
			if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<-2f){
				gearLabel.text = "R";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=-2f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=2f){
				gearLabel.text = "0";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=2f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=30f){
				gearLabel.text = "1";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=30f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=60f){
				gearLabel.text = "2";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=60f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=90f){
				gearLabel.text = "3";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=90f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=120f){
				gearLabel.text = "4";
			}
			else if(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed>=120f && VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed<=150f){
				gearLabel.text = "5";
			}
			value = 0.0065333333333333333333333333333f * Mathf.Abs(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed);
			needle.transform.localEulerAngles = new Vector3(0f,0f, Mathf.Abs(VehiclesParent.GetComponent<PlayerBusSpeed>().CurrentSpeed)*-1.2f);
		}


		if(CurrentView ==1){
			// At a 0.02 s fixed step the factor is 2, which Lerp clamps to 1, so the camera snaps
			// to the mount.
			transform.position = Vector3.Lerp(transform.position, Vehicles[vehicleIndex].GetChild(0).position, Time.deltaTime * 100f);
			transform.rotation = Quaternion.Lerp(transform.rotation, Vehicles[vehicleIndex].GetChild(0).rotation, Time.deltaTime * 100f);
		}

	}

	public void SwitchVehicle () {
		SendMessage("EnableThisScript");
		CurrentView=0;
		// With three vehicles, index 2 becomes 3 and AssignVehicle wraps it to 0.
		vehicleIndex++;
		AssignVehicle();
	}

	void AssignVehicle () {
		if(vehicleIndex>=Vehicles.Length){
			vehicleIndex=0;
		}
	
		SendMessage("changeTarget",Vehicles[vehicleIndex]);
	}

	public void CameraSwitching(){
		if(CurrentView == 0){
			SendMessage("disableThisScript");
			CurrentView =1;
		}
		else if(CurrentView ==1){
			CurrentView = 0;
			SendMessage("EnableThisScript");
		}
	}


}
