/*
 * Lets the player pick a graphics quality level on a stepped slider and toggle auto-detection.
 * Awake maps the allowed levels to slider step indexes in both directions, labels the current
 * level and positions the slider. Moving the slider only records and labels the choice. The choice
 * is applied when the component is disabled or destroyed. The auto-detect toggle writes straight
 * through to QualityDetection.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualitySlider : MonoBehaviour
{
    public UIProgressBar slider;
    public UIToggle AutoDetectCheckbox;
    public UILabel QualityLabel;

    private int selectedQualityLevel;
    private Dictionary<int, string> qualityNames = new Dictionary<int, string>();

    /// <summary>
    /// Maps step index to quality level and back. Allowed levels are numbered in the order
    /// GetAllowedQualityLevels returns them, so each slider step matches one entry.
    /// </summary>
    private Dictionary<int, int> qualityNamesNumbToQualityMap = new Dictionary<int, int>();
    private Dictionary<Quality, int> qualityNamesQualityToNumbMap = new Dictionary<Quality, int>();

    private void Awake()
    {
        if (slider == null)
            slider = GetComponent<UIProgressBar>();

        if (slider == null)
        {
            Debug.LogError("No slider found!");
            return;
        }

        selectedQualityLevel = QualityDetection.GetLevel();
        int i = 0;
        foreach (Quality item in QualityDetection.GetAllowedQualityLevels())
        {
            qualityNames.Add((int)item, QualityDetection.Localize(item));
            qualityNamesNumbToQualityMap.Add(i, (int)item);
            qualityNamesQualityToNumbMap.Add(item, i);
            i++;
        }
        int cnt = qualityNames.Count;
        // One step per allowed level makes the slider snap to exactly those positions.
        slider.numberOfSteps = cnt;

        QualityLabel.text = string.Format(Localization.Get("QualityName"), qualityNames[QualityDetection.GetLevel()]);

        EventDelegate.Set(slider.onChange, OnQualityChange);
        EventDelegate.Set(AutoDetectCheckbox.onChange, ToggleAutoDetect);

        SetAutoddetectQualityValue();
        SetQualityValue();
    }

    private void OnDisable()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }

    private void OnDestroy()
    {
        Debug.Log("On destroy");
        ApplyQualityLevel();
    }

    private void SetQualityValue()
    {
        slider.value = ConvertQualityIntoToSliderValue(QualityDetection.GetQualityLevel());
    }

    private void SetAutoddetectQualityValue()
    {
        var isAutodetectQuality = QualityDetection.IsAutotuneQuality();
        AutoDetectCheckbox.value = isAutodetectQuality;
    }

    public void ToggleAutoDetect()
    {
        QualityDetection.SetAutotuneQuality(UIToggle.current.value);
    }

    public void OnQualityChange()
    {
        selectedQualityLevel = ConvertSliderValueToQualityInt(UIProgressBar.current.value);
        UpdateQualityLevelName();
    }

    /// <summary>
    /// Scales the slider value to a step index and rounds it. With four allowed levels cnt is 3, so
    /// a value of 0.66 gives round(1.98) = 2, the third allowed level.
    /// </summary>
    private int ConvertSliderValueToQualityInt(float value)
    {
        int cnt = qualityNames.Count - 1;
        int res = Mathf.RoundToInt(cnt * value);

        return qualityNamesNumbToQualityMap[res];
    }

    /// <summary>
    /// Inverse of the conversion above: step 2 of four levels gives 2 / 3, about 0.667.
    /// </summary>
    private float ConvertQualityIntoToSliderValue(Quality value)
    {
        int cnt = qualityNames.Count - 1;
        int x = qualityNamesQualityToNumbMap[value];
        return x*1f / cnt;
    }

    private void UpdateQualityLevelName()
    {
        string name = qualityNames[selectedQualityLevel];
        QualityLabel.text = name;
    }

    /// <summary>
    /// Applies the slider's pick only when it differs from the level QualityDetection reports.
    /// Closing the panel without moving the slider therefore changes nothing.
    /// </summary>
    private void ApplyQualityLevel()
    {
        int realyApplyedLevel = QualityDetection.GetLevel();

        if (realyApplyedLevel != selectedQualityLevel)
        {
            QualityDetection.SetQuality(selectedQualityLevel, false, true);
            selectedQualityLevel = QualityDetection.GetLevel();
        }
    }
}
