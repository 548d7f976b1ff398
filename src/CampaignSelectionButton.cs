/*
 * Shows one campaign button in its unlocked, current or locked look and starts that campaign when
 * clicked. Sync runs on every enable: it switches panels by unlock state, writes the star tally
 * and level range, and rewires the click to StartCampaign. StartCampaign tells the campaign
 * selection screen to start the campaign and then cancels that screen. With buttonAnimation the
 * cancel waits for a tween; otherwise it happens at once. campaignSelectionScreen must be set
 * before a click.
 */
using UnityEngine;

public class CampaignSelectionButton : MonoBehaviour {
	public bool buttonAnimation;
	public Campaign campaign;
	public GameObject enabledPanel;
    public GameObject starPanel;
    public GameObject activePanel;
    public GameObject activeObject;
	public GameObject enabledSubPanel;
	public GameObject disabledPanel;
	public UILabel stars;
	public UILabel levelRange;

	public bool listCampaign = true;
	public bool listStar = true;
	
	internal CampaignSelectionScreen campaignSelectionScreen;
	public GameObject scalePanel;

	private void OnEnable() {
		Sync();
	}

	private void Sync() {
		if (The.progress != null && ProgressLogic.IsCampaignUnlocked(campaign)) {
			// Only the highest unlocked campaign of normal levels gets the current markers;
			// without activePanel it falls back to the ordinary unlocked look.
			if (campaign == ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal)) {
                NGUITools.SetActiveSelf(activeObject, true);
			} else {
				NGUITools.SetActiveSelf(activeObject, false);
			}
            if (activePanel != null && campaign == ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal)) {
                NGUITools.SetActiveSelf(activePanel, true);
                NGUITools.SetActiveSelf(enabledPanel, false);
                NGUITools.SetActiveSelf(starPanel, false);
                NGUITools.SetActiveSelf(disabledPanel, false);
            } else {
                NGUITools.SetActiveSelf(activePanel, false);
                NGUITools.SetActiveSelf(enabledPanel, true);
                NGUITools.SetActiveSelf(starPanel, true);
                NGUITools.SetActiveSelf(disabledPanel, false);
            }

            UIUtils.SetEnabled(transform, true);
		} else {
		    NGUITools.SetActiveSelf(activeObject, false);
		    NGUITools.SetActiveSelf(activePanel, false);
			NGUITools.SetActiveSelf(enabledPanel, false);
            NGUITools.SetActiveSelf(starPanel, false);
			NGUITools.SetActiveSelf(disabledPanel, true);
            UIUtils.SetEnabled(transform, false);
		}
		if (stars != null) {
			string  starSign = string.Empty;
			if (listStar) {
				starSign = " [star]";
			}
			// The text is earned over maximum stars, for example 12/45 [star].
			stars.text = ProgressLogic.GetStarsInCampaign(campaign) + "/" + The.campaigns.GetMaxStarsInCampaign(campaign) + starSign;
		}
		if (levelRange != null) {
			var campaignNumber = (int) campaign;
			var levelCount = The.campaigns.GetLevelCount(campaign);
			// The range treats every campaign as holding this campaign's level count and numbers
			// campaigns by the enum value: campaign value 2 with 15 levels gives 16-30.
			var lastLevel = campaignNumber*levelCount;
			var firstLevel = (1 + lastLevel - levelCount);

			levelRange.text = "" + firstLevel + "-" + lastLevel;
		}

		UIButton button = GetComponent<UIButton>();
		if (button != null) {
			button.onClick.Clear();
			EventDelegate.Set(button.onClick, StartCampaign);
		}
	}

	public void StartCampaign() {
		if (buttonAnimation) {
			// Input is turned off on this and every other button before the tweens. The panel
			// fades out while growing sixfold and turning, and the screen is cancelled after a
			// delay of 1000 through UIUtils.SetTimeout.
			Disable();
			campaignSelectionScreen.DisableAllButtons();
			if (enabledPanel != null) {
				TweenAlpha tweenAlpha = TweenAlpha.Begin(enabledPanel, 1f, 0);
				tweenAlpha.method = UITweener.Method.EaseIn;
				TweenScale tweenScale = TweenScale.Begin(enabledPanel, 1f, Vector3.one*6);
				tweenScale.method = UITweener.Method.EaseIn;
				TweenRotation tweenRotation = TweenRotation.Begin(enabledPanel, 1f, Quaternion.Euler(0, 0, 24));
				tweenRotation.method = UITweener.Method.EaseIn;
			}
			if (enabledSubPanel != null) {
				TweenScale tweenScale = TweenScale.Begin(enabledSubPanel, 1f, Vector3.one*6);
				tweenScale.method = UITweener.Method.EaseIn;
				TweenRotation tweenRotation = TweenRotation.Begin(enabledSubPanel, 1f, Quaternion.Euler(0, 0, -48));
				tweenRotation.method = UITweener.Method.EaseIn;
			}
			campaignSelectionScreen.StartCampaign(campaign);
			UIUtils.SetTimeout(CloseCampaignSelectionScreen, 1000, "CloseCampaignSelectionScreen", true, false);
			return;
		}
		campaignSelectionScreen.StartCampaign(campaign);
		CloseCampaignSelectionScreen();
	}

	private void CloseCampaignSelectionScreen() {
		campaignSelectionScreen.Cancel();
	}
	
	public void Disable() {
		// Turns off the press and hover scaling as well as input.
		foreach (UIButtonScale uiButtonScale in transform.GetComponents<UIButtonScale>()) {
			uiButtonScale.enabled = false;
		}
		
		UIUtils.SetEnabled(transform, false);
	}
	
	public void CenterCampaignButton() {
		if (gameObject.GetComponent<UICenterOnClick>() != null){
			gameObject.GetComponent<UICenterOnClick>().Center(true);
		}
	}
}
