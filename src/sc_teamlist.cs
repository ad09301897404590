/*
 * Fills a team scoreboard. Awake finds the object named "Game" and keeps its sc_game. LoadList
 * rebuilds the gui_teamlist from script_game.man in two passes, so team 0 entries come before team
 * 1, and writes each team's count to a label.
 */
using UnityEngine;

public class sc_teamlist : MonoBehaviour {

	sc_game script_game;
	[SerializeField]
	gui_button but_close;
	[SerializeField]
	gui_teamlist teamlist;
	[SerializeField]
	gui_label ct_count;
	[SerializeField]
	gui_label t_count;


	void Awake(){
		script_game = GameObject.Find ("Game").GetComponent<sc_game> ();
	}

	void Update(){
		if (but_close.down_pressed) {
			this.gameObject.SetActive(false);
		}
	}

	public void LoadList(){
		int ct_num = 0;
		int t_num= 0;
		// Both lists are cleared together so names and colour indices stay paired by position.
		teamlist.names.Clear ();
		teamlist.color.Clear ();
		for (int i = 0; i < script_game.man.Count; i ++) {
			if(script_game.man[i]){
				ClassPlayerInfo info = script_game.man[i].GetComponent<sc_man>().player_info;
				if(info.team == 0){
					// This gives text such as "name (kills-3) (death-1)".
					string str = info.name + " (kills-"+info.kills+") (death-"+info.death+")";
					// The team number doubles as the index into the team list's colors palette.
					teamlist.color.Add(info.team);
					teamlist.names.Add(str);
					ct_num ++;
				}
			}
		}
		for (int i = 0; i < script_game.man.Count; i ++) {
			if(script_game.man[i]){
				ClassPlayerInfo info = script_game.man[i].GetComponent<sc_man>().player_info;
				if(info.team == 1){
					string str = info.name + " (kills-"+info.kills+") (death-"+info.death+")";
					teamlist.color.Add(info.team);
					teamlist.names.Add(str);
					t_num ++;
				}
			}
		}
		ct_count.text = ct_num.ToString ();
		t_count.text = t_num.ToString ();
	}
}
