/*
 * Gives each component type T one shared instance, found in the scene on first access or else
 * created on a hidden, unsaved GameObject.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : Component {
    private static T _instance;
    public static T Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null) {
                    GameObject obj = new GameObject();
                    obj.hideFlags |= HideFlags.HideAndDontSave;
                    _instance = obj.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Every awakening copy renames its object, survives scene loads and replaces the stored
    /// instance.
    /// </summary>
    public virtual void Awake() {
        this.name = typeof(T).ToString();
        DontDestroyOnLoad(gameObject);
        _instance = this as T;
    }
}
