/*
 * Puts a non-NGUI renderer's materials just behind or just in front of chosen NGUI widgets by
 * copying the render queue of their draw call, minus or plus one. It runs on start and on enable,
 * including in edit mode.
 */
using UnityEngine;

/// <summary>
/// Sort Renderer
/// </summary>
[ExecuteInEditMode]
public class UISortBehavior : MonoBehaviour
{
	[System.NonSerialized]
	Renderer mRenderer;
	
	public UIWidget widgetInFrontOfMe;
	public UIWidget widgetBelowMe;
	
	void Awake()
	{
		mRenderer = GetComponent<Renderer>();
	}

	void Start ()
	{
		Sync();
	}
	
	void OnEnable ()
	{
		Sync();
	}
	
	void Sync ()
	{
		if (mRenderer == null) return;
		
		if (widgetInFrontOfMe != null)
		{
			UIDrawCall dc = widgetInFrontOfMe.drawCall;
			
			// A widget's draw call can be null, for example before NGUI has built it; in that case
			// this widget is skipped.
			if (dc != null)
			{
				int rq = dc.renderQueue - 1;
				
				SetRenderQueue(rq);
			}
		}
		
		// Runs after the front check, so when both widgets are set the value from widgetBelowMe
		// wins.
		if (widgetBelowMe != null)
		{
			UIDrawCall dc = widgetBelowMe.drawCall;
			
			if (dc != null)
			{
				int rq = dc.renderQueue + 1;
				
				SetRenderQueue(rq);
			}
		}
	}

	private void SetRenderQueue(int renderQueue)
	{
		// In play mode, materials returns per-renderer instances; in edit mode the shared
		// materials are changed instead, so the editor does not create instances.
		if (Application.isPlaying)
		{
			foreach (Material material in mRenderer.materials)
			{
				material.renderQueue = renderQueue;
			}
		}
		else
		{
			foreach (Material material in mRenderer.sharedMaterials)
			{
				material.renderQueue = renderQueue;
			}
		}
	}
}
