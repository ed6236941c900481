/*
 * Drives a wheel-collider car around a looping chain of waypoints and steers it away from nearby
 * obstacles. Each physics step FixedUpdate runs Steer (only when the previous Sensors pass found
 * nothing), then Race, Sensors and SpawnAgain. Steer and AvoidSteer both write the front steer
 * angles, and the obstacleCount left by Sensors decides which one drives the next step. Race turns
 * wheel rpm into a speed and sets rear torque, while Sensors casts rays, may override the brake
 * torque, and runs a timer that puts the car into reverse when it stays slow. SpawnAgain puts a
 * car that stays slow even longer back at its current waypoint.
 */
using UnityEngine;

public class CarAI : MonoBehaviour 
{
	
	/// <summary>
	/// Filled from the children of path in Awake when left empty in the inspector.
	/// </summary>
	public Transform[] wayPoints;
	/// <summary>
	/// Visual wheel meshes, in the order front-left, rear-left, front-right, rear-right, as Race
	/// reads them.
	/// </summary>
	public GameObject[] FourWheels;
	public WheelCollider rearLeft;
	public WheelCollider rearRight;
	public WheelCollider frontLeft;
	public WheelCollider frontRight;
	public float maxTorque;
	/// <summary>
	/// Index of the waypoint being driven to; SpawnAgain also uses it as the respawn point.
	/// </summary>
	public int wayPointsIncrement;
	public float maxSpeed;
	public float maxBrakes;
	public float currentSpeed;
	/// <summary>
	/// Shared by Race, which flips the sign of the drive torque, and Sensors, which starts and ends
	/// reversing.
	/// </summary>
	public bool reversing;
	/// <summary>
	/// Counts up first while waiting to start reversing, then again while reversing; it is reset to
	/// zero between the two phases.
	/// </summary>
	private float reverseCounter;

	public float maxSteer = 20f;
	public float sensorLength = 5f;
	public float frontSensorStartPoint = 5f;
	/// <summary>
	/// Sideways offset of the two outer forward rays from the centre forward ray.
	/// </summary>
	public float sideDistance = 2f;

	public float SensorAngle = 30f;
	public float sideWaySensorLength = 5f;
	/// <summary>
	/// Multiplies the avoidance weight from Sensors into a steer angle in degrees.
	/// </summary>
	public float avoidSpeed = 10f;
	public float timerForMaxTorque = 2f;

	private Ray sensorRay;
	public GameObject path;
	public float waitToReverse = 3f;
	private float reverseForSeconds  = 2f;

	/// <summary>
	/// Counts down only while the car is slow; it is reset to respawnTimervalue whenever the car
	/// moves again or after a respawn.
	/// </summary>
	private float waitToRespawn = 10f;
	private float respawnTimervalue = 10f;
	private bool respawnNow;

	private int obstacleCount;

	private void Awake() 
	{
		// An empty array means no waypoints were assigned, so the children of path are used;
		// GetComponentsInChildren also returns path's own transform as element 0.
		if(wayPoints.Length == 0)
		{
			wayPoints = new Transform[path.GetComponentsInChildren<Transform> ().Length];
			getPath();
		}
	}
	
	private void FixedUpdate() 
	{
		// Sensors runs after Steer and resets obstacleCount, so a nonzero count here reflects the
		// previous physics step's hits and suppresses waypoint steering for this step.
		if(obstacleCount == 0)
		{
			Steer ();
		}
		Race();
		Sensors();
		SpawnAgain ();
		// Keeps the centre of mass one unit below the rigidbody's origin in local space, which
		// lowers the car and makes it harder to roll.
		rigidbody.centerOfMass = new Vector3(0f,-1f,0f);
	}
	
	private void Race()
	{	
		// Circumference times rpm gives distance per minute, and times 60 / 1000 gives km per hour
		// when the radius is in metres. For example, radius 0.5 and 100 rpm give about 18.85.
		currentSpeed = 2 * Mathf.PI * rearLeft.radius * rearLeft.rpm * 60 / 1000;

		if( currentSpeed <= maxSpeed)
		{
			if(!reversing)
			{
				rearLeft.motorTorque = maxTorque;
				rearRight.motorTorque = maxTorque;
				rearLeft.brakeTorque = 0f;
				rearRight.brakeTorque =  0f;	
			}

			else if(reversing)
			{
				rearLeft.brakeTorque = 0f;
				rearRight.brakeTorque =  0f;	
				rearLeft.motorTorque = -maxTorque;
				rearRight.motorTorque = -maxTorque;
			}
		}

		else
		{
			// Above maxSpeed the drive is cut and a fixed brake torque of 60 is applied; Sensors
			// runs later in the same step and can replace it.
			rearLeft.motorTorque = 0f;
			rearRight.motorTorque = 0f;
			rearLeft.brakeTorque = 60f;
			rearRight.brakeTorque =  60f;	
		}
			
		// rpm / 60 * 360 is degrees per second, so 60 rpm over a 0.02 s step turns the mesh 7.2
		// degrees.
		FourWheels[0].transform.Rotate(Vector3.right * frontLeft.rpm / 60 * 360 * Time.deltaTime);
		FourWheels[1].transform.Rotate(Vector3.right * rearLeft.rpm / 60 * 360 * Time.deltaTime);
		FourWheels[2].transform.Rotate(Vector3.right * frontRight.rpm / 60 * 360 * Time.deltaTime);
		FourWheels[3].transform.Rotate(Vector3.right * rearRight.rpm / 60 * 360 * Time.deltaTime);
			
		if(!float.IsNaN(frontLeft.steerAngle - FourWheels[0].transform.localEulerAngles.z) ||
		   !float.IsNaN(frontLeft.steerAngle - FourWheels[2].transform.localEulerAngles.z))
		{
			// Turns the front wheel meshes about their local y axis to follow the collider steer
			// angles.
			FourWheels[0].transform.localEulerAngles = new Vector3(FourWheels[0].transform.localEulerAngles.x, 
			                                                   frontLeft.steerAngle - FourWheels[0].transform.localEulerAngles.z ,
			                                                   FourWheels[0].transform.localEulerAngles.z );

			FourWheels[2].transform.localEulerAngles = new Vector3(FourWheels[2].transform.localEulerAngles.x, 
			                                                   frontRight.steerAngle - FourWheels[2].transform.localEulerAngles.z ,
			                                                   FourWheels[2].transform.localEulerAngles.z );
		}
	}
	
	private void Steer()
	{
		// The target is moved to the car's own height before it is converted to local space, so x
		// / magnitude is the sine of the horizontal bearing. A point 10 units right and 10 ahead
		// gives about 0.707, which is about 14.1 degrees when maxSteer is 20.
		Vector3 NewTarget = transform.InverseTransformPoint(new Vector3(wayPoints[wayPointsIncrement].position.x, transform.position.y, wayPoints[wayPointsIncrement].position.z));
		float SteerAngle = maxSteer * NewTarget.x / NewTarget.magnitude;
		frontLeft.steerAngle = SteerAngle;
		frontRight.steerAngle = SteerAngle;

		// Within 20 units the next waypoint becomes the target.
		if(NewTarget.magnitude < 20)
		{
			wayPointsIncrement ++;
		}
		// Wrapping at Length keeps the index inside the array and lets the car reach every waypoint.
		if(wayPointsIncrement >= wayPoints.Length)
		{
			wayPointsIncrement = 0;	
		}
	}
	
	private void OnDrawGizmos()
	{
	}

	private void Sensors()
	{
		// obstacleCount counts the sensors that hit something not tagged "Scene"; only those count
		// as obstacles.
		obstacleCount = 0;

		float avoidSensitivity = 0f;
		// The forward direction turned SensorAngle degrees about the car's up axis; the negative
		// angle gives the left-hand ray.
		Vector3 rightAngle = Quaternion.AngleAxis(SensorAngle,transform.up) * transform.forward;
		Vector3 leftAngle = Quaternion.AngleAxis(-SensorAngle, transform.up) * transform.forward;

		Vector3 position = transform.position;
		position += transform.forward * frontSensorStartPoint;
		sensorRay.origin = position;
		sensorRay.direction = transform.forward;
		RaycastHit hit;

		// The centre ray only brakes when the car is not reversing, so a car backing away from an
		// obstacle is not held in place by it.
		if(Physics.Raycast(sensorRay, out hit, sensorLength) && !reversing)
		{
			if(hit.transform.tag != "Scene")
			{
				obstacleCount ++;
				rearLeft.brakeTorque = maxBrakes;
				rearRight.brakeTorque =  maxBrakes;	
			}
		}

		else
		{
			// This branch runs after Race, so it replaces whatever brake torque Race set in this
			// step.
			rearLeft.brakeTorque = 0f;
			rearRight.brakeTorque =  0f;	
		}

		// Right-hand forward ray: a straight hit adds -1, and the angled ray is only tried when
		// the straight ray misses, adding -0.5. Negative weights steer left, away from the right
		// side.
		position += transform.right * sideDistance;
		sensorRay.origin = position;
		sensorRay.direction = transform.forward;
		if(Physics.Raycast(sensorRay, out hit, sensorLength))
		{
			if(hit.transform.tag != "Scene")
			{
				obstacleCount ++;
				avoidSensitivity-=1f;
			}
		}

		else
		{
			sensorRay.direction = rightAngle;
			if(Physics.Raycast(sensorRay, out hit, sensorLength))
			{
				if(hit.transform.tag != "Scene")
				{
					obstacleCount ++;
					avoidSensitivity-=0.5f;
				}
			}
		}
		
		// The origin is rebuilt from the car's centre, then moved to the left of it, mirroring the
		// right-hand rays with positive weights.
		position = transform.position;
		position += transform.forward * frontSensorStartPoint;
		sensorRay.origin = position;
		position -= transform.right * sideDistance;
		sensorRay.origin = position;
		sensorRay.direction = transform.forward;
		if(Physics.Raycast(sensorRay, out hit, sensorLength))
		{
			if(hit.transform.tag != "Scene")
			{
				obstacleCount ++;
				avoidSensitivity++;
			}
		}
		
		else
		{
			sensorRay.direction = leftAngle;
			if(Physics.Raycast(sensorRay, out hit, sensorLength))
			{
				if(hit.transform.tag != "Scene")
				{
					obstacleCount ++;
					avoidSensitivity+=0.5f;
				}
			}
		}
		
		// The side rays start at the car's centre and look straight out to each side, adding 0.5
		// toward the opposite side.
		if(Physics.Raycast(transform.position, transform.right, out hit, sideWaySensorLength))
		{
			if(hit.transform.tag!= "Scene")
			{
				obstacleCount ++;
				avoidSensitivity -= 0.5f;
			}
		}
		
		if(Physics.Raycast(transform.position, -transform.right, out hit, sideWaySensorLength))
		{
			if(hit.transform.tag!= "Scene")
			{
				obstacleCount ++;
				avoidSensitivity += 0.5f;
			}
		}
		
		position = transform.position;
		position += transform.forward * frontSensorStartPoint;
		
		// When the left and right hits cancel out, the centre ray is cast again from the centre
		// point and the hit surface's normal x, seen from the car, picks a side to break the tie.
		if(avoidSensitivity == 0)
		{
			sensorRay.origin = position;
			sensorRay.direction = transform.forward;
			if(Physics.Raycast(sensorRay, out hit, sensorLength))
			{
				if(hit.transform.tag != "Scene")
				{
					if(transform.InverseTransformDirection(hit.normal).x < 0)
					{
						avoidSensitivity = -1f;
					}
					else
					{
						avoidSensitivity = 1f;
					}

				}	
			}
		}



		// Below 2 units per second for waitToReverse seconds, the car reverses for
		// reverseForSeconds seconds and then drives forward again.
		if(rigidbody.velocity.magnitude < 2f && !reversing)
		{
			reverseCounter += Time.deltaTime;
			if(reverseCounter >= waitToReverse)
			{
				reverseCounter = 0f;
				reversing = true;
			}
		}

		else if(!reversing)
		{
			reverseCounter = 0f;
		}

		if(reversing)
		{
			// While reversing, the wheels steer the back of the car, so the weight is inverted to
			// still turn away from the obstacle.
			avoidSensitivity = avoidSensitivity * -1;
			reverseCounter += Time.deltaTime;
			if(reverseCounter >= reverseForSeconds)
			{
				reversing = false;
				reverseCounter = 0f;
			}
		}

		if(obstacleCount != 0)
		{
			// For example, a straight right-hand hit (-1) plus the right side ray (-0.5) with
			// avoidSpeed 10 gives -15 degrees.
			AvoidSteer(avoidSensitivity);

		}
	}
	
	private void AvoidSteer(float sensitivity)
	{
		frontLeft.steerAngle = avoidSpeed * sensitivity;
		frontRight.steerAngle = avoidSpeed * sensitivity;
	}


	public void getPath()
	{
		wayPoints = path.GetComponentsInChildren<Transform>();
	}

	public void SpawnAgain()
	{
		if(rigidbody.velocity.magnitude  < 2f)
		{
			waitToRespawn -= Time.deltaTime;
			if(waitToRespawn <  0f)
			{
				waitToRespawn = respawnTimervalue;
				// The car is placed 5 units above its current target waypoint, keeping its pitch
				// and heading but with zero roll.
				transform.position = new Vector3(wayPoints[wayPointsIncrement].position.x, wayPoints[wayPointsIncrement].position.y + 5f,  wayPoints[wayPointsIncrement].position.z); 
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
			}
		}
		else
		{
			waitToRespawn = respawnTimervalue;
		}
	}

	/// <summary>
	/// Cuts drive torque and applies a brake torque of 500 to the rear wheels.
	/// </summary>
	public void NotInRange()
	{	
		rearLeft.motorTorque = 0f;
		rearRight.motorTorque = 0f;
		rearLeft.brakeTorque = 500f;
		rearRight.brakeTorque =  500f;	
	}
}
