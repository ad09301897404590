/*
 * Drives the game through host input commands and timed frame steps, then checks vehicle state:
 * getting in, driving, turret aim and fire, getting out, seat choice, and destruction with
 * respawn. Each test starts from Play.Spawned and reaches the player, vehicle and bots through
 * Play helpers. Time passes only inside host.Frames, so each assertion checks what the preceding
 * frames produced.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// vehicles: enter, drive, turret, get out, destroy and respawn
public class VehicleTests
{
	[Fact]
	public void Get_in_drive_turn_and_fire_the_turret_and_get_out()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_man player = Play.Player();
		sc_vehicle vehicle = Play.Vehicle();
		// Puts the player 6 to the side of the vehicle and 1 behind it, so that tap E followed by
		// 3 frame-seconds ends with him seated in place 0.
		player.transform.position = vehicle.transform.position + new Vector3(-6, 0, -1);
		host.Command("tap E");
		host.Frames(3);
		Assert.Equal(sc_man.EnumDoing.sit_vehicle, player.doing);
		Assert.Equal(0, player.place_num);
		Assert.Same(player.transform, (Transform)vehicle.place[0].man);
		Assert.True(Play.Game().GetComponent<sc_player>().car_controll.gameObject.activeSelf);
		Assert.False(Play.Game().GetComponent<sc_player>().man_controll.gameObject.activeSelf);

		Vector3 start = vehicle.transform.position;
		host.Command("hold W");
		host.Frames(1);
		host.Command("release W");
		Assert.True(Vector3.Distance(start, vehicle.transform.position) > 5);
		// After 1 second of W the vehicle must have moved over 5, and the player must stay within
		// 0.5 of the seat point, so he rides along with it.
		Assert.True(Vector3.Distance(player.transform.position, vehicle.place[0].place_point.position) < 0.5f);

		host.Command("mouse 30 0");
		host.Frames(0.1f);
		sc_turret turret = vehicle.GetComponent<sc_turret>();
		// The turret yaw must match the camera yaw to within 1 degree, measured through
		// Functions.AngleSingle180Abs.
		Assert.True(Functions.AngleSingle180Abs(turret.turret.eulerAngles.y - GameObject.Find("Camera").transform.eulerAngles.y) < 1);
		host.Command("hold Mouse0");
		host.Frames(0.1f);
		Assert.True(turret.fire);
		Assert.NotNull(GameObject.Find("bullet(Clone)"));
		host.Command("release Mouse0");

		host.Command("tap E");
		host.Frames(0.5f);
		Assert.Equal(sc_man.EnumDoing.idle, player.doing);
		Assert.False(vehicle.place[0].use);
		Assert.True(player.transform.position.y < 0.05f);
		Assert.True(Vector3.Distance(player.transform.position, vehicle.place[0].door_point.position) < 1);
		Assert.True(Play.Game().GetComponent<sc_player>().man_controll.gameObject.activeSelf);
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void A_man_picks_the_nearest_free_seat_and_none_when_all_are_taken()
	{
		Play.Spawned();
		Play.Alone();
		sc_man player = Play.Player();
		sc_vehicle vehicle = Play.Vehicle();
		// One unit from the door of place 1, that seat is nearest; once it is taken, place 0 is
		// chosen; with both taken, or 30 away, doing stays idle.
		player.transform.position = vehicle.place[1].door_point.position + new Vector3(1, 0, 0);
		player.FindVehicle();
		Assert.Equal(sc_man.EnumDoing.go_to_vehicle, player.doing);
		Assert.Equal(1, player.place_num);
		// Resets doing so that each FindVehicle call starts from idle.
		player.doing = sc_man.EnumDoing.idle;
		vehicle.place[1].use = true;
		player.FindVehicle();
		Assert.Equal(0, player.place_num);
		player.doing = sc_man.EnumDoing.idle;
		vehicle.place[0].use = true;
		player.FindVehicle();
		Assert.Equal(sc_man.EnumDoing.idle, player.doing);
		player.transform.position = vehicle.transform.position + new Vector3(30, 0, 0);
		vehicle.place[0].use = vehicle.place[1].use = false;
		player.FindVehicle();
		Assert.Equal(sc_man.EnumDoing.idle, player.doing);
	}

	[Fact]
	public void A_vehicle_shot_to_pieces_throws_its_men_out_and_comes_back_at_its_spawn()
	{
		// Buys the M4 first, so holding Mouse0 fires it.
		Host host = Play.Spawned("Single player", "click M4", "wait 0.1", "click Buy", "wait 0.1");
		sc_man player = Play.Player();
		sc_vehicle vehicle = Play.Vehicle();
		sc_man bot = Play.Bots().First(b => b.team == 0);
		Play.Alone();
		Vector3 spawn = GameObject.Find("spawn_vehicle").transform.position;
		bot.gameObject.SetActive(true);
		bot.GetComponent<sc_bot>().enabled = false;
		bot.transform.position = vehicle.transform.position + new Vector3(-3, 0, 0);
		bot.FindVehicle();
		host.Frames(2);
		Assert.Equal(sc_man.EnumDoing.sit_vehicle, bot.doing);
		// Stops the vehicle's bot and zeroes its control, so it stays parked 12 in front of the
		// player.
		vehicle.GetComponent<sc_vehicle_bot>().enabled = false;
		vehicle.SetControl(0, 0);
		vehicle.transform.position = player.transform.position + new Vector3(0, 0, 12);
		host.Frames(0.2f);
		host.Command("hold Mouse0");
		// At most 400 steps of 0.02, which is 8 seconds of fire; ends early once the vehicle is
		// deactivated.
		for (int i = 0; i < 400 && vehicle.gameObject.activeSelf; i++)
			host.Frames(0.02f);
		host.Command("release Mouse0");
		Assert.False(vehicle.gameObject.activeSelf);
		Assert.NotEqual(sc_man.EnumDoing.sit_vehicle, bot.doing);
		Assert.False(vehicle.place[0].use);
		host.Frames(10.5f);
		Assert.True(vehicle.gameObject.activeSelf);
		Assert.Equal(500, vehicle.health);
		Assert.True(Vector3.Distance(spawn, vehicle.transform.position) < 0.1f);
	}
}
