/*
 * Holds one key/value store that persists across scene loads. A second DataStore destroys itself
 * in Awake, and the survivor is kept across loads in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataStore : SingletonMonoBehaviour<DataStore> {

	public Dictionary<string, object> store = new Dictionary<string, object>();

	/// <summary>
	/// A missing key reads as null, which looks the same as a stored null; use Contains to tell the
	/// two apart.
	/// </summary>
	public object this[string key] {
		get {
			if (store.ContainsKey(key)) {
				return store[key];
			} else {
				return null;
			}
		}
		set {
			store[key] = value;
		}
	}

	void Awake() {
		Object[] stores = FindObjectsOfType(typeof(DataStore));
		if (stores.Length > 1) {
			Destroy(gameObject);
		}
	}

	void Start() {
		DontDestroyOnLoad(gameObject);
	}

	public void Remove(string key) {
		store.Remove(key);
	}

	public bool Contains(string key) {
		return store.ContainsKey(key);
	}

	public void Dump() {
		foreach (string key in store.Keys) {
			Debug.Log(key + "=" + store[key]);
		}
	}

	/// <summary>
	/// Unlike the indexer, returns the caller's default when the key is absent.
	/// </summary>
	public object GetSafe(string key, object defaultValue) {
		if (store.ContainsKey(key)) {
			return store[key];
		} else {
			return defaultValue;
		}
	}
}
