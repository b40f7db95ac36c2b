using UnityEngine;

public class DetectCombination : MonoBehaviour {

    GameObject gameManager;
	// Use this for initialization
	void Start () {
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
	}
	
	// Update is called once per frame
	void Update () {

        // Checks around the item to find if there is anything matches the criteria for combination. 
        // I treat each of the targeted item as an individuls, and each of our items should contains
        // another sphere colider to check around them so that if it fits a know recipe, it will send 
        // a message to game manager to check how to generate the right item based on that recipe.

        Collider[] colliders = Physics.OverlapSphere(transform.position, 0.05f);
	
        // CheckRecipe is sent once a contact: both hands let go, so the ingredients stay in the
        // slots it returns them to.
        foreach (Collider c in colliders)
	    { 
		  if (GameObject.FindGameObjectWithTag("RightHand") != null && GameObject.FindGameObjectWithTag("LeftHand") != null && c.tag == "Item_Mushroom")
		  {
              gameManager.SendMessage("CheckRecipe", "HealthPotion");
              GameObject.FindGameObjectWithTag("RightHand").SendMessage("SetHandHoldingNull");
              GameObject.FindGameObjectWithTag("LeftHand").SendMessage("SetHandHoldingNull");
              break;
		  }
	    }
	 }
}
