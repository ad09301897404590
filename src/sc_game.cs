using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's registry and tables, on the object "Game" beside sc_player: every man and vehicle,
/// the weapon table (0 none), the equipment, the sounds, and the pause of the menus.
/// </summary>
public class sc_game : MonoBehaviour {
	[HideInInspector] public List<Transform> man = new List<Transform>();
	[HideInInspector] public List<Transform> vehicle = new List<Transform>();
	public ClassWeapon[] weapon;
	public ClassEquipment[] equipment;
	public AudioClip[] sound_man_hit;
	public AudioClip[] sound_jump;
	public AudioClip[] sound_step_default;
	public AudioClip[] sound_step_metal;
	public AudioClip[] sound_step_wood;
	public AudioClip[] sound_step_water;
	public AudioClip[] sound_add_weapon;
	public AudioClip[] sound_select_weapon;
	public AudioClip[] sound_death;
	[HideInInspector] public bool pause;
	[HideInInspector] public bool net;

	void Awake() {
		net = PlayerPrefs.GetInt("multiplayer") != 0;
	}

	public void AddPlayer(Transform _man) {
		if(!man.Contains(_man)) {
			man.Add(_man);
		}
	}
}
