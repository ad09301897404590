using UnityEngine;
using Xunit;

// the level as a touch build: the stick and held on-screen buttons; a desktop build ignores them
public class TouchTests
{
	// walks with the stick, fires, then sits in the vehicle and holds Forward; where the vehicle went
	static float Run_touch_controls(bool mobile)
	{
		Scenes.mobile = mobile;
		try
		{
			Host host = Play.Spawned();
			Play.Alone();
			sc_man player = Play.Player();
			sc_camera script_camera = GameObject.Find("Camera").GetComponent<sc_camera>();
			Vector3 start = player.transform.position;
			int bullets = player.weapon[player.weapon_index].bullets;
			host.Command("press stick 0 -1");
			host.Frames(1);
			host.Command("lift");
			host.Command("press Fire");
			host.Frames(0.5f);
			host.Command("lift");
			host.Command("click Aim");
			host.Frames(0.1f);
			int aim = script_camera.index;
			host.Command("click Aim");
			host.Frames(0.1f);
			Assert.Equal(mobile, player.transform.position.z - start.z > 1);
			Assert.Equal(mobile, player.weapon[player.weapon_index].bullets < bullets);
			Assert.Equal(mobile ? 1 : 0, aim);
			Assert.Equal(0, script_camera.index);

			sc_vehicle vehicle = Play.Vehicle();
			player.transform.position = vehicle.transform.position + new Vector3(-6, 0, -1);
			host.Command("click Use");
			host.Frames(3);
			Assert.Equal(sc_man.EnumDoing.sit_vehicle, player.doing);
			start = vehicle.transform.position;
			host.Command("press Forward");
			host.Frames(1);
			host.Command("lift");
			Assert.Equal(0, Loop.errors);
			return Vector3.Distance(start, vehicle.transform.position);
		}
		finally
		{
			Scenes.mobile = false;
		}
	}

	[Fact]
	public void A_touch_build_walks_with_the_stick_fires_aims_and_drives_with_held_buttons()
	{
		Assert.True(Run_touch_controls(true) > 5);
		Assert.True(Run_touch_controls(false) < 0.1f);
	}
}
