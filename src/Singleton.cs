using UnityEngine;

/// <summary>
/// Base of the components that exist once. Instance is the live one, found on first use, since
/// subclasses have Awake methods of their own.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public virtual void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }
}
