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
}
