/*
 * Base for scripted comics: subclasses implement StartLevelComix and sequence the ShowPage,
 * ShowFrame, ShowBubble and WaitForPage coroutines. On Awake, bubbles, frames and pages are
 * hidden, and each page gets a full-screen collider that advances on tap. The shared fields
 * tweenPos, tweenAlpha and waitingTime track the current animation; each show coroutine loops
 * until they settle, and SkipComixStep shortens them so a tap fast-forwards. Finish fades the
 * active page once, then calls the callback passed to StartComix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ComixAbstract : MonoBehaviour {	
	public List<GameObject> comixPages;
	public UIWidget[] comixFrames;
	public List<UIPanel> comixFramesPanels;
	public List<GameObject> dialogBaloons;
	
	private bool lastPage = false;
	/// <summary>
	/// Guards FinishCoroutine so the fade-out and onFinish run at most once, even if Finish is
	/// called again.
	/// </summary>
	private bool finished = false;

	private TweenPosition tweenPos;
	/// <summary>
	/// True while a post-animation pause runs. DisableWaitForPage or a skip clears it, which
	/// releases the waiting show loops.
	/// </summary>
	private bool waitingTime;
	private TweenAlpha tweenAlpha;

	private System.Action onFinish;

	/// <summary>
	/// Applied once per registration, so registering a bubble twice shifts it by -60 on z.
	/// </summary>
	private const int DialogOffsetZ = -30;

	protected abstract void StartLevelComix();

	/// <summary>
	/// -1 means no page is shown. ShowPage(-1) hides the current page without showing another.
	/// </summary>
	internal int activePage = -1;

	private void Awake() {
		lastPage = false;

		foreach (GameObject dialogBaloon in dialogBaloons) {
			if (dialogBaloon != null) {
				RegisterBaloon(dialogBaloon);
			}
		}
	
		foreach (UIWidget comixFrame in comixFrames) {
			if (comixFrame != null) {
				comixFrame.enabled = false;
			}
		}

		foreach (UIPanel comixFrame in comixFramesPanels) {
			if (comixFrame != null) {
				RegisterFramePanel(comixFrame);
			}
		}

		foreach (GameObject pageObject in comixPages) {
			RegisterPage(pageObject);
		}

		// Paired with the unsubscribe in OnDestroy, so a destroyed comic is no longer called on
		// language change.
		LanguageUtils.onLanguageChange += UpdateLanguage;
	}

	private void OnDestroy() {
		LanguageUtils.onLanguageChange -= UpdateLanguage;
	}

	/// <summary>
	/// Cancelling completes any typing text, so it is rewritten from the typewriter's full text.
	/// </summary>
	public void UpdateLanguage() {
		CancelTypewriter();
	}

	private static void RegisterFramePanel(UIPanel comixFrame) {
		comixFrame.enabled = false;
	}

	private static void RegisterBaloon(GameObject dialogBaloon) {
		dialogBaloon.transform.localPosition = dialogBaloon.transform.localPosition + new Vector3(0, 0, DialogOffsetZ);

		dialogBaloon.GetComponent<UIPanel>().enabled = false;
		NGUITools.SetActive(dialogBaloon, false);
	}

	protected void RegisterPage(GameObject comixPage) {
		BoxCollider boxCollider = comixPage.AddComponent<BoxCollider>();
		// The collider covers twice the UI root size, with zero depth. For example, a 1024x768
		// root gives 2048x1536, so a tap anywhere over the page hits it.
		boxCollider.size = new Vector3(GuiBase.GetUIRootWidth(), GuiBase.GetUIRootHeight()) * 2;

		UIEventListener.Get(comixPage.gameObject).onPress = (GameObject go, bool isPressed) => {
			if (!isPressed) {
				SkipComixStep();
			}
		};

		NGUITools.SetActive(comixPage, false);
	}

	/// <summary>
	/// Appends one entry each to the page, frame-panel and bubble lists. The prefab's object needs
	/// a UIPanel and a ComixPage whose Baloon is set.
	/// </summary>
	public void AddPage(ComixPage comixPagePrefab) {
		GameObject comixPageObject = (GameObject) Instantiate(comixPagePrefab.gameObject, Vector3.zero, Quaternion.identity);
		comixPageObject.transform.parent = transform;
		comixPageObject.transform.localScale = Vector3.one;

		comixPages.Add(comixPageObject);
		RegisterPage(comixPageObject);

		UIPanel comixFramePanel = comixPageObject.GetComponent<UIPanel>();
		comixFramesPanels.Add(comixFramePanel);
		RegisterFramePanel(comixFramePanel);

		GameObject dialogBaloon = comixPageObject.GetComponent<ComixPage>().Baloon;
		dialogBaloons.Add(dialogBaloon);
		RegisterBaloon(dialogBaloon);
	}

	private void Start() {
		// Halves the comic's x and y scale once it starts.
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
	}

	public void StartComix(System.Action newOnFinish) {
		onFinish = newOnFinish;
		StartLevelComix();
	}

	/// <summary>
	/// A typewriter in progress takes priority: the tap only completes the text and returns.
	/// Otherwise, running tweens restart with zero delay and a 0.001 s duration, so they end on the
	/// next frame. Because 0.001 is below the 0.01 threshold in the show callbacks, no new
	/// after-delay pause starts.
	/// </summary>
	internal virtual void SkipComixStep() {
		if (currentTypewriter != null) {
			CancelTypewriter();
			return;
		}
		if (tweenPos != null && tweenPos.enabled) {
			tweenPos.delay = 0;
			tweenPos.ResetToBeginning();
			tweenPos.duration = 0.001f;
		}
		if (tweenAlpha != null && tweenAlpha.enabled) {
			tweenAlpha.delay = 0;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.duration = 0.001f;
		}

		waitingTime = false;
		// Stopping by name works here because WaitForPage starts DisableWaitForPage by the same
		// string name.
		StopCoroutine("DisableWaitForPage");

		if (lastPage) {
			Finish();
		}
	}

	public void Finish() {
		StartCoroutine(FinishCoroutine());
	}

	private IEnumerator FinishCoroutine() {
		if (!finished) {
			finished = true;
			// Passing alpha true fades the active page out in place instead of sliding it away.
			yield return StartCoroutine(ShowPage(-1, 0.6f, true));

			if (onFinish != null) {
				onFinish();
			}
		}
		// Runs even when already finished. It stops every coroutine on this component, including
		// the sequence that called Finish.
		StopAllCoroutines();
	}

	protected IEnumerator WaitForPage(float timeToWait, string waitName = "") {
		waitingTime = true;
		// The timer is started by name so SkipComixStep can stop it; the loop below exits once the
		// flag clears.
		StartCoroutine("DisableWaitForPage", timeToWait);

		while (waitingTime) {
			yield return null;
		}
	}

	private IEnumerator DisableWaitForPage(float timeToWait) {
		yield return new WaitForSeconds(timeToWait);
		waitingTime = false;
	}

	/// <summary>
	/// The outgoing page slides to y=2000 (unless alpha is true) and its panels fade out and are
	/// destroyed. The incoming page is placed at the origin and activated. The coroutine then waits
	/// on the shared tween and wait state.
	/// </summary>
	protected IEnumerator ShowPage(int pageNr, float animTime = 0.6f, bool alpha = false) {
		if (activePage >= 0) {
			if (!alpha) {
				if (tweenPos != null) {
					// Detaching the old callback stops a finished earlier tween from starting a
					// stray pause.
					tweenPos.onFinished = null;
				}
				tweenPos = TweenPosition.Begin(comixPages[activePage], animTime, new Vector2(0, 2000));
			}
			SetTweenAlpha(comixPages[activePage], animTime);
		}

		if (pageNr >= 0) {
			comixPages[pageNr].transform.localPosition = new Vector2(0, 0);
			NGUITools.SetActive(comixPages[pageNr].gameObject, true);
		}

		activePage = pageNr;
		OnCheckSkipStepButton();

		while (((tweenPos != null && tweenPos.enabled) || ((tweenAlpha != null && tweenAlpha.enabled) || waitingTime))) {
			yield return null;
		}
	}

	protected virtual void OnCheckSkipStepButton() {
	}
		
	private void SetTweenAlpha(GameObject comixPage, float animTime) {
		foreach (UIPanel uiWidget in comixPage.GetComponentsInChildren<UIPanel>()) {
			// tweenAlpha ends up holding the last panel's tween. Each tween destroys its own panel
			// object when it finishes, via UITweener.current.
			tweenAlpha = TweenAlpha.Begin(uiWidget.gameObject, animTime, 0);
			tweenAlpha.method = UITweener.Method.EaseIn;
			EventDelegate.Set(tweenAlpha.onFinished, delegate {
				NGUITools.Destroy(UITweener.current.gameObject);
			}, true);
		}
		DisableParticles(comixPage);
	}

	private void DisableParticles(GameObject comixPage) {
		foreach (ParticleSystem particleSystem in comixPage.GetComponentsInChildren<ParticleSystem>()) {
			// A zero-alpha start color makes newly emitted particles invisible.
			particleSystem.startColor = new Color(0, 0, 0, 0);
		}
	}

	/// <summary>
	/// A widget at the index is preferred over a panel at the same index. Null is returned when
	/// neither is set.
	/// </summary>
	internal Transform GetFrameTransform(int frameNr) {
		if (comixFrames[frameNr] != null) {
			return comixFrames[frameNr].transform;
		}
		if (comixFramesPanels[frameNr] != null) {
			return comixFramesPanels[frameNr].transform;
		}
		return null;
	}

	protected IEnumerator ShowFrame(int frameNr) {
		return ShowFrame(frameNr, new Vector2(-2000, 775));
	}

	protected IEnumerator ShowFrame(int frameNr, Vector2 startPosition, bool alpha = false, float delayBefore = 0, float delayAfter = 1, float animTime = 0.6f) {
		Transform frameTransform = GetFrameTransform(frameNr);
		Vector3 endPosition = frameTransform.localPosition;
		// The target z is kept, so only x and y animate.
		Vector3 startPosition3 = new Vector3(startPosition.x, startPosition.y, endPosition.z);

		NGUITools.SetActive(frameTransform.gameObject, true);
		if (frameTransform.GetComponent<UIWidget>() != null) {
			if (alpha) {
				frameTransform.GetComponent<UIWidget>().alpha = 0;
			}
			frameTransform.GetComponent<UIWidget>().enabled = true;
		}
		if (frameTransform.GetComponent<UIPanel>() != null) {
			if (alpha) {
				frameTransform.GetComponent<UIPanel>().alpha = 0;
			}
			frameTransform.GetComponent<UIPanel>().enabled = true;
		}

		if (alpha) {
			if (tweenAlpha != null) {
				tweenAlpha.onFinished = null;
			}
			tweenAlpha = TweenAlpha.Begin(frameTransform.gameObject, animTime, 1);
			tweenAlpha.delay = delayBefore;
			tweenAlpha.from = 0;

			EventDelegate.Set(tweenAlpha.onFinished, delegate {
				// A tween shortened by a skip lasts 0.001 s, so this check suppresses the
				// after-delay pause.
				if (delayAfter > 0.0f && tweenAlpha.duration > 0.01f) {
					waitingTime = true;
					StartCoroutine(WaitForPage(delayAfter, "FarmeAlphaAfter"));
				}
			}, true);

			// Waits for both the fade-in and the after-delay pause, so a skip ends the wait early.
			while (tweenAlpha.enabled || waitingTime) {
				yield return null;
			}
		} else {
			frameTransform.localPosition = startPosition3;
			if (tweenPos != null) {
				tweenPos.onFinished = null;
			}
			tweenPos = TweenPosition.Begin(frameTransform.gameObject, animTime, endPosition);
			tweenPos.delay = delayBefore;
			tweenPos.from = startPosition3;

			EventDelegate.Set(tweenPos.onFinished, delegate {
				if (delayAfter > 0.0f && tweenPos.duration > 0.01f) {
					waitingTime = true;
					StartCoroutine(WaitForPage(delayAfter, "FarmePosAfter"));
				}
			}, true);

			while (tweenPos.enabled || waitingTime) {
				yield return null;
			}
		}
	}

	protected IEnumerator ShowBubble(int bubbleNr, bool tweenBubble = true, float delayBefore = 0, float delayAfter = 4, float animTime = 0.6f) {
		GameObject dialogBaloon = dialogBaloons[bubbleNr];
		if (dialogBaloon != null) {
			Vector3 endPosition = dialogBaloon.transform.localPosition;
			Vector3 startPosition = dialogBaloon.transform.localPosition;
			if (tweenBubble) {
				// With tweenBubble, the bubble rises 50 units into place. Otherwise start and end
				// match and it only fades in.
				startPosition = dialogBaloon.transform.localPosition + new Vector3(0, -50, 0);
			}

			Transform bubbleLabel = dialogBaloon.transform.FindChild("Label");
			// The label moves -5 on z each time this bubble is shown.
			bubbleLabel.localPosition += new Vector3(0, 0, -5);
			if (bubbleLabel.GetComponent<TypewriterEffect>() != null) {
				SetTypewriter(bubbleLabel.GetComponent<TypewriterEffect>());
			} else {
				CancelTypewriter();
			}

			dialogBaloon.GetComponent<UIPanel>().alpha = 0;
			tweenAlpha = TweenAlpha.Begin(dialogBaloon, animTime, 1);
			tweenAlpha.from = 0;
			tweenAlpha.delay = delayBefore;

			dialogBaloon.transform.localPosition = startPosition;
			if (tweenPos != null) {
				tweenPos.onFinished = null;
			}
			tweenPos = TweenPosition.Begin(dialogBaloon, animTime, endPosition);
			tweenPos.from = startPosition;
			tweenPos.delay = delayBefore;

			EventDelegate.Set(tweenAlpha.onFinished, delegate {
				// The pause check reads the position tween's duration. Both tweens share animTime,
				// so a skip shortens both.
				if (delayAfter > 0.0f && tweenPos.duration > 0.01f) {
					waitingTime = true;
					StartCoroutine(WaitForPage(delayAfter, "BubbleAfter"));
				}
			}, true);

			dialogBaloon.GetComponent<UIPanel>().enabled = true;
			NGUITools.SetActive(dialogBaloon, true);

			// Waits on the position tween, which shares its timing with the fade-in.
			while (tweenPos.enabled || waitingTime) {
				yield return null;
			}
		}
	}

	private void SetTypewriter(TypewriterEffect typewriterEffect) {
		// Any previous typewriter is completed before the new one is tracked.
		if (currentTypewriter != null) {
			CancelTypewriter();
		}
		currentTypewriter = typewriterEffect;
	}

	TypewriterEffect currentTypewriter;

	public void CancelTypewriter() {
		if (currentTypewriter != null) {
			currentTypewriter.enabled = false;
			// The full text is written before the component is destroyed, so the label shows the
			// whole line and typing cannot resume.
			currentTypewriter.GetComponent<UILabel>().text = currentTypewriter.GetText();
			Destroy(currentTypewriter);
			currentTypewriter = null;
		}
	}
}

/// <summary>
/// Marks a page prefab and holds its bubble object, which AddPage reads and registers.
/// </summary>
public class ComixPage : MonoBehaviour {
	public GameObject Baloon;
}
