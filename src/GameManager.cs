using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory, tutorial and hand-state hub. Other scripts call it through SendMessage by method
/// name, so renaming CheckRecipe, ItemsInLeft, ItemsInRight, CollectMushroom, CollectEssence,
/// ExistUI or NotExistUI breaks those calls.
/// </summary>
public class GameManager : MonoBehaviour {


    GameObject LeftHand, RightHand;
    string itemInLeft, itemInRight;
    GameObject player;
    public float consumeRange;

    /// <summary>
    /// Static, so it is shared by every instance and survives scene loads.
    /// </summary>
    public static bool miniMapGesture;
    // 1 = Sword, 2 = Spell, 3 = Inventory;
    public static int WeaponType;

    //Item List;
    GameObject Item_bottle, Item_mushroom, Item_Essence, Item_QuestPotion, Item_HealthPotion;
    GameObject Natural_Mushroom, Natural_Essence;
    GameObject UI_Game;

    public GameObject Mushroom;

    /// <summary>
    /// count_Essence and count_QuestPotion are never set in Start and begin at zero.
    /// </summary>
    int count_mushroom, count_HealthPotion, count_QuestPotion, count_bottle, count_Essence;
    /// <summary>
    /// Number of wild mushrooms spawned once in Start; zero or a negative value spawns none.
    /// </summary>
    public int Mushroom_Count;

    Text Label_Potion, Label_Essence, Label_Bottle, Label_Mushroom;
    public bool existUI;

    /// <summary>
    /// Tutorial step counter. ShowUI shows hint 3 only while this is 0 and then raises it, so that
    /// hint appears once.
    /// </summary>
    public static int Tuturial;
    public static bool first;

    /// <summary>
    /// All six hint objects must be assigned in the Inspector, because Start deactivates each of
    /// them.
    /// </summary>
    public GameObject Tuturial1;
    public GameObject Tuturial2;
    public GameObject Tuturial3;
    public GameObject Tuturial4;
    public GameObject Tuturial5;
    public GameObject Tuturial6;

    // Use this for initialization
    /// <summary>
    /// Initialize the variables and set up game 
    /// </summary>
    void Start ()
    {
        //Initialize all the variables that we are going to use.
        LeftHand = null;
        RightHand = null;
        // An object tagged Player must exist, because consumePotion measures from its position and
        // BroadcastMessage is sent to it.
        player = GameObject.FindGameObjectWithTag("Player");
        miniMapGesture = true;

        // get gameobject for each of the item.
        Item_bottle = GameObject.FindGameObjectWithTag("Item_Bottle");
        // FindGameObjectWithTag returns a single object per tag, so each inventory item needs a
        // tag of its own. A missing tag leaves the field null.
        Item_mushroom = GameObject.FindGameObjectWithTag("Item_Mushroom");
        Item_Essence = GameObject.FindGameObjectWithTag("Item_Essence");
        Item_HealthPotion = GameObject.FindGameObjectWithTag("Item_HealthPotion");

        Natural_Mushroom = GameObject.FindGameObjectWithTag("Natural_Mushroom");
        Natural_Essence = GameObject.FindGameObjectWithTag("Natural_Essence");
        UI_Game = GameObject.FindGameObjectWithTag("WeaponUI");
        // GameObject.Find matches by name and returns null when nothing matches, so a missing
        // label object throws here.
        Label_Potion = GameObject.Find("Label_Potion").GetComponentInChildren<Text>();
        Label_Essence = GameObject.Find("Label_Essence").GetComponentInChildren<Text>();
        Label_Bottle = GameObject.Find("Label_Bottle").GetComponentInChildren<Text>();
        Label_Mushroom = GameObject.Find("Label_Mushroom").GetComponentInChildren<Text>();

        // Initialize the amount of the item.
        count_bottle = 99;
        count_mushroom = 2;
        count_HealthPotion = 2;


        // Check how far are we in out pretuturial and tuturial.
        Tuturial = 0;
        first = true; 

        // All hints are hidden first, so only the ones the tutorial sequence turns on are visible.
        Tuturial1.SetActive(false);
        Tuturial2.SetActive(false);
        Tuturial3.SetActive(false);
        Tuturial4.SetActive(false);
        Tuturial5.SetActive(false);
        Tuturial6.SetActive(false);

        // Show the first turtorial to the player.
        Invoke("ShowTuturial12", 1.5f);

        // This following method spawns mushroom in the game. They all have different location.
        // For the surpose of this game, list the location wouldn't be nice, who ever reads this code can easily modify it.
        distributeMushroom();

    }

    // It shows the first two tuturial. The second one will be dismissed after 6 seconds.
    // Any other method can called it to recall the tuructial.
    void ShowTuturial12()
    {
        Tuturial1.SetActive(true);
        Tuturial2.SetActive(true);
        // Invoke finds the method by its name, so this string must match DismissTuturial2 exactly.
        Invoke("DismissTuturial2", 6f);
    }

    // This method shows the forth tuturial. The parameter level 5 means it shows the split to the player.
    public void ShowTuturial5()
    {
        // Hint 5 hides itself after 3 seconds. A second call before then queues a second
        // dismissal.
        Tuturial5.SetActive(true);
        Invoke("DismissTuturial5", 3f);
    }

    void DismissTuturial5()
    {
        Tuturial5.SetActive(false);
    }

    // This method shows the last tuturial. The parameter level 6 means it shows how to grab an item.
    public void ShowTuturial6()
    {
        Tuturial6.SetActive(true);
        Invoke("DismissTuturial6", 3f);
    }

    void DismissTuturial6()
    {
        Tuturial6.SetActive(false);
    }


    void DismissTuturial2()
    {
        Tuturial2.SetActive(false);
    }

    /// <summary>
    /// Scheduled by name from ShowUI.
    /// </summary>
    void DismissTuturial3()
    {
        Tuturial3.SetActive(false);
    }

    // Dissiminate mushroom at a loacation.
    // I install a prefab of the mushroom.
    void distributeMushroom()
    {
        for (int i = 0; i < Mushroom_Count; i++)
        {
            // Each mushroom lands at a random world position with x in [-18, 78], y in [0.37,
            // 0.47] and z in [14, 158]; the float Random.Range includes both ends.
            Instantiate(Mushroom, new Vector3(Random.Range(-18f, 78f), Random.Range(0.37f, 0.47f), Random.Range(14f, 158f)), Quaternion.identity);
        }
    }

    // Update is called once per frame
    void Update () { 

        // checkHand runs before consumePotion, so items from a lost hand go back to their slots
        // first. ShowUI runs last and reads existUI, which checkHand may have just cleared.
        checkHand ();
        consumePotion ();

        ShowUI ();
	}

    void FixedUpdate()
    {
        // Visibility and labels are refreshed on the physics step, not in Update.
        CheckItemAmount();
    }

    /// <summary>
    /// Called by name from DetectCombination. Neither count is checked first, so either may drop
    /// below zero, and CheckItemAmount then treats that item as empty.
    /// </summary>
    public void CheckRecipe(string product)
    {

        // Check the recipe of each item. This recipe was initialized in DetectCombination.cs. 
        if (product == "HealthPotion")
        {
            count_HealthPotion++;
            // Sends both ingredients back to their inventory slots. consumePotion and checkHand
            // use the same local positions, so change all of them together.
            Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
            Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);

            count_bottle--;
            count_mushroom--;
        }
    }

    // Check the amount of item the player has.
    public void CheckItemAmount()
    {
        // A zero or negative count hides the item and blanks its label. Otherwise the label shows
        // the count, for example 99 bottles shows "99".
        if (count_bottle <= 0)
        {
            Item_bottle.SetActive(false);
            Label_Bottle.text = string.Empty;

        }else
        {
            Item_bottle.SetActive(true);
            Label_Bottle.text = count_bottle.ToString();
        }

        if (count_Essence <= 0)
        {
            Item_Essence.SetActive(false);
            Label_Essence.text = string.Empty;
        }else{
            Item_Essence.SetActive(true);
            Label_Essence.text = count_Essence.ToString();
        }

        if (count_HealthPotion <= 0)
        {
            Item_HealthPotion.SetActive(false);
            Label_Potion.text = string.Empty;
        }else
        {
            Item_HealthPotion.SetActive(true);
            Label_Potion.text = count_HealthPotion.ToString();
        }

        if (count_mushroom <= 0)
        {
            Item_mushroom.SetActive(false);
            Label_Mushroom.text = string.Empty;
        }
        else
        {
            Item_mushroom.SetActive(true);
            Label_Mushroom.text = count_mushroom.ToString();
        }
    }

    // Use the potion. Have to put in item to your power hand, and a mushroom in your another hand's palm.
    public void consumePotion()
    {

        // Checks wether are you power hand exist or not. If it false, then it would break, since it doesn't meet the requirements.
	    if(GameObject.FindGameObjectWithTag("RightHand") != null)
	    {
            // We use OverlapSphere to detect if our hand is also in a sphere of the collider (radius equals to consumeRange).
            Collider[] colliders = Physics.OverlapSphere(player.transform.position, consumeRange);
            // It goes through each of the item within the collider.
	        foreach (Collider c in colliders)
	        {	 
                // Check wether the mushroom is in the collider or not.
	            if (c.tag == "Item_Mushroom")
	            {
                    // We have to make sure food is not in our hand.

	                if (itemInLeft == "Mushroom" && GameObject.FindGameObjectWithTag("LeftHand") != null)
	                {
	                    // At most one hand is released per item, and the left hand is checked
	                    // first. The receiver must be named SetHandHoldingNull.
	                    GameObject.FindGameObjectWithTag("LeftHand").SendMessage("SetHandHoldingNull");
	                }
	                else if (itemInRight == "Mushroom" && GameObject.FindGameObjectWithTag("RightHand") != null)
	                {
	                    GameObject.FindGameObjectWithTag("RightHand").SendMessage("SetHandHoldingNull");
	                }


                    // Returns the mushroom to its slot. While it stays within consumeRange, the
                    // heal and the decrement repeat every frame.
                    Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);

                    // heal the player.
                    gameObject.SendMessage("Heal", 30);
                    count_mushroom--;
	            }

                // Check wether the health potion is in the collider or not.
                else if (c.tag == "Item_HealthPotion")
                {
                    // We have to make sure health potion is not in our hand.

                    if (itemInLeft == "HealthPotion" && GameObject.FindGameObjectWithTag("LeftHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("LeftHand").SendMessage("SetHandHoldingNull");
                    }
                    else if (itemInRight == "HealthPotion" && GameObject.FindGameObjectWithTag("RightHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("RightHand").SendMessage("SetHandHoldingNull");
                    }

                    // The health potion slot. The same position is used in checkHand.
                    Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);

                    //Heal the player.
                    gameObject.SendMessage("Heal", 60);
                    count_HealthPotion--;
                }

                // Check wether the essence is in the collider or not.
                else if (c.tag == "Item_Essence")
                {
                    // We have to make sure essence is not in our hand.

                    if (itemInLeft == "Essence" && GameObject.FindGameObjectWithTag("LeftHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("LeftHand").SendMessage("SetHandHoldingNull");
                    }
                    else if (itemInRight == "Essence" && GameObject.FindGameObjectWithTag("RightHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("RightHand").SendMessage("SetHandHoldingNull");
                    }

                    // Essence and bottles only go back to their slots; they neither heal nor
                    // change any count.
                    Item_Essence.transform.localPosition = new Vector3(0.42f, -0.84f, 3.91f);
                    Debug.Log("quest");

                }

                // Check wether the bottle is in the collider or not.
                else if (c.tag == "Item_Bottle")
                {
                    // We have to make sure bottle is not in our hand.

                    Debug.Log("quest");

                    if (itemInLeft == "Bottle" && GameObject.FindGameObjectWithTag("LeftHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("LeftHand").SendMessage("SetHandHoldingNull");
                    }
                    else if (itemInRight == "Bottle" && GameObject.FindGameObjectWithTag("RightHand") != null)
                    {
                        GameObject.FindGameObjectWithTag("RightHand").SendMessage("SetHandHoldingNull");
                    }

                    Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
                    Debug.Log("quest");

                }


	        }
	     }
    }

    // Check to see wether any of out hand exist. 
    public void checkHand()
    {

        // A missing RightHand-tagged object means that hand is not tracked. Objects tagged Sword
        // and Target must exist, or this block throws every frame.
        if(GameObject.FindGameObjectWithTag("RightHand") == null)
        {
            //Let the sword and the bow be out of our eyes.
             GameObject.FindGameObjectWithTag ("Sword").transform.localPosition = new Vector3 (0.304f, -3f, 0.346499f);
			GameObject.FindGameObjectWithTag ("Target").transform.localPosition = new Vector3 (0.304f, -3f, 0.346499f);
            // Clearing this makes ShowUI hide the weapon panel later in the same Update.
            existUI = false;

            // Puts the item back to its original place.
            if (itemInRight == "Bottle")
            {
                // itemInRight is not cleared here, so the item is snapped back every frame until
                // the hand reports a new item.
                Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
            }
            else if (itemInRight == "Mushroom")
            { 
                Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
            }
            else if (itemInRight == "Essence")
            {
                Item_Essence.transform.localPosition = new Vector3(0.42f, -0.84f, 3.91f);
            }
            else if (itemInRight == "HealthPotion")
            {
                Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
            }
            else if (itemInRight == "Natural_Mushroom")
            {
                // Natural items have their own slot positions, separate from the inventory items.
                Natural_Mushroom.transform.localPosition = new Vector3(0.4f, -3.78f, 4f);
            }
            else if (itemInRight == "Natural_Essence")
            {
                Natural_Essence.transform.localPosition = new Vector3(0.6f, -3.8f, 3.9f);
            }

        }


        if (GameObject.FindGameObjectWithTag("LeftHand") == null)
        {
            // BroadcastMessage reaches DismissMiniMap on the player and on all of its children,
            // every frame that the left hand is missing.
            player.BroadcastMessage("DismissMiniMap");

            // Puts the item back to its original place.
            if (itemInLeft == "Bottle")
            {
                Item_bottle.transform.localPosition = new Vector3(0.18f, -0.01f, 3.8f);
            }
            else if (itemInLeft == "Mushroom")
            { 
                Item_mushroom.transform.localPosition = new Vector3(-0.52f, -1.82f, 3.77f);
            }
            else if (itemInLeft == "Essence")
            {
                Item_Essence.transform.localPosition = new Vector3(0.42f, -0.84f, 3.91f);
            }
            else if (itemInLeft == "HealthPotion")
            {
                Item_HealthPotion.transform.localPosition = new Vector3(0.4f, 0.892f, 3.84f);
            }
            else if (itemInLeft == "Natural_Mushroom")
            {
                Natural_Mushroom.transform.localPosition = new Vector3(0.4f, -3.78f, 4f);
            }
            else if (itemInLeft == "Natural_Essence")
            {
                Natural_Essence.transform.localPosition = new Vector3(0.6f, -3.8f, 3.9f);
            }

        }

    }

    // Use these two to turns on and off minimap if one of the hand is empty.
    public void EnableMiniMapGesture()
    {
        miniMapGesture = true;
    }

    public void DisableMiniMapGesture()
    {
        miniMapGesture = false;
    }

// These following two methods records what players each player is holding right now.
    public void ItemsInLeft(string inHands)
    {
        // Names the hand checks recognise are Bottle, Mushroom, Essence, HealthPotion,
        // Natural_Mushroom and Natural_Essence. Any other string leaves the item in place when the
        // hand is lost.
        itemInLeft = inHands;

    }

    public void ItemsInRight(string inHands)
    {
        itemInRight = inHands;

    }

    // Record how many items the player has of that item.
    public void CollectMushroom()
    {
        // Called by name. The new count shows on the next physics step.
        count_mushroom++;
    }

    public void CollectEssence()
    {
        count_Essence++;
    }

    // Recod wether UI exist or not.
    public void ExistUI()
    {
        // Set by message, and read every frame by ShowUI.
        existUI = true;
    }

    public void NotExistUI()
    {
        existUI = false;
    }



    // Shows the UI based on the record.
    void ShowUI()
    {
        if(existUI)
        {
            // Places the weapon panel in view. The off position in the else branch is the same
            // spot where Sword and Target are parked.
            UI_Game.transform.localPosition = new Vector3(-0.029f, -0f, 0.317f);
            // This static flag on DalbedexRigiHand is cleared on every frame that the panel is
            // shown.
            DalbedexRigiHand.moving = false;

            // Hint 3 replaces hint 1 only on the first opening. The increment stops this branch
            // from scheduling repeated dismissals.
            if(Tuturial == 0)
            {
                Tuturial3.SetActive(true);
                Tuturial1.SetActive(false);
                Invoke("DismissTuturial3", 5f);
                Tuturial++; 
            }
        }else{
            UI_Game.transform.localPosition = new Vector3(0.304f, -3f, 0.346499f);
        }
    }


}
