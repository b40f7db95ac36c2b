/*
 * Keeps a slider's float as UI Text and parses it back.
 */
using UnityEngine;
using UnityEngine.UI;


public class SliderToTextDataBinder : LMWidgets.DataBinderSlider
{

    [SerializeField]
    private Text uiText;

    protected override void setDataModel(float value)
    {
        uiText.text = value.ToString();
    }

    public override float GetCurrentData()
    {
        // This throws if the text is not a parsable number.
        return float.Parse(uiText.text);
    }
}
