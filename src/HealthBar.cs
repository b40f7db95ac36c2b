/*
 * Tracks player health from MonsterAttack and Heal messages and fades in a blood overlay as health
 * drops. Once health is zero or below, it loads scene 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

    public Slider healthBarSlider;
    public float PlayerHealth;
    float TotalHealth;
    public Material mat;
    Color cl;


	// Use this for initialization
	void Start () {
        TotalHealth = PlayerHealth;
     
        mat = GameObject.Find("BloodQuad").GetComponent<Renderer>().material;
        cl = mat.color;
    }
	
	// Update is called once per frame
	void Update () {
        if (PlayerHealth <= 0)
        {
           Application.LoadLevel(2);
        }

        // Alpha is three times the fraction of health lost; for example, at 50 of 100 health, (1 -
        // 0.5) * 3 = 1.5.
        cl.a = (1-PlayerHealth / TotalHealth)*3;
        mat.color = cl;
	}

    public void MonsterAttack(int Damage)
    {
        if(PlayerHealth > 0)
        {
            PlayerHealth = PlayerHealth - Damage;
        }
    }

    public void Heal(int Amount)
    {
        // Heal has no upper cap.
        PlayerHealth = PlayerHealth + Amount;
    }
}
