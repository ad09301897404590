using UnityEngine;

/// <summary>
/// menu is indexed by menu_num (0 main, 1 graphics), so it needs at least two entries. but_menu
/// order: single, multi, graphics, quit.
/// </summary>
public class sc_menu : MonoBehaviour {
	[SerializeField]
	Transform[] menu; // die menus
	[SerializeField]
	gui_button2[] but_menu; // buttons vom menu
	[SerializeField]
	gui_button2[] but_options; // buttons zum aendern der grafik
	[SerializeField]
	gui_button2 but_back_options; // ein button um im grafikmenu einen schritt zurueck zugehen

	[SerializeField]
	int menu_num =0;

	void Start () {
		
		// Saves quality 2 on first launch so GetInt and the highlight below always find a value.
		if (!PlayerPrefs.HasKey("quality"))PlayerPrefs.SetInt("quality", 2); // wenn der grafik level noch nicht gespeichert ist wird er mit 2 gespeichert ;grafik stellung
		QualitySettings.currentLevel = (QualityLevel)PlayerPrefs.GetInt("quality"); // grafikstellung auf gespeicherte stellung anpassen
	}

	void Update () {
		//------------------ hauptmenu
		if (menu_num==0){
			 if (but_menu[0].down_pressed){ // singleplayer
				// Written before the scene load so the choice outlasts this scene.
				PlayerPrefs.SetInt("multiplayer",0); // single player auswählen
				Application.LoadLevel ("CreateGame");
			}
			else if (but_menu[1].down_pressed){ // multiplayer
				PlayerPrefs.SetInt("multiplayer",1); // multi player auswählen
				Application.LoadLevel ("BrowserServer");
			}
			else if (but_menu[2].down_pressed){ // grafik options
				menu[menu_num].gameObject.SetActive(false);
				menu_num=1;
				menu[menu_num].gameObject.SetActive(true);
			}
			else if (but_menu[3].down_pressed){ // spiel beenden
				Application.Quit (); // spiel schließen
			}
		}
		//--------------- optionen der grafik
		else if (menu_num==1){
			for (int i =0;i<but_options.Length;i++){
				// Button index equals quality level, and the saved one shows yellow. A press saves
				// and applies at once; the colour follows next frame.
				if (PlayerPrefs.GetInt ("quality")==i){ // wenn der grafik level gewaehlt ist
					but_options[i].normalColor=Color.yellow; // farbe gelb des buttons
				}
				else{
					but_options[i].normalColor=Color.white; // farbe weiss des buttons
				}
				if (but_options[i].down_pressed){ // grafik level geählt
					PlayerPrefs.SetInt("quality",i); // wert speichern
					QualitySettings.currentLevel = (QualityLevel)i; // grafik level aendern
				}
			}
			if (but_back_options.down_pressed){ // eine gelegenheit im menu einen schritt zurück zu gehen
				menu[menu_num].gameObject.SetActive(false);
				menu_num=0;
				menu[menu_num].gameObject.SetActive(true);
			}
		}
		
	}
}
