/*
 * Runs the menus shown before spawning: team choice is menu 1, skin choice menu 2 and the shop
 * menu 3, and menu 0 starts play and spawns the player. Each choice is written to fields of
 * mp_game: team, skin, two weapon slots, money, armor and health. ActivateMenu pauses the game and
 * disables the camera and mobile input for any index other than 0. In the shop, clicking an item
 * opens a confirm window when it is affordable and a no-money window otherwise; confirming checks
 * the money again before charging.
 */
using UnityEngine;

public class sc_start_game : MonoBehaviour {
	/// <summary>
	/// Element i is active only when menu_index equals i; null entries are skipped.
	/// </summary>
	[SerializeField] private Transform[] menu;
	[SerializeField] private Transform window_buy;
	[SerializeField] private Transform window_no_money;
	
	/// <summary>
	/// One texture set per team, indexed by player_team.
	/// </summary>
	[SerializeField] private ClassTexture[] skin;
	[SerializeField] private gui_button skin_but_continue;
	[SerializeField] private gui_button skin_but_back;
	[SerializeField] private gui_button weap_but_continue;
	[SerializeField] private gui_button weap_but_back;
	[SerializeField] private gui_inventory weap_scroll_weapon_0;
	[SerializeField] private gui_inventory weap_scroll_weapon_1;
	[SerializeField] private gui_inventory weap_scroll_equipment;
	[SerializeField] private gui_button win_but_buy;
	[SerializeField] private gui_button win_but_back;
	[SerializeField] private gui_button win_but_nomoney;
	[SerializeField] private gui_button but_ct;
	[SerializeField] private gui_button but_t;
	[SerializeField] private gui_button next_skin;
	[SerializeField] private gui_button previous_skin;
	[SerializeField] private gui_label ct_count;
	[SerializeField] private gui_label t_count;
	[SerializeField] private gui_label lab_skin;
	[SerializeField] private gui_label lab_money;
	[SerializeField] private gui_label lab_current_weapon_0;
	[SerializeField] private gui_label lab_current_weapon_1;
	[SerializeField] private gui_label lab_current_equipment;

	/// <summary>
	/// Per team, indices into sc_game.weapon for the first weapon slot; team_weapon_1 does the same
	/// for the second slot.
	/// </summary>
	public ClassInt[] team_weapon_0;
	public ClassInt[] team_weapon_1;
	/// <summary>
	/// Indices into sc_game.equipment offered to both teams.
	/// </summary>
	[SerializeField] private int[] equipment;
	Transform input;
	mp_game script_mp_game;
	sc_game script_game;
	sc_camera script_camera;
	int menu_index;
	/// <summary>
	/// Together these remember the clicked item and its list (0 first slot, 1 second slot, 2
	/// equipment) until the confirm window is answered.
	/// </summary>
	int buy_index;
	int buy_current;

	void Start () {
		script_mp_game = GameObject.Find("MPgame").GetComponent<mp_game>();
		script_camera = GameObject.Find("Camera").GetComponent<sc_camera>();
		script_game = GameObject.Find("Game").GetComponent<sc_game>();
		input = GameObject.Find("MobileInput").transform;
		// Play starts at team selection, so the game begins paused.
		ActivateMenu(1);
		// Team counts are computed once, 0.1 s after start.
		Invoke("CalculateTeam", 0.1f);
		// A zero second-slot weapon is replaced by index 14.
		if(script_mp_game.player_weapon_1 == 0) {
			script_mp_game.player_weapon_1 = 14;
		}
	}
	void Update () {
		lab_money.text = script_mp_game.player_money + "$";
		if(menu_index == 1) {
			if(but_ct.down_pressed) {
				script_mp_game.player_team = 0;
				ActivateMenu(2);
			} else if(but_t.down_pressed) {
				script_mp_game.player_team = 1;
				ActivateMenu(2);
			}
		} else if(menu_index == 2) {
			// A skin index past the chosen team's textures starts again from 0.
			if(script_mp_game.player_skin >= skin[script_mp_game.player_team].texture.Length) {
				script_mp_game.player_skin = 0;
			}
			lab_skin.texture = skin[script_mp_game.player_team].texture[script_mp_game.player_skin];
			// Cycling wraps both ways; with 3 textures, next from 2 gives 0 and previous from 0
			// gives 2.
			if(next_skin.down_pressed) {
				script_mp_game.player_skin++;
				if(script_mp_game.player_skin >= skin[script_mp_game.player_team].texture.Length) {
					script_mp_game.player_skin = 0;
				}
			} else if(previous_skin.down_pressed) {
				script_mp_game.player_skin--;
				if(script_mp_game.player_skin < 0) {
					script_mp_game.player_skin = skin[script_mp_game.player_team].texture.Length - 1;
				}
			}
			if(skin_but_continue.down_pressed) {
				ActivateMenu(menu_index + 1);
			} if(skin_but_back.down_pressed) {
				ActivateMenu(menu_index - 1);
			}
		} else if(menu_index == 3) {
			// down_pressed is cleared by hand so a click opens a window only once.
			if(weap_scroll_weapon_0.down_pressed) {
				buy_current = 0;
				buy_index = team_weapon_0[script_mp_game.player_team].value[weap_scroll_weapon_0.select_num];
				if(script_mp_game.player_money >= script_game.weapon[buy_index].price) {
					window_buy.gameObject.SetActive(true);
				} else {
					window_no_money.gameObject.SetActive(true);
				}
				weap_scroll_weapon_0.down_pressed = false;
			}
			if(weap_scroll_weapon_1.down_pressed) {
				buy_current = 1;
				buy_index = team_weapon_1[script_mp_game.player_team].value[weap_scroll_weapon_1.select_num];
				if(script_mp_game.player_money >= script_game.weapon[buy_index].price) {
					window_buy.gameObject.SetActive(true);
				} else {
					window_no_money.gameObject.SetActive(true);
				}
				weap_scroll_weapon_1.down_pressed = false;
			}
			if(weap_scroll_equipment.down_pressed) {
				buy_current = 2;
				buy_index = equipment[weap_scroll_equipment.select_num];
				if(script_mp_game.player_money >= script_game.equipment[buy_index].price) {
					window_buy.gameObject.SetActive(true);
				} else {
					window_no_money.gameObject.SetActive(true);
				}
				weap_scroll_equipment.down_pressed = false;
			}
			// Money is checked again for the same item, since it may have changed since the window
			// opened.
			if(win_but_buy.down_pressed) {
				if(buy_current != 2) {
					if(script_mp_game.player_money < script_game.weapon[buy_index].price) {
						return;
					}
				} else {
					if(script_mp_game.player_money < script_game.equipment[buy_index].price) {
						return;
					}
				}
				if(buy_current == 0) {
					script_mp_game.player_weapon_0 = buy_index;
					script_mp_game.player_money -= script_game.weapon[buy_index].price;
					// Only the bought weapon stays marked as owned, giving one weapon per slot;
					// equipment marks are not reset, so several can stay marked.
					weap_scroll_weapon_0.ResetHave();
					weap_scroll_weapon_0.have[weap_scroll_weapon_0.select_num] = true;
				} else if(buy_current == 1) {
					script_mp_game.player_weapon_1 = buy_index;
					script_mp_game.player_money -= script_game.weapon[buy_index].price;
					weap_scroll_weapon_1.ResetHave();
					weap_scroll_weapon_1.have[weap_scroll_weapon_1.select_num] = true;
				} else if(buy_current == 2) {
					// Type 0 sets armor to 100 and type 1 sets health to 200; other types only
					// charge the price.
					if(script_game.equipment[buy_index].type == 0) {
						script_mp_game.player_armor = 100;
					} else if(script_game.equipment[buy_index].type == 1) {
						script_mp_game.player_health = 200;
					}
					script_mp_game.player_money -= script_game.equipment[buy_index].price;
					weap_scroll_equipment.have[weap_scroll_equipment.select_num] = true;
				}
				window_buy.gameObject.SetActive(false);
				win_but_buy.down_pressed = false;
			}
			if(win_but_back.down_pressed) {
				window_buy.gameObject.SetActive(false);
				win_but_back.down_pressed = false;
			}
			if(win_but_nomoney.down_pressed) {
				window_no_money.gameObject.SetActive(false);
				win_but_nomoney.down_pressed = false;
			}
			if(weap_but_continue.down_pressed) {
				weap_but_continue.down_pressed = false;
				// Menu 0 hides every menu and unpauses before the spawn request.
				ActivateMenu(0);
				script_mp_game.SpawnPlayerStart();
			}
			if(weap_but_back.down_pressed) {
				ActivateMenu(menu_index - 1);
			}
		}
	}
	public void ActivateMenu(int _index) {
		menu_index = _index;
		for(int i = 0; i < menu.Length; i++) {
			if(i == _index && menu[i]) {
				menu[i].gameObject.SetActive(true);
			} else if(menu[i]) {
				menu[i].gameObject.SetActive(false);
			}
			// Inside the loop, so LoadShop runs once per menu entry; because it resets the lists
			// first, the result is the same as a single call.
			if(_index == 3) {
				LoadShop();
			}
		}
		if(_index == 0) {
			script_game.pause = false;
			script_camera.enabled = true;
			input.gameObject.SetActive(true);
		} else {
			script_game.pause = true;
			script_camera.enabled = false;
			input.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Counts non-null entries of sc_game.man on teams 0 and 1; other team values are not counted.
	/// </summary>
	void CalculateTeam() {
		int team_0 = 0;
		int team_1 = 0;
		for(int i = 0; i < script_game.man.Count; i++) {
			if(script_game.man[i]) {
				ClassPlayerInfo pinfo = script_game.man[i].GetComponent<sc_man>().player_info;
				if(pinfo.team == 0) {
					team_0++;
				}
			}
		}
		for(int i = 0; i < script_game.man.Count; i++) {
			if(script_game.man[i]) {
				ClassPlayerInfo pinfo = script_game.man[i].GetComponent<sc_man>().player_info;				
				if(pinfo.team == 1) {
					team_1++;
				}
			}
		}
		ct_count.text = team_0.ToString();
		t_count.text = team_1.ToString();
	}
	/// <summary>
	/// Rebuilds the parallel lists (image, name, price, owned) in the order of the index arrays, so
	/// a scroll's select_num maps back to the same array position in Update.
	/// </summary>
	void LoadShop() {
		weap_scroll_weapon_0.Reset();
		weap_scroll_weapon_1.Reset();
		weap_scroll_equipment.Reset();
		for(int i = 0; i < team_weapon_0[script_mp_game.player_team].value.Length; i++) {
			ClassWeapon weapon = script_game.weapon[team_weapon_0[script_mp_game.player_team].value[i]];
			weap_scroll_weapon_0.objects.Add(weapon.image);
			weap_scroll_weapon_0.name.Add(weapon.name);
			weap_scroll_weapon_0.price.Add(weapon.price.ToString());
			weap_scroll_weapon_0.have.Add(false);
		}
		for(int i = 0; i < team_weapon_1[script_mp_game.player_team].value.Length; i++) {
			ClassWeapon weapon = script_game.weapon[team_weapon_1[script_mp_game.player_team].value[i]];
			weap_scroll_weapon_1.objects.Add(weapon.image);
			weap_scroll_weapon_1.name.Add(weapon.name);
			weap_scroll_weapon_1.price.Add(weapon.price.ToString());
			weap_scroll_weapon_1.have.Add(false);
		}
		for(int i = 0; i < equipment.Length; i++) {
			ClassEquipment eqp = script_game.equipment[equipment[i]];
			weap_scroll_equipment.objects.Add(eqp.image);
			weap_scroll_equipment.name.Add(eqp.name);
			weap_scroll_equipment.price.Add(eqp.price.ToString());
			weap_scroll_equipment.have.Add(false);
		}
	}
}
