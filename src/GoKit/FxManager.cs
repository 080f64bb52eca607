using System;
using System.Collections;
using UnityEngine;

namespace Gokit
{
    /// <summary>
    /// Makes effects from m_prefabs by index, under this object at a world position; a negative
    /// duration keeps the effect until someone destroys it.
    /// </summary>
    public class FxManager : MonoBehaviour
    {
        public GameObject[] m_prefabs;

        public void CreateFx(int index, Vector3 position, float duration, float delay = 0f) {
            StartCoroutine(WaitCreateFx(index, position, duration, delay, null));
        }

        /// <summary>
        /// Waits delay seconds, makes the effect and hands it to callback; nothing is handed on when
        /// the index has no prefab.
        /// </summary>
        public IEnumerator WaitCreateFx(int index, Vector3 position, float duration, float delay, Action<GameObject> callback) {
            if (delay > 0f)
                yield return new WaitForSeconds(delay);

            if (m_prefabs == null || index < 0 || index >= m_prefabs.Length || m_prefabs[index] == null) {
                Debug.LogError("Not Find Fx:" + index);
                yield break;
            }

            GameObject go = Instantiate(m_prefabs[index], position, Quaternion.identity);
            go.transform.SetParent(transform, true);
            if (duration >= 0f)
                Destroy(go, duration);
            if (callback != null)
                callback(go);
        }
    } // FxManager
} // Gokit
