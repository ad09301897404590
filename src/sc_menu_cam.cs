using UnityEngine;

public class sc_menu_cam : MonoBehaviour {
	[SerializeField]
	float speed = 10; // schnelligkeit
	[SerializeField]
	float smooth = 5; // seinwaetz der richtungsveraenderung
	[SerializeField]
	Vector2 limits = new Vector2(45 ,-45); // Seitliche grenzen
	float direction =1; // welche richtung die kamera soll
	float temp_direction =1; // damit die kamera smooth die richtung andert

	void Start () {
	
	}
	
	/// <summary>
	/// temp_direction eases toward ±1 at smooth per second. With 5, turning from 1 to -1 takes
	/// about 0.4 s, and full speed is 10°/s.
	/// </summary>
	void Update () {
		// smoothe veraenderung der richtung
		if (temp_direction>direction){
			temp_direction -= smooth * Time.deltaTime;
		}
		else if (temp_direction<direction){
			temp_direction += smooth * Time.deltaTime;
		}
		
		transform.eulerAngles +=new Vector3(0,temp_direction*speed*Time.deltaTime,0); // bewegung
		
		// eulerAngles.y is 0 to 360, so it is mapped to -180 to 180 for the ±45 limits; 350
		// becomes -10.
		if (AngleSingle180(transform.eulerAngles.y)>limits.x){
			direction=-1; // richtungsaendern 
	   	}
		else if (AngleSingle180(transform.eulerAngles.y)<limits.y){
			direction=1;// richtungsaendern 
		}
		
	}
	
	float AngleSingle180(float _rot){ // winkel in werte umrechnen
		float rot;
		rot=_rot;
		if (rot >180)rot -= 360;
		else if (rot <-180)rot += 360;
		
		return rot;
	}
}
