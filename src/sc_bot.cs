/*
 * Drives a computer-controlled character by steering its sc_man component along path points toward
 * an enemy base and shooting at visible enemies. Start caches scene components, and one second
 * later AfterStart selects the weapon and schedules self-repeating Invoke loops: FindEnemy every
 * second, FindNearTarget and FindVehicle every 5–10 seconds, plus a single FindNearPoint. Update
 * aims and fires while enemy is set. Otherwise it walks toward point_position and calls NextPoint
 * on arrival to choose the next linked point.
 */
using UnityEngine;

public class sc_bot : MonoBehaviour
{
	public ClassPathPoint point;
	float timer_max = 1;
	float bot_timer_max = 5;
	sc_man script_man;
	
	public Vector3 target_pos;
	
	public Transform enemy;
	public sc_man script_man_enemy;
	
	public ClassTarget target;
	
	public int weapon_current;
	
	/// <summary>
	/// Random mode from 0 to 4; movement happens only when it is nonzero, so 0 makes the bot wait
	/// until bot_timer passes bot_timer_max.
	/// </summary>
	int doing = 0;
	float timer = 0;
	float bot_timer = 0;
	Vector3 point_position;
	public Vector3 target_position;
	
	bool have_point;
	
	public int old_point;

	sc_game script_game;
	mp_game script_mp_game;
	sc_path script_path;
	
	void Start()
	{
		script_game = GameObject.Find ("Game").GetComponent<sc_game>();
		script_mp_game = GameObject.Find ("MPgame").GetComponent<mp_game>();
		script_path = GameObject.Find ("Paths").GetComponent<sc_path>();
		script_man = GetComponent<sc_man>();
		
		Invoke ("AfterStart", 1f);
	}
	
	void AfterStart()
	{
		script_man.SelectWeapon(weapon_current);
		
		Invoke ("FindNearPoint", Random.Range (0.5f, 1f));
		Invoke ("FindNearTarget", Random.Range(5f, 10f));
		Invoke ("FindEnemy", Random.Range (0.5f, 1f));
		Invoke ("FindVehicle", Random.Range (5f, 10f));
		
		doing = Random.Range (0, 5);
		bot_timer_max = Random.Range (5f, 20f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (enemy)
		{
			Vector3 rotate = Quaternion.LookRotation( script_man_enemy.bip_target.position - transform.position + new Vector3(0, 1.7f, 0) ).eulerAngles;
				
			script_man.FireRotateTo(Functions.AngleSingle180(rotate.x), rotate.y);
			
			script_man.target_pos = script_man_enemy.bip_target.position;
			
			if (!script_man.fire)
			{
				// Firing starts only once the body's yaw is within 10 degrees of the aim yaw;
				// FindEnemy calls EndFire when no enemy remains.
				if (Functions.AngleSingle180Abs(transform.eulerAngles.y - rotate.y) < 10)
				{
					script_man.fire = true;
				}
			}
		}
		else
		{
			if (have_point)
			{
				
				Vector3 rotate = Quaternion.LookRotation(point_position - transform.position).eulerAngles;
				
				// Distance is measured on the horizontal plane, so the height of a ground-snapped
				// point does not stop the bot from arriving within 1 unit.
				float distance = Vector3.Distance (new Vector3(point_position.x, 0, point_position.z),
					new Vector3(transform.position.x, 0, transform.position.z));
			
				bot_timer += Time.deltaTime;
		
				if (bot_timer > bot_timer_max)
				{
					doing = Random.Range (0, 5);
					bot_timer_max = Random.Range (5f, 20f);
					bot_timer = 0f;
				}
		
				if (distance < 1)
				{
					// Once point_position has been set to target_position, the bot stays there
					// until FindNearTarget changes the target.
					if (point_position != target_position) NextPoint();
				}
				else
				{
					// Points marked stop, and mode 0, hold the bot in place.
					if (!point.stop && doing != 0)
					{
						script_man.Run(Vector3.forward, rotate.y, false);
					}
				}
			}
		}
	}
	
	public void FindNearTarget()
	{
		Invoke ("FindNearTarget", Random.Range(5f, 10f));
		
		float dist;
		
		// Bases farther than 10000 units are ignored.
		float min = 10000f;
		
		Transform loc = null;
		Transform nearLoc = null;
		
		if (script_mp_game.bases.Length > 0)
			for (int i = 0; i < script_mp_game.bases.Length; i++)
		{
			if (script_mp_game.bases[i].team != script_man.team)
			{
				loc = script_mp_game.bases[i].transform;
				dist = Vector3.Distance(transform.position, loc.position);
				
				if (dist < min)
				{
					min = dist;
					nearLoc = loc;
				}
			}
		}
		
		if (nearLoc)
		{
			// The integer Range overload gives an offset from -5 to 4 on x and z; the result is
			// raised 5 units and dropped onto the ground.
			target_position = nearLoc.position + new Vector3(Random.Range(-5, 5), 0, Random.Range(-5, 5));
			
			target_position = PositionNormal(target_position + new Vector3(0, 5, 0));
		}
	}
	
	public void FindNearPoint()
	{	
		bool find = false;
		
		float dist;
		// Points farther than 100 units are ignored; if none is close enough, have_point stays
		// false, and since this runs only once the bot never walks on its own.
		float min = 100;
		
		ClassPathPoint min_point = null;
				
		foreach(ClassPathPoint p in script_path.path)
		{
			dist = Vector3.Distance(transform.position, p._position);

			if (dist < min)
			{
				min = dist;
				min_point = p;
				find = true;
			}
		}

		if (find)
		{
			point = min_point;
			point_position = point._position + new Vector3(Random.Range(-point.radius, point.radius), 0, Random.Range(-point.radius, point.radius));
			
			if (point.normal) point_position = PositionNormal(point_position + new Vector3(0, 5, 0));
			
			have_point = true;
		}
	}
	
	void NextPoint()
	{
		if (point.near_point.Count <= 0) return;
		
		bool find_next = false;
		
		float angle;
		float minangle = 360f;
		
		float dist;
		int next = 0;
		int min_next = 0;
		
		// At the point tagged with the current target's index, the final leg goes straight to the
		// ground-snapped target_position.
		if (point.target != 0 && point.target == target.index)
		{
			if (point.normal) target_position = PositionNormal( target_position + new Vector3(0, 5, 0) );
			
			point_position = target_position;
			
			return;
		}
		
		// Ищем ближайшую точку к цели, из близких точек
		if (!point.tunnel)
		{
			foreach(int i in point.near_point)
			{
				// Chooses the neighbour whose direction from this point is closest in angle to the
				// direction toward target_position.
				angle = Vector3.Angle(script_path.path[i]._position - point._position, target_position - point._position);
				
				if (angle < minangle)
				{
					minangle = angle;
					
					min_next = i;
					
					find_next = true;
				}
			}
			
			if (find_next)
			{
				next = min_next;
			}
		}

		// Если не нашли, то random
		if (!find_next)
		{
			// Picks a random neighbour, shifting past the one just left with wraparound: with 3
			// neighbours and num 2 equal to old_point, num becomes 3 and then 0.
			int num = Random.Range(0, point.near_point.Count);
			
			if (point.near_point[num] == old_point)
			{
				num++;
			}
			
			if (num >= point.near_point.Count) num = 0;
			
			next = point.near_point[num];
		}
		
		old_point = point.index;
		
		point = script_path.path[next];
		
		point_position = point._position + new Vector3(Random.Range(-point.radius, point.radius), 0, Random.Range(-point.radius, point.radius));
		
		if (point.normal) point_position = PositionNormal(point_position + new Vector3(0, 5, 0));
		
		dist = Vector3.Distance(transform.position, target_position);
		
		// Near the target the bot pauses for 10–20 seconds.
		if (dist < 5)
		{
			doing = 0;
			bot_timer = 0f;
			bot_timer_max = Random.Range (10f, 20f);
		}
	}
	
	/// <summary>
	/// Casts 10 units down; callers raise the position by 5 first, so ground up to 5 above or below
	/// is found, otherwise the input is returned unchanged.
	/// </summary>
	Vector3 PositionNormal(Vector3 _position)
	{
		RaycastHit hit;
		
		Vector3 res_position = _position;
		
		if (Physics.Raycast(_position, Vector3.down, out hit, 10f))
		{
			res_position = hit.point;
		}
		
		return res_position;
	}
		
	void FindEnemy()
	{
		Invoke ("FindEnemy", 1f);
		
		sc_man script_loc;

		Transform loc = null;
		Transform nearLoc = null;
		
		
		float dist;
		float range = script_man.current_weapon.range;
		
		// The current enemy is kept if it is alive, in weapon range, and the eye-height line hits
		// it or its vehicle; otherwise all men are rescanned.
		if (enemy && script_man_enemy && script_man_enemy.health > 0)
		{
			dist = Vector3.Distance (enemy.position, transform.position);
			
			if (dist < range)
			{
				RaycastHit hitInfo;
				if (Physics.Linecast(transform.position + new Vector3(0, 1.7f , 0), script_man_enemy.bip_target.position, out hitInfo))
				{
					if (hitInfo.transform == enemy || hitInfo.transform.root == script_man_enemy.vehicle) return;
				}
			}
		}
		
		enemy = null;
		
		for (int i = 0; i < script_game.man.Count; i++)
		{
			loc = script_game.man[i];
			script_loc = loc ? loc.GetComponent<sc_man>() : null;
		
			if (loc && script_loc && script_loc.health > 0 && script_loc.team != script_man.team)
			{
				dist = Vector3.Distance (loc.position, transform.position);
				
				if (dist < range)
				{
					RaycastHit hitInfo;
					if (Physics.Linecast(transform.position + new Vector3(0, 1.7f , 0), script_loc.bip_target.position, out hitInfo))
					{
						if (hitInfo.transform == loc || hitInfo.transform.root == loc || hitInfo.transform.root == script_loc.vehicle)
						{
							nearLoc = loc;
							
							// Shrinking range to each accepted distance makes the nearest visible
							// enemy win.
							range = dist;
						}
					}
				}
			}
		}

		if (nearLoc)
		{
			enemy = nearLoc;
			script_man_enemy = enemy.GetComponent<sc_man>();
		}
		else
		{
			script_man.EndFire();
		}
	}
	
	void FindVehicle()
	{
		script_man.FindVehicle();
		
		Invoke ("FindVehicle", Random.Range (5f, 10f));
	}
}
