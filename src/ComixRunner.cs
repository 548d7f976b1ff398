/*
 * Runs a comic scene. On start it hooks screen-resize handling, spawns the comic prefab under the
 * popup parent, wires the skip and next buttons, and starts the comic with LoadNextLevel as its
 * finish callback. Both the skip button and the comic's own end lead to LoadNextLevel. That method
 * either runs the pending after-comic action behind a loading indicator or falls back to the menu.
 */
using UnityEngine;
using System.Collections;

public class ComixRunner : Script {
	public ComixAbstract comixPrefab;
	public GameObject SkipButton;
	public GameObject NextButton;
	public GameObject LoadingIndicator;

	private ComixAbstract comix;


	public void ResizeScreen() {
		GuiBase.UpdateResizeKoef();
	}

	void Start() {
		// Without a screen manager the resize wiring is skipped, but the comic still starts.
		if (GuiBase.screenManager != null) {
			GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;

			GuiBase.CheckOrAddUIRoot();
			GuiBase.screenManager.ResizeScreen();
		}

		ShowComix();
	}

	private void ShowComix() {
		comix = NGUITools.AddChild(GuiBase.GetPopupParent(), comixPrefab.gameObject).GetComponent<ComixAbstract>();
		if (SkipButton != null) {
			// Acting on release (isPressed false) means one tap triggers once, not on both press
			// and release.
			UIEventListener.Get(SkipButton).onPress = (GameObject go, bool isPressed) => {
				if (!isPressed) {
					LoadNextLevel();
				}
			};
		}

		if (NextButton != null) {
			NGUITools.SetActive(NextButton.gameObject, true);
			UIEventListener.Get(NextButton).onPress = (GameObject go, bool isPressed) => {
				if (!isPressed) {
					comix.SkipComixStep();
				}
			};
		}

		// comix is assigned above, so the button handlers that use it are valid by the time a
		// press arrives.
		comix.StartComix(LoadNextLevel);
		StartCoroutine(ShowSkipButtonCoroutine());
	}

	private void LoadNextLevel() {
		if (The.scenesLogic.afterComixAction != null) {
			StartCoroutine(ActivateLoadedScene());
		} else {
			The.scenesLogic.LoadMenu();
		}
	}

	/// <summary>
	/// The comic and both buttons are hidden before the action runs, so only the loading indicator
	/// stays visible while the next scene activates.
	/// </summary>
	IEnumerator ActivateLoadedScene() {
		NGUITools.SetActive(LoadingIndicator, true);
		NGUITools.SetActive(comix.gameObject, false);
		NGUITools.SetActive(SkipButton, false);
		NGUITools.SetActive(NextButton, false);
		The.scenesLogic.afterComixAction();
		yield return null;
	}

	/// <summary>
	/// yield break ends the coroutine at once, so the skip button becomes active on the coroutine's
	/// first step.
	/// </summary>
	IEnumerator ShowSkipButtonCoroutine() {
		if (SkipButton != null) {
			NGUITools.SetActive(SkipButton.gameObject, true);
		}
		yield break;
	}
}
