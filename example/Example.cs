// the engine's part: builds the level in code, as the game's scene holds it, and runs its frames
using System.Linq;
using UnityEngine;

public static class Example
{
	/// <summary>
	/// Counts the levels built so far, as Build adds one on each load. Being static, it outlives
	/// LoadLevel, so the walk in Main speeds up with each life.
	/// </summary>
	static int lives;

	public static void Main()
	{
		bool quit = false;
		int escapes = 0;
		string shown = null;
		Application.quitting += () => quit = true;
		// This must be set before LoadLevel, which calls it at once to build the objects.
		Application.levelBuilder = Build;
		Application.LoadLevel(0);
		for (int frame = 1; frame <= 6000 && !quit; frame++)
		{
			// the player walks to the exit, faster each life, and turns to the angel at times
			bool look = frame % 150 < 50;
			// The speed is 2 units per second times lives. At .02 s a frame that is .04 a frame in
			// the first life and .08 after one restart. When timeScale is 0, deltaTime is 0 and
			// the player stands still.
			GameObject.Find("Player").transform.position += new Vector3(0, 0, 2 * lives * Time.deltaTime);
			// look holds for the first 50 frames of every 150, for example frames 150 to 199.
			GameObject.Find("Plane").renderer.isVisible = look;
			Input.axes["Mouse X"] = look ? 3 : 0;
			Frame();
			string screen = string.Join(" ", GUI.drawn);
			if (screen.Contains("escaped"))
			{
				// Frame has already cleared clicked, so this click reaches the next frame's OnGUI.
				// The first escape restarts and any later one exits.
				GUI.clicked = ++escapes == 1 ? "Restart" : "Exit";
			}
			// 50 frames make one simulated second at .02 s a frame.
			if (frame % 50 == 0 || screen != shown)
			{
				System.Console.WriteLine($"{frame * Time.fixedDeltaTime:F2}s player {GameObject.Find("Player").transform.position} angel {GameObject.Find("Angel").transform.position} lamps {string.Join(" ", GameObject.FindGameObjectsWithTag("Light").Select(l => l.light.intensity))} face {GameObject.Find("Plane").renderer.material.name} screen: {screen}");
			}
			shown = screen;
		}
		System.Console.WriteLine(quit ? "Exit: the game quits" : "frames run out");
	}

	// one frame in the engine's order
	public static void Frame()
	{
		// At timeScale 0 neither FixedUpdate nor physics runs, so contacts and bodies freeze.
		// Update and OnGUI still run, so buttons still answer.
		if (Time.timeScale > 0)
		{
			Send("FixedUpdate");
			Physics.Simulate(Time.fixedDeltaTime);
		}
		// the face is the angel's child
		GameObject.Find("Plane").transform.position = GameObject.Find("Angel").transform.position;
		Send("Update");
		GUI.drawn.Clear();
		Send("OnGUI");
		// Clearing after OnGUI makes a click last one frame.
		GUI.clicked = null;
	}

	static void Send(string message)
	{
		foreach (GameObject g in Object.FindObjectsOfType<GameObject>())
		{
			g.SendMessage(message);
		}
	}

	public static void Build(int level)
	{
		lives++;
		Add("Floor", 10, -.5f, 20, 22, 1, 42);
		Add("Ceiling", 10, 4.5f, 20, 22, 1, 42);
		Add("Wall", -.5f, 2, 20, 1, 5, 42);
		Add("Wall", 20.5f, 2, 20, 1, 5, 42);
		Add("Wall", 10, 2, -.5f, 22, 5, 1);
		Add("Wall", 10, 2, 40.5f, 22, 5, 1);
		Add("Exit", 10, 1, 38, 2, 2, 2).GetComponent<Collider>().isTrigger = true;
		GameObject player = Add("Player", 10, 1, 10, 1, 2, 1);
		player.AddComponent<Cheat>();
		player.AddComponent<MouseLook>();
		Angel_Behaviour angel = Add("Angel", 6, 1, 2, 1, 2, 1).AddComponent<Angel_Behaviour>();
		angel.gameObject.AddComponent<Rigidbody>();
		angel.player = player;
		angel.gameCam = new GameObject("Main Camera").AddComponent<Camera>();
		angel.angelImages = new[] { "calm", "screaming" }.Select(name => new Material(name)).ToList();
		new GameObject("Plane").AddComponent<Renderer>().material = angel.angelImages[0];
		Add("Light", 10, 4, 12, 1, 1, 1).AddComponent<Light>().intensity = .8f;
		Add("Light", 10, 4, 28, 1, 1, 1).AddComponent<Light>().intensity = .5f;
		foreach (GameObject lamp in GameObject.FindGameObjectsWithTag("Light"))
		{
			lamp.AddComponent<Lamp_Behaviour>();
		}
		new GameObject("GameManager").AddComponent<GameManager>();
		// Start reaches the objects only once all of them exist. Objects made during Start are not
		// in Send's array.
		Send("Start");
	}

	// an object with a box collider, tagged with its name
	static GameObject Add(string name, float x, float y, float z, float width, float height, float depth)
	{
		GameObject g = new GameObject(name);
		// The tag equals the name, and that is how FindGameObjectsWithTag("Light") finds the
		// lamps.
		g.tag = name;
		g.transform.position = new Vector3(x, y, z);
		g.AddComponent<Collider>().size = new Vector3(width, height, depth);
		return g;
	}
}
