using UnityEngine;

/// <summary>
/// Spawns a vehicle at this point and later moves the same vehicle back and reactivates it.
/// </summary>
public class mp_spawn_vehicle : MonoBehaviour													// спавн транспортного средства
{
	[SerializeField] bool can_create = true;													// нет игроков в спавн зоне

	[SerializeField] float respawn_time = 5;

	[HideInInspector] public Transform vehicle_prefab;
	[HideInInspector] public Transform vehicle;

	[HideInInspector] public bool activate;

	void Start() 
	{
		Spawn();
	}

	void Update() 
	{
	}

	void OnTriggerStay(Collider _collision)
	{
		can_create = false;
	}	
	
	void OnTriggerExit(Collider _collision)
	{
		can_create = true;
	}

	public void Spawn()																			// вызов создания нового транспортного средства
	{
		if(can_create)																			// нет игроков в спавн зоне		
		{
			// Network mode here follows PhotonNetwork.connected, not the "multiplayer" preference.
			if(PhotonNetwork.connected)															// по сети
			{
				vehicle = PhotonNetwork.Instantiate(vehicle_prefab.name, transform.position, transform.rotation, 0).transform;
			}
			else	// не по сети
			{
				vehicle = Instantiate(vehicle_prefab, transform.position, transform.rotation) as Transform;
			}

			vehicle.GetComponent<sc_vehicle>().script_spawn = this;								// ссылка на скрипт спавна
			vehicle.GetComponent<sc_vehicle>().controll = true;									// управление 
			vehicle.GetComponent<sc_vehicle>().activate = activate;								// активность фар
			
			// The vehicle object starts active or inactive according to activate.
			vehicle.gameObject.SetActive(activate);												// активность фар
			
			enabled = false;
		}
		else
		{
			// An occupied point is retried every respawn_time seconds.
			Invoke("Spawn", respawn_time);
		}
	}

	public void ReSpawnTime()																	// задержка при респавне
	{
		// No respawn is scheduled while the vehicle object is still active.
		if(vehicle.gameObject.active) { return; }												// активен

		Invoke("ReSpawn", respawn_time);
		enabled = true;

		CanCreate();	
	}
	
	public void ReSpawn()                                                                   	// вызов пересоздания нового транспортного средства
    {
		if(can_create && (vehicle != null))		
		{
			// перемещение
			vehicle.position = transform.position;
			vehicle.eulerAngles = transform.eulerAngles;
			
			if(PhotonNetwork.connected)															// по сети
			{
				vehicle.GetComponent<PhotonView>().RPC("ActivateTrue", PhotonTargets.All);
			}
			else	// не по сети
			{
				vehicle.GetComponent<sc_vehicle>().ActivateTrue();
			}
			
			enabled = false;
		}
		else
		{
			Invoke("ReSpawn", respawn_time);      
		}
	}
	
	/// <summary>
	/// While enabled, this sets can_create back to true every second, and an occupying collider
	/// sets it false again.
	/// </summary>
	void CanCreate()
	{
		can_create = true;
		
		if(enabled) { Invoke("CanCreate", 1); }
	}

	
}
