// Plain stand-in for the Unity engine's objects, not the engine itself: game objects, transforms and the
// components that the game's scripts, the start and the tests use. No rendering, physics or audio.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// The object goes at the end of the frame; the code after the call still runs.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Engine.doomed.Add((GameObject)obj);
		}

		/// <summary>
		/// Copies the object with its children and components, places it and wakes the copy at once.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name += "(Clone)";
			copy.transform.localPosition = position;
			Engine.roots.Add(copy);
			Engine.Awake(copy);
			return copy;
		}
	}

	/// <summary>
	/// Made while a scene builds, it belongs to that scene; made otherwise, it is an asset (a prefab).
	/// </summary>
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (Engine.building) Engine.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value && !Engine.building && Engine.InScene(this)) Engine.Awake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Active objects only; a path with '/' starts at a root object, a plain name matches any
		/// object, root objects first.
		/// </summary>
		public static GameObject Find(string name)
		{
			List<GameObject> level = Engine.roots.Where(g => g.active).ToList();
			if (name.Contains("/"))
			{
				string[] parts = name.Split('/');
				GameObject found = level.FirstOrDefault(g => g.name == parts[0]);
				for (int i = 1; i < parts.Length && found != null; i++)
					found = found.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.active && g.name == parts[i]);
				return found;
			}
			while (level.Count > 0)
			{
				GameObject found = level.FirstOrDefault(g => g.name == name);
				if (found != null) return found;
				level = level.SelectMany(g => g.transform.children).Select(t => t.gameObject).Where(g => g.active).ToList();
			}
			return null;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.active = active;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			if (parent != null) copy.transform.parent = parent;
			foreach (Component component in components.Where(c => !(c is Transform)))
				copy.components.Add(component.Clone(copy));
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// A copy with the same field values, on another object.
		/// </summary>
		internal virtual Component Clone(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	/// <summary>
	/// No rotation: the position is the parent's position plus the local position.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		Transform mParent;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Engine.roots.Remove(gameObject);
				mParent = value;
				value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
		}

		public Quaternion rotation { get { return Quaternion.identity; } }

		public void Translate(Vector3 translation)
		{
			localPosition = localPosition + translation;
		}

		/// <summary>
		/// A path relative to this transform; inactive children are found too.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
			{
				found = found.children.FirstOrDefault(t => t.gameObject.name == part);
				if (found == null) return null;
			}
			return found;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>
	/// Awake, Start, Update, LateUpdate, OnTriggerEnter2D and invoked methods are found by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((this, methodName, Engine.time + time));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(c => c.target == this && c.method == methodName);
		}

		internal override Component Clone(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.Clone(owner);
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	/// <summary>
	/// Orthographic: orthographicSize is half the view's height in world units over Screen.height pixels.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = orthographicSize * 2 / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
				centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float pixelsPerUnit = Screen.height / (orthographicSize * 2);
			Vector3 centre = transform.position;
			return new Vector3(Screen.width / 2f + (position.x - centre.x) * pixelsPerUnit,
				Screen.height / 2f + (position.y - centre.y) * pixelsPerUnit, position.z - centre.z);
		}
	}

	/// <summary>
	/// A box of this size around the object's position, scaled by the object's scale.
	/// </summary>
	public class Collider2D : Behaviour
	{
		public Vector3 size = new Vector3(1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// This machine has no speaker: a played clip prints one line.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			System.Console.WriteLine("sound " + clip.name);
		}
	}

	public class RequireComponent : System.Attribute
	{
		public RequireComponent(System.Type type) { }
	}

	public class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class ExecuteInEditMode : System.Attribute
	{
	}
}
