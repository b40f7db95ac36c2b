/*
 * Keeps a dial widget's string value in a UI Text and reads the value back from that text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialToTextBinder : LMWidgets.DataBinderDial
{
    [SerializeField]
    private Text uiText;

    protected override void setDataModel(string value)
    {
        uiText.text = value;
    }

    public override string GetCurrentData()
    {
        return uiText.text;
    }
}
