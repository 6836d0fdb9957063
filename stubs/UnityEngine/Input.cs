// Stand-in for UnityEngine.Input (not Unity's code): keys pressed through EngineHost.PressKey are down for one frame;
// a touch (EngineHost.Press/Click) is one touch in its Began phase, and the left mouse button, during the next frame.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost.touchesDown > 0; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return EngineHost.touchesDown; } }
		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
			return new Touch { phase = TouchPhase.Began };
		}
	}
}
