using System.Text;
using UnityEngine;

/// <summary>
/// Shared string builder: Add chains pieces, getString returns the text and starts anew.
/// </summary>
public class StringConcatenator : MonoBehaviour {
	public static StringConcatenator Instance;
	private StringBuilder builder = new StringBuilder();

	void Awake() {
		Instance = this;
	}

	public StringConcatenator Add(string text) {
		builder.Append(text);
		return this;
	}

	public string getString() {
		string text = builder.ToString();
		builder.Length = 0;
		return text;
	}
}
