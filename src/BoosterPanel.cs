/*
 * Lays out the booster bar and gives static access to its buttons by spell. The most recently
 * awakened panel registers as the static instance; every static helper goes through it and, when
 * none exists, does nothing or returns null or an empty list. Sync is the layout pass, run on
 * Awake, Start and every Reposition, also in the editor: it carries out one-shot inspector
 * requests, collects child buttons if the list is empty, scales buttons to fit when asked and
 * hands the containers to a UIGridScaler. Buttons call Reposition on every show or hide, so each
 * visibility change runs Sync again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BoosterPanel : MonoBehaviour
{
    static BoosterPanel instance;

    #region Public
    /// <summary>
    /// Set false by DisableAllButtons and true by EnableAllButtons.
    /// </summary>
    public static bool boostersEnabled = true;

    [Required]
    public List<BoosterButton> boosterButtons = null;
    
    public UIGridScaler gridScaler            = null;
    public bool         scaleButtonsToFit     = false;
    /// <summary>
    /// Widths in UI units used to compute the fit scale in Sync.
    /// </summary>
    public int          maxWidth              = 720;
    public int          buttonWidth           = 110;
    public int          buttonPadding         = 12;

    public UIGrid       grid = null;

    /// <summary>
    /// Bounds for the fit scale: buttons never grow above their own size or shrink below half of
    /// it.
    /// </summary>
    private const float MaxButtonSize         = 1.0f;
    private const float MinButtonSize         = 0.5f;

    /// <summary>
    /// One-shot inspector switches: Sync performs the action and turns the flag back off.
    /// </summary>
    public bool         checkComponents       = false;
    public bool         hideEffects           = false;

    /// <summary>
    /// Style source copied onto every button in the editor, outside play mode, during a fit pass.
    /// </summary>
    public BoosterButton boosterButtonTemplate = null;


    #endregion PublicInterface

    #region Unity

    void Awake ()
    {
        instance = this;
        Sync();
    }

    void Start ()
    {
        Sync();
    }

	#endregion

	#region Integrity checker
    /// <summary>
    /// Returns a message when fit scaling or a grid is set without a UIGridScaler, and null when
    /// there is nothing to report.
    /// </summary>
    public string GetIntegrityCheckError()
    {
        if(scaleButtonsToFit || grid != null) {
            if(gridScaler == null) {
                return "Should be converted to GridScaler, and scaling here should be disabled!";
            }
        }

        return null;
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Clears the static reference only if it still points here, so a newer panel that registered
    /// in the meantime is kept.
    /// </summary>
    void OnDestroy ()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    static BoosterPanel GetInstance()
    {
        return instance;
    }

    #endregion

    #region PublicInterface

    internal void PrepareButtonsAndSync() {        
        // Time-limit levels offer AddTime and hide AddMoves; all other levels do the opposite.
        if(The.level.IsTimeLimit) {
            HideBoosterButton(SpellKind.AddMoves);
            ShowBoosterButton(SpellKind.AddTime);
        }
        else {
            ShowBoosterButton(SpellKind.AddMoves);
            HideBoosterButton(SpellKind.AddTime);
        }

        Sync();
    }

    internal void Sync() {
        
        if(checkComponents) {
            CheckComponents();
            checkComponents = false;
        }

        if(hideEffects) {
            ClearActiveStateForAllButtons();
            ClearHighlightForAllButtons();
            hideEffects = false;
        }

        // If no usable button is listed, all BoosterButton children, including inactive ones, are
        // collected and an error is logged.
        if(GetBoosterButtons().Count == 0) {
            boosterButtons = new List<BoosterButton>(gameObject.GetComponentsInChildren<BoosterButton>(true));
            Debug.LogError("No booster buttons were set!!!");
        }

        // Fit path: sets the UIGrid to centre and skip hidden cells, then scales every container
        // by one factor.
        if (scaleButtonsToFit) {
            
            if(grid == null){
                grid = GetComponent<UIGrid>();
            }
            if(grid != null) {
                grid.pivot = UIWidget.Pivot.Center;
                grid.hideInactive = true;
                grid.animateSmoothly = false;
                grid.cellHeight = 0;
            }
            
            float ns = 1;
            if (GetBoosterButtons().Count > 0)
            {
                int count = 0;
                foreach (BoosterButton boosterButton in GetBoosterButtons())
                {
                    if(!Application.isPlaying && Application.isEditor) {
                        boosterButton.SetTemplate(boosterButtonTemplate);
                    }

                    if (boosterButton.ButtonContainer().activeSelf)
                        count++;
                }
                // The factor fits the visible buttons and the gaps between them into maxWidth,
                // clamped to 0.5–1. E.g. 7 visible at width 110 and padding 12 need 7*110 + 6*12 =
                // 842, so 720/842 ≈ 0.855; 5 need 598, giving 1.2, which is clamped to 1. With
                // none visible the denominator is -12 and the factor clamps to 0.5.
                ns = (float)maxWidth / (float)((count * buttonWidth) + ((count - 1) * buttonPadding));

                ns = Mathf.Max(Mathf.Min(ns, MaxButtonSize), MinButtonSize);

                // Hidden containers are scaled too, so they already match when shown.
                foreach (BoosterButton boosterButton in GetBoosterButtons())
                {                         
                    boosterButton.ButtonContainer().transform.localScale = new Vector3(ns, ns, 1);
                }
            }
            
            if(grid != null)
            {
                // Cell width follows the scale, e.g. (110 + 12) * 0.855 ≈ 104.3.
                grid.cellWidth = (buttonWidth + buttonPadding) * ns;
                grid.ForceReposition();
            }

            // Runs once: finds or adds a UIGridScaler, copies the fit settings into it and turns
            // scaleButtonsToFit off, so later passes use only the scaler.
            if (scaleButtonsToFit && gridScaler == null)
            {
                gridScaler = gameObject.GetComponent<UIGridScaler>();
                if (gridScaler == null)
                {
                    gridScaler = gameObject.AddComponent<UIGridScaler>();
                }               
                
                gridScaler.CheckComponents();
                gridScaler.SetWidth(maxWidth);
                gridScaler.buttonWidth = buttonWidth;
                gridScaler.buttonPadding = buttonPadding;
                gridScaler.MaxButtonSize = MaxButtonSize;
                gridScaler.MinButtonSize = MinButtonSize;
                scaleButtonsToFit = false;
            }
        }

        // The scaler gets the containers rather than the buttons, because the containers are what
        // gets shown, hidden and scaled.
        if (gridScaler != null)
        {
            gridScaler.SyncObjects(GetBoosterButtonsObjects());
            gridScaler.Sync();
        }    
    }

    /// <summary>
    /// Moved from prefab initialization since parentTransform could be null.
    /// </summary>
    void CheckComponents()
    {
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            boosterButton.CheckComponents();
        }        
    }

    internal static void UpdateBoosterButton(SpellKind spell)
    {
        BoosterButton boosterButton = GetBoosterButton(spell);

        if (boosterButton != null)
        {
            boosterButton.SetSpell();
        }
    }

    /// <summary>
    /// Builds a new list on each call, skipping null or destroyed entries; with no instance it is
    /// empty, which turns the static helpers into no-ops.
    /// </summary>
    static List<BoosterButton> GetBoosterButtons() {
        List<BoosterButton> result = new List<BoosterButton>();

        if (GetInstance() == null || GetInstance().boosterButtons == null)
            return result;

        foreach (BoosterButton button in GetInstance().boosterButtons)
        {
            if(button != null) {
                result.Add(button);
            }
        }

        return result;
    }

    static List<GameObject> GetBoosterButtonsObjects()
    {
        List<BoosterButton> buttons = GetBoosterButtons();

        List<GameObject> result = new List<GameObject>();
        foreach (BoosterButton button in buttons)
        {
            result.Add(button.ButtonContainer());
        }
        return result;
    }

    /// <summary>
    /// Returns the first listed button whose spell matches, or null.
    /// </summary>
    internal static BoosterButton GetBoosterButton(SpellKind spell)
    {
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            if (boosterButton.spell == spell)
            {
                return boosterButton;
            }
        }

        return null;
    }


    /// <summary>
    /// Runs Sync on the registered panel; ignored when none is registered.
    /// </summary>
    public static void Reposition()
    {
        if (GetInstance() != null)
        {
            GetInstance().Sync();
        }
    }


    internal static void HideBoosterButton(SpellKind spell)
    {
        BoosterButton button = GetBoosterButton(spell);

        if (button != null)
        {
            button.HideBoosterButton();
        }
    }

    internal static void ShowBoosterButton(SpellKind spell)
    {
        BoosterButton button = GetBoosterButton(spell);
        if (button != null)
        {
            button.ShowBoosterButton();
        }
    }

    /// <summary>
    /// Forces every highlight off and also enables every button, which clears each button's cached
    /// level check.
    /// </summary>
    public static void ClearHighlightForAllButtons()
    {
        foreach (BoosterButton button in GetBoosterButtons())
        {
            button.SetHighlightedState(false, true);
            button.Enable();
        }
    }

    public static void ClearActiveStateForAllButtons()
    {
        foreach (BoosterButton button in GetBoosterButtons())
        {
            button.SetActiveState(false, true);
        }
    }

    public static void UpdateBoosterButtons()
    {
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            if (boosterButton != null)
            {
                boosterButton.SetSpell();
            }
        }
    }

    public static void SetHighlight(SpellKind spellKind)
    {
        BoosterButton boosterButton = GetBoosterButton(spellKind);

        if (boosterButton != null)
        {
            boosterButton.SetHighlightedState(true);
            boosterButton.ShowBoosterButton();
            boosterButton.Enable();
        }
        else
        {
            Debug.LogError("No button found for tutorial:" + spellKind);
        }
    }

    /// <summary>
    /// Disables the buttons for other spells; the given spell's button is left as it is, not
    /// enabled.
    /// </summary>
    public static void DisableAllExcept(SpellKind spellKind)
    {
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            if (boosterButton.spell != spellKind)
            {
                Debug.Log("Disabling: " + boosterButton.spell);
                boosterButton.Disable();
            }
        }
    }

    public static void DisableAllButtons()
    {
        boostersEnabled = false;
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            boosterButton.Disable();
        }
    }

    public static void SetBoosterActiveState(SpellKind spellKind, bool newIsActive)
    {
        BoosterButton boosterButton = GetBoosterButton(spellKind);

        if (boosterButton != null)
        {
            boosterButton.SetActiveState(newIsActive);
        }
    }

    public static void EnableAllButtons()
    {
        boostersEnabled = true;
        foreach (BoosterButton boosterButton in GetBoosterButtons())
        {
            boosterButton.Enable();
        }
    }

    /// <summary>
    /// Forwards to the button, which fills the bar completely whenever the booster is in stock.
    /// </summary>
    public static void SetBoosterProgress(SpellKind spellKind, float f) {
        BoosterButton boosterButton = GetBoosterButton(spellKind);
        if (boosterButton != null)
        {
            boosterButton.SetProgress(f);
        }
    }

    public static void AnimateBoosterButton(SpellKind spellKind)
    {
        BoosterButton boosterButton = GetBoosterButton(spellKind);

        if (boosterButton != null)
        {
            boosterButton.AnimateButton();
        }
    }
    #endregion
}
