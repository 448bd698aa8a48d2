using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bar of segments; a progress of n shows the first n.
/// </summary>
public class SpriteBar : MonoBehaviour {
	public List<GameObject> Segments = new List<GameObject>();

	public void SetProgress(int count) {
		for (int i = 0; i < Segments.Count; i++) {
			Segments[i].SetActive(i < count);
		}
	}
}
