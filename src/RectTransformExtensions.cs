using UnityEngine;

/// <summary>
/// Width and height of a RectTransform read and set through its sizeDelta.
/// </summary>
public static class RectTransformExtensions {
	public static float GetWidth(this RectTransform rect) {
		return rect.sizeDelta.x;
	}

	public static float GetHeight(this RectTransform rect) {
		return rect.sizeDelta.y;
	}

	public static void SetWidth(this RectTransform rect, float width) {
		rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rect, float height) {
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
	}
}
