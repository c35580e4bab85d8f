using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the inspector's part: sets a serialized field (public or private) the way a scene file
/// would, and makes the game objects that the scenes hold.
/// </summary>
public static class Inspector {
    public static T Set<T>(this T target, string field, object value) {
        for (var type = target.GetType(); type != null; type = type.BaseType) {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null) {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(this object target, string field) {
        for (var type = target.GetType(); type != null; type = type.BaseType) {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                return info.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>An inactive object, so that fields are set before Awake runs on activation.</summary>
    public static GameObject Inactive(string name, Transform parent = null) {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        if (parent != null)
            gameObject.transform.SetParent(parent);
        return gameObject;
    }

    /// <summary>A child object holding one component, as a scene's UI element.</summary>
    public static T Child<T>(Transform parent, string name) where T : Component {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    public static TextAsset Text(string path) {
        return Resources.Load<TextAsset>(path);
    }
}
