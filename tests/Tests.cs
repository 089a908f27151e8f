// the game's rules, run through the example's level and frames
using UnityEngine;
using Xunit;

public class Tests
{
	/// <summary>
	/// Reload refreshes these, since each load replaces every object.
	/// </summary>
	GameObject player, angel, plane;

	public Tests()
	{
		// the engine keeps these across levels
		Time.timeScale = 1;
		MouseLook.canControl = true;
		Application.levelBuilder = Example.Build;
		// xUnit makes a new instance for each test, so each test starts on a freshly built level.
		Reload();
	}

	void Reload()
	{
		Application.LoadLevel(0);
		player = GameObject.Find("Player");
		angel = GameObject.Find("Angel");
		plane = GameObject.Find("Plane");
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Example.Frame();
		}
	}

	// the first lamp goes dark after 2 seconds or more, then back at its own brightness; where its
	// two timers meet, it is dark for no frame, so it is watched for long
	static bool Flickers()
	{
		GameObject.Find("Angel").GetComponent<Angel_Behaviour>().speed = 0;
		Light lamp = GameObject.FindGameObjectsWithTag("Light")[0].light;
		float bright = lamp.intensity, dark = 0;
		for (int frame = 1; frame <= 2500; frame++)
		{
			Run(1);
			// This keeps the time of the first dark frame, so frame 110 gives 2.2 s. While
			// timeScale is 0, deltaTime is 0 and dark stays 0, so this never passes.
			dark = dark == 0 && lamp.intensity == 0 ? frame * Time.deltaTime : dark;
			if (dark >= 2 && lamp.intensity == bright)
			{
				return true;
			}
		}
		return false;
	}

	// how much nearer to the player the watched angel comes in 25 frames after the change
	float Nears(System.Action change)
	{
		Reload();
		// This is set first so that the change can undo it.
		plane.renderer.isVisible = true;
		change();
		Vector3 start = angel.transform.position;
		Run(25);
		// The result is positive when the angel got nearer and 0 when it stood.
		return Vector3.Distance(start, player.transform.position) - Vector3.Distance(angel.transform.position, player.transform.position);
	}

	[Fact]
	public void LampFlickers()
	{
		Assert.True(Flickers());
	}

	[Fact]
	public void AngelChasesWhileUnseenInTheDarkOrOnItsRayAndStandsOtherwise()
	{
		Assert.Equal(0, Nears(() => { }));
		Assert.True(Nears(() => plane.renderer.isVisible = false) > 0);
		Assert.True(Nears(() => GameObject.FindGameObjectsWithTag("Light")[0].light.intensity = 0) > 0);
		// the ray's direction is the player's position
		Assert.True(Nears(() => player.transform.position = angel.transform.position * 2) > 0);
		// The chase keeps the angel at height 1.
		Assert.Equal(1, angel.transform.position.y);
	}

	[Fact]
	public void AngelShowsItsSecondImageWithinTwoUnits()
	{
		var images = angel.GetComponent<Angel_Behaviour>().angelImages;
		// The player stands at (10, 1, 10), so the angel is 1.5 units away here and 3 units away
		// at z 13.
		angel.transform.position = new Vector3(10, 1, 11.5f);
		Run(1);
		Assert.Same(images[1], plane.renderer.material);
		angel.transform.position = new Vector3(10, 1, 13);
		Run(1);
		Assert.Same(images[0], plane.renderer.material);
	}

	[Fact]
	public void CatchingThePlayerShakesTheCameraAndReloadsTheLevel()
	{
		Transform camera = GameObject.Find("Main Camera").transform;
		// The angel's box starts inside the wall at x -.5, which spans -1 to 0, yet touching a
		// wall draws nothing.
		angel.transform.position = new Vector3(.3f, 1, 2);
		Run(2);
		Assert.Empty(GUI.drawn);
		Assert.Equal(new Vector3(), camera.position);

		// The angel is half a unit from the player in z, within the reach of 1 that their
		// unit-deep boxes give, so the two touch.
		angel.transform.position = new Vector3(10, 1, 10.5f);
		Run(2);
		Assert.Equal(new[] { "Caught!" }, GUI.drawn);
		Assert.InRange(camera.position.sqrMagnitude, 1e-9f, .01f);
		// 50 frames, one second, after the catch the old angel still stands, and 2 more frames
		// rebuild the level.
		Run(48);
		Assert.Same(angel, GameObject.Find("Angel"));
		Run(2);
		Assert.NotSame(angel, GameObject.Find("Angel"));
	}

	[Fact]
	public void EscapingStopsTheGameUntilExitOrRestart()
	{
		// A trigger at the player's spot that is not the Exit ends nothing.
		new GameObject("Other").AddComponent<Collider>().isTrigger = true;
		GameObject.Find("Other").transform.position = player.transform.position;
		Run(1);
		Assert.Empty(GUI.drawn);

		player.transform.position = GameObject.Find("Exit").transform.position;
		Run(1);
		Assert.Equal(new[] { "Congratulations, you escaped!", "[Exit]", "[Restart]" }, GUI.drawn);
		Assert.Equal(0, Time.timeScale);
		Assert.False(MouseLook.canControl);
		bool quit = false;
		Application.quitting += () => quit = true;
		GUI.clicked = "Exit";
		// The paused game still takes the click, because OnGUI runs at timeScale 0.
		Run(1);
		Assert.True(quit);

		GUI.clicked = "Restart";
		Run(1);
		// The left argument is read before the assignment, so this compares the old player with
		// the new one.
		Assert.NotSame(player, player = GameObject.Find("Player"));
		// Flickers passes only once timeScale is above 0 again, and the turned view shows that
		// control is back.
		Input.axes["Mouse X"] = 1;
		Assert.True(Flickers());
		Assert.NotEqual(new Vector3(), player.transform.eulerAngles);
	}

	[Fact]
	public void MouseTurnsTheViewWhileControlIsOn()
	{
		Input.axes["Mouse X"] = 2;
		Input.axes["Mouse Y"] = 1;
		MouseLook.canControl = false;
		Run(1);
		Assert.Equal(new Vector3(), player.transform.eulerAngles);
		MouseLook.canControl = true;
		Run(1);
		Assert.Equal(new Vector3(-1, 2, 0), player.transform.eulerAngles);
	}
}
