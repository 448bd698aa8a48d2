using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;

/// <summary>
/// Texts of the current language from Resources/texts.json, looked up by key.
/// </summary>
public class TextController : MonoBehaviour {
	public enum TextParams { NONE, ISMUSEO }

	public static TextController Instance;
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	void Awake() {
		Instance = this;
		JSONNode data = JSONNode.Parse(Resources.Load<TextAsset>("texts").text);
		foreach (string key in data.Keys) {
			texts[key] = data[key];
		}
	}

	/// <summary>
	/// A missing key gives the key itself.
	/// </summary>
	public string getText(string key) {
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}

	public void SetText(TextMeshProUGUI label, string text, TextParams param) {
		label.text = text;
	}

	/// <summary>
	/// Breaks the line at the first space: "Dark Knight" becomes "Dark\nKnight".
	/// </summary>
	public static string MakeEnter(string text) {
		int index = text.IndexOf(' ');
		return index < 0 ? text : text.Remove(index, 1).Insert(index, "\n");
	}

	public static string MakeEnterByTag(string text) {
		return text.Replace("<n>", "\n");
	}
}
