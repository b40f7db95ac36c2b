/*
 * Stores a toggle widget's bool as the text True or False and reads it back.
 */
using UnityEngine;

public class ToggleToTextDataBinder : LMWidgets.DataBinderToggle
{

    [SerializeField]
    private UnityEngine.UI.Text uiText;

    public override bool GetCurrentData()
    {
        // The match ignores case, and any other text reads as false.
        if (uiText.text.ToLower() == "true")
            return true;

        return false;
    }

    protected override void setDataModel(bool value)
    {
        if (value)
            uiText.text = "True";
        else
            uiText.text = "False";
    }
}
