/*
 * Runs a tracked hand that switches between sword, spell and inventory modes and carries pickable
 * scene items with the palm. Unity's per-frame Update first checks whether the palm is in the
 * screen corner that calls the UI, then collects world resources and grabs items in range, and
 * only then refreshes the palm fields and applies the mode held in GameManager.WeaponType.
 * UpdateHand only poses the fingers, palm and forearm. The carried item is a string key in
 * handHolding, with the previous key in holdingBefore so that item can be returned to its rest
 * spot. InitHand must run first because it caches the camera, screen size and tagged objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Leap;

public class DalbedexRigHandWithAttack2 : SkeletalHand
{

    public float atteckRadius;

    private bool hasBall = false;
    public GameObject ball;
    private Vector3 fireDirection;
    private Vector3 targetCross;
    private Vector3 fireCenter;
    public float fireRate;
    private float nextFire;
    private bool fire = false;

    public GameObject fireball;

    public float filtering = 1.5f;
    private float ballDied = 2.0f;
    bool notClone = true;


    /// <summary>
    /// Camera size is read once in InitHand, so screenX and screenY keep that size afterwards.
    /// </summary>
    private Camera _camera;
    private float screenX;
    private float screenY;
    public float screenRatioX;
    public float screenRatioY;
    private GameObject weaponUI;
    private GameObject weapon;
    public float collectRange;
    public float grabRange;
    /// <summary>
    /// Holds one of the fixed item names compared in HoldObject and PutItemBack, or null when
    /// nothing is held.
    /// </summary>
    private string handHolding;
    /// <summary>
    /// Weapon name set on contact, so touching the same weapon again does nothing.
    /// </summary>
    private string WeaponHolding;
    private GameObject Item_bottle;
    private GameObject Item_mushroom;
    private GameObject Item_Essence;
    private GameObject Item_HealthPotion;
    private GameObject Natural_Mushroom;
    private GameObject Natural_Essence;
    private string holdingBefore;
    private GameObject gameManager;
    private GameObject BookCase;
    private GameObject Player;

    public override void InitHand()
    {
        base.InitHand();
        _camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        screenX = _camera.pixelWidth;
        screenY = _camera.pixelHeight;

        weaponUI = GameObject.FindGameObjectWithTag("WeaponUI");

        Item_bottle = GameObject.FindGameObjectWithTag("Item_Bottle");
        Item_mushroom = GameObject.FindGameObjectWithTag("Item_Mushroom");
        Item_Essence = GameObject.FindGameObjectWithTag("Item_Essence");
        Item_HealthPotion = GameObject.FindGameObjectWithTag("Item_HealthPotion");

        Natural_Mushroom = GameObject.FindGameObjectWithTag("Natural_Mushroom");
        Natural_Essence = GameObject.FindGameObjectWithTag("Natural_Essence");

        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        BookCase = GameObject.Find ("Inventory");
        Player = GameObject.FindGameObjectWithTag ("Player");
    }

    void Update()
    {
        // These run before fireCenter is refreshed, so they read GetPalmCenter directly.
        DectectHandToCallUI();
        CollectNaturalResources();
        DetectGameObjectAround();

        fireCenter = GetPalmCenter();
        //product the ray with direction
        fireDirection = GetPalmDirection();

        if (GameManager.WeaponType == 1)
        {
            // Sword mode parks the target marker at a fixed local position and lets the sword
            // follow the palm.
            GameObject.FindGameObjectWithTag("Target").transform.localPosition = new Vector3(0.304f,-3f,0.3464990f);
            ChangSword();

        }
        else if (GameManager.WeaponType == 2)
        {
            GameObject.FindGameObjectWithTag("Sword").transform.localPosition = new Vector3(0.304f,-3f,0.3464990f);
            drawTargetCross();
            GrabToAtteck();
        }
        else
        {

            // Any other type, including the 3 set by the inventory, parks both the sword and the
            // target.
            GameObject.FindGameObjectWithTag("Sword").transform.localPosition = new Vector3(0.304f,-3f,0.3464990f);
            GameObject.FindGameObjectWithTag("Target").transform.localPosition = new Vector3(0.304f,-3f,0.3464990f);
        }

    }


    public override void UpdateHand()
    {
        for (int f = 0; f < fingers.Length; f++)
        {
            if (fingers[f] != null)
                fingers[f].UpdateFinger();
        }

        if (palm != null)
        {
            Rigidbody rigidbody = palm.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.MovePosition(GetPalmCenter());
                rigidbody.MoveRotation(GetPalmRotation());
            }
            else
            {
                palm.position = GetPalmCenter();
                palm.rotation = GetPalmRotation();
            }

        }

        if (forearm != null)
        {
            CapsuleCollider collider = forearm.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                collider.direction = 2;   // z axis
                forearm.localScale = new Vector3(1f, 1f, 1f);
                collider.radius = GetArmWidth() / 2;
                collider.height = GetArmLength() + GetArmWidth();
            }

            Rigidbody rigidbody = forearm.GetComponent<Rigidbody>();
            if (rigidbody)
            {
                rigidbody.MovePosition(GetArmCenter());
                rigidbody.MoveRotation(GetArmRotation());
            }
            else
            {
                forearm.position = GetArmCenter();
                forearm.rotation = GetArmRotation();
            }
        }
    }

    public void GrabToAtteck()
    {
        // Closing the hand (sphere radius under 50) arms one shot, and opening it while armed
        // fires and resets both flags, so each close and reopen gives at most one Fire call.
        if (hand_.SphereRadius < 50f)
        {
            if (notClone)
            {
                notClone = false;

                hasBall = true;
            }
        }
        else if (hasBall)
        {
            Fire();

            hasBall = false;
            notClone = true;
        }
    }

    public void Fire()
    {
        GameObject Target = GameObject.FindGameObjectWithTag("Target");
        GameObject newBall;
        // Existing FireBall objects are collected before the new ball is spawned, so the new one
        // is not among those scheduled for removal.
        GameObject[] Balls = GameObject.FindGameObjectsWithTag("FireBall");

        // With fireRate 0.5 and a shot at time 3, no ball spawns until Time.time passes 3.5, and
        // old balls are only scheduled for removal when a shot happens.
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            newBall = Instantiate(ball, Target.transform.position, Quaternion.identity) as GameObject;
            // The ball takes the rotation of the object named CenterEyeAnchor rather than the
            // palm's.
            newBall.transform.rotation = GameObject.Find("CenterEyeAnchor").transform.rotation;

            for (int i = 0; i < Balls.Length; i++)
            {
                Destroy(Balls[i], ballDied);
            }

        }
    }

    public void ChangSword()
    {

        Transform sword = GameObject.FindGameObjectWithTag("Sword").transform;


        // While in sword mode the sword is set to the palm centre and palm rotation on each frame.
        sword.position = fireCenter;
        sword.rotation = GetPalmRotation();


    }

    public void drawTargetCross()
    {
        Transform target = GameObject.FindGameObjectWithTag("Target").transform;

        target.position = fireCenter;

        // The offset is added to localPosition after the world position is set to the palm, so
        // 0.14 forward and 0.03 down are in the parent's axes and units.
        target.localPosition += Vector3.forward * 0.14f + Vector3.down * 0.03f;

    }

    public void DectectHandToCallUI()
    {
        if (_camera != null)
        {
            Vector3 point = _camera.WorldToScreenPoint(GetPalmCenter());
            // With both ratios at 0.2 on a 1000x800 view the palm must be past x 800 and y 640,
            // the upper-right corner.
            if (point.x > (1 - screenRatioX) * screenX && point.y > (1 - screenRatioY) * screenY)
            {
                // The message is sent on every frame the palm stays in the corner.
                gameManager.SendMessage("ExistUI");

            }
        }
        else
        {
            Debug.Log("haven't find camera");
        }

    }

    private void CollectNaturalResources()
    {
        Collider[] hitColliders = Physics.OverlapSphere(GetPalmCenter(), collectRange);
        foreach (Collider col in hitColliders)
        {
            // The handHolding check stops a second collection while a natural mushroom is already
            // held.
            if (col.tag == "Mushroom" && handHolding != "Natural_Mushroom")
            {
                gameManager.SendMessage("CollectMushroom");
                holdingBefore = handHolding;
                handHolding = "Natural_Mushroom";
                gameManager.SendMessage("ItemsInRight", handHolding);
                // The touched mushroom is moved to a random x in [-18, 78] and z in [14, 158] at
                // its own height, so it leaves the palm's reach instead of being destroyed.
                col.gameObject.transform.position = new Vector3(Random.Range(-18.0f, 78.0f), col.gameObject.transform.position.y, Random.Range(14.0f, 158.0f));
                // Returns the item recorded in holdingBefore just above to its rest spot.
                PutItemBack();
            }
            else if(col.tag == "Essence" && handHolding != "Natural_Essence")
            {
                gameManager.SendMessage("CollectEssence");
                holdingBefore = handHolding;
                handHolding = "Natural_Essence";
                gameManager.SendMessage("ItemsInRight", handHolding);
                Destroy(col.gameObject);
                PutItemBack();
            }
        }
    }

    private void DetectGameObjectAround()
    {
        Collider[] hitColliders = Physics.OverlapSphere(GetPalmCenter(), grabRange);
        foreach (Collider col in hitColliders)
        {
            // Each check compares against the current key, so a held item does not trigger again;
            // when several items overlap, later colliders in the array override earlier ones.
            if (col.tag == "Item_Mushroom" && handHolding != "Mushroom")
            {
                holdingBefore = handHolding;
                handHolding = "Mushroom";
                gameManager.SendMessage("ItemsInRight", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_Bottle" && handHolding != "Bottle")
            {
                holdingBefore = handHolding;
                handHolding = "Bottle";
                gameManager.SendMessage("ItemsInRight", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_Essence" && handHolding != "Essence")
            {
                // Hidden while its count is 0, so InitHand's lookup by tag may have missed it.
                Item_Essence = col.gameObject;
                holdingBefore = handHolding;
                handHolding = "Essence";
                gameManager.SendMessage("ItemsInRight", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Item_HealthPotion" && handHolding != "HealthPotion")
            {
                holdingBefore = handHolding;
                handHolding = "HealthPotion";
                gameManager.SendMessage("ItemsInRight", handHolding);
                PutItemBack();
            }
            else if (col.tag == "Weapon_Sword" && WeaponHolding != "Sword")
            {
                // Weapon contacts change only WeaponHolding and the shared WeaponType, leave
                // handHolding alone, and hide the UI.
                WeaponHolding = "Sword";
                GameManager.WeaponType = 1;
                gameManager.SendMessage("NotExistUI");

            }
            else if (col.tag == "Weapon_Spell" && WeaponHolding != "Spell")
            {
                WeaponHolding = "Spell";
                GameManager.WeaponType = 2;
                // Tutorial step 5 shows once, because Tuturial moves past 1 right after it.
                if (GameManager.Tuturial == 1)
                {
                    gameManager.SendMessage("ShowTuturial5");
                    GameManager.Tuturial++;
                }
                gameManager.SendMessage("NotExistUI");

            }
            else if(col.tag == "UI_Inventory" && WeaponHolding != "UI_Inventory")
            {
				WeaponHolding = "UI_Inventory";
				// Type 3 makes Update park both the sword and the target.
				GameManager.WeaponType = 3;
				BookCase.transform.rotation = GameObject.Find ("CenterEyeAnchor").transform.rotation;
				// The inventory is placed 0.53 below and 0.23 behind the player in world axes,
				// with the CenterEyeAnchor rotation.
				BookCase.transform.position = Player.transform.position + Vector3.down*0.53f + Vector3.back*0.23f;
                gameManager.SendMessage("NotExistUI");
                DalbedexRigiHand.moving = false;
                // GameManager.first lets tutorial 6 show only the first time.
                if (GameManager.first)
                {
                    gameManager.SendMessage("ShowTuturial6");
                    GameManager.first = false;
                }

            }
        }
        // Runs once after the loop, so the final handHolding decides what follows the palm this
        // frame.
        HoldObject();
    }

    private void HoldObject()
    {
        if(handHolding == "Mushroom")
        {
            // Held items are placed at GetPalmPosition, while the range checks use GetPalmCenter.
            Item_mushroom.transform.position = GetPalmPosition();
        }
        else if(handHolding == "Bottle")
        {
            Item_bottle.transform.position = GetPalmPosition();
        }
        else if(handHolding == "Essence")
        {
            Item_Essence.transform.position = GetPalmPosition();
        }
        else if(handHolding == "HealthPotion")
        {
            Item_HealthPotion.transform.position = GetPalmPosition();
        }
        else if(handHolding == "Natural_Mushroom")
        {
            Natural_Mushroom.transform.position = GetPalmPosition();
        }
        else if(handHolding == "Natural_Essence")
        {
            Natural_Essence.transform.position = GetPalmPosition();
        }
        else
        {
            // With no known key held, the four inventory items are reset to their rest local
            // positions on every frame, and the null checks skip any not found by tag; natural
            // items are not moved here.
            if(Item_bottle != null)
                Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
            if(Item_mushroom != null)
                Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
            if(Item_Essence != null)
                Item_Essence.transform.localPosition = new Vector3(0.420f, -0.84f, 3.910f);
            if(Item_HealthPotion != null)
                Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
        }
    }

    /// <summary>
    /// The item held before is sent back to its rest position.
    /// </summary>
    private void PutItemBack()
    {
        // Only the previous key's item is returned; a null holdingBefore, as after
        // SetHandHoldingNull, leaves everything where it is.
        if(holdingBefore == "Bottle")
        {
            Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
        }
        else if(holdingBefore == "Mushroom")
        {
            Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
        }
        else if(holdingBefore == "Essence")
        {
            Item_Essence.transform.localPosition = new Vector3(0.420f, -0.84f, 3.910f);
        }
        else if(holdingBefore == "HealthPotion")
        {
            Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
        }
        else if(holdingBefore == "Natural_Mushroom")
        {
            Natural_Mushroom.transform.localPosition = new Vector3(0.4f, -3.78f, 4.0f);
        }
        else if(holdingBefore == "Natural_Essence")
        {
            Natural_Essence.transform.localPosition = new Vector3(0.6f, -3.8f, 3.9f);
        }
    }

    /// <summary>
    /// Receives SetWeapon from DalbedexButton: 1 is sword, 2 is spell.
    /// </summary>
    public void SetWeapon(int weapon)
    {
        // No range check is made; values other than 1 and 2 fall into the branch of Update that
        // parks both.
        GameManager.WeaponType = weapon;
    }

    public void SetHandHoldingNull()
    {
        // Clearing both keys sends HoldObject into its else branch on the next frame, so each
        // inventory item found by tag returns to rest.
        handHolding = null;
        holdingBefore = null;
    }

    public void SetHandHolding(string thing)
    {
        // Both keys get the same name, so the grab checks skip that item until something else is
        // held.
        handHolding = thing;
        holdingBefore = thing;
    }





}
