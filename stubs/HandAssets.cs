// Stand-in for the tracker's hand assets: the controller that keeps one copy of a hand model per
// tracked hand, and the hand and finger models that read the tracker's palm and arm.
using System.Collections.Generic;
using System.Linq;
using Leap;
using UnityEngine;

public class HandController : MonoBehaviour
{
    public HandModel leftGraphicsModel, rightGraphicsModel;
    Controller leap_controller_;
    readonly Dictionary<int, HandModel> hands = new Dictionary<int, HandModel>();

    void Start() => leap_controller_ = new Controller();

    /// <summary>Copies the model for each newly tracked hand, updates all, destroys the lost ones.</summary>
    void Update()
    {
        HandList tracked = leap_controller_.Frame().Hands;
        var seen = new HashSet<int>();
        for (int i = 0; i < tracked.Count; i++)
        {
            Hand hand = tracked[i];
            seen.Add(hand.Id);
            if (!hands.TryGetValue(hand.Id, out var model))
            {
                HandModel original = hand.IsLeft ? leftGraphicsModel : rightGraphicsModel;
                model = ((GameObject)Instantiate(original.gameObject, transform.position, transform.rotation)).GetComponent<HandModel>();
                model.transform.parent = transform;
                model.transform.localPosition = Vector3.zero;
                model.transform.localRotation = Quaternion.identity;
                model.controller = this;
                model.hand_ = hand;
                model.InitHand();
                hands[hand.Id] = model;
            }
            model.hand_ = hand;
            model.UpdateHand();
        }
        foreach (int id in hands.Keys.Where(id => !seen.Contains(id)).ToList())
        {
            Destroy(hands[id].gameObject);
            hands.Remove(id);
        }
    }
}

public abstract class HandModel : MonoBehaviour
{
    public FingerModel[] fingers = new FingerModel[0];
    public Transform palm, forearm;
    protected internal Hand hand_;
    internal HandController controller;

    public virtual void InitHand() { }
    public abstract void UpdateHand();

    Vector3 Point(Vector v) => controller.transform.TransformPoint(v.ToUnityScaled(false));
    public Vector3 GetPalmPosition() => Point(hand_.PalmPosition);
    /// <summary>
    /// Here the palm centre is the palm position itself; Leap's own HandModel moves it a short way
    /// back along the palm direction.
    /// </summary>
    public Vector3 GetPalmCenter() => GetPalmPosition();
    public Vector3 GetPalmDirection() => controller.transform.TransformDirection(hand_.Direction.ToUnity(false).normalized);
    public Quaternion GetPalmRotation() =>
        controller.transform.rotation * Quaternion.LookRotation(hand_.Direction.ToUnity(false), -hand_.PalmNormal.ToUnity(false));
    public float GetArmWidth() => hand_.ArmWidth * 0.001f;
    public float GetArmLength() => hand_.ArmLength * 0.001f;
    public Vector3 GetArmCenter() => GetPalmPosition() - GetPalmDirection() * (GetArmLength() / 2f);
    /// <summary>
    /// The arm rotation simply repeats the palm rotation here; Leap's HandModel derives it from the
    /// arm's own basis.
    /// </summary>
    public Quaternion GetArmRotation() => GetPalmRotation();
}

public class SkeletalHand : HandModel
{
    public override void InitHand()
    {
        foreach (FingerModel finger in fingers) finger.hand = this;
    }

    public override void UpdateHand()
    {
        foreach (FingerModel finger in fingers) finger.UpdateFinger();
        palm.position = GetPalmCenter();
        palm.rotation = GetPalmRotation();
    }
}

/// <summary>The device reports no finger joints, so a finger follows its palm.</summary>
public class FingerModel : MonoBehaviour
{
    internal HandModel hand;

    public void UpdateFinger()
    {
        transform.position = hand.GetPalmPosition();
        transform.rotation = hand.GetPalmRotation();
    }
}
