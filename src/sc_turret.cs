/*
 * Other scripts drive the gun: they set fire and root and call TurretRotate, as sc_turret_bot
 * does, while Update counts time and spawns at most one bullet each fire_rate seconds for as long
 * as fire stays set, so the shots come from turret_point along its facing.
 */
using UnityEngine;

/// <summary>
/// A vehicle's gun: TurretRotate turns it to a yaw, and while fire is set it shoots sc_bullets from
/// turret_point, credited to root.
/// </summary>
public class sc_turret : MonoBehaviour {
	[HideInInspector] public Transform target;
	public Transform turret;
	public Transform turret_point;
	[HideInInspector] public bool fire;
	[HideInInspector] public Transform root;
	[SerializeField] Transform bullet;
	[SerializeField] float fire_rate = 0.3f;
	[SerializeField] float damage = 40;
	[SerializeField] float bullet_speed = 150;
	[SerializeField] float force = 2;
	float fire_timer;

	[PunRPC]
	public void TurretRotate(float _rotation_y) {
		// Only the world yaw is replaced; the turret keeps its own pitch and roll.
		turret.eulerAngles = new Vector3(turret.eulerAngles.x, _rotation_y, turret.eulerAngles.z);
	}

	void Update() {
		// The timer keeps counting while fire is off, so the first shot after fire is set comes at
		// once. At most one bullet is spawned per frame, so a fire_rate shorter than a frame still
		// gives only one shot a frame.
		fire_timer += Time.deltaTime;
		if(fire && fire_timer >= fire_rate) {
			fire_timer = 0;
			Shoot();
		}
	}

	void Shoot() {
		// When connected, the bullet is spawned through the network by its prefab's name, so
		// bullet must name a prefab that PhotonNetwork.Instantiate can load from Resources.
		bool net = PhotonNetwork.connected;
		Transform bullet_temp;
		if(net) {
			bullet_temp = PhotonNetwork.Instantiate(bullet.name, turret_point.position, turret_point.rotation, 0).transform;
		} else {
			bullet_temp = Instantiate(bullet, turret_point.position, turret_point.rotation) as Transform;
		}
		sc_bullet script_bullet = bullet_temp.GetComponent<sc_bullet>();
		script_bullet.root = root;
		script_bullet.power = damage;
		script_bullet._speed = bullet_speed;
		script_bullet.force = force;
		// The spawning client marks its own bullet, and sc_bullet applies damage only from such a
		// bullet.
		script_bullet.is_mine = true;
		script_bullet.net = net;
	}
}
