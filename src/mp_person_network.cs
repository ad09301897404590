/*
 * Keeps a character's animator parameters, pose and sc_man state in step across Photon peers.
 * Awake caches components and reads the "multiplayer" preference into net. Start hands the local
 * player's transform to the "Game" object, and in a single-player game removes this component and
 * its PhotonView. While the character is alive, the owner writes a fixed sequence of values on
 * each serialization and remote copies read them back. Update then eases remote copies toward the
 * received pose, and SetPosition resets that target to the current pose.
 */
using UnityEngine;

public class mp_person_network : Photon.MonoBehaviour
{
	Transform camera_transform;
	Animator animator;
	sc_man script_man;
	Vector3 correctPlayerPos = Vector3.zero;
	Quaternion correctPlayerRot = Quaternion.identity;
	
	bool net;																				// true - network game	
	
	void Awake()
	{
		animator = GetComponent<Animator>();
		script_man = GetComponent<sc_man>();
		
		if(Camera.main)
		{
			camera_transform = Camera.main.transform;
		}

		// The view ID is appended so each networked instance gets a distinct object name.
		name += photonView.viewID;

		// Any nonzero value counts as a network game.
		if(PlayerPrefs.GetInt("multiplayer") == 0)
		{
			net = false;
		}
		else
		{
			net = true;
		}
	}
	
	void Start() 
	{
		if(script_man.player)
		{
			// player Transform
			if(photonView.isMine || !net)	
			{
				// Only the local owner, or any player in single-player, is reported. With
				// DontRequireReceiver, a missing handler is not an error.
				GameObject.Find("Game").transform.SendMessage("Player", transform, SendMessageOptions.DontRequireReceiver);
			}
		}

		if(net)
		{
			// player name
			script_man.player_info.name = photonView.owner.name;
		}
		else
		{
			// Nothing needs syncing offline, so both this script and its PhotonView are removed.
			enabled = false;
			Destroy(this);
			Destroy(this.GetComponent<PhotonView>());
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) 
	{
		if(!script_man.death)
		{
			// здоровье						> sc_man.TakeDamage()
			// смерть						> sc_man.TakeDamage()
			// оружие						> sc_bot.ChangeWeapon()

			if(stream.isWriting)
			{
				// The stream is read by position, so the receive branch must cast and read these
				// values in exactly this order. Any added field must go in the same place on both
				// sides.
				stream.SendNext(animator.GetBool("run"));
				stream.SendNext(animator.GetBool("jump"));
				stream.SendNext(animator.GetBool("grounded"));
				stream.SendNext(animator.GetBool("fire"));
				stream.SendNext(animator.GetBool("shot"));
				stream.SendNext(animator.GetBool("reload"));
				stream.SendNext(animator.GetInteger("doing"));
				stream.SendNext(animator.GetInteger("stand_up"));
				stream.SendNext(animator.GetInteger("weapon"));
				
				stream.SendNext(animator.GetFloat("direction_x"));
				stream.SendNext(animator.GetFloat("direction_z"));
				stream.SendNext(animator.GetFloat("speed"));
				stream.SendNext(animator.GetFloat("rotation_y"));
				stream.SendNext(animator.GetFloat("aim_ver"));
				
				stream.SendNext(transform.position);
				stream.SendNext(transform.rotation);
				
				stream.SendNext(script_man.doing);
				
				stream.SendNext(script_man.vehicle_num);
				stream.SendNext(script_man.place_num);
				
				stream.SendNext(script_man.team);

				stream.SendNext(script_man.player_info.name);
				stream.SendNext(script_man.player_info.kills);
				stream.SendNext(script_man.player_info.death);
				stream.SendNext(script_man.player_info.team);
				
				stream.SendNext(script_man.player_view);
			}
			else
			{
				animator.SetBool("run", (bool)stream.ReceiveNext());
				animator.SetBool("jump", (bool)stream.ReceiveNext());
				animator.SetBool("grounded", (bool)stream.ReceiveNext());
				animator.SetBool("fire", (bool)stream.ReceiveNext());
				animator.SetBool("shot", (bool)stream.ReceiveNext());
				animator.SetBool("reload", (bool)stream.ReceiveNext());
				animator.SetInteger("doing", (int)stream.ReceiveNext());
				animator.SetInteger("stand_up", (int)stream.ReceiveNext());
				animator.SetInteger("weapon", (int)stream.ReceiveNext());
				
				animator.SetFloat("direction_x", (float)stream.ReceiveNext());
				animator.SetFloat("direction_z", (float)stream.ReceiveNext());	
				animator.SetFloat("speed", (float)stream.ReceiveNext());	
				animator.SetFloat("rotation_y", (float)stream.ReceiveNext());	
				animator.SetFloat("aim_ver", (float)stream.ReceiveNext());
				
				// The pose is not applied here. It becomes the target that Update interpolates
				// toward.
				correctPlayerPos = (Vector3)stream.ReceiveNext();
				correctPlayerRot = (Quaternion)stream.ReceiveNext();
				
				script_man.doing = (sc_man.EnumDoing)(int)stream.ReceiveNext();
				
				script_man.vehicle_num = (int)stream.ReceiveNext();
				script_man.place_num = (int)stream.ReceiveNext();
				
				script_man.team = (int)stream.ReceiveNext();

				script_man.player_info.name = (string)stream.ReceiveNext();
				script_man.player_info.kills = (int)stream.ReceiveNext();
				script_man.player_info.death = (int)stream.ReceiveNext();
				script_man.player_info.team = (int)stream.ReceiveNext();
				
				script_man.player_view = (bool)stream.ReceiveNext();
			}
		}
	}
	
	void Update()
	{
		if(!script_man.death && net)
		{
			if(!photonView.isMine)	// interpolate
			{
				// The factor is deltaTime * 5, so at 60 fps each frame closes about 8% of the
				// remaining gap. The remote copy glides toward the target instead of snapping.
				transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
				transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
			}	
		}
	}
	
	public void SetPosition()
	{
		if(!photonView.isMine)
		{
			// Setting the target to the current pose leaves Update nothing to close, so a remote
			// copy that has just been moved is not pulled back toward the old target.
			correctPlayerPos = transform.position;
			correctPlayerRot = transform.rotation;
		}
	}	
}
