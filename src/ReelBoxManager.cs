/*
 * Collects every ReelBox under this object, including inactive ones, in hierarchy order during
 * Awake. It lays each one out through InitBoxs, then serves them by index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ReelBoxManager: MonoBehaviour
{
    private List<ReelBox> boxs = new List<ReelBox>();

	public int Count {
		get {
			return boxs.Count;
		}
	}
	
	void Awake() {
        boxs.Clear();
        foreach (ReelBox child in transform.GetComponentsInChildren<ReelBox>(true))
        {
            child.InitBoxs();
            boxs.Add(child);
        }
    }

	public bool IsEmpty {
		get {
			if (boxs == null || boxs.Count == 0)
				return true;
			return false;
		}
	}

	/// <summary>
	/// Unlike GetBox, this does no range check. With no boxes the index is -1 and the list indexer
	/// throws.
	/// </summary>
	public ReelBox GetLastBox() {
		return boxs [Count - 1];
	
	}
	public ReelBox GetBox(int x) {
		if (x < 0 || x >= boxs.Count) {
			// The message reports the list size, not the requested index.
			Debug.LogErrorFormat ("Out of Bound : {0}", boxs.Count);
			return null;
		}
		return boxs [x];
	}
}
