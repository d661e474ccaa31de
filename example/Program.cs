// Does the host's part: builds the levels that the scripts name, as Unity's scenes would hold
// them, and plays the player's commands from standard input. Art is left blank.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Levels
{
	public static GameObject Place(GameObject thing, float x, float y, float z)
	{
		thing.transform.position = new Vector3(x, y, z);
		Engine.scene.Add(thing);
		return thing;
	}

	/// <summary>An enemy prefab, set up from the spawner's fields as an inspector would.</summary>
	public static GameObject Enemy(string name, dynamic script, spawn spawner, Transform explodePrefab)
	{
		script.minspeed = spawner.objminspeed;
		script.maxspeed = spawner.objmaxspeed;
		script.minidletime = spawner.objminidletime;
		script.maxidletime = spawner.objmaxidletime;
		script.explodePrefab = explodePrefab;
		return new GameObject(name, new CharacterController { radius = 1 }, new Animation(), script);
	}

	/// <summary>Level 0: eggs walk from z = 50 towards the camera and pause at the trigger, around z = 20.</summary>
	public static void Game()
	{
		// Looks 7.6 degrees down, at the eggs' pause; the thrower sits low, so a ball thrown at the
		// screen's centre meets them there despite its upward tilt.
		Place(new GameObject("Main Camera", new Camera()), 0, 4, -10).transform.rotation = new Quaternion(0.0662f, 0, 0, 0.9978f);
		var staticball = Place(new GameObject("staticball"), 0, -4, -8);
		var ball = new GameObject("ball", new Rigidbody(), new Collider());
		Place(new GameObject("thrower", new Collider(), new AudioSource(), new throwscript { staticball = staticball, projectile = ball.GetComponent<Rigidbody>() }), 0, -4, -8);
		var spawner = new spawn();
		var explode = new GameObject("explode").transform;
		spawner.enemyPrefabs = new[] { Enemy("egg", new egg(), spawner, explode), Enemy("eggGolden", new eggGolden(), spawner, explode) };
		spawner.enemyPrefabs2 = new[] { Enemy("chicken", new egg(), spawner, explode) };
		spawner.spawnPoints = new[] { -8, -4, 0, 4, 8 }.Select(x => Place(new GameObject("spawnpoint"), x, 0, 50).transform).ToArray();
		foreach (var point in spawner.spawnPoints) point.rotation = new Quaternion(0, 1, 0, 0);
		Place(new GameObject("spawner", spawner), 0, 0, 50);
		Place(new GameObject("trigger", new Collider { radius = 7 }), 0, 0, 12);
		Place(new GameObject("bomb", new Collider { radius = 1 }) { tag = "bomb" }, -8, 0, 5);
	}

	public static void GameOver()
	{
		Place(new GameObject("win", new win { myskin = new GUISkin() }), 0, 0, 0);
		Place(new GameObject("winchicken", new Animation(), new winchicken { looper = true }), 0, 0, 5);
	}
}

public static class Program
{
	private static HashSet<GameObject> spawned = new();
	private static readonly List<string> events = new();

	public static void Main()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Levels.Game();
		Show();
		for (string line; (line = Console.ReadLine()) != null;)
		{
			if (Play(line)) Show();
			else Console.WriteLine("usage: wait S | throw H [X Y] | touch H [X Y] | click NAME");
		}
	}

	/// <summary>Plays one command; false when the line is none.</summary>
	public static bool Play(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return false;
		var numbers = new float[words.Length - 1];
		bool numeric = words.Skip(1).Select((word, i) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok);
		switch (words[0])
		{
			case "wait" when numeric && numbers.Length == 1:
				Wait(numbers[0]);
				return true;
			case "throw" or "touch" when numeric && numbers.Length is 1 or 3:
				Throw(words[0] == "touch", numbers);
				return true;
			case "click" when words.Length == 2:
				GUI.clicked = words[1];
				Wait(Time.deltaTime);
				return true;
		}
		return false;
	}

	/// <summary>Runs the frames, building each level that a script loads.</summary>
	private static void Wait(float seconds)
	{
		for (int frames = (int)MathF.Round(seconds / Time.deltaTime); frames > 0; frames--)
		{
			Engine.Step();
			if (Engine.scene.Count == 0)
			{
				spawned.Clear();
				if (Application.loadedLevelName == "gameover") Levels.GameOver();
				else Levels.Game();
			}
			var now = Engine.scene.Where(thing => thing.name.EndsWith("(Clone)")).ToHashSet();
			events.AddRange(now.Except(spawned).Select(thing => "created " + Describe(thing)));
			events.AddRange(spawned.Except(now).Select(thing => "destroyed " + Describe(thing)));
			spawned = now;
		}
	}

	/// <summary>Clicks the thrower, holds H seconds and lets go at X Y; a touch also holds the mouse, as Unity reports it.</summary>
	private static void Throw(bool touch, float[] numbers)
	{
		var point = numbers.Length == 3 ? new Vector3(numbers[1], numbers[2], 0) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		var thrower = Engine.scene.Select(thing => thing.GetComponent<throwscript>()).FirstOrDefault(script => script != null);
		if (thrower != null) Engine.Send(thrower.gameObject, "OnMouseDown");
		Input.mouseButton = true;
		Input.mousePosition = point;
		if (touch) Input.touches.Add(new Touch(TouchPhase.Began, point));
		Wait(numbers[0]);
		if (touch && thrower != null && Engine.scene.Contains(thrower.gameObject))
		{
			Input.touches[0] = new Touch(TouchPhase.Ended, point);
			thrower.StartCoroutine(thrower.ShootTouch());
		}
		Input.touches.Clear();
		Input.mouseButton = false;
		Wait(Time.deltaTime);
	}

	private static string Describe(GameObject thing)
	{
		var text = $"{thing.name} at {thing.transform.position}";
		if (thing.GetComponent<Animation>()?.playing is string playing) text += " playing " + playing;
		if (thing.GetComponent<Rigidbody>() is Rigidbody body) text += " velocity " + body.velocity;
		return text;
	}

	private static void Show()
	{
		Console.WriteLine($"time {Time.time:0.00}, level {Application.loadedLevelName ?? Application.loadedLevel.ToString()}");
		foreach (var thing in Engine.scene.Where(thing => thing.GetComponent<MonoBehaviour>() != null || thing.name.EndsWith("(Clone)")))
			Console.WriteLine("  " + Describe(thing));
		events.ForEach(Console.WriteLine);
		events.Clear();
		foreach (var drawn in GUI.drawn) Console.WriteLine($"  {drawn.kind} \"{drawn.text}\" {drawn.style}");
		Console.WriteLine($"volume {AudioListener.volume}");
	}
}
