using UnityEngine;

/// <summary>
/// The first instance found is cached until it is destroyed, after which Unity's null check
/// triggers a new lookup.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	public static T Instance {
		get {
			if(SingletonMonoBehaviour<T>.instance == null) {
				// FindObjectOfType skips inactive objects and is slow, so this only runs while
				// nothing is cached.
				SingletonMonoBehaviour<T>.instance = (T)FindObjectOfType(typeof(T));
				
				if(SingletonMonoBehaviour<T>.instance == null) {
					Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}			
			return SingletonMonoBehaviour<T>.instance;
		}
	}

	/* Should be used in cases where the singleton is used in awake functions of other
	 * gameobjects, but isn't actually needed for anything significant
	 */
	public static bool HasInstance {
		get {
			// Reads the cache only and never searches, so this stays false until Instance has been
			// read at least once.
			return SingletonMonoBehaviour<T>.instance != null;
		}
	}
}
