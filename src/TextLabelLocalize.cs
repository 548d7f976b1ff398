using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(TextLabel))]
public class TextLabelLocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;
	
	/// <summary>
	/// Set the UI label's text.
	/// </summary>
	
	public string value { set { if (!string.IsNullOrEmpty(value)) { TextLabel lbl = GetComponent<TextLabel>(); if (lbl != null) lbl.SetText(value); } } }
	
	void OnEnable () { OnLocalize(); }
	void Start () { OnLocalize(); }
	/// <summary>
	/// An empty key skips the lookup, and a null or empty translation leaves the label's text
	/// unchanged. It runs from both OnEnable and Start.
	/// </summary>
	void OnLocalize () { if (!string.IsNullOrEmpty(key)) this.value = Localization.Get(key); }
}
