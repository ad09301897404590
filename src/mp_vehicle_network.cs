using UnityEngine;

/// <summary>
/// Keeps a vehicle's pose and activate flag in step over Photon. It removes itself when not
/// connected.
/// </summary>
public class mp_vehicle_network : Photon.MonoBehaviour
{
	sc_vehicle script_vehicle;
	
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;
	
	void Awake()
	{
		script_vehicle = GetComponent<sc_vehicle>();

		if(!PhotonNetwork.connected)
		{
			Destroy(this);
			Destroy(this.GetComponent<PhotonView>());
		}
	}

	void Update()
	{
		// Remote copies ease toward the last received pose, at 5 × deltaTime of the gap per frame.
		if(!photonView.isMine)	// interpolate
		{
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
		}
	}
	
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		// ходовая загружена						> sc_vehicle.SetWheelColliders()
		// колеса W_0 , W_1 , W_2 , W_3				> sc_vehicle.SetWheelColliders()
		// колеса RL_0 , RL_1 , RL_2 , RL_3			> sc_vehicle.SetWheelColliders()
		// колеса RR_0 , RR_1 , RR_2 , RR_3			> sc_vehicle.SetWheelColliders()
		// подвеска S_0 , S_1 , S_2 , S_3			> sc_vehicle.FixedUpdate()        
		// шины Tire_0 , Tire_1 , Tire_2 , Tire_3	> sc_vehicle.FixedUpdate()         

		if(stream.isWriting)
		{
			// Reads below must match these writes in count, order and type.
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			
			stream.SendNext(script_vehicle.activate);
		}
		else
		{
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();
			
			script_vehicle.activate = (bool)stream.ReceiveNext();
		}
	}
}
