using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar that fills its Image by a progress from 0 to 1.
/// </summary>
public class ColorBar : MonoBehaviour {
	public Image bar;

	public void SetProgress(float progress) {
		bar.fillAmount = Mathf.Clamp(progress, 0f, 1f);
	}

	public void SetColor(Color color) {
		bar.color = color;
	}
}
