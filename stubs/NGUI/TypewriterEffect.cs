// Stands in for NGUI's TypewriterEffect: reveals the text of the object's label a few characters
// per second; GetText gives the whole text.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText;
	float mShown;

	public string GetText()
	{
		if (mFullText != null) return mFullText;
		UILabel label = GetComponent<UILabel>();
		return label != null ? label.text : "";
	}

	void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null) return;
			mFullText = mLabel.text;
			mShown = 0f;
		}
		mShown += Mathf.Max(1, charsPerSecond) * Time.deltaTime;
		int count = Mathf.Min(mFullText.Length, Mathf.FloorToInt(mShown));
		mLabel.text = mFullText.Substring(0, count);
		if (count >= mFullText.Length) enabled = false;
	}
}
