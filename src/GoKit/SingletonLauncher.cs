using UnityEngine;

namespace Gokit
{
    /// <summary>
    /// Like Singleton, but when no T is loaded, Instance instantiates the Resources prefab named
    /// after T and returns its T.
    /// </summary>
    public class SingletonLauncher<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance = null;

        public static T Instance {
            get {
                if (_instance == null) {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null) {
                    var prefab = Resources.Load<GameObject>(typeof(T).Name);
                    if (prefab == null) {
                        Debug.LogError("Not Find Resources/" + typeof(T).Name);
                        return null;
                    }
                    _instance = Instantiate(prefab).GetComponent<T>();
                }
                return _instance;
            }
        }
    } // SingletonLauncher
} // Gokit
