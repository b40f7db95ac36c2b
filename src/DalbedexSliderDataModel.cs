/*
 * Stores the slider value and, on each change, sends it to GetSlider2 on the Player-tagged object;
 * GetCurrentData returns the stored value.
 */
using LMWidgets;
using UnityEngine;

public class DalbedexSliderDataModel : DataBinderSlider
{
    [SerializeField]
    private float sliderValue;

    protected override void setDataModel(float value)
    {

        sliderValue = value;
       GameObject.FindGameObjectWithTag("Player").SendMessage("GetSlider2",sliderValue);
    }

    public override float GetCurrentData()
    {
        
        return sliderValue;
    }

   
}
