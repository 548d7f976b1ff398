/*
 * Builds a list of booster buttons, one per kind returned by The.rubySetup.GetBoosters, by cloning
 * the template button under the grid. Each button gets Close, which calls the onClose given to
 * Init at the time of the click, so Init may come before or after Start. With makeAnimation the
 * buttons start transparent and, once the grid repositions, are deactivated and handed to
 * UIUtils.AnimateButtons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuySpellList : MonoBehaviour {
	public BuySpellButton button;
	public UIGrid buttonPanel;
	private Action onClose;
	public bool makeAnimation = false;

	private List<BuySpellButton> buySpellButtonList = new List<BuySpellButton>();
	public List<Transform> buttonsBefore = new List<Transform>();
	public List<Transform> buttonsAfter = new List<Transform>();

	private void Start() {
		// The template is hidden so only the clones show.
		NGUITools.SetActiveSelf(button.gameObject, false);
		int i = 0;
		foreach (var boosterKind in The.rubySetup.GetBoosters()) {
			var buttonObject = NGUITools.AddChild(buttonPanel.gameObject, button.gameObject);
			BuySpellButton boosterButton = buttonObject.GetComponent<BuySpellButton>();
			NGUITools.SetActiveSelf(boosterButton.gameObject, true);
			boosterButton.InitButton(boosterKind, Close);
			if (makeAnimation) {
				boosterButton.SetTransparent();
			}
			buySpellButtonList.Add(boosterButton);
			i++;
		}
		buttonPanel.ForceReposition(); 
		buttonPanel.onReposition = AfterReposition;
	}

	private void AfterReposition() {
		if (makeAnimation) {
			foreach (var buttonObject in GetButtonList()) {
				NGUITools.SetActiveSelf(buttonObject, false);
			}
		}
		StartButtonAnimation();
	}

	private void StartButtonAnimation() {
		if (makeAnimation) {
			UIUtils.AnimateButtons(GetButtonList());
		}
	}

	/// <summary>
	/// Skips buttons that Unity reports as destroyed.
	/// </summary>
	private List<GameObject> GetButtonList() {
		List<GameObject> objects = new List<GameObject>();
		foreach (var buySpellButton in buySpellButtonList) {
			if (buySpellButton != null) {
				objects.Add(buySpellButton.gameObject);
			}
		}
		return objects;
	}

	public void Init(Action onClose) {
		this.onClose = onClose;
	}

	private void Close() {
		if (onClose != null) {
			onClose();
		}
	}
}
