using System.Linq;
using UnityEngine;
using Xunit;

// multiplayer on the Photon stand-in
public class NetworkTests
{
	// a copy of an owned object as another client would hold it
	static T Remote<T>(T owned, string prefab) where T : Component
	{
		GameObject copy = (GameObject)Object.Instantiate(Resources.Load(prefab), new Vector3(0, 0, 60), Quaternion.identity);
		PhotonView view = copy.GetComponent<PhotonView>();
		view.viewID = owned.GetComponent<PhotonView>().viewID;
		view.owner = new PhotonPlayer(2, "other");
		return copy.GetComponent<T>();
	}

	[Fact]
	public void A_networked_game_names_the_player_and_runs_weapons_damage_vehicles_and_objects_through_Photon()
	{
		Host host = Play.Spawned("Multiplayer", "click M4", "wait 0.1", "click Buy", "wait 0.1");
		Assert.True(PhotonNetwork.connected);
		sc_man player = Play.Player();
		Assert.True(player.GetComponent<PhotonView>().isMine);
		Assert.Equal("Player1", player.player_info.name);
		Assert.Equal(new[] { "M4", "Pistol" }, player.weapon.Select(w => w.name));
		Play.Alone();
		host.Command("hold Mouse0");
		host.Frames(0.1f);
		host.Command("release Mouse0");
		Assert.True(player.current_weapon.bullets < 30);
		host.Command("tap K");
		Assert.True(player.health < 100);
		host.Frames(7);

		sc_vehicle vehicle = Play.Vehicle();
		Assert.True(vehicle.GetComponent<PhotonView>().viewID > 1000);
		player.transform.position = vehicle.transform.position + new Vector3(-6, 0, -1);
		host.Command("tap E");
		host.Frames(3);
		Vector3 start = vehicle.transform.position;
		host.Command("hold W");
		host.Frames(1);
		host.Command("release W");
		Assert.True(Vector3.Distance(start, vehicle.transform.position) > 5);
		vehicle.Damage(1000);
		Assert.False(vehicle.gameObject.activeSelf);
		host.Frames(10.5f);
		Assert.True(vehicle.gameObject.activeSelf);

		mp_create_object create = GameObject.Find("MPgame").GetComponent<mp_create_object>();
		Transform made = create.CreateObject(((GameObject)Resources.Load("vehicle")).transform, new Vector3(5, 0, 5), Vector3.zero);
		Assert.Equal(new Vector3(5, 0, 5), made.position);
		Assert.True(made.GetComponent<PhotonView>().isMine);
		Assert.Equal(Vector3.zero, create.CO(((GameObject)Resources.Load("bullet")).transform).position);
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void A_remote_copy_takes_pose_and_state_from_the_stream_and_nothing_moves_while_dead()
	{
		Host host = Play.Spawned("Multiplayer", "click M4", "wait 0.1", "click Buy", "wait 0.1");
		Play.Alone();
		sc_man player = Play.Player();
		host.Command("scroll 1");
		sc_man remote = Remote(player, "man");
		host.Frames(2);
		// the copy's Start arms nobody: the owner keeps his weapons and his choice
		Assert.Equal(new[] { "M4", "Pistol" }, player.weapon.Select(w => w.name));
		Assert.Equal("Pistol", player.current_weapon.name);
		Assert.False(remote.GetComponent<PhotonView>().isMine);
		Assert.True(Vector3.Distance(remote.transform.position, player.transform.position) < 1);
		Assert.Equal("Player1", remote.player_info.name);
		Assert.Equal(player.team, remote.team);
		Assert.True(remote.player_view);

		player.DamagePUN(200, Vector3.zero);
		Vector3 frozen = remote.transform.position;
		player.transform.position += new Vector3(20, 0, 0);
		host.Frames(1);
		Assert.True(Vector3.Distance(frozen, remote.transform.position) < 0.5f);

		sc_vehicle vehicle = Play.Vehicle();
		sc_vehicle remote_vehicle = Remote(vehicle, "vehicle");
		vehicle.transform.position += new Vector3(0, 0, 10);
		host.Frames(2);
		Assert.True(Vector3.Distance(remote_vehicle.transform.position, vehicle.transform.position) < 1);
		Assert.True(remote_vehicle.activate);

		host.Frames(9);
		host.Command("click Continue");
		host.Frames(1);
		Assert.False(player.death);
		Assert.Equal(0, Loop.errors);
	}
}
