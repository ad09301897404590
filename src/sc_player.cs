/*
 * Turns keyboard, mouse, on-screen button and joystick input into commands for the controlled
 * character (sc_man), or for the vehicle it sits in, and copies that character's state onto HUD
 * labels every frame. Start reads the multiplayer preference and looks up the camera, game and
 * character scripts. Update then branches on whether the character is seated, sending driving
 * input to sc_vehicle directly or through a Photon RPC when net is set. Aim reschedules itself
 * every 0.1 s and stores a target in the shared enemy field, which Update uses to pull the camera
 * while firing and OnGUI uses to draw a marker. The public Player, SitVehicle and Death methods
 * switch the controlled body, camera mode and control panels.
 */
using UnityEngine;

public class sc_player : MonoBehaviour {
	public Transform player;
	public Transform man_controll;
	public Transform car_controll;
	/// <summary>
	/// Optional; Update only reads it when it is assigned.
	/// </summary>
	[SerializeField] private in_joystick joystick;
	[SerializeField] private gui_button2 but_fire;
	[SerializeField] private gui_button2 but_fire2;
	[SerializeField] private gui_button2 next_weapon;
	[SerializeField] private gui_button2 prev_weapon;
	[SerializeField] private gui_button2 but_aim;
	[SerializeField] private gui_button2 but_use;
	[SerializeField] private gui_button2 but_run;
	[SerializeField] private gui_button2 but_left;
	[SerializeField] private gui_button2 but_right;
	[SerializeField] private gui_button2 but_forward;
	[SerializeField] private gui_button2 but_back;
	[SerializeField] private gui_label label_health;
	[SerializeField] private gui_label label_armor;
	[SerializeField] private gui_label label_bullets;
	[SerializeField] private gui_label label_weapon_name;
	[SerializeField] private gui_label label_weapon_image;
	[SerializeField] private gui_label label_flag;
	[SerializeField] private gui_label label_cross;
	/// <summary>
	/// Index 0 is the turret crosshair and index 1 the enemy marker, so OnGUI needs at least two
	/// entries.
	/// </summary>
	[SerializeField] private Texture2D[] cross_texture;
	/// <summary>
	/// Both flag arrays are indexed by the nearby base's team number.
	/// </summary>
	[SerializeField] private Texture2D[] flag_texture;
	[SerializeField] private Color32[] flag_color;
	[HideInInspector] public Transform camera_transform;
	[HideInInspector] public Transform camera_children;
	[HideInInspector] public bool mobile;
	/// <summary>
	/// Start overwrites this from PlayerPrefs, so the Inspector value does not survive into play.
	/// </summary>
	[SerializeField] public bool net;
	/// <summary>
	/// Fire state stays on until 3 seconds after the last trigger or aim input; fire_timer counts
	/// that time.
	/// </summary>
	private bool fire = false;
	private bool draw_turret_cross = false;
	private float fire_timer = 0;
	/// <summary>
	/// World point where the turret crosshair is drawn.
	/// </summary>
	private Vector3 cross_position;
	/// <summary>
	/// Smoothed vehicle control kept across frames for the Lerp: x is throttle, y is steering.
	/// </summary>
	private Vector2 move;
	/// <summary>
	/// Set by Aim, and null when no target qualifies.
	/// </summary>
	private Transform enemy;
	[HideInInspector] public sc_man script_man;
	private sc_camera script_camera;
	private sc_game script_game;
	
	// Use this for initialization
	void Start () {
		// A missing key reads as 0, which means offline play.
		if(PlayerPrefs.GetInt("multiplayer") == 0) {
			net = false;
		} else {
			net = true;
		}
		camera_transform = GameObject.Find("Camera").transform;
		camera_children = camera_transform.FindChild("camera_child");
		script_camera = camera_transform.GetComponent<sc_camera>();
		script_game = GetComponent<sc_game>();
		// Without an assigned player, script_man stays null and Update does nothing until Player
		// is called.
		if(player) {
			script_man = player.GetComponent<sc_man>();
		}
		mobile = script_camera.mobile;
		// Aim re-invokes itself, so this one call keeps target selection running.
		Invoke("Aim", 0.1f);
	}
	void Update () {
		// Nothing is processed while paused or while there is no controlled character.
		if(!script_game.pause && player && script_man) {
			label_health.text = script_man.health.ToString();
			label_armor.text = script_man.armor.ToString();

			// Labels hide at zero or below and show again when positive; checking enabled first
			// means the flag is only written when it changes.
			if(script_man.health <= 0 && label_health.enabled) {
				label_health.enabled = false;
			} else if(script_man.health > 0 && !label_health.enabled) {
				label_health.enabled = true;
			}
			if(script_man.armor <= 0 && label_armor.enabled) {
				label_armor.enabled = false;
			} else if(script_man.armor > 0 && !label_armor.enabled) {
				label_armor.enabled = true;
			}
			if(script_man.near_base) {
				if(!label_flag.enabled) {
					label_flag.enabled = true;
				}
				label_flag.text = script_man.near_base.attack_index + "%";
				label_flag.texture = flag_texture[script_man.near_base.team];
				label_flag.gui_style.normal.textColor = flag_color[script_man.near_base.team];
			} else if(label_flag.enabled) {
				label_flag.enabled = false;
			}
			// With an empty weapon list the ammo and weapon labels keep their previous values.
			if(script_man.weapon.Count > 0) {
				label_bullets.text = script_man.weapon[script_man.weapon_index].bullets + " / " + script_man.weapon[script_man.weapon_index].clips;
				label_weapon_name.text = script_man.current_weapon.name;
				label_weapon_image.texture = script_man.current_weapon.image;
			}
			if(script_man.doing == sc_man.EnumDoing.sit_vehicle) {
				sc_vehicle script_vehicle = script_man.vehicle.GetComponent<sc_vehicle>();
				PhotonView photon = script_man.vehicle.GetComponent<PhotonView>();
				// Only seat 0, the driver's seat, drives the vehicle.
				if(script_man.place_num == 0) {
					if (mobile) {
						Vector2 move_key;
						// Forward wins over back and left over right when both are pressed.
						if(but_forward.pressed) {
							move_key.x = 1;
						} else if(but_back.pressed) {
							move_key.x = -1;
						} else {
							move_key.x = 0;
						}
						if(but_left.pressed) {
							move_key.y = -1;
						} else if(but_right.pressed) {
							move_key.y = 1;
						} else {
							move_key.y = 0;
						}
						// Throttle moves toward its target eight times faster than steering; at 60
						// fps the Lerp factors are about 0.67 and 0.083 per frame.
						move.x = Mathf.Lerp(move.x, move_key.x, 40*Time.deltaTime);
						move.y = Mathf.Lerp(move.y, move_key.y, 5*Time.deltaTime);
						if(net) {
							// PhotonTargets.All includes this client, so the local vehicle also
							// receives its control through the RPC.
							photon.RPC("SetControl",PhotonTargets.All, move.x, move.y);
						} else {
							script_vehicle.SetControl(move.x, move.y);
						}
					} else {
						if(net) {
							// Desktop passes the raw Vertical axis as throttle and Horizontal as
							// steering every frame.
							photon.RPC("SetControl",PhotonTargets.All, Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"));
						} else {
							script_vehicle.SetControl(Input.GetAxis("Vertical"), Input.GetAxis("Horizontal"));
						}
					}
				}
				if(Input.GetKeyUp(KeyCode.E) || but_use.down_pressed) {
					script_man.OutVehicle();
					// Clearing vehicle makes the turret check below fail this frame.
					script_man.vehicle = null;
				}
				if(script_man.vehicle && script_man.vehicle.GetComponent<sc_turret>()) {
					// && binds tighter than ||, so the gunner in seat 1 aims the turret, or the
					// driver does when seat 1 is empty.
					if(script_man.place_num == 0 && !script_vehicle.place[1].man ||script_man.place_num == 1) {
						sc_turret script_turret = script_man.vehicle.GetComponent<sc_turret>();
						script_turret.target = enemy;
						if(script_game.net) {
							// AllBuffered keeps the call in Photon's buffer, so players who join
							// later also receive it.
							photon.RPC("TurretRotate",PhotonTargets.AllBuffered, camera_transform.eulerAngles.y);
						} else {
							script_turret.TurretRotate(camera_transform.eulerAngles.y);
						}
						RaycastHit hit;
						Vector3 target;
						// The crosshair goes at the first hit within 100 units ahead of
						// turret_point, or at the point 100 units ahead.
						if (Physics.Raycast (script_turret.turret_point.position, script_turret.turret_point.TransformDirection (Vector3.forward), out hit, 100)){
							target = hit.point;
						} else {
							target = script_turret.turret_point.TransformPoint(new Vector3(0,0,100));
						}
						cross_position = Vector3.Lerp(cross_position, target, 10*Time.deltaTime);
						// Left mouse fires on desktop; either fire button fires on mobile.
						if(Input.GetKey(KeyCode.Mouse0) && !mobile || (but_fire.pressed || but_fire2.pressed) && mobile) {
							script_turret.fire = true;
							script_turret.root = player;
						} else {
							script_turret.fire = false;
						}
						// On mobile the aim button toggles between vehicle cameras 0 and 1; on
						// desktop holding right mouse selects camera 1, and releasing it, or
						// releasing left mouse while right is up, returns to 0.
						if(mobile) {
							if(but_aim.down_pressed) {
								if(script_camera.index == 0) {
									script_camera.NextCameraVehicle(true, 1, false);
								} else if(script_camera.index == 1) {
									script_camera.NextCameraVehicle(true, 0, false);
								}
							}
						} else {
							if(Input.GetKey(KeyCode.Mouse1)) {
								script_camera.NextCameraVehicle(true, 1, false);
							}
							if(Input.GetKeyUp(KeyCode.Mouse1) || (Input.GetKeyUp(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))) {
								script_camera.NextCameraVehicle(true, 0, false);
							}
						}

						cross_position = target;
						draw_turret_cross = true;
					} else {
						draw_turret_cross = false;
					}
				} else {
					draw_turret_cross = false;
				}
			} else if(script_man.doing != sc_man.EnumDoing.sit_vehicle && script_man.enabled) {
				// This local Vector3 hides the vehicle control field of the same name.
				Vector3 move = Vector3.zero;
				// Each of the four axis checks may call Run, so diagonal input calls Run twice per
				// frame with the same vector; Vertical and Horizontal both positive give (1,0,1)
				// from this block and from the Horizontal > 0 block.
				if(Input.GetAxis("Vertical") > 0) {
					move = Vector3.forward;
					if(Input.GetAxis("Horizontal") > 0) {
						move = new Vector3(1,0,1);
					} else if(Input.GetAxis("Horizontal") < 0) {
						move = new Vector3(-1,0,1);
					}
					script_man.Run(move, camera_transform.eulerAngles.y, false);
				}
				if(Input.GetAxis("Vertical") < 0) {
					move = Vector3.back;
					if(Input.GetAxis("Horizontal") > 0) {
						move = new Vector3(1,0,-1);
					} else if(Input.GetAxis("Horizontal") < 0) {
						move = new Vector3(-1,0,-1);
					}
					script_man.Run(move, camera_transform.eulerAngles.y, false);
				}
				if(Input.GetAxis("Horizontal") > 0) {
					move = Vector3.right;
					if(Input.GetAxis("Vertical") > 0) {
						move = new Vector3(1,0,1);
					} else if(Input.GetAxis("Vertical") < 0) {
						move = new Vector3(1,0,-1);
					}
					script_man.Run(move, camera_transform.eulerAngles.y, false);
				}
				if(Input.GetAxis("Horizontal") < 0) {
					move = Vector3.left;
					if(Input.GetAxis("Vertical") > 0) {
						move = new Vector3(-1,0,1);
					} else if(Input.GetAxis("Vertical") < 0) {
						move = new Vector3(-1,0,-1);
					}
					script_man.Run(move, camera_transform.eulerAngles.y, false);
				}
				if(Input.GetKey(KeyCode.LeftShift)) {
					script_man.runing = true;
				}
				if(Input.GetKeyUp(KeyCode.LeftShift)) {
					script_man.runing = false;
				}
				if(Input.GetKeyUp(KeyCode.Space)) {
					script_man.Jump();
				}
				// Toggles speed_run between 1 and 2; any value other than 1 becomes 1.
				if(Input.GetKeyUp(KeyCode.LeftControl) || but_run.down_pressed) {
					if(script_man.speed_run != 1) {
						script_man.speed_run = 1;
					} else {
						script_man.speed_run = 2;
					}
				}
				// On foot the use key looks for a vehicle; while seated the same key leaves it.
				if(Input.GetKeyUp(KeyCode.E) || but_use.down_pressed) {
					script_man.FindVehicle();
				}
				
				// K hurts the player in development builds only.
				if(Debug.isDebugBuild && Input.GetKeyUp(KeyCode.K)) {
					script_man.Damage(60, Vector3.zero);
				}
				
				// Scroll up or next selects the next weapon, otherwise scroll down or previous the
				// previous one; at most one change per frame.
				if(Input.GetAxis("Mouse ScrollWheel") > 0 || next_weapon.down_pressed) {
					script_man.NextWeapon();
				} else if(Input.GetAxis("Mouse ScrollWheel") < 0 || prev_weapon.down_pressed) {
					script_man.PreviousWeapon();
				}
				if(joystick) {
					if(joystick.GetDirection().magnitude > 0) {
						// Joystick y is negated into z for the movement vector.
						script_man.Run(new Vector3(joystick.GetDirection().x, 0, -joystick.GetDirection().y), camera_transform.eulerAngles.y, false);
					}
				}
				if(script_man.weapon.Count > 0) {
					RaycastHit hit;
					Vector3 target;
					// The aim ray starts at camera_child and reaches 5000 units; on a miss the
					// target is 500 units ahead.
					if (Physics.Raycast (camera_children.position, camera_children.TransformDirection(Vector3.forward), out hit, 5000)){
						target = hit.point;
					} else {
						target = camera_children.TransformPoint(new Vector3(0,0,500));
					}
					// Firing starts the fire state, restarts its timer and gives the character the
					// world target.
					if(Input.GetKey(KeyCode.Mouse0) && !mobile || (but_fire.pressed || but_fire2.pressed) && mobile) {						
						fire = true;
						fire_timer = 0;
						script_man.target_pos = target;
						script_man.fire = true;
					}

				}
				// Switching to the aiming camera also enters fire state, so the character turns
				// toward the camera.
				if(mobile) {
					if(but_aim.down_pressed) {
						if(script_camera.index == 0) {
							script_camera.NextCamera(true, 1);
							fire = true;
							fire_timer = 0;
						} else if(script_camera.index == 1) {
							script_camera.NextCamera(true, 0);
						}
					}
				} else {
					if(Input.GetKey(KeyCode.Mouse1)) {
						script_camera.NextCamera(true, 1);
						fire = true;
						fire_timer = 0;
					}
					if(Input.GetKeyUp(KeyCode.Mouse1) || (Input.GetKeyUp(KeyCode.Mouse0) && !Input.GetKey(KeyCode.Mouse1))) {
						script_camera.NextCamera(true, 0);
					}
				}
				if(fire) {
					fire_timer += Time.deltaTime;
					script_man.FireRotateTo(script_camera.rotate_y, camera_transform.eulerAngles.y);
					// Fire state ends 3 seconds after the last reset, or at once when the
					// character starts going to a vehicle.
					if(fire_timer > 3 || script_man.doing == sc_man.EnumDoing.go_to_vehicle) {
						fire_timer = 0;
						fire = false;
						script_man.EndFire();
					}
				}
			}
			// While firing with a target, camera yaw turns toward the enemy's bip_target at a
			// Slerp rate of deltaTime, and pitch closes 5 percent of the gap per frame.
			if(enemy && fire) {
				Quaternion target = Quaternion.LookRotation(enemy.GetComponent<sc_man>().bip_target.position - camera_children.position);
				camera_transform.eulerAngles = new Vector3(camera_transform.eulerAngles.x, Quaternion.Slerp(camera_transform.rotation, target, 1 * Time.deltaTime).eulerAngles.y, camera_transform.eulerAngles.z);
				script_camera.rotate_y = Quaternion.Slerp(Quaternion.Euler(script_camera.rotate_y,0,0), target, 0.05f).eulerAngles.x;
			}
		}
	}

	/// <summary>
	/// Rescheduling first keeps the 0.1 s loop alive even if the scan below throws. A candidate
	/// must be another living, active man on a different team within 100 units, with a clear line
	/// of sight. The yaw offset from Functions.Angle180Abs starts with a bound of 10 and each
	/// accepted candidate lowers it, so the smallest offset wins.
	/// </summary>
	void Aim() {
		Invoke("Aim", 0.1f);
		Transform found = null;
		Transform found_min = null;
		float rot_min = 10;
		// Cleared each pass, so a target that stops qualifying is dropped within 0.1 s.
		enemy = null;
		for(int i = 0; i < script_game.man.Count; i++) {
			found = script_game.man[i];
			sc_man script_man_found = found.GetComponent<sc_man>();
			if(script_man && found && found != player && found.gameObject.active && found.GetComponent<sc_man>().health > 0 && script_man_found.team != script_man.team) {
				float dist = Vector3.Distance(found.position, player.position);

				bool raycast;
				RaycastHit hit;
				// The line runs from 2 units above the player to 1.3 units above the candidate; it
				// only counts when the first thing hit belongs to the candidate or its vehicle, so
				// walls block selection.
				raycast = Physics.Linecast(player.position+new Vector3(0,2,0), found.position+new Vector3(0,1.3f,0), out hit);
				Vector3 found_rot = Quaternion.LookRotation(found.position - camera_transform.position).eulerAngles;
				Vector3 rotate_dist = Functions.Angle180Abs(found_rot - camera_transform.eulerAngles);
				if(dist < 100 && rotate_dist.y < rot_min && raycast) {
					if(hit.transform.root == found || hit.transform.root == found.GetComponent<sc_man>().vehicle) {
						rot_min = rotate_dist.y;
						found_min = found;
					}
				}
			}
		}
		if(found_min) {
			enemy = found_min;
		}
	}

	/// <summary>
	/// Points the camera at the new body and marks its sc_man as the player and the viewed
	/// character.
	/// </summary>
	public void Player(Transform _player) {
		player = _player;
		GameObject.Find("Camera").transform.GetComponent<sc_camera>().target = _player;
		if(player) {
			script_man = player.GetComponent<sc_man>();
		}
		script_man.player = true;
		script_man.player_view = true;

	}
	public void CameraCharacter() {
		script_camera.NextCamera(true, 0);
		script_camera.target = player;
	}
	/// <summary>
	/// Uses the vehicle's first camera_type entry and falls back to the player when that entry has
	/// no target; script_man.vehicle must be set.
	/// </summary>
	public void CameraVehicle() {
		sc_vehicle script_vehicle = script_man.vehicle.GetComponent<sc_vehicle>();
		script_camera.NextCameraVehicle(true, script_vehicle.camera_type[0].num, true);
		Transform target = script_vehicle.camera_type[0].target;
		if(target) {
			script_camera.target = target;
		} else {
			script_camera.target = player;    
		}
	}
	/// <summary>
	/// Entering swaps the on-foot panel for the vehicle panel and hides the crosshair label;
	/// leaving reverses this.
	/// </summary>
	public void SitVehicle(bool _sit) {
		if(_sit) {
			CameraVehicle();
			man_controll.gameObject.SetActive(false);
			car_controll.gameObject.SetActive(true);
			label_cross.enabled = false;
		} else {
			CameraCharacter();
			man_controll.gameObject.SetActive(true);
			car_controll.gameObject.SetActive(false);
			label_cross.enabled = true;
		}
	}
	/// <summary>
	/// Restores on-foot camera and controls like leaving a vehicle, and also clears the turret
	/// crosshair.
	/// </summary>
	public void Death() {
		CameraCharacter();
		man_controll.gameObject.SetActive(true);
		car_controll.gameObject.SetActive(false);
		label_cross.enabled = true;
		draw_turret_cross = false;
	}

	void OnGUI () {
		if(!script_game.pause && script_man) {
			// Markers are drawn only on foot or in a vehicle that has a turret.
			if(script_man.doing != sc_man.EnumDoing.sit_vehicle || (script_man.vehicle && script_man.vehicle.GetComponent<sc_turret>())) {
				if(enemy) {
					// Marker size follows screen size; 1920 x 1080 gives 90 pixels.
					float size = (Screen.width + Screen.height)*0.03f;
					Vector3 pos = Camera.main.WorldToScreenPoint(enemy.position+new Vector3(0,1,0));
					Vector3 relative = Camera.main.transform.InverseTransformPoint(enemy.position+new Vector3(0,1,0));
					// Points behind the camera have z <= 0 and are skipped. The y flip turns
					// screen coordinates, measured from the bottom, into GUI coordinates, measured
					// from the top.
					if(relative.z > 0) {
						GUI.DrawTexture(new Rect(pos.x - size/2, Screen.height - pos.y - size/2, size, size), cross_texture[1]);
					}
				}
				if(draw_turret_cross) {
					// Integer division; a 1920-pixel-wide screen gives 96.
					float size = Screen.width/20;
					Vector3 pos = Camera.main.WorldToScreenPoint(cross_position);
					Vector3 relative = Camera.main.transform.InverseTransformPoint(cross_position);
					if(relative.z > 0) {
						GUI.DrawTexture(new Rect(pos.x - size/2, Screen.height - pos.y - size/2, size, size), cross_texture[0]);
					}
				}
			}
			
		}
	}
}
