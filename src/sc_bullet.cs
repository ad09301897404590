using UnityEngine;

/// <summary>
/// A bullet flies forward at _speed. A hit on a man other than root damages him with the direction
/// times force, and if that killed him root gets the kill; a hit on a vehicle damages it. Only a
/// bullet of this client (is_mine) deals damage. It is gone after a hit or after life_time.
/// </summary>
public class sc_bullet : MonoBehaviour {
	[HideInInspector] public Transform root;
	[HideInInspector] public float power;
	[HideInInspector] public float _speed;
	[HideInInspector] public float force;
	[HideInInspector] public bool is_mine;
	[HideInInspector] public bool net;
	[SerializeField] float life_time = 3;

	void Start() {
		Destroy(gameObject, life_time);
	}

	void Update() {
		float step = _speed * Time.deltaTime;
		RaycastHit hit;
		if(Physics.Raycast(transform.position, transform.forward, out hit, step)) {
			Hit(hit);
			Destroy(gameObject);
			return;
		}
		transform.position += transform.forward * step;
	}

	void Hit(RaycastHit _hit) {
		if(!is_mine || _hit.transform.root == root) {
			return;
		}
		sc_man script_man = _hit.transform.root.GetComponent<sc_man>();
		sc_vehicle script_vehicle = _hit.transform.root.GetComponent<sc_vehicle>();
		if(script_man) {
			bool alive = !script_man.death;
			script_man.Damage(power, transform.forward * force);
			if(alive && script_man.death && root) {
				root.GetComponent<sc_man>().Kill();
			}
		} else if(script_vehicle) {
			script_vehicle.Damage(power);
		}
	}
}
