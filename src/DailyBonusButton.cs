/*
 * Displays one day of the daily bonus chain: the reward name, amount and icon, plus one of three
 * looks for past, today and future days. In the editor, Check fills missing references from child
 * objects by name and localizes the day title. In play mode it does nothing, so the references
 * must already be saved.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DailyBonusButton : MonoBehaviour {
	public UILabel label;
	public UILabel labelCount;
	public UILabel dayNumberLabel;
	public UISprite icon;
	public TextureStates texture;
	public int day;

	private void Awake() {
		Check();
	}

	private void Check() {
		if (!Application.isPlaying) {
			if (texture == null) {
				texture = transform.GetComponentInChildren<TextureStates>();
			}
			if (label == null) {
				label = texture.transform.FindChild("InfoLabel").GetComponent<UILabel>();
			}
			if (labelCount == null) {
				var labelCountTransform = texture.transform.FindChild("InfoLabelCount");
				if (labelCountTransform != null) {
					labelCount = labelCountTransform.GetComponent<UILabel>();
				}
			}
			if (dayNumberLabel == null) {
				dayNumberLabel = texture.transform.FindChild("Label").GetComponent<UILabel>();
			}
			// day is zero-based: day 0 uses the key Daily1day.
			UIUtils.Localize(dayNumberLabel, "Daily" + (day+1) + "day");
			if (icon == null) {
				var t = transform.FindChild("Icon");
				if (t != null) {
					icon = t.GetComponent<UISprite>();
				}
			}
		}
	}

	public void SetConfig(DailyBonusConfig cfg) {
	    BonusResponse bonus = null;
		// Without a config the reward comes from Bonuses for this day; the icon only changes when
		// a non-empty sprite name is returned.
		if (cfg == null) {
			bonus = Bonuses.GetChainedBonusInformation(day);
		} else {
			bonus = cfg.ToBonusResponse(day);
		}

		if (label != null) {
			label.text = RewardHelper.GetRewardName(bonus, true);
		}
		if (labelCount != null) {
		    labelCount.text = RewardHelper.GetRewardAmount(bonus, true);
		}
		SetSprite(RewardHelper.GetRewardSpriteName(bonus));
	}
	private void SetSprite(string spriteName) {
	    if (icon != null && !string.IsNullOrEmpty(spriteName)) {
	        icon.spriteName = spriteName;
	    }
	}
	public void SetPastDesign() {
		texture.SetState(WidgetState.Normal, true);
	}

	public void SetTodaysDesign() {
		texture.SetState(WidgetState.Active, true);
	}

	public void SetFutureDesign() {
		texture.SetState(WidgetState.Passive, true);
	}
}
