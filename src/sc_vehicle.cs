using UnityEngine;

/// <summary>
/// A vehicle with seats and views. While its engine runs it drives by SetControl (throttle, steer);
/// it adds itself to sc_game.vehicle. At 0 health the seated men get out, it turns inactive and its
/// spawner brings it back with ActivateTrue.
/// </summary>
public class sc_vehicle : MonoBehaviour {
	public ClassVehiclePlace[] place;
	public ClassCameraType[] camera_type;
	[HideInInspector] public mp_spawn_vehicle script_spawn;
	[HideInInspector] public bool controll;
	[HideInInspector] public bool activate;
	public int health_max = 500;
	[HideInInspector] public int health;
	[SerializeField] float speed = 10;
	[SerializeField] float rotation_speed = 60;
	bool engine;
	float throttle;
	float steer;

	void Start() {
		health = health_max;
		GameObject.Find("Game").GetComponent<sc_game>().vehicle.Add(transform);
	}

	void Update() {
		Vector3 velocity = transform.forward * throttle * speed;
		rigidbody.velocity = new Vector3(velocity.x, rigidbody.velocity.y, velocity.z);
		// steering turns the way of travel, as a car does
		transform.eulerAngles += new Vector3(0, steer * throttle * rotation_speed * Time.deltaTime, 0);
	}

	public void EngineStart() {
		engine = true;
	}

	public void EngineStop() {
		engine = false;
		throttle = 0;
		steer = 0;
	}

	[PunRPC]
	public void SetControl(float _throttle, float _steer) {
		if(engine && controll) {
			throttle = _throttle;
			steer = _steer;
		}
	}

	public void Damage(float _damage) {
		if(health <= 0) {
			return;
		}
		health -= (int)_damage;
		if(health <= 0) {
			for(int i = 0; i < place.Length; i++) {
				if(place[i].use && place[i].man) {
					place[i].man.GetComponent<sc_man>().OutVehicle();
				}
			}
			EngineStop();
			gameObject.SetActive(false);
			script_spawn.ReSpawnTime();
		}
	}

	[PunRPC]
	public void ActivateTrue() {
		health = health_max;
		rigidbody.velocity = Vector3.zero;
		gameObject.SetActive(true);
	}
}
