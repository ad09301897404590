/*
 * Each frame while a man sits in seat 1, FindEnemy picks the nearest living man of another team
 * that is closer than range and in view of turret_point. Update then turns the turret toward him
 * and sets fire, and root becomes the gunner so that kills go to him. When no enemy is found, fire
 * is cleared and the turret holds its last yaw.
 */
using UnityEngine;

/// <summary>
/// A bot gunner in seat 1: it turns the turret to the nearest enemy it can see and fires. It stops
/// when seat 1 is left.
/// </summary>
public class sc_turret_bot : MonoBehaviour {
	[SerializeField] float range = 80;
	sc_vehicle script_vehicle;
	sc_turret script_turret;
	sc_game script_game;

	void Awake() {
		script_vehicle = GetComponent<sc_vehicle>();
		script_turret = GetComponent<sc_turret>();
		script_game = GameObject.Find("Game").GetComponent<sc_game>();
	}

	void Update() {
		Transform gunner = script_vehicle.place[1].man;
		// With no gunner, the bot clears fire and turns itself off, so the turret stops shooting
		// for an empty seat.
		if(!script_vehicle.place[1].use || !gunner) {
			script_turret.fire = false;
			enabled = false;
			return;
		}
		Transform enemy = FindEnemy(gunner.GetComponent<sc_man>().team);
		// Converting the Transform to bool sets fire only when an enemy was found.
		script_turret.fire = enemy;
		if(enemy) {
			script_turret.root = gunner;
			// This is the yaw of the line from the muzzle to the enemy's position.
			script_turret.TurretRotate(Quaternion.LookRotation(enemy.position - script_turret.turret_point.position).eulerAngles.y);
		}
	}

	Transform FindEnemy(int _team) {
		Transform found = null;
		// min starts at range, so only men closer than range qualify, and each man found narrows
		// it to his distance.
		float min = range;
		foreach(Transform man in script_game.man) {
			sc_man script_man = man ? man.GetComponent<sc_man>() : null;
			if(!script_man || !man.gameObject.active || script_man.health <= 0 || script_man.team == _team) {
				continue;
			}
			float dist = Vector3.Distance(man.position, transform.position);
			RaycastHit hit;
			if(dist < min && Physics.Linecast(script_turret.turret_point.position, script_man.bip_target.position, out hit)) {
				// The line must first strike the man himself or, when he is seated, his vehicle. A
				// wall or another object struck first means he is out of sight.
				if(hit.transform.root == man || script_man.doing == sc_man.EnumDoing.sit_vehicle && hit.transform.root == script_man.vehicle) {
					min = dist;
					found = man;
				}
			}
		}
		return found;
	}
}
