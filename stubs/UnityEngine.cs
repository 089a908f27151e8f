// a plain stand-in for the Unity engine: only what the scripts and the host's part call
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public static T[] FindObjectsOfType<T>() => GameObject.all.SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
}

public class GameObject : Object
{
	internal static List<GameObject> all = new List<GameObject>();
	internal List<Component> components = new List<Component>();
	public string name;
	public string tag;
	public Transform transform;
	public Light light => GetComponent<Light>();
	public Renderer renderer => GetComponent<Renderer>();

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		all.Add(this);
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T { gameObject = this };
		components.Add(component);
		return component;
	}

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

	public bool CompareTag(string tag) => this.tag == tag;

	// calls the method on each component, private or not, as the engine sends its messages
	public void SendMessage(string methodName, object value = null)
	{
		foreach (Component component in components.ToArray())
		{
			// A component without the method is skipped silently here. Unity by default logs an
			// error when no component takes the message.
			component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, value == null ? null : new[] { value });
		}
	}

	public static GameObject Find(string name) => all.Find(g => g.name == name);

	public static GameObject[] FindGameObjectsWithTag(string tag) => all.FindAll(g => g.tag == tag).ToArray();
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public Light light => gameObject.light;
	public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 eulerAngles;
	public Vector3 forward;

	public void LookAt(Vector3 worldPosition)
	{
		Vector3 direction = worldPosition - position;
		// Only forward is set here, and rotation and eulerAngles stay as they were. Unity's LookAt
		// turns the whole transform.
		forward = direction * (1 / MathF.Sqrt(direction.sqrMagnitude));
	}
}

public class Camera : Component
{
}

public class Light : Component
{
	public float intensity;
}

// nothing renders here: the host sets isVisible
public class Renderer : Component
{
	public Material material;
	public bool isVisible;
}

public record Material(string name);

// mass 1
public class Rigidbody : Component
{
	public Vector3 velocity;

	public void AddForce(Vector3 force)
	{
		velocity += force * Time.fixedDeltaTime;
	}
}

// an axis-aligned box of size around its object's position
public class Collider : Component
{
	public Vector3 size;
	public bool isTrigger;
}

public record Collision(GameObject gameObject);

public record struct RaycastHit(Collider collider);

public record struct Vector3(float x, float y, float z)
{
	public float sqrMagnitude => x * x + y * y + z * z;

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a - b).sqrMagnitude);

	public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public record struct Quaternion(float x, float y, float z, float w);

public record struct Rect(float x, float y, float width, float height);

public static class Mathf
{
	public const float Infinity = float.PositiveInfinity;
}

public static class Physics
{
	static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

	// the nearest box that the ray meets, passing one that it starts inside
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
	{
		hitInfo = new RaycastHit();
		float nearest = Mathf.Infinity;
		foreach (Collider box in Object.FindObjectsOfType<Collider>())
		{
			Vector3 low = box.transform.position - box.size * .5f - origin, high = low + box.size;
			float[] lows = { low.x / direction.x, low.y / direction.y, low.z / direction.z }, highs = { high.x / direction.x, high.y / direction.y, high.z / direction.z };
			float near = lows.Zip(highs, Math.Min).Max(), far = lows.Zip(highs, Math.Max).Min();
			if (near > 0 && near <= far && near < nearest)
			{
				nearest = near;
				hitInfo.collider = box;
			}
		}
		return hitInfo.collider != null;
	}

	// moves the bodies, with no collision response, then tells of new contacts
	public static void Simulate(float step)
	{
		foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
		{
			// No gravity acts here, unlike a Unity Rigidbody, which uses gravity by default.
			body.transform.position += body.velocity * step;
		}
		Collider[] boxes = Object.FindObjectsOfType<Collider>();
		foreach (Collider a in boxes)
		{
			foreach (Collider b in boxes)
			{
				Vector3 apart = a.transform.position - b.transform.position, reach = (a.size + b.size) * .5f;
				if (a == b || Math.Abs(apart.x) >= reach.x || Math.Abs(apart.y) >= reach.y || Math.Abs(apart.z) >= reach.z)
				{
					contacts.Remove((a, b));
				}
				else if (contacts.Add((a, b)))
				{
					// it has just begun to touch
					bool trigger = a.isTrigger || b.isTrigger;
					// Any two boxes can touch here, with no Rigidbody on either. Unity sends these
					// messages only when one of the pair has one.
					a.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b.gameObject));
				}
			}
		}
	}
}

public static class Random
{
	static System.Random random = new System.Random();

	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

	public static int Range(int min, int max) => random.Next(min, max);

	// within the cube that the unit sphere holds
	public static Vector3 insideUnitSphere => new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)) * .57f;
}

public static class Debug
{
	public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Time
{
	public static float timeScale = 1;
	public static float fixedDeltaTime = .02f;
	public static float deltaTime => fixedDeltaTime * timeScale;
}

public static class Screen
{
	public static int width = 800, height = 600;
}

public static class Application
{
	public static int loadedLevel;
	// set by the host: builds the level of that index
	public static Action<int> levelBuilder;
	public static event Action quitting;

	// destroys every object, then builds the level
	public static void LoadLevel(int index)
	{
		// The load happens at once, mid-frame, while Unity completes a level load in the next
		// frame.
		GameObject.all.ForEach(g => g.components.Clear());
		GameObject.all.Clear();
		loadedLevel = index;
		levelBuilder(index);
	}

	public static void Quit() => quitting?.Invoke();
}

public static class GUI
{
	// what this frame draws, and the button that the host clicks in it
	public static List<string> drawn = new List<string>();
	public static string clicked;

	public static void Label(Rect position, string text) => drawn.Add(text);

	public static bool Button(Rect position, string text)
	{
		drawn.Add("[" + text + "]");
		return text == clicked;
	}
}

// the host sets the axes
public static class Input
{
	public static Dictionary<string, float> axes = new Dictionary<string, float>();

	/// <summary>
	/// An axis that is not set gives 0 here, while Unity throws for an axis that is not set up.
	/// </summary>
	public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}
