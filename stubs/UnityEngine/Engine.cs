// Stand-in for what the Unity editor or player does around the scripts: the frame loop, the keys
// pressed and the object clicked.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<string> next = new HashSet<string>();
		internal static HashSet<string> pressed = new HashSet<string>();

		// Start once, then Update, on each enabled script of each active object; what is made during
		// a frame starts in the next one.
		public static void Frame()
		{
			pressed = next;
			next = new HashSet<string>();
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject gameObject in ActiveObjects())
			{
				foreach (Component component in gameObject.components)
				{
					if (component is MonoBehaviour && ((MonoBehaviour)component).enabled) behaviours.Add((MonoBehaviour)component);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (started.Add(behaviour)) behaviour.Call("Start", new object[0]);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.enabled && behaviour.gameObject.active) behaviour.Call("Update", new object[0]);
			}
			pressed.Clear();
		}

		// Input.GetKeyDown(key) is true during the next frame.
		public static void Press(string key) { next.Add(key); }

		// What the engine does for the object under the mouse when the button goes down.
		public static void Click(GameObject gameObject) { gameObject.Call("OnMouseDown"); }

		public static List<GameObject> ActiveObjects() { return GameObject.scene.FindAll(g => g.active); }

		// Empties the scene, as loading a new one does.
		public static void Clear()
		{
			GameObject.scene.Clear();
			started.Clear();
			next.Clear();
		}
	}
}
