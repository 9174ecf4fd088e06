// Stand-in for the Unity engine's scene objects and components: a plain scene held in memory,
// with no rendering, physics or sound.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// A destroyed object still tests true here, unlike Unity, where it tests false once
		/// destroyed.
		/// </summary>
		public static implicit operator bool(Object exists) { return exists != null; }

		// Clones the hierarchy under original with its components; every field of a cloned component
		// that referred into the original hierarchy refers to the clone's counterpart.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> counterparts = new Dictionary<object, object>();
			GameObject clone = Copy(original, null, counterparts);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			// The clone is always made active here, unlike Unity, which gives it the original's
			// active state.
			clone.SetActive(true);
			foreach (object copy in counterparts.Values)
			{
				if (copy is Transform || !(copy is Component)) continue;
				for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(copy);
						if (value != null && counterparts.ContainsKey(value)) field.SetValue(copy, counterparts[value]);
					}
				}
			}
			return clone;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> counterparts)
		{
			GameObject copy = new GameObject(original.name);
			counterparts[original] = copy;
			counterparts[original.transform] = copy.transform;
			copy.SetActive(original.activeSelf);
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.parent = parent;
			foreach (Component component in original.components)
			{
				if (component is Transform) continue;
				Component twin = (Component)component.MemberwiseClone();
				copy.components.Add(twin);
				counterparts[component] = twin;
			}
			foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, counterparts);
			return copy;
		}

		/// <summary>
		/// Here the object leaves the scene at once and must be a GameObject, unlike Unity, which
		/// destroys it later in the frame and takes components too.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
			gameObject.transform.parent = null;
			GameObject.scene.Remove(gameObject);
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; } = true;

		// Active when it and all its parents are.
		internal bool active { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.active); } }

		public void SetActive(bool value) { activeSelf = value; }

		public static GameObject Find(string name) { return scene.Find(g => g.active && g.name == name); }

		public T GetComponent<T>() where T : Component { return components.Find(c => c is T) as T; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public void SendMessage(string methodName, object value) { Call(methodName, value); }

		internal void Call(string methodName, params object[] args)
		{
			foreach (MonoBehaviour behaviour in components.FindAll(c => c is MonoBehaviour)) behaviour.Call(methodName, args);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		/// <summary>
		/// A child's position here is its own and does not follow its parent's, unlike Unity, where
		/// moving a parent moves its children.
		/// </summary>
		public Vector3 position { get; set; }

		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Calls the script's own method of that name, public or not, as the engine does.
		internal void Call(string methodName, object[] args)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(this, args);
		}
	}

	// Camera.main stands in for the camera tagged MainCamera: the enabled camera of an active object.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject holder = GameObject.scene.Find(g => g.active && g.GetComponent<Camera>() != null && g.GetComponent<Camera>().enabled);
				return holder == null ? null : holder.GetComponent<Camera>();
			}
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Input
	{
		public static bool GetKeyDown(string name) { return Engine.pressed.Contains(name); }
	}
}
