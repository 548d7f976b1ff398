// Stands in for UnityEngine.Input. Nothing is pressed unless the host says so through the Set*
// members (not Unity API): a press or release set now is seen from the next frame on, and the
// ...Down / ...Up answers hold for that one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		struct Press { public bool held; public int changedFrame; }

		static readonly Dictionary<KeyCode, Press> keys = new Dictionary<KeyCode, Press>();
		static readonly Dictionary<int, Press> buttons = new Dictionary<int, Press>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }
		public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;

		public static bool GetKey(KeyCode key) { return Held(keys, key); }
		public static bool GetKeyDown(KeyCode key) { return ChangedNow(keys, key, true); }
		public static bool GetKeyUp(KeyCode key) { return ChangedNow(keys, key, false); }
		public static bool GetMouseButton(int button) { return Held(buttons, button); }
		public static bool GetMouseButtonDown(int button) { return ChangedNow(buttons, button, true); }
		public static bool GetMouseButtonUp(int button) { return ChangedNow(buttons, button, false); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		// Host side.
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool pressed) { Set(buttons, button, pressed); }
		public static void SetKey(KeyCode key, bool pressed) { Set(keys, key, pressed); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		static void Set<K>(Dictionary<K, Press> map, K id, bool pressed)
		{
			Press p;
			map.TryGetValue(id, out p);
			if (p.held == pressed) return;
			map[id] = new Press { held = pressed, changedFrame = Time.frameCount + 1 };
		}

		static bool Held<K>(Dictionary<K, Press> map, K id)
		{
			Press p;
			if (!map.TryGetValue(id, out p)) return false;
			// Not yet seen: the state before the change still holds.
			return Time.frameCount >= p.changedFrame ? p.held : !p.held;
		}

		static bool ChangedNow<K>(Dictionary<K, Press> map, K id, bool toHeld)
		{
			Press p;
			return map.TryGetValue(id, out p) && p.held == toHeld && Time.frameCount == p.changedFrame;
		}
	}
}
