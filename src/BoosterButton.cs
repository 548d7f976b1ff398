/*
 * Drives one booster slot in the booster bar: its visibility, enabled state, stock count, price,
 * highlight and charge animations for the spell it holds. SetSpell is the main refresh, run at
 * Start and whenever BoosterPanel updates the button; it picks one of three states from whether
 * the spell is needed in the level, needed now, and in stock. Visibility and scale act on
 * ButtonContainer, the wrapper parent when one is set, and every show or hide makes BoosterPanel
 * re-sync the layout. Whether the spell is needed in the level is cached and asked again only
 * after Enable clears the cache.
 */
using UnityEngine;

public class BoosterButton : MonoBehaviour
{
    #region Public
    
    [Required]
    public UIButton  button = null;
    public UISprite  icon;
    public UISprite  countPanel;
    public UILabel   countLabel;
    public SpellKind spell;

    [Required]
    public GameObject activeState = null;

    [Required]
    public GameObject highlightedState = null;

    ////
    // backward compability:
    ///////////////////           
    public Transform parentTransform = null;      

    /// <summary>
    /// When true, an out-of-stock booster shows "0" instead of an empty count label, and the label
    /// stays visible.
    /// </summary>
    public bool showZeroText         = false;

    /// <summary>
    /// These mirror what was last applied to activeState and highlightedState, so repeated calls
    /// with the same value do nothing unless forced.
    /// </summary>
    bool              isActive         = false;
    bool              isHighlighted    = false;

    public ParticleSystem particles    = null;

    public GameObject disabledIcon = null;

    public UIProgressBar progress = null;
    public UISprite progressSprite = null;

    public  GameObject chargedObject = null;
    public UIWidget    chargedObjectOnce = null;
    /// <summary>
    /// Set once the charge scale-in has played for the current stock period and cleared when stock
    /// drops to zero, so the animation replays on the next restock.
    /// </summary>
    private bool       isCharged = false;

    public bool instantCast = false;
    public PriceButton priceButton;
    public bool makePixelPerfect = true;

    #endregion

    /// <summary>
    /// Cached result of IsSpellNeededInLevel; the Set flag marks the cache as valid, and Enable
    /// clears it.
    /// </summary>
    private bool            isSpellAvailableInLevelLocal = true;
    private bool            isSpellAvailableInLevelLocalSet = false;

    #region Unity

    /// <summary>
    /// Forcing both states off makes the state objects match the false flags, whatever their active
    /// state was in the scene.
    /// </summary>
    void Awake ()
    {
        SetActiveState(false, true);
        SetHighlightedState(false, true);
    }

    void Start ()
    {
        SetSpell();
    }

	#endregion

	#region Private

    /// <summary>
    /// Reports zero when the game logic is absent or the spell is not needed in the level, so the
    /// booster stock is only read for boosters in use.
    /// </summary>
    int GetSpellCount() {
        if (The.gameLogicAbstract != null && The.gameLogicAbstract.IsSpellNeededInLevel(spell))
        { 
            return GlobalLogic.GetBoosterCount(spell); 
        }
        
        return 0;
    }

    /// <summary>
    /// The object to show, hide and scale: the wrapper parent if one is assigned, otherwise this
    /// button itself.
    /// </summary>
    internal GameObject ButtonContainer() {
        if (parentTransform != null)
        {
            return parentTransform.gameObject;
        }
        else
        {
            return gameObject;
        }
    } 

    /// <summary>
    /// Setup run through BoosterPanel: fills empty references from the hierarchy by child name and
    /// renames objects after the spell. Names join the spell's numeric value and name; e.g. a spell
    /// with value 2 named AddTime gives "2BoosterAddTime" for the button and
    /// "2BoosterAddTimeParent" for its wrapper.
    /// </summary>
    internal void CheckComponents ()
    {
        // default search for components
        if (button == null) {
            button = gameObject.GetComponent <UIButton>();;
        }
        ///
        // Testing parent
        ///

        if (parentTransform == null)
        {            
            // An existing wrapper named BoosterParent is adopted, and the button is reset to the
            // wrapper's origin at unit scale, since the wrapper carries position and scale.
            if(transform.parent.name == "BoosterParent")
            {
                parentTransform = transform.parent;
                parentTransform.name = "" + (int)spell + "Booster" + spell + "Parent";
                transform.localPosition = Vector3.zero;
                transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogWarning("No parent panel found - creating!");
    
                // Wrapper creation is handed to ButtonScaling; parentTransform is not assigned in
                // this call.
                ButtonScaling.CreateParent(transform, "BoosterParent");
            }
        }
        else {
            parentTransform.name = "" + (int)spell + "Booster" + spell + "Parent";
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        ////
        // Price button
        ///
        if (priceButton == null)
        {
            // Takes the first PriceButton found on this object or its children.
            PriceButton[] buttons = transform.GetComponentsInChildren<PriceButton>();
            if (buttons != null && buttons.Length > 0)
            {
                priceButton = buttons[0];
            }
        }


        if (activeState == null)
        {
            Transform t = transform.FindChild("State6Anim");
            if (t != null)
            {
                activeState = t.gameObject;
            }
        }

        if (highlightedState == null)
        {
            Transform t = transform.FindChild("Light7Anim");
            if (t != null)
            {
                highlightedState = t.gameObject;
            }
        }

        
        if (countLabel == null)
        {
            // The count label is searched for first directly under the button, then under the
            // count panel.
            Transform labelTransform = transform.FindChild("Label");

            if (labelTransform == null && countPanel != null)
            {
                labelTransform = countPanel.transform.FindChild("Label");
            }

            if(labelTransform != null)
            {
                countLabel = labelTransform.GetComponent<UILabel>();
            }
        }

        this.transform.name = "" + (int)spell + "Booster" + spell;
        SdUtils.SetSpriteName(icon.gameObject, "Booster" + spell);

        if(makePixelPerfect)
        {
            icon.MakePixelPerfect();
        }
    }

    internal void HideBoosterButton ()
	{
        // A highlighted button is refused, so a button highlighted by the tutorial cannot be
        // hidden; the highlight has to be cleared first.
        if (isHighlighted)
        {
            Debug.LogWarning("Trying to hide Highlighted button!. NOT hiding" + gameObject.name, gameObject);
            return;
        }
        // Reposition re-syncs the whole panel so the grid closes or opens the gap.
        NGUITools.SetActive(ButtonContainer(), false);
        BoosterPanel.Reposition();		
    }

    internal void ShowBoosterButton ()
	{
	    NGUITools.SetActive(ButtonContainer(), true);
        BoosterPanel.Reposition();		
    }

	internal virtual void SetSpell ()
	{
        // Label visibility is set first, from the same three-way test that SetSpell applies below.
        CheckIfBosterZero();

        ////
        // No need to show booster AT ALL.
        ////
        if (IsSpellNeededInLevel(spell) == false)
        {
            // Not needed in this level: the button is hidden and no other state is applied.
            HideBoosterButton();
        }
        ////
        // Needed in level, but not now
        ////
        else if (!IsSpellNeededNow(spell)) {
            // Needed later in the level: visible with a closed panel and empty count, but
            // disabled.
            ShowBoosterButton();

            if (countLabel != null)
	        {
                countLabel.text = string.Empty;
            }
	
	        if (countPanel != null)
	        {
		        countPanel.spriteName = "CountPanelClosed";
            }

            Disable();
        }
        else
        {
            // Read up front so the final Enable is skipped while the booster tutorial runs,
            // leaving enabling to callers such as BoosterPanel.SetHighlight.
            bool isTutor = GameLogic.IsBoosterTutorialActive();

            ////
            // Needed now.
            ////
            ShowBoosterButton();       

            if(countPanel == null)
                Debug.Log("no countPanel", this);

            // In stock: the price button is hidden and the label shows the current count.
            if (GetSpellCount() > 0)
            {
                if(priceButton != null)
                {
                    NGUITools.SetActive(priceButton.gameObject, false);
                }
                SdUtils.SetSpriteName(icon.gameObject, "Booster" + spell);

                if(countPanel != null)
                {
                    countPanel.spriteName = "CountPanelActive";
                }
                
                if (countLabel != null)
                {                
                    countLabel.text = GetSpellCount().ToString();
                }

                // Charge effects run only while the application is playing.
                if(Application.isPlaying && chargedObject != null)
                {	            
	                NGUITools.SetActive(chargedObject, true);

	                // isCharged limits the scale-in to the first refresh after stock becomes
	                // positive; later refreshes with stock only keep the object active.
	                if(!isCharged)
	                {
                        isCharged = true;
		                TweenScale.Begin( chargedObject, 1, Vector3.one ).from = Vector3.zero;

                        if(chargedObjectOnce != null)
                        {
                            chargedObjectOnce.alpha = 0;
                            NGUITools.SetActive(chargedObjectOnce.gameObject, true);

                            // The one-shot overlay fades from 0 to 1 over 0.7 s, then back to 0
                            // over 0.7 s after a 0.6 s delay. Clearing onFinished first stops
                            // handlers from earlier runs of the reused tween from piling up.
                            const float onceTime = 0.7f;
                            var tween = TweenAlpha.Begin( chargedObjectOnce.gameObject, onceTime, 1 );
                            tween.from = 0;
                            tween.onFinished.Clear();
                            EventDelegate.Set(tween.onFinished, delegate() {
                                TweenAlpha.Begin(chargedObjectOnce.gameObject, onceTime, 0).delay = 0.6f;                            
                            }, true);
                        }
                    }                
                }
            }
            else // Booster needed now, but not in stock
            {
                // Out of stock: the price button shows this booster's price in rubies.
                if (priceButton)
                {
                    priceButton.SetPrice(The.rubySetup.GetBoosterPrice(spell), RewardType.RUBIES);
                }

                ////
                // Greyed-out version of the booster. We have this for more detailed boosters
                ///
                if(SdUtils.SpriteExists(icon, "Booster" + spell + "0")) {
                    // The greyed-out sprite, named with a trailing 0 such as BoosterAddTime0, is
                    // used when the atlas has it; otherwise the normal sprite is used.
                    SdUtils.SetSpriteName(icon.gameObject, "Booster" + spell + "0");
                }
                else if(icon != null) {
                    SdUtils.SetSpriteName(icon.gameObject, "Booster" + spell);
                }

                if(countPanel != null)
                {
                    countPanel.spriteName = "CountPanelPassive";
                }

                if (countLabel != null)
	            {
                    if (showZeroText)
	                {
	            	    countLabel.text = "0";
                    }
                    else
	                {
                        countLabel.text = string.Empty;
                    }
                }

                // Resetting isCharged lets the charge animation play again when stock returns.
                isCharged = false;
                if(chargedObject != null)
                {
	                NGUITools.SetActive(chargedObject, false);
                }
            }

            
            if (!isTutor)
            {
            	Enable();
            }
        }

        // Pixel-perfect sizing is reapplied because the sprite names may have changed above.
        if(makePixelPerfect)
        {
            if( icon )
            {
            	icon.MakePixelPerfect();
            }

            if(countPanel != null)
            {
            	countPanel.MakePixelPerfect();
        	}
        }
    }

    /// <summary>
    /// A None spell and a missing game logic both count as not needed; unlike the level check, this
    /// one is asked fresh on each call.
    /// </summary>
    bool IsSpellNeededNow(SpellKind spellKind)
    {
        if (spellKind == SpellKind.None)
            return false;

        if (The.gameLogicAbstract == null)
            return false;

        return The.gameLogicAbstract.IsSpellNeededNow(spellKind);
    }

    bool IsSpellNeededInLevel(SpellKind spellKind) {

        // Returns the cached answer when set. The first call fills the cache, including the false
        // from a None spell or from missing progress or game logic, and it stays until Enable
        // clears it.
        if (isSpellAvailableInLevelLocalSet)
            return isSpellAvailableInLevelLocal;

        isSpellAvailableInLevelLocalSet = true;

        if (spellKind == SpellKind.None)
        {
            isSpellAvailableInLevelLocal = false;
            return isSpellAvailableInLevelLocal;
        }
        
        if(The.progress == null || The.gameLogicAbstract == null)
        {
            Debug.Log("Progress is null for booster check!");
            isSpellAvailableInLevelLocal = false;
            return isSpellAvailableInLevelLocal;
        }

        isSpellAvailableInLevelLocal = The.gameLogicAbstract.IsSpellNeededInLevel(spellKind);

        return isSpellAvailableInLevelLocal;
    }


    /// <summary>
    /// UnCastBooster runs first, so a click always cancels a pending cast of this spell. With
    /// stock, the spell is cast at once when instantCast is set, or otherwise confirmed in a popup;
    /// without stock, the buy popup opens. In the tutorial all highlights are cleared and both
    /// popups get the tutorial flags.
    /// </summary>
    protected virtual void OnClick(){

        bool isTutor = GameLogic.IsBoosterTutorialActive();

        if(isTutor)
        {
            BoosterPanel.ClearHighlightForAllButtons();
        }

        AnimateButton();
        
        The.gameLogic.UnCastBooster(spell);
        
        if (GetSpellCount() > 0) {
            if (instantCast) {
                The.gameLogic.CastBooster(spell);
            }
            else {
                SpellPopup.ShowPopup(spell, null, false, false, true, isTutor, isTutor);
            }
        }
        else {
            BuySpellPopup.ShowPopup(spell, true, null, isTutor, isTutor, false);						
        }					
    }
		
	#endregion
	
	#region PublicInterface

    /// <summary>
    /// Fades the disabled overlay in from transparent over 0.5 s, with alpha zeroed so it does not
    /// appear opaque before the tween advances. It also forces the highlight off before disabling
    /// the button.
    /// </summary>
    internal void Disable ()
	{    
        if (disabledIcon != null)
        {
            UIWidget       widget = disabledIcon.GetComponent <UIWidget>();
            if (widget != null)
            {
                TweenAlpha.Begin( widget.gameObject, 0.5f, 1 ).from = 0;
                widget.alpha = 0;
            }
            NGUITools.SetActive(disabledIcon, true);
        }
   
        SetHighlightedState (false, true);
        UIUtils.SetEnabled(button, false);

    }
 		
    /// <summary>
    /// Clearing the cache flag makes the next IsSpellNeededInLevel call ask the game logic again.
    /// </summary>
    internal void Enable ()
	{
        if(disabledIcon != null)
        {
	        NGUITools.SetActive(disabledIcon, false);
        }
    
        UIUtils.SetEnabled(button, true);
        isSpellAvailableInLevelLocalSet = false;
    }
    		
    /// <summary>
    /// The state object is toggled only when the value changes or forced is set; with no
    /// activeState assigned nothing happens and isActive keeps its old value.
    /// </summary>
    internal void SetActiveState(bool newIsActive, bool forced = false)
	{
        if (activeState != null)
        {
            if (isActive != newIsActive || forced)
            {
                isActive = newIsActive;
                NGUITools.SetActive(activeState.gameObject, isActive);
            }
        }
    }

    internal void SetHighlightedState(bool newIsHighlighted, bool forced = false)
	{
        if (highlightedState != null)
        {
            if (isHighlighted != newIsHighlighted || forced)
            {
                isHighlighted = newIsHighlighted;
                NGUITools.SetActive(highlightedState.gameObject, isHighlighted);
            }
        }
    }

    /// <summary>
    /// Shows the count label only when the spell is needed now and is either in stock or
    /// showZeroText is set; in every other case the label object is deactivated.
    /// </summary>
    public void CheckIfBosterZero()
    {
        if (countLabel == null)
            return;

        if (IsSpellNeededInLevel(spell) == false)
        {
            countLabel.gameObject.SetActive(false);
        }
        else if (IsSpellNeededNow(spell) == false)
        {
            countLabel.gameObject.SetActive(false);
        }
        else if (GetSpellCount() == 0)
        {
            if (showZeroText)
            {
                countLabel.gameObject.SetActive(true);
            }
            else
            {
                countLabel.gameObject.SetActive(false);
            }
        }
        else // There are boosters
        {
            countLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Copies the template's style onto the count panel, label, icon and state objects, along with
    /// its two display flags. A null template, or this button itself as the template, is ignored.
    /// </summary>
    public void SetTemplate(BoosterButton boosterButtonTemplate)
    {
        if(boosterButtonTemplate != null && boosterButtonTemplate != this) {
            LabelFontStyle.CopyStyle(countPanel.gameObject, boosterButtonTemplate.countPanel.gameObject);          
            LabelFontStyle.CopyStyle(countLabel.gameObject, boosterButtonTemplate.countLabel.gameObject);
            LabelFontStyle.CopyStyle(icon.gameObject, boosterButtonTemplate.icon.gameObject);
            LabelFontStyle.CopyStyle(activeState, boosterButtonTemplate.activeState);            
            LabelFontStyle.CopyStyle(highlightedState, boosterButtonTemplate.highlightedState);

            showZeroText = boosterButtonTemplate.showZeroText;
            makePixelPerfect = boosterButtonTemplate.makePixelPerfect;
        }
    }

    public void ShootParticles()
    {
        if (particles == null)
            return;

        particles.Play();
    }

    /// <summary>
    /// Any stock forces a full bar. Rising values tween over 0.4 s; falling or equal values stop a
    /// running tween and snap. E.g. at 0.3 with f = 0.7 the bar tweens up; at 0.7 with f = 0.2 the
    /// tween is disabled and the value set at once, so a running tween cannot carry it back up.
    /// </summary>
    internal void SetProgress(float f)
    {
        if(GetSpellCount() > 0)
        {
            f = 1;
        }    
        
        if(progress != null) {
            if(progress.value < f) {
                TweenSliderValue.Begin (progress.gameObject, 0.4f, f, null, null);
            }else {
                TweenSliderValue running = progress.GetComponent<TweenSliderValue>();
                if(running != null)
                {
                    running.enabled = false;
                }
                progress.value = f;
            }
        }
        if(progressSprite != null) {
            if(progressSprite.fillAmount < f) {
                TweenSliderValue.Begin (progressSprite.gameObject, 0.4f, f, null, null);
            }else {
                TweenSliderValue running = progressSprite.GetComponent<TweenSliderValue>();
                if(running != null)
                {
                    running.enabled = false;
                }
                progressSprite.fillAmount = f;
            }
        }
    }

    /// <summary>
    /// Plays the UIUtils ghost effect on the icon; used on click and by
    /// BoosterPanel.AnimateBoosterButton.
    /// </summary>
    internal void AnimateButton()
    {
        
        if(icon != null) {
            UIUtils.AnimateGhost(icon.gameObject, 2, 0.5f, null, null);
        }
        
    }

    #endregion
}
