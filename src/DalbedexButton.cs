using UnityEngine;
using LMWidgets;

/// <summary>
/// Weapon toggle. Turning it on sends SetWeapon 1 (sword) and turning it off sends 2 (spell), the
/// values of GameManager.WeaponType.
/// </summary>
public class DalbedexButton : ButtonToggleBase
{
    /// <summary>
    /// Overrides the ButtonTurnsOn method through Polymorphism
    /// </summary>
    public override void ButtonTurnsOn()
    {
        //IT SENDS MESSAGE TO THE RIGHT HAND TO CHANGE WEAPON
        GameObject target = GameObject.FindGameObjectWithTag("RightHand");

        // With no right hand tracked, the press is ignored and the current weapon stays.
        if (target != null)
        {
            target.SendMessage("SetWeapon", 1);
        }
    }


    /// <summary>
    /// Overrides the ButtonTurnsOff method through Polymorphism
    /// </summary>
    public override void ButtonTurnsOff()
    {
        //IT SENDS MESSAGE TO THE RIGHT HAND TO CHANGE WEAPON
        GameObject target = GameObject.FindGameObjectWithTag("RightHand");

        if (target != null)
        {
            target.SendMessage("SetWeapon", 2);
        }
    }


    /// <summary>
    /// User-defined function to handle any turn on graphics
    /// </summary>
    private void TurnsOnGraphics()
    {
    }


    /// <summary>
    /// User-defined function to handle any turn off graphics
    /// </summary>
    private void TurnsOffGraphics()
    {
    }


    /// <summary>
    /// Guarantee the button cushion is not moving past the trigger distance.
    /// </summary>
    private void UpdateGraphics()
    {
        // Clamps the button to the trigger distance and the cushion to no more than its thickness
        // behind it, then takes their midpoint. For example, z 0.02 with trigger 0.04 and
        // thickness 0.01 gives 0.02, 0.03 and a midpoint of 0.025.
        Vector3 targetLoc = transform.localPosition;
        targetLoc.z = Mathf.Min(targetLoc.z, m_localTriggerDistance);
        Vector3 cushionLoc = targetLoc;
        cushionLoc.z = Mathf.Max(cushionLoc.z, m_localTriggerDistance - m_localCushionThickness);
        Vector3 cushionTargetLoc = targetLoc;
        cushionTargetLoc.z = (targetLoc.z + cushionLoc.z) / 2;
    }


    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    protected override void Start()
    {
        // Calls through so that ButtonToggleBase still runs its own Start work.
        base.Start();

    }


    /// <summary>
    /// Update is called every fixed framerate frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected override void FixedUpdate()
    {
        // Calls through so that ButtonToggleBase still runs its own physics-step work.
        base.FixedUpdate();

    }



}
