using UnityEngine;

/// <summary>
/// Creates one character, a player or a bot, at a random spawn point of a random base of its team.
/// Later respawns reuse the same object.
/// </summary>
public class mp_spawn_player : Photon.MonoBehaviour											// спавн игрока
{
	/// <summary>
	/// Any collider staying in the trigger sets this false and blocks creation.
	/// </summary>
	[SerializeField] bool can_create = true;												// нет игроков в спавн зоне

	[SerializeField] float respawn_time = 5;

	[SerializeField] GUIStyle gui_style;

	bool respawn; float respawn_timer;
	
	Transform player_transform;

    public ClassSpawnPlayer player_param;

	[HideInInspector] public mp_game script_mp_game;
	
	void Start() 
	{
		Spawn();

		respawn_timer = respawn_time;
	}

	void Update() 
	{
		if(respawn)
		{
			respawn_timer -= Time.deltaTime;

			if(respawn_timer <= 0)
			{
				ReSpawn();

				respawn = false;
				respawn_timer = respawn_time;
			}
		}
	}

	void OnTriggerStay(Collider _collision)
	{
		can_create = false;
	}	
	
	void OnTriggerExit(Collider _collision)
	{
		can_create = true;
	}

	public void Spawn()																		// вызов создания нового игрока
	{
		can_create = true;

		FindSpawnPoint();

		// The 0.1 s delay lets trigger callbacks at the new point clear can_create before
		// CreatePlayer checks it.
		Invoke("CreatePlayer", 0.1f);
	}

	void CreatePlayer()
	{
		if(can_create)																		// нет игроков в спавн зоне		
		{
			if(script_mp_game.net)															// по сети
			{
				// PhotonNetwork.Instantiate looks the prefab up by name, so it must be loadable
				// from a Resources folder.
				player_transform = PhotonNetwork.Instantiate(player_param.player_prefab.name, transform.position, transform.rotation, 0).transform;
			}
			else	// не по сети
			{
				player_transform = Instantiate(player_param.player_prefab, transform.position, transform.rotation) as Transform;
			}
            
			sc_man script_man = player_transform.GetComponent<sc_man>();
			script_man.script_spawn = this;													// ссылка на скрипт спавна
			
			// параметры игрока 
			script_man.team = player_param.team;											// команда
			script_man.player_info.team = player_param.team;								// команда
			script_man.health_max = player_param.health;									// здоровье
			script_man.armor_max = player_param.armor;										// броня
			
			script_man.weapon_0 = player_param.weapon_0;									// оружие, первый слот
			script_man.weapon_1 = player_param.weapon_1;									// оружие, второй слот
			
			script_man.player = player_param.player;										// игрок или AI
			
			if(!player_param.player)														// AI
			{
				player_transform.gameObject.AddComponent<sc_bot>();							// добавление script bot
			}

			// Disabling stops the Update countdown until ReSpawnTime enables it again.
			enabled = false;
		}
		else
		{
			// When the point is occupied, Spawn runs again and picks a new random point.
			Invoke("Spawn", 0.1f);
		}
	}

	/// <summary>
	/// Starts the countdown: with respawn_time 5, Update calls ReSpawn after about 5 s. Players
	/// also get the shop after 3 s.
	/// </summary>
	public void ReSpawnTime()																// задержка при респавне
	{
			respawn = true;
			enabled = true;

			FindSpawnPoint();

			if(player_param.player)															// игрок
			{
				Invoke("OpenShop", 3);														// открытие магазина
			}
	}
	
	public void ReSpawn()                                                                   // вызов пересоздания нового игрока
    {
		can_create = true;
		
		FindSpawnPoint();
		
		Invoke("ReSpawnPlayer", 0.1f);
	}
	
	public void ReSpawnPlayer()                                                             // пересоздание нового игрока
    {
		// A player is held back while the shop is open and retried every 0.1 s. Bots are not held
		// back.
		if(can_create && (player_transform != null) && (!player_param.player || !script_mp_game.open_shop))		
		// нет игроков в спавн зоне, трансформ не пустой, не игрок или не открыт магазин	
		{
			// перемещение
			player_transform.position = transform.position;
			player_transform.eulerAngles = transform.eulerAngles;
			
			if(player_param.player)															// игрок
			{		
				// The loadout chosen in mp_game is copied into player_param for the respawned
				// player.
				player_param.health = script_mp_game.player_health;							// здоровье
				player_param.armor = script_mp_game.player_armor;							// броня
				
				player_param.weapon_0 = script_mp_game.player_weapon_0;						// оружие, первый слот
				player_param.weapon_1 = script_mp_game.player_weapon_1;						// оружие, второй слот
			}
					
			
			if(script_mp_game.net)															// по сети
			{
				// The RPC goes to all clients so every copy is reactivated at the spawn position.
				player_transform.GetComponent<PhotonView>().RPC("ActivateTrue", PhotonTargets.All, transform.position);
			}
			else	// не по сети
			{
				player_transform.GetComponent<sc_man>().ActivateTrue(transform.position);
			}
			
			enabled = false;
		}
		else
		{
			Invoke("ReSpawn", 0.1f);      
		}
	}
	
	void FindSpawnPoint()                                                                   // определение позиции спавна
    {
		// The team index must be valid, and the team needs at least one base with at least one
		// point. Random.Range excludes the upper bound, so an empty list gives an out-of-range
		// index.
		mp_base mp_base = script_mp_game.team[player_param.team].bases[Random.Range(0, script_mp_game.team[player_param.team].bases.Count)];     // выбор базы
		
		transform.position = mp_base.spawn_player[Random.Range(0, mp_base.spawn_player.Length)].position;	// выбор точки
	}

	void OpenShop()
	{
		script_mp_game.OpenShop();
	}
	
	void OnGUI()
	{
		if(player_param.player)																// игрок
		{
			if(!script_mp_game.open_shop)													// магазин не открыт
			{
				// The cast truncates, so 4.7 s shows as 4.
				GUI.Label(new Rect(Screen.width / 2, Screen.height / 2, 100, 100), ((int)respawn_timer).ToString(), gui_style);
			}
		}
	}
}
