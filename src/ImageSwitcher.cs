using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts one sprite of its list on its Image.
/// </summary>
public class ImageSwitcher : MonoBehaviour {
	public Image Target;
	public List<Sprite> Sprites = new List<Sprite>();

	public void SetState(int index) {
		if (index >= 0 && index < Sprites.Count) {
			Target.sprite = Sprites[index];
		}
	}
}
