using UnityEngine;
using System.Collections.Generic;

// The plain data classes that the scripts keep in their serialized fields.

[System.Serializable]
public class ClassPlayerInfo {
	public string name;
	public int kills;
	public int death;
	public int team;
}

/// <summary>
/// A row of sc_game's weapon table; a man carries a Clone() of it, with its model and bullets.
/// </summary>
[System.Serializable]
public class ClassWeapon {
	public string name;
	public Texture2D image;
	public int price;
	public int type;
	public Transform prefab;
	public Transform bullet;
	public float damage;
	public float bullet_speed;
	public float force;
	public float accuracy;
	public int bullets_count = 1;
	public float fire_rate;
	public float range;
	public int max_bullets;
	public int max_clips;
	public int bullets;
	public int clips;
	public AudioClip sound_shoot;
	public AudioClip sound_reload;
	[HideInInspector] public Transform transform;
	[HideInInspector] public Transform muzzle_flash;
	[HideInInspector] public Transform shoot_point;

	public ClassWeapon Clone() {
		return (ClassWeapon)MemberwiseClone();
	}
}

// type 0 armor, 1 health
[System.Serializable]
public class ClassEquipment {
	public string name;
	public Texture2D image;
	public int price;
	public int type;
}

// a seat: where a man gets in and where he sits
[System.Serializable]
public class ClassVehiclePlace {
	public Transform door_point;
	public Transform place_point;
	public bool hide;
	[HideInInspector] public Transform man;
	[HideInInspector] public bool use;
}

[System.Serializable]
public class ClassSpawnPlayer {
	public Transform player_prefab;
	public int team;
	public int health = 100;
	public int armor;
	public int weapon_0;
	public int weapon_1;
	public bool player;
}

[System.Serializable]
public class ClassPathPoint {
	public Vector3 _position;
	public int index;
	public float radius;
	public bool normal;
	public bool stop;
	public bool tunnel;
	public int target;
	public List<int> near_point;
}

[System.Serializable]
public class ClassTarget {
	public int index;
}

// the skins of one team
[System.Serializable]
public class ClassTexture {
	public Texture2D[] texture;
}

// the weapon indexes of one team
[System.Serializable]
public class ClassInt {
	public int[] value;
}

// a team: its tickets and the bases it spawns at
[System.Serializable]
public class ClassTeam {
	public int score;
	public List<mp_base> bases;
}

// a vehicle view: the camera mode and what it looks at
[System.Serializable]
public class ClassCameraType {
	public int num;
	public Transform target;
}
