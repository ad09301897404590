using UnityEngine;

/// <summary>
/// A capture point. Men of another team near it lower attack_index; at 0 the base leaves its team
/// and turns to the attackers. Men of its own team raise it; at 100 it is in use and its team spawns
/// at its spawn_player points.
/// </summary>
public class mp_base : MonoBehaviour {
	public int team;
	public bool use;
	public int attack_index;
	public bool can_attack = true;
	public float attack_distance = 10;
	public Transform flag;
	public Transform[] spawn_player;
	// attack_index change of one AttackBase call (sc_man calls it every 0.5 s)
	[SerializeField] int attack_step = 5;

	public void AttackBase(int _team) {
		mp_game script_mp_game = GameObject.Find("MPgame").GetComponent<mp_game>();
		if(_team != team) {
			attack_index -= attack_step;
			if(attack_index <= 0) {
				attack_index = 0;
				if(use) {
					script_mp_game.team[team].bases.Remove(this);
					use = false;
				}
				team = _team;
			}
		} else if(attack_index < 100) {
			attack_index += attack_step;
			if(attack_index >= 100) {
				attack_index = 100;
				use = true;
				script_mp_game.team[team].bases.Add(this);
			}
		}
	}
}
