/*
 * Keeps a set of TextMesh children showing the same text, font, size and sorting layer, with
 * optional shadow copies offset around the main text. Check runs on Awake, including in edit mode,
 * and applies these settings. SetText then writes the text to every mesh after turning literal
 * backslash-n pairs into line breaks.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextLabel : MonoBehaviour
{
	public Font font;

	public float characterSize;

	public string text = string.Empty;

	public List<TextMesh> TextMeshes = new List<TextMesh>();

	public List<TextMesh> TextMeshesShadow = new List<TextMesh>();

	public float shadowOffset = 0.01f;

	private void Check()
	{
		// Filled from children only when empty, so a list set in the inspector is kept as it is;
		// the font is taken from the first child when none is assigned.
		if(TextMeshes.Count == 0)
		{
			// Get
			TextMesh[] textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
			
			foreach(TextMesh tm in textMeshes)
			{
				{
					TextMeshes.Add(tm);
				}
				if(font == null)
				{
					font = tm.font;
				}
			}
		}

		// Set
		if(characterSize > 0.0f)
		{
			foreach(TextMesh tm in TextMeshes)
			{
				if(tm != null)
				{
					tm.font = font;
					tm.GetComponent<MeshRenderer>().material = font.material;

					tm.characterSize = characterSize;
				}
			}
		}



		RendererSortLayerScript mainsort = GetComponent<RendererSortLayerScript>();

		if(mainsort != null)
		{
			// Copies the root sorting layer to every RendererSortLayerScript below it, so all
			// meshes draw on the same layer.
			foreach(RendererSortLayerScript rsls in GetComponentsInChildren<RendererSortLayerScript>())
			{
				rsls.sortingLayerName = mainsort.sortingLayerName;
			}
		}

		// When the list is not empty, entries 0 to 3 are placed at the four diagonal offsets, so
		// at least four are needed; entries 4 to 7 go to the axis offsets only when more than four
		// exist.
		if(TextMeshesShadow.Count > 0)
		{
			TextMeshesShadow[0].transform.localPosition = new Vector3(shadowOffset, shadowOffset, 0);
			TextMeshesShadow[1].transform.localPosition = new Vector3(-shadowOffset, -shadowOffset, 0);
			TextMeshesShadow[2].transform.localPosition = new Vector3(shadowOffset, -shadowOffset, 0);
			TextMeshesShadow[3].transform.localPosition = new Vector3(-shadowOffset, shadowOffset, 0);

			if(TextMeshesShadow.Count > 4)
			{
				TextMeshesShadow[4].transform.localPosition = new Vector3(shadowOffset, 0.0f, 0);
				TextMeshesShadow[5].transform.localPosition = new Vector3(0.0f, shadowOffset, 0);
				TextMeshesShadow[6].transform.localPosition = new Vector3(-shadowOffset, 0.0f, 0);
				TextMeshesShadow[7].transform.localPosition = new Vector3(0.0f, -shadowOffset, 0);
			}
		}
	}

	// Use this for initialization
	void Awake()
	{
		Check();
	}
	
	public void SetText(int newText)
	{
		// In play mode the meshes are rewritten only when the string differs from the stored text;
		// in edit mode they are always rewritten.
		if (text != newText.ToString() || !Application.isPlaying)
		{
			text = PrepareText(newText.ToString());
			{
				foreach(TextMesh tm in TextMeshes)
				{
					if(tm != null)
					{
						tm.text = text;
					}
				}
			}
		}
	}

	public void SetColor(Color newColor)
	{
		// Colours are written only outside play mode; during play this call changes nothing.
		if(!Application.isPlaying)
		{
			foreach(TextMesh tm in TextMeshes)
			{
				if(tm != null)
				{
					tm.color = newColor;
				}
			}
		}
	}

	private string PrepareText(string toString)
	{
		return toString.Replace("\\n", "\n");
	}

	public void SetText(string newText)
	{
		if (text != newText || !Application.isPlaying)
		{
			text = PrepareText(newText);
			{
				foreach(TextMesh tm in TextMeshes)
				{
					if(tm != null)
					{
						tm.text = text;
					}
				}
			}
		}
	}

	public void Disable()
	{
		foreach(TextMesh tm in TextMeshes)
		{
			tm.GetComponent<Renderer>().enabled = false;
		}
	}

	public void Enable()
	{
		foreach(TextMesh tm in TextMeshes)
		{
			tm.GetComponent<Renderer>().enabled = true;
		}
	}
}
