/*
 * Shows the level's score, star states and a progress bar, reading the score, star targets and
 * time limit from the global `The` objects. Sync handles score-based levels and SyncTime handles
 * timed ones. Each works out a fraction of the bar, tweens the slider toward it, and places the
 * star markers along a curve or through radialStarPosition. The star logic is static so other
 * screens can call SetStarsActive. That logic relies on static fields filled in Awake (the
 * amazing-sprite references and per-star passive flags), and on ProgressLogic's per-level sets,
 * which let each star's celebration play once per level. Awake must therefore run in play mode
 * before any star is earned with amazing sprites enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ScorePanel: MonoBehaviour {

	public UILabel score;

	[Header("Stars")]
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;

	public List<UISprite> additionalStar1;
	public List<UISprite> additionalStar2;
	public List<UISprite> additionalStar3;
	public string additionalActiveSpriteName = "topStarActive";
	public string additionalPassivSpriteName = "star-passive";
	public bool ghostAdditionalSprites = false;

	public Vector2 starsOffset;
	public AnimationCurve starsCurve;
	[Tooltip("This is only for testing, since I fould it kinda hard drawing gizmos for this thing")]
	[Range(-1, 1)]
	public float starsTestShift;
	public Vector2 starsAreaSize = new Vector2(500, 50);

	[Header("GO")]
	public List<GameObject> additionalGo1;
	public List<GameObject> additionalGo2;
	public List<GameObject> additionalGo3;
	public bool ghostAdditionalGO = false;

	[Header("Score")]
	public Transform floatingScoreTextTarget;

	[Header("Progress bars")]
	public UISlider progressBarReal;

	[Outdated("Use progressBarReal")]
	public UISprite progressBar;

	[Outdated("Use progressBarReal")]
	public UIBasicSprite progressBarFilled;


	[Header("Sizes and Positions")]
	public bool editorPreview;
	public int GlowWidth;

	[Outdated("Suggested to make smaller sprite")] public int StartWidth;
	public float FinishKoef = 1;
	public bool steeperCurve;
	public bool setStarsPositions = true;
	public RadialTransformPosition radialStarPosition;

	/// <summary>
	/// Width used by the legacy progressBar; it keeps 450 unless progressBarReal is set, which
	/// recomputes it on each sync.
	/// </summary>
	private int maxWidth = 450;

	[Header("Amazing sprites")]
	public bool useAmazingSpritesInsteadOfText;
	public GameObject amazingTextureStar1;
	public GameObject amazingTextureStar2;
	public GameObject amazingTextureStar3;
	/// <summary>
	/// Static copies of one panel's amazing-sprite settings, so the static GetStarForLevel can
	/// reach them; the panel that wakes last in play mode sets them.
	/// </summary>
	private static bool amazing = false;
	private static GameObject amazingSprite1;
	private static GameObject amazingSprite2;
	private static GameObject amazingSprite3;

	public static ScorePanel instance = null;

	/// <summary>
	/// Per-star flags that make the passive look apply once, rather than on every sync; they are
	/// cleared in Awake and whenever the star is earned.
	/// </summary>
	static bool star1AlreadyPassive = false;
	static bool star2AlreadyPassive = false;
	static bool star3AlreadyPassive = false;
	public void Sync() {
		// The score is truncated to an int, so 99.9 counts as 99 against the targets.
		int currentScore = (int)The.gameLogicAbstract.score;

		int firstStarTarget = The.levelAbstract.GetNeededScoreFor(1);
		float secondStarTarget = The.levelAbstract.GetNeededScoreFor(2);
		float thirdStarTarget = The.levelAbstract.GetNeededScoreFor(3);

		// The fallbacks keep the divisions below from using a zero third target: the first target
		// defaults to 100, and the second and third default to the first. They affect only the bar
		// and markers, since SetStarsActive rereads the targets from the level.
		if (firstStarTarget == 0) {
			Debug.LogWarning("targetScore is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
			firstStarTarget = 100;
		}

		if (secondStarTarget == 0) {
			Debug.LogWarning("Second star koef is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
			secondStarTarget = firstStarTarget;
		}

		if (thirdStarTarget == 0) {
			Debug.LogWarning("Third star koef is 0 " + The.levelAbstract.Name, The.levelAbstract.gameObject);
			thirdStarTarget = firstStarTarget;
		}

		SetScore(score, currentScore);

		// scores
		SetStarsActive(The.levelAbstract, currentScore, star1, star2, star3, "star-active", "star-passive", true, additionalStar1, additionalStar2, additionalStar3, additionalGo1, additionalGo2, additionalGo3, additionalActiveSpriteName, additionalPassivSpriteName, ghostAdditionalSprites, ghostAdditionalGO);

		// Example: score 1500 with third target 3000 gives 0.5; steeperCurve squares it to 0.25;
		// FinishKoef 1.2 makes 0.3.
		float currentPerc = currentScore / thirdStarTarget;

		if(steeperCurve) {
			currentPerc *= currentPerc;
		}

		currentPerc *= FinishKoef;


		// Marker fractions are relative to the third target, so the third star always sits at 1.
		// Targets 1000, 2000 and 3000 give 0.333, 0.667 and 1.
		float perc1 = firstStarTarget / thirdStarTarget;
		float perc2 = secondStarTarget / thirdStarTarget;
		float perc3 = thirdStarTarget / thirdStarTarget;

		// SetStarPosition applies steeperCurve and FinishKoef to these fractions itself, so the
		// markers get the same warping as the bar.
		if(setStarsPositions) {
			SetStarPosition(star1, perc1);
			SetStarPosition(star2, perc2);
			SetStarPosition(star3, perc3);
		}

		if(progressBarReal != null) {

			// Anchors are refreshed first, so the foreground width reflects the current layout
			// before maxWidth is taken from it.
			progressBarReal.foregroundWidget.ResetAndUpdateAnchors();
			maxWidth = progressBarReal.foregroundWidget.width - GlowWidth;

			TweenSliderValue tween = TweenSliderValue.Begin(progressBarReal.gameObject, 0.3f, currentPerc);
			tween.method = UITweener.Method.EaseOut;
		}

		if(progressBar != null) {
			// Min caps the width at maxWidth once the fraction passes 1, and StartWidth is then
			// added. With maxWidth 450 and 0.3, the target width is 135 + StartWidth.
			int targetWidth = (int)Mathf.Min(maxWidth, maxWidth * currentPerc) + StartWidth;

			TweenWidth tween = TweenWidth.Begin(progressBar, 0.3f, targetWidth);
			tween.method = UITweener.Method.EaseOut;
		}

		if(progressBarFilled != null) {
			// Mathf.Lerp clamps its t to 0..1, so the fill stays in range even when the score
			// passes the third target.
			progressBarFilled.fillAmount = Mathf.Lerp(0, 1, currentPerc);
		}

		ExtendedSync(currentPerc);
	}

	/// <summary>
	/// Called last in Sync with the fully warped fraction, as a hook for subclasses.
	/// </summary>
	protected virtual void ExtendedSync(float currentPerc) {
		// override this method
	}

	public static void SetScore(UILabel score, int currentScore, string format = null) {
		if(score != null) {
			// The label counts up to the score over half a second; a null label is skipped.
			TweenLabelText tween = TweenLabelText.Begin(score.gameObject, .5f, currentScore);
			tween.format = format;
		}
	}

	public static void SetTimeScore(UILabel score, float currentScore, string format = null) {
		score.text = ConvertTime(currentScore);
	}


	void Awake () {
		// Because of ExecuteInEditMode, Awake also runs in the editor, so the statics and test
		// shift are only reset in play mode. Zeroing starsTestShift keeps the editor preview
		// offset out of gameplay.
		if (Application.isPlaying) {
			starsTestShift = 0;
			star1AlreadyPassive = false;
			star2AlreadyPassive = false;
			star3AlreadyPassive = false;

			amazing = useAmazingSpritesInsteadOfText;
			amazingSprite1 = amazingTextureStar1;
			amazingSprite2 = amazingTextureStar2;
			amazingSprite3 = amazingTextureStar3;

			instance = this;
		}
	}

	/// <summary>
	/// Star N counts as earned only if star N-1 was earned and the score meets target N, so stars
	/// light in order. Earned stars go through GetStarForLevel; the others get the passive look
	/// once.
	/// </summary>
	public static void SetStarsActive(LevelConfigAbstract currentLevel, int levelScores, 
		UISprite star1, UISprite star2, UISprite star3, 
		string activeSpriteName = "star-active", string passivSpriteName = "star-passive", bool animation = true, 
		List<UISprite> additionalStar1 = null, List<UISprite> additionalStar2 = null, List<UISprite> additionalStar3 = null,
		List<GameObject> additionalGo1 = null, List<GameObject> additionalGo2 = null, List<GameObject> additionalGo3 = null,
		string additionalActiveSpriteName = "topStarActive", string additionalPassivSpriteName = "star-passive", bool ghostAdditionalSprites = false, bool ghostAdditionalGO = false) {
		bool useSprites = false;
		Color starsActive = new Color(1f, 1f, 1f, 1f);
		Color starPassive = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		// Sprite swapping is used only when both names are non-empty and both exist in star1's
		// atlas. Otherwise stars are tinted, white when active and half-grey, half-transparent
		// when passive. star1 must be non-null here.
		if(!string.IsNullOrEmpty(activeSpriteName) && !string.IsNullOrEmpty(passivSpriteName) && star1.atlas != null && star1.atlas.GetSprite(activeSpriteName) != null && star1.atlas.GetSprite(passivSpriteName) != null) {
			useSprites = true;
		}

		bool gotFirstStar = false;
		bool gotSecondStar = false;
		bool gotThirdStar = false;

		// first star
		if(levelScores >= currentLevel.GetNeededScoreFor(1)) {
			// The star sound is looked up only when a sound manager exists; otherwise null is
			// passed and no sound plays.
			GetStarForLevel(ProgressLogic.gotStar1, "FirstStar", star1, additionalStar1, additionalGo1, currentLevel, 
				starsActive, activeSpriteName, useSprites, additionalActiveSpriteName, animation, The.soundManager != null ? The.soundManager.GetGotStar1() : null, ghostAdditionalSprites, ghostAdditionalGO);
			gotFirstStar = true;

			// Clearing the flag lets the passive look be applied again if a later call finds this
			// star unearned.
			star1AlreadyPassive = false;
		} 


		// second star
		if(gotFirstStar && levelScores >= currentLevel.GetNeededScoreFor(2)) {
			GetStarForLevel(ProgressLogic.gotStar2, "SecondStar", star2, additionalStar2, additionalGo2, currentLevel, 
				starsActive, activeSpriteName, useSprites, additionalActiveSpriteName, animation, The.soundManager != null ? The.soundManager.GetGotStar2() : null, ghostAdditionalSprites, ghostAdditionalGO);
			gotSecondStar = true;

			star2AlreadyPassive = false;
		} 

		// third star 
		if(gotSecondStar && levelScores >= currentLevel.GetNeededScoreFor(3)) {
			GetStarForLevel(ProgressLogic.gotStar3, "ThirdStar", star3, additionalStar3, additionalGo3, currentLevel, 
				starsActive, activeSpriteName, useSprites, additionalActiveSpriteName, animation, The.soundManager != null ? The.soundManager.GetGotStar3() : null, ghostAdditionalSprites, ghostAdditionalGO);
			gotThirdStar = true;

			star3AlreadyPassive = false;
		}

		// The passive look is applied only while the flag is false, which avoids swapping the
		// sprite on every sync.
		if(!gotFirstStar) {
			if(!star1AlreadyPassive) {
				star1AlreadyPassive = true;
				SetSpriteColor(star1, starPassive, passivSpriteName, useSprites);
			}
		}

		if(!gotSecondStar) {
			if(!star2AlreadyPassive) {
				star2AlreadyPassive = true;
				SetSpriteColor(star2, starPassive, passivSpriteName, useSprites);
			}
		}

		if(!gotThirdStar) {
			if(!star3AlreadyPassive) {
				star3AlreadyPassive = true;
				SetSpriteColor(star3, starPassive, passivSpriteName, useSprites);
			}
		}
	}

	/// <summary>
	/// With animation, acts only the first time this level is absent from the given set. It lights
	/// the star, the extra sprites and objects, runs the ghost effects, shows text or an amazing
	/// sprite, plays the clip, and then records the level. Without animation, it only sets the
	/// active look, on every call.
	/// </summary>
	private static void GetStarForLevel(HashSet<LevelConfigAbstract> gotStarForLevel, string getStarLocalizationKey, UISprite starSprite, IEnumerable<UISprite> additionalStarSprites, IEnumerable<GameObject> additionalGameObjects, LevelConfigAbstract currentLevel, 
		Color activeColor, string activeSpriteName, bool useSprites, string additionalActiveSpriteName, bool animation, AudioClip clipToPlay, 
		bool ghostAdditionalSprites, bool ghostAdditionalGO) {
		if(animation) {
			if (!gotStarForLevel.Contains(currentLevel)) {	
				SetSpriteColor(starSprite, activeColor, activeSpriteName, useSprites); 

				if(additionalStarSprites != null) {
					foreach(UISprite additionalSprite in additionalStarSprites) {
						if(additionalSprite != null) {
							additionalSprite.spriteName = additionalActiveSpriteName;

							if(ghostAdditionalSprites) {
								UIUtils.AnimateGhost(additionalSprite.transform.gameObject, 2, 0.5f);
							}
						}
					}
				}

				if(additionalGameObjects != null) {
					foreach(GameObject go in additionalGameObjects) {
						if(go != null) {
							NGUITools.SetActiveSelf(go, true);

							if(ghostAdditionalGO) { 
								UIUtils.AnimateGhost(go, 2, 0.5f);
							}
						}
					}
				}

				if(starSprite != null) {
					UIUtils.AnimateGhost(starSprite.gameObject, 2, 0.5f);
				}

				// Text, amazing sprites and sound depend on the SPAWN_TEXT_STAR flag, but the
				// level is recorded either way.
				if(The.config.HasFlag(Flag.SPAWN_TEXT_STAR)) {
					if(amazing) {
						// The key string picks which amazing object is shown; any key other than
						// FirstStar or SecondStar shows the third.
						if(getStarLocalizationKey == "FirstStar") {
							amazingSprite1.SetActive(true);
							amazingSprite2.SetActive(false);
							amazingSprite3.SetActive(false);
						} else if(getStarLocalizationKey == "SecondStar") {
							amazingSprite1.SetActive(false);
							amazingSprite3.SetActive(false);
							amazingSprite2.SetActive(true);
						} else {
							amazingSprite3.SetActive(true);
							amazingSprite1.SetActive(false);
							amazingSprite2.SetActive(false);
						}
					} else {
						GuiBase.SpawnBigText(Localization.Get(getStarLocalizationKey), null, 1.3f);
					}

					if(clipToPlay != null && !SoundUtils.IsVoicesMuted()) {
						SoundUtils.PlaySound(clipToPlay);
					}										
				}
				
				// Recording the level after the effects stops later syncs from replaying them.
				gotStarForLevel.Add(currentLevel);
			}
		} else {
			SetSpriteColor(starSprite, activeColor, activeSpriteName, useSprites);
		}
	}

	/// <summary>
	/// For timed levels, stars are lost rather than earned as the value drops below each target,
	/// checked from the third down. The gotStar sets mark that a star's loss effect has already
	/// played. Example: targets 10, 20 and 30 with value 25 make star3 passive and stars 1 and 2
	/// active.
	/// </summary>
	public static void SetStarsActiveReverse(LevelConfigAbstract currentLevel, int levelScores, UISprite star1, UISprite star2, UISprite star3) {
		Color starsActive = new Color(1f, 1f, 1f, 1f);
		Color starPassive = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		if(levelScores < currentLevel.GetNeededScoreFor(3)) {
			if(!ProgressLogic.gotStar3.Contains(currentLevel)) {
				if(star3 != null) {
					UIUtils.AnimateGhost(star3.gameObject, 2, 0.5f);
				}
				// Sprite names are always used here; there is no tint fallback.
				SetSpriteColor(star3, starPassive, "star-passive", true);
				ProgressLogic.gotStar3.Add(currentLevel);
			}

			if(levelScores < currentLevel.GetNeededScoreFor(2)) {
				if(!ProgressLogic.gotStar2.Contains(currentLevel)) {
					if(star2 != null) {
						UIUtils.AnimateGhost(star2.gameObject, 2, 0.5f);
					}
					SetSpriteColor(star2, starPassive, "star-passive", true);
					ProgressLogic.gotStar2.Add(currentLevel);
				}

				if(levelScores < currentLevel.GetNeededScoreFor(1)) {
					if(!ProgressLogic.gotStar1.Contains(currentLevel)) {
						if(star1 != null) {
							UIUtils.AnimateGhost(star1.gameObject, 2, 0.5f);
						}
						SetSpriteColor(star1, starPassive, "star-passive", true);
						ProgressLogic.gotStar1.Add(currentLevel);
					}
				} else {
					SetSpriteColor(star1, starsActive, "star-active", true);
				}

			} else {
				SetSpriteColor(star1, starsActive, "star-active", true);
				SetSpriteColor(star2, starsActive, "star-active", true);
			}
		} else {
			SetSpriteColor(star1, starsActive, "star-active", true);
			SetSpriteColor(star2, starsActive, "star-active", true);
			SetSpriteColor(star3, starsActive, "star-active", true);
		}
	}

	/// <summary>
	/// A null star is logged and skipped. With sprites, MakePixelPerfect resizes to the sprite's
	/// native size, and the scale is then restored so only the size changes.
	/// </summary>
	static void SetSpriteColor(UISprite star, Color spriteColor, string spriteName, bool useSprites) {
		if(star == null) {
			Debug.Log("No sprite found for:!" + spriteName);
			return;
		}
		if(useSprites) {
			star.spriteName = spriteName;
			Vector3 oldScale = star.transform.localScale;
			star.MakePixelPerfect();
			star.transform.localScale = oldScale;
		} else {
			star.color = spriteColor;
		}
	}

	private static string ConvertTime(float time) {
		// Rounds to whole seconds and shows minutes with two-digit seconds; 125.6 becomes 126,
		// shown as "2:06".
		int totalSeconds = Mathf.RoundToInt(time);
		return string.Format("{0:0}:{1:00}", totalSeconds / 60, totalSeconds % 60);
	}

	public void SyncTime(float time) {
		Debug.Log("Sync time");

		float currentScore = time;

		int firstStarTarget = The.levelAbstract.GetNeededScoreFor(1);
		float secondStarTarget = The.levelAbstract.GetNeededScoreFor(2);
		float thirdStarTarget = The.levelAbstract.GetNeededScoreFor(3);	

		// The bar fraction is the time value over the level's time limit.
		float currentTime = The.levelAbstract.GetTimeLimit();

		SetTimeScore(score, currentScore);

		// CeilToInt makes 9.2 count as 10 against the star targets.
		SetStarsActiveReverse(The.levelAbstract, Mathf.CeilToInt(currentScore), star1, star2, star3);

		if(progressBarReal != null) {

			progressBarReal.foregroundWidget.ResetAndUpdateAnchors();
			maxWidth = progressBarReal.foregroundWidget.width - GlowWidth;

			// Example: time 30 with limit 60 gives 0.5 before the curve and FinishKoef are
			// applied.
			float currentPerc = currentScore / currentTime;

			if(steeperCurve) {
				currentPerc *= currentPerc;
			}

			float perc1 = firstStarTarget / currentTime;
			float perc2 = secondStarTarget / currentTime;
			float perc3 = thirdStarTarget / currentTime;

			currentPerc *= FinishKoef;

			TweenSliderValue tween = TweenSliderValue.Begin(progressBarReal.gameObject, 0.3f, currentPerc);
			tween.method = UITweener.Method.EaseOut;

			// In this path the markers move only when progressBarReal is set, and
			// setStarsPositions is not checked.
			SetStarPosition(star1, perc1);
			SetStarPosition(star2, perc2);
			SetStarPosition(star3, perc3);
		}
	}

	/// <summary>
	/// Applies the same steeperCurve and FinishKoef as the bar before placing the marker, either
	/// directly or through radialStarPosition.
	/// </summary>
	private void SetStarPosition(UISprite uiSprite, float perc) {
		if(uiSprite == null) {
			return;
		}
		Transform t = uiSprite.transform;
		if(radialStarPosition == null) {
			if(steeperCurve) {
				perc *= perc;
			}

			perc *= FinishKoef;

			// x spans starsAreaSize.x centred on zero; with width 500, 0.5 gives 0 and 1 gives
			// 250, plus the offset. Lerp clamps, so values past 1 stay at the right edge, while
			// Evaluate does not clamp. starsTestShift shifts markers for the editor preview.
			float targetX = Mathf.Lerp(-starsAreaSize.x * 0.5f, starsAreaSize.x * 0.5f, perc + starsTestShift) + starsOffset.x;
			float targetY = starsCurve.Evaluate(perc + starsTestShift) * starsAreaSize.y + starsOffset.y;

			// Only x and y are set; z is kept.
			t.localPosition = new Vector3(targetX, targetY, t.localPosition.z);
		} else {
			if(steeperCurve) {
				perc *= perc;
			}
			
			perc *= FinishKoef;

			radialStarPosition.SetRadialPosition(t, perc);	
		}
	}
}
