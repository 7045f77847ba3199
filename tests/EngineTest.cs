using UnityEngine;

/// <summary>Each test starts from a fresh engine world: no objects, time 0, no input.</summary>
public abstract class EngineTest
{
	protected EngineTest() { Host.Reset(); }

	/// <summary>A new object at a position, with the components given.</summary>
	protected static GameObject Obj(string name, Vector3 position, params System.Type[] components) {
		var go = new GameObject(name);
		go.transform.position = position;
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>A mouse button held for one frame, then released.</summary>
	protected static void Click(int button = 0) { Host.HoldMouse(button); Host.Step(); Host.ReleaseMouse(button); Host.Step(); }

	/// <summary>Steps frames until done holds, at most that many seconds; whether it came to hold.</summary>
	protected static bool Until(System.Func<bool> done, float seconds = 5f) {
		for (int i = Mathf.CeilToInt(seconds * 60f); i > 0 && !done(); i--) Host.Step();
		return done();
	}
}
