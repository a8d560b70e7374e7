/*
 * Shows an integer mana value on a slider and a text label, with one-step up and down buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ManaSlider : MonoBehaviour
{
    public Slider SliderControl;
    public TMP_Text ValueText;

    public void SetValue(int new_value)
    {
        Setup(new_value);
    }

    public void IncreaseValue()
    {
        Setup((int)SliderControl.value + 1);
    }

    public void DecreaseValue()
    {
        Setup(Mathf.Max(0, (int)SliderControl.value - 1));
    }

    private void Setup(int new_value)
    {
        SliderControl.value = new_value;
        // The text reads the value back from the slider, so it shows the number after the slider
        // clamps it to its range.
        ValueText.text = ((int)SliderControl.value).ToString();
    }
}
