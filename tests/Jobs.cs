using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The scripts as the stand-in engine runs them; one class, since the engine is one static world.</summary>
public class Jobs
{
	/// <summary>
	/// Each idle band is listed at both of its end rolls with the animation expected there. Taking
	/// the first bound with randomanim &lt;= roll maps any roll from 0 to 99 to its band; for
	/// example, roll 15 first meets (20, "idle5").
	/// </summary>
	private static readonly (int roll, string anim)[] weightBounds =
		{ (0, "idle3"), (5, "idle3"), (6, "idle5"), (20, "idle5"), (21, "idle2"), (40, "idle2"), (41, "idle1"), (80, "idle1"), (81, "idle4"), (99, "idle4") };

	/// <summary>
	/// xUnit creates a new instance for every test, so this reset runs before each one. The fixed
	/// seed makes the rolled speeds, idle times and spawn points the same on every run.
	/// </summary>
	public Jobs()
	{
		Engine.scene.Clear();
		Time.time = 0;
		Time.timeScale = 1;
		AudioListener.volume = 1;
		UnityEngine.Random.seed = 3;
	}

	private static void Run(float seconds)
	{
		// The 0.001 margin absorbs float drift in the sum of 0.02 steps. If ten steps leave
		// Time.time just below 0.2, Run(0.2f) stops there instead of stepping an eleventh frame.
		for (float end = Time.time + seconds; Time.time < end - 0.001f;) Engine.Step();
	}

	/// <summary>
	/// Gives the first object with that exact name, or null if there is none.
	/// </summary>
	private static GameObject Named(string name) => Engine.scene.Find(thing => thing.name == name);

	/// <summary>An enemy walking along +z from x = 0 (at speed 5 unless given), idling 1 second.</summary>
	private static GameObject Enemy(object script, float minspeed = 5, float maxspeed = 5, float height = 0)
	{
		// Setting both idle bounds to 1 fixes the pause at one second, and equal speed bounds fix
		// the speed.
		var spawner = new spawn { objminspeed = minspeed, objmaxspeed = maxspeed, objminidletime = 1, objmaxidletime = 1 };
		return Levels.Place(Levels.Enemy("egg", script, spawner, new GameObject("explode").transform), 0, height, 0);
	}

	[Theory, InlineData(typeof(egg)), InlineData(typeof(eggGolden))]
	public void EggWalksAtItsRolledSpeedPlayingWalkOnTheGroundAndJumpInTheAir(Type script)
	{
		dynamic walker = Activator.CreateInstance(script);
		walker.modifier = 2f;
		// Starting at height 1 puts the egg in the air, so the first frames should play "jump"
		// until it lands on y = 0.
		GameObject egg = Enemy(walker, 4, 6, 1);
		var animation = egg.GetComponent<Animation>();
		Run(0.2f);
		Assert.Equal("jump", animation.playing);
		Run(1.8f);
		// Dividing the walk animation's speed by the modifier of 2 gives the rolled speed. The
		// test expects it between 4 and 6 and expects z to grow at that rate.
		float speed = animation["walk"].speed / 2;
		Assert.Equal("walk", animation.playing);
		Assert.InRange(speed, 4, 6);
		Assert.Equal(new Vector3(0, 0, 0), egg.transform.position with { z = 0 });
		Assert.Equal(speed * Time.time, egg.transform.position.z, 2);
	}

	[Theory, InlineData(typeof(egg)), InlineData(typeof(eggGolden))]
	public void EggPausesAtTheTriggerForItsIdleTimeThenWalksOn(Type script)
	{
		// With the trigger's radius of 0.5 and the egg's radius of 1, they touch once the gap is
		// 1.5. At speed 5 the egg reaches z = 1.5 after 0.3 seconds.
		Levels.Place(new GameObject("trigger", new Collider()), 0, 0, 3);
		var egg = Enemy(Activator.CreateInstance(script));
		var animation = egg.GetComponent<Animation>();
		Run(0.5f);
		float stop = egg.transform.position.z;
		Assert.Equal(1.5f, stop, 1);
		// Stopped at about 0.3 seconds with a one-second idle, the egg should still be still at
		// 1.2 seconds. By 1.5 seconds it has walked about 1 unit again.
		Run(0.7f);
		Assert.Equal(stop, egg.transform.position.z);
		Assert.StartsWith("idle", animation.playing);
		Run(0.3f);
		Assert.True(egg.transform.position.z > stop + 0.5f);
		Assert.Equal("walk", animation.playing);
	}

	[Theory]
	[InlineData(typeof(egg), "ball(Clone)", "Untagged", 1, 0)]
	[InlineData(typeof(egg), "stone", "bomb", 1, 0)]
	[InlineData(typeof(egg), "chicken(Clone)", "Untagged", 0, 0.5f)]
	[InlineData(typeof(egg), "stone", "Untagged", 0, 0.25f)]
	[InlineData(typeof(eggGolden), "ball(Clone)", "Untagged", 2, 0)]
	[InlineData(typeof(eggGolden), "stone", "bomb", 0, 0.25f)]
	[InlineData(typeof(eggGolden), "chicken(Clone)", "Untagged", 0, 0.5f)]
	public void EggHitExplodesOrIsPushedRight(Type script, string name, string tag, int explosions, float push)
	{
		var egg = Enemy(Activator.CreateInstance(script));
		// The object is placed on the egg itself, so the first Step finds them touching at
		// distance 0.
		Levels.Place(new GameObject(name, new Collider()) { tag = tag }, 0, 0, 0);
		Engine.Step();
		var spawned = Engine.scene.Where(thing => thing.name == "explode(Clone)").ToList();
		Assert.Equal(explosions, spawned.Count);
		Assert.All(spawned, explosion => Assert.Equal(0, explosion.transform.position.x));
		Assert.Equal(explosions == 0, Engine.scene.Contains(egg));
		if (explosions == 0) Assert.Equal(push, egg.transform.position.x, 3);
	}

	[Fact]
	public void SpawnerSendsBothWavesAtAllowedPointsThenLoadsGameOver()
	{
		Levels.Game();
		var spawner = Named("spawner").GetComponent<spawn>();
		// A second-wave gap of 10 to 20 seconds keeps the chicken spawns apart enough to measure.
		spawner.yieldTimeMin2 = 10;
		spawner.yieldTimeMax2 = 20;
		var seen = new HashSet<GameObject>();
		var spawns = new List<(float time, string name, int point)>();
		while (Application.loadedLevelName != "gameover")
		{
			Engine.Step();
			foreach (var enemy in Engine.scene.Where(thing => thing.GetComponent<CharacterController>() != null && seen.Add(thing)))
				spawns.Add((Time.time, enemy.name, (int)(enemy.transform.position.x + 8) / 4));
		}
		// The last spawn of wave 1 loads "gameover" in its own frame, before anyone sees it.
		spawns.Add((Time.time, "last", spawner.lastspawnpoint));
		var wave = spawns.Where(spawn => spawn.name != "chicken(Clone)").ToList();
		var wave2 = spawns.Where(spawn => spawn.name == "chicken(Clone)").ToList();
		Assert.Equal(20, wave.Count);
		Assert.Contains(wave, spawn => spawn.name == "egg(Clone)");
		Assert.Contains(wave, spawn => spawn.name == "eggGolden(Clone)");
		// Wave 1 gaps must lie between 2 and 5 seconds, with a frame's slack on each side.
		Assert.All(wave.Zip(wave.Skip(1)), pair => Assert.InRange(pair.Second.time - pair.First.time, 1.99f, 5.03f));
		Assert.InRange(wave.Last().time, Time.time - 0.01f, Time.time);
		Assert.InRange(wave2[0].time, 10, 20.03f);
		Assert.All(wave2.Zip(wave2.Skip(1)), pair => Assert.InRange(pair.Second.time - pair.First.time, 9.99f, 20.03f));
		int last = 0;
		foreach (var spawn in spawns)
		{
			// Each point must avoid the window from one below to two above the previous point.
			// Starting from 0, the first spawn must therefore use point 3 or 4.
			Assert.DoesNotContain(spawn.point, new[] { last - 1, last, last + 1, last + 2 });
			last = spawn.point;
		}
	}

	[Fact]
	public void MouseThrowFliesAlongTheTiltedCameraRayThenCoolsDown()
	{
		Levels.Game();
		var thrower = Named("thrower").GetComponent<throwscript>();
		Assert.True(Program.Play("throw 2 300 200"));
		var ball = Named("ball(Clone)").GetComponent<Rigidbody>();
		var ray = Camera.mainCamera.ScreenPointToRay(new Vector3(300, 200, 0));
		var tilted = (ray.direction + new Vector3(0, 0.2f, 0)).normalized;
		// The expected aim runs from the thrower to a point 100 units along the camera ray after
		// it is tilted 0.2 upwards. The test expects a speed of 140 after a two-second hold.
		var aim = (ray.origin + tilted * 100 - thrower.transform.position).normalized;
		Assert.True((ball.velocity - aim * 140).magnitude < 0.01f);
		Assert.True(thrower.audio.isPlaying);
		Assert.False(thrower.staticball.active);
		// A second throw made during the cooldown must not add another ball.
		Assert.True(Program.Play("throw 0.3"));
		Assert.Single(Engine.scene, thing => thing.name == "ball(Clone)");
		Run(0.45f);
		Assert.True(thrower.readyToShoot);
		Assert.Equal(-1, thrower.chargeTime);
		Assert.True(thrower.staticball.active);
	}

	[Fact]
	public void TouchThrowFliesWhenTheTouchEnds()
	{
		Levels.Game();
		Assert.True(Program.Play("touch 1.02"));
		// Holding the touch for 1.02 seconds is expected to give a speed of 110.
		Assert.Equal(110, Named("ball(Clone)").GetComponent<Rigidbody>().velocity.magnitude, 2);
		Assert.False(Named("thrower").GetComponent<throwscript>().readyToShoot);
	}

	/// <summary>
	/// Long holds should stop at 550 with the mouse and at 1550 with a touch.
	/// </summary>
	[Theory, InlineData("throw 20", 550), InlineData("touch 60", 1550)]
	public void ThrowSpeedIsCappedByItsInput(string command, int speed)
	{
		Levels.Game();
		Program.Play(command);
		Assert.Equal(speed, Named("thrower").GetComponent<throwscript>().speed);
	}

	[Fact]
	public void WinScreenShowsTheWinThenTheMenuAndTogglesSound()
	{
		// The win screen's first frame is expected to set the time scale back to 1.
		Time.timeScale = 0.5f;
		Levels.GameOver();
		Engine.Step();
		Assert.Equal(1, Time.timeScale);
		Assert.Contains(("Label", "You WIN", "small"), GUI.drawn);
		Assert.DoesNotContain(("Button", "Again?", null), GUI.drawn);
		Run(3.1f);
		Assert.Contains(("Label", " ", "small"), GUI.drawn);
		Assert.Contains(("Box", " ", null), GUI.drawn);
		// Clicking "soundOn" mutes the game (volume 0) and clicking "soundOff" sets the volume
		// back to 1.
		Program.Play("click soundOn");
		Assert.Equal(0, AudioListener.volume);
		Program.Play("click soundOff");
		Assert.Equal(1, AudioListener.volume);
		// A volume of 0.5 is neither 0 nor 1, so neither sound button should be drawn.
		AudioListener.volume = 0.5f;
		Engine.Step();
		Assert.DoesNotContain(GUI.drawn, drawn => drawn.style is "soundOn" or "soundOff");
		// "Again?" loads level 0, which sets loadedLevelName to null. Program.Wait then finds the
		// scene empty and builds Levels.Game, so the thrower exists again.
		Program.Play("click Again?");
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotNull(Named("thrower"));
	}

	[Theory, InlineData(true), InlineData(false)]
	public void WinChickenIdlesEachSecondOnlyWithLooper(bool looper)
	{
		var chicken = new winchicken { looper = looper };
		var animation = Levels.Place(new GameObject("winchicken", new Animation(), chicken), 0, 0, 0).GetComponent<Animation>();
		Engine.Step();
		// Only a looping chicken plays "idle2" on its first frame.
		Assert.Equal(looper ? "idle2" : null, animation.playing);
		for (int second = 0; second < 3; second++)
		{
			Run(1);
			// Each second the expected animation is looked up from the chicken's current roll.
			Assert.Equal(looper ? weightBounds.First(bound => chicken.randomanim <= bound.roll).anim : null, animation.playing);
		}
		Assert.Equal(looper ? WrapMode.PingPong : WrapMode.Default, animation.wrapMode);
	}

	[Fact]
	public void IdleRollsPickTheirAnimationAtEachWeightBound()
	{
		foreach (var script in new MonoBehaviour[] { new egg(), new eggGolden(), new winchicken() })
		{
			var animation = new GameObject("idler", new Animation(), script).GetComponent<Animation>();
			foreach (var (roll, anim) in weightBounds)
			{
				// Reflection sets the roll whether or not the field is public.
				script.GetType().GetField("randomanim", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(script, roll);
				if (script is winchicken chicken) chicken.idle();
				else ((IEnumerator)((dynamic)script).idle()).MoveNext();
				Assert.Equal(anim, animation.playing);
			}
		}
	}
}
