/*
 * Drives a Leap skeletal hand as physics bodies and uses the palm to move the player, show a
 * minimap and pick up tagged items. InitHand caches scene objects and the screen size once;
 * UpdateHand then places palm and forearm, and Unity's Update runs UI checks, item detection and
 * movement in that order. The string handHolding is the shared state: detection sets it, keeps the
 * old value in holdingBefore, notifies the game manager through SendMessage, and PutItemBack
 * returns the old item while HoldObject snaps the current one to the palm. SetHandHolding and
 * SetHandHoldingNull let other code overwrite that state.
 */
using Leap;
using UnityEngine;

public class DalbedexRigiHand : SkeletalHand
{

    //--------ui 相关
    private float screenX, screenY;
    /// <summary>
    /// Fractions of screen width and height used as edge margins; with 0.1 on a 1920 px width, the
    /// left zone is x below 192 and the right zone is x above 1728.
    /// </summary>
    public float screenRatioX, screenRatioY;
    private GameObject MiniMap;
    private Camera _camera;

    //----------------- hand 相关
    public static bool moving;
    private GameObject player;
    public float grabRange;
    /// <summary>
    /// Holds "Mushroom", "Bottle", "Essence", "HealthPotion", "Natural_Mushroom" or
    /// "Natural_Essence"; any other value, including null, counts as an empty hand in HoldObject.
    /// </summary>
    private string handHolding;
    private GameObject Item_bottle;
    private GameObject Item_mushroom;
    private GameObject Item_Essence;
    private GameObject Item_HealthPotion;
    private GameObject Natural_Mushroom;
    private GameObject Natural_Essence;
    string holdingBefore;

    public float filtering = 0.5f;
    /// <summary>
    /// Multiplier in units per second for the per-frame Translate in PlayerMoving.
    /// </summary>
    public float Speed = 0.8f;
    GameObject gameManager;
    GameObject BookCase;
    GameObject Player;
    GameObject CenterCamera;
    public float collectRange;

  
    public override void InitHand()
    {
        // Each lookup runs once, and FindGameObjectWithTag returns null when no active object has
        // the tag, so later code that dereferences these fields needs them found here.
        MiniMap = GameObject.FindGameObjectWithTag("MiniMap");
        _camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        player =  GameObject.FindGameObjectWithTag("Player");
        Item_bottle = GameObject.FindGameObjectWithTag("Item_Bottle");
        Item_mushroom = GameObject.FindGameObjectWithTag("Item_Mushroom");
        Item_Essence = GameObject.FindGameObjectWithTag("Item_Essence");
        Item_HealthPotion = GameObject.FindGameObjectWithTag("Item_HealthPotion");
        Natural_Mushroom = GameObject.FindGameObjectWithTag("Natural_Mushroom");
        Natural_Essence = GameObject.FindGameObjectWithTag("Natural_Essence");
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        BookCase = GameObject.Find("Inventory");
        Player = GameObject.FindGameObjectWithTag("Player");
        CenterCamera = GameObject.Find("CenterEyeAnchor");
        // Screen size is read once, so a later resolution change is not reflected in the edge
        // checks.
        screenX = _camera.pixelWidth;
        screenY = _camera.pixelHeight;
        
        base.InitHand();
        moving = true;
        
    }

    public override void UpdateHand()
    {
        // BroadcastMessage calls getDistanceBetweenPlayerAndHand on the player and all its
        // children every hand update.
        float distanceBetweenPlayerAndHand =
            Vector3.Distance(player.transform.position, GetPalmPosition());
        player.BroadcastMessage("getDistanceBetweenPlayerAndHand",distanceBetweenPlayerAndHand);

        for (int i = 0; i < fingers.Length; i++)
        {
            if (fingers[i] != null)
                fingers[i].UpdateFinger();
        }

        if (palm != null)
        {
            // With a Rigidbody, MovePosition and MoveRotation move the palm through the physics
            // step so it can push other bodies; without one the transform is set directly.
            var r = palm.GetComponent<Rigidbody>();

            if (r)
            {
                r.MovePosition(GetPalmCenter());
                r.MoveRotation(GetPalmRotation());
            }
            else
            {
                palm.position = GetPalmCenter();
                palm.rotation = GetPalmRotation();
            }
        }

        if (forearm != null)
        {
            var coll = forearm.GetComponent<CapsuleCollider>();

            if (coll != null)
            {
                // Direction 2 aligns the capsule with the local Z axis.
                coll.direction = 2;

                // Scale is reset to 1 so radius and height are in the same units as the arm
                // measures. Height adds the width so the two caps fit past the arm length: length
                // 0.25 and width 0.06 give radius 0.03 and height 0.31.
                forearm.localScale = new Vector3(1f, 1f, 1f);
                coll.radius = GetArmWidth() / 2f;
                coll.height = GetArmLength() + GetArmWidth();
            }

            var r = forearm.GetComponent<Rigidbody>();

            if (r)
            {
                r.MovePosition(GetArmCenter());
                r.MoveRotation(GetArmRotation());
            }
            else
            {
                forearm.position = GetArmCenter();
                forearm.rotation = GetArmRotation();
            }
        }
    }

    /// <summary>
    /// Detection calls HoldObject, so the held item is snapped to the palm before the player is
    /// translated this frame.
    /// </summary>
    void Update()
    {
        DectectHandToCallUI();

        DetectGameObjectAround();

        PlayerMoving();
    }

    public void DectectHandToCallUI()
    {
        if (_camera != null)
        {
            // Screen coordinates are in pixels with the origin at the bottom left.
            var posInScreen = _camera.WorldToScreenPoint(GetPalmCenter());
            if (posInScreen.x > (1 - screenRatioX) * screenX)
            {
            }

            if (posInScreen.x < screenRatioX * screenX)
            {
            }

            if (posInScreen.y < screenRatioY * screenY)
            {
            }
        }
        else
        {
            Debug.Log("haven't find camera");
        }

        if (GameManager.miniMapGesture)
        {
           ShowMiniMapInRigid();
        }

    }

    void ShowMiniMapInRigid()
    {
        // Euler z lies in 0 to 360; a palm at 90 degrees shows the map, while 270 or 10 dismisses
        // it.
        var rotationZ = GetPalmRotation().eulerAngles.z;

        if (rotationZ > 80f && rotationZ < 200f)
        {
            player.BroadcastMessage("ShowMiniMap");
            MiniMap.transform.position = GetPalmCenter() + Vector3.up * 0.04f;
        }
        else
        {
            player.BroadcastMessage("DismissMiniMap");
        }
    }

    /// <summary>
    /// Expresses the palm direction in the head camera's local axes, so y measures how far the palm
    /// points along the view's up axis.
    /// </summary>
    Vector3 LocalPalmDirection()
    {
        return CenterCamera.transform.InverseTransformDirection(GetPalmDirection());
    }

    void PlayerMoving()
    {
        // A hand sphere radius under 40 stops movement for good, since nothing here resets the
        // flag.
        if (hand_.SphereRadius < 40f)
        {
            moving = false;
        }

        if (moving)
        {
            // A palm pointing almost straight up, y above 0.95, moves the player backward;
            // otherwise the player moves along the palm direction. Translate without a Space
            // argument reads the vector in the player's local axes.
            if (LocalPalmDirection().y > 0.95f)
            {
                player.transform.Translate(Vector3.back * Speed * Time.deltaTime);
            }
            else
            {
                player.transform.Translate(GetPalmDirection() * Speed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Finds every collider within collectRange of the palm. A mushroom is moved to a random x in
    /// -18..78 and z in 14..158 at its old height, while an essence is destroyed.
    /// </summary>
    void CollectNaturalResources()
    {
        Collider[] collArray = Physics.OverlapSphere(GetPalmCenter(), collectRange);
        foreach (Collider col in collArray)
        {
            if (col.tag == "Mushroom" && handHolding != "Natural_Mushroom")
            {
                gameManager.SendMessage("CollectMushroom");
                // The old value is saved before the overwrite so PutItemBack can return the
                // previous item.
                holdingBefore = handHolding;
                handHolding = "Natural_Mushroom";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                col.gameObject.transform.position =
                    new Vector3(Random.Range(-18f,78f),col.gameObject.transform.position.y,Random.Range(14f,158f));
                PutItemBack();
            }
            else if (col.tag == "Essence" && handHolding != "Natural_Essence")
            {
                gameManager.SendMessage("CollectEssence");
                holdingBefore = handHolding;
                handHolding = "Natural_Essence";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                Destroy(col.gameObject);
                PutItemBack();
            }
        }
    }
    
    /// <summary>
    /// Colliders are handled in array order; if several items overlap in one frame, each sends
    /// ItemsInLeft and the last one ends up held.
    /// </summary>
    void DetectGameObjectAround()
    {
        Collider[] collArray = Physics.OverlapSphere(GetPalmCenter(), grabRange);

        foreach (Collider col in collArray)
        {
            // The inequality guard makes touching the item already held a no-op, so messages go
            // out only when the held item changes.
            if (col.tag == "Item_Mushroom" && handHolding != "Mushroom")
            {
                holdingBefore = handHolding;
                handHolding = "Mushroom";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_Bottle" && handHolding != "Bottle")
            {
                holdingBefore = handHolding;
                handHolding = "Bottle";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_Essence" && handHolding != "Essence")
            {
                // Hidden while its count is 0, so InitHand's lookup by tag may have missed it.
                Item_Essence = col.gameObject;
                holdingBefore = handHolding;
                handHolding = "Essence";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_HealthPotion" && handHolding != "HealthPotion")
            {
                holdingBefore = handHolding;
                handHolding = "HealthPotion";
                gameManager.SendMessage("ItemsInLeft", handHolding);
                PutItemBack();
            }
            else if (col.tag == "UI_Inventory")
            {
                
            }
        }

        // Runs every frame even when nothing overlaps, keeping the held item glued to the palm.
        HoldObject();
    }

    /// <summary>
    /// The strings must match those set in the detection methods exactly; an unmatched value falls
    /// through to the reset branch.
    /// </summary>
    void HoldObject()
    {
        if (handHolding == "Mushroom")
        {
            Item_mushroom.transform.position = GetPalmPosition();
        }
        else if (handHolding == "Bottle")
        {
            Item_bottle.transform.position = GetPalmPosition();
        }
        else if (handHolding == "Essence")
        {
            Item_Essence.transform.position = GetPalmPosition();
        }
        else if (handHolding == "HealthPotion")
        { 
            Item_HealthPotion.transform.position = GetPalmPosition();
        }
        else if (handHolding == "Natural_Mushroom")
        {
            Natural_Mushroom.transform.position = GetPalmPosition();
        }
        else if (handHolding == "Natural_Essence")
        {
            Natural_Essence.transform.position = GetPalmPosition();
        }
        else
        {
            //put front items back
            if (Item_bottle != null)
            {
                // These local positions are the same ones PutItemBack uses, so an empty hand
                // leaves every front item in its resting place; the two natural items are not
                // reset here.
                Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
            }

            if (Item_mushroom != null)
            {
                Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
            }

            if (Item_Essence != null)
            {
                Item_Essence.transform.localPosition = new Vector3(0.42f, -0.84f, 3.91f);
            }

            if (Item_HealthPotion != null)
            {
                Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
            }
        }
    }

    /// <summary>
    /// Moves only the previously held item, and does nothing when holdingBefore is null or
    /// unmatched.
    /// </summary>
    void PutItemBack()
    {
        if (holdingBefore == "Bottle")
        {
            Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
        }
        else if (holdingBefore == "Mushroom")
        {
            Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
        }
        else if (holdingBefore == "Essence")
        {
            Item_Essence.transform.localPosition = new Vector3(0.42f, -0.84f, 3.91f);
        }
        else if (holdingBefore == "HealthPotion")
        {
            Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
        }
        else if (holdingBefore == "Natural_Mushroom")
        {
            Natural_Mushroom.transform.localPosition = new Vector3(0.4f, -3.78f, 4f);
        }
        else if (holdingBefore == "Natural_Essence")
        {
            Natural_Essence.transform.localPosition = new Vector3(0.6f, -3.8f, 3.9f);
        }
        else { }
    }

    //--------------for crafting substitution
    public void SetHandHoldingNull()
    {
        // With both cleared, the next frame's HoldObject resets the front items, and the next
        // pickup's PutItemBack moves nothing.
        holdingBefore = null;
        handHolding = null;
    }

    public void SetHandHolding(string thing)
    {
        // Setting both to the same value means the next pickup's PutItemBack returns this item to
        // its resting place.
        handHolding = thing;
        holdingBefore = thing;
    }
}
