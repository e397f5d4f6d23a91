/*
 * Gives each MonoBehaviour subclass a static accessor that finds the first scene object of type T
 * on first use and caches it, logging an error and returning null when none exists.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
  protected static T instance; 

  public static T Instance {
    get {
      if (instance == null) {
        instance = (T)FindObjectOfType(typeof(T));

        if (instance == null) {
          Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
        }
      }

      return instance;
    }
  }

  /// <summary>
  /// Reports only the cached reference and never searches the scene.
  /// </summary>
  public static bool HasInstance {
    get {
      return (instance != null);
    }
  }

}
