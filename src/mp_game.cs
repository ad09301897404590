using UnityEngine;

/// <summary>
/// The match on the object "MPgame": the teams and bases, the player's money and loadout, the
/// spawners of the bots and of the player, and the vehicle spawners' prefab. net comes from
/// PlayerPrefs "multiplayer".
/// </summary>
public class mp_game : MonoBehaviour {
	[HideInInspector] public bool net;
	public ClassTeam[] team;
	public mp_base[] bases;
	[HideInInspector] public bool open_shop;
	public int player_money;
	[HideInInspector] public int player_team;
	[HideInInspector] public int player_skin;
	public int player_health = 100;
	public int player_armor;
	public int player_weapon_0;
	public int player_weapon_1;
	[SerializeField] Transform player_prefab;
	// one spawner for each bot
	[SerializeField] ClassSpawnPlayer[] bots;
	[SerializeField] Vector3 spawn_size = new Vector3(1, 2, 1);
	[SerializeField] mp_spawn_vehicle[] spawn_vehicle;
	[SerializeField] Transform vehicle_prefab;
	[SerializeField] sc_start_game start_game;
	mp_spawn_player player_spawn;

	// before any Start: the spawners need the teams' bases, the vehicle prefab and their params
	void Awake() {
		net = PlayerPrefs.GetInt("multiplayer") != 0;
		for(int i = 0; i < bases.Length; i++) {
			if(bases[i].use) {
				team[bases[i].team].bases.Add(bases[i]);
			}
		}
		for(int i = 0; i < spawn_vehicle.Length; i++) {
			spawn_vehicle[i].vehicle_prefab = vehicle_prefab;
			spawn_vehicle[i].activate = true;
		}
		for(int i = 0; i < bots.Length; i++) {
			CreateSpawn(bots[i]);
		}
	}

	mp_spawn_player CreateSpawn(ClassSpawnPlayer _param) {
		GameObject spawn = new GameObject("spawn_player");
		BoxCollider zone = spawn.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = spawn_size;
		zone.center = new Vector3(0, spawn_size.y / 2, 0);
		mp_spawn_player script_spawn = spawn.AddComponent<mp_spawn_player>();
		script_spawn.script_mp_game = this;
		script_spawn.player_param = _param;
		return script_spawn;
	}

	/// <summary>
	/// Continue in the shop: the first time it creates the player's spawner from the loadout; it
	/// always closes the shop, which lets a waiting respawn go on.
	/// </summary>
	public void SpawnPlayerStart() {
		open_shop = false;
		if(player_spawn) {
			return;
		}
		ClassSpawnPlayer param = new ClassSpawnPlayer();
		param.player_prefab = player_prefab;
		param.team = player_team;
		param.health = player_health;
		param.armor = player_armor;
		param.weapon_0 = player_weapon_0;
		param.weapon_1 = player_weapon_1;
		param.player = true;
		player_spawn = CreateSpawn(param);
	}

	public void OpenShop() {
		open_shop = true;
		start_game.ActivateMenu(3);
	}
}
