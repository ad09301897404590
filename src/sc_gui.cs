/*
 * Switches menu panels: each frame it polls two buttons, and ActivateMenu enables only the chosen
 * entry of menu and disables the rest.
 */
using UnityEngine;

public class sc_gui : MonoBehaviour {

	[SerializeField]
	Transform[] menu;
	[SerializeField]
	gui_button2 but_list;
	[SerializeField]
	gui_button2 but_menu;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (but_list.down_pressed) {
			ActivateMenu (1);
				}
		if (but_menu.down_pressed) {
			ActivateMenu (2);
				}
	}
	void ActivateMenu(int _menu){
		for(int i = 0; i < menu.Length; i ++){
			if(i == _menu && menu[i]){
				menu[i].gameObject.SetActive(true);
				// A panel that has a team list is refilled each time it is opened.
				if(menu[i].GetComponent<sc_teamlist>()){
					menu[i].GetComponent<sc_teamlist>().LoadList();
						}
			}else if(menu[i]){
				menu[i].gameObject.SetActive(false);
			}
				}
	}
		}
