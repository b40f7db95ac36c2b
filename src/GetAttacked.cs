/*
 * Runs an enemy that loses health through ApplyDamage messages and attacks the Player-tagged
 * object or a skeleton set by AttackSkeleton. Each frame, Attack picks one of three actions:
 * attack the player when in range, attack the skeleton when the player is not around, or walk.
 * Attacks are rate-limited by attackTime and take effect one second later through Wait or Wait2.
 * When health reaches zero, the dead flag makes the death sequence run once, and the parent object
 * is destroyed a second later.
 */
using UnityEngine;

public class GetAttacked : MonoBehaviour {

    public float health;
	public float attackRange;
	public float attackRepeatTime;
    
	Transform target;

	float attackTime;

	Animation anim;

    Animation[] animList;

    GameObject target2;


    float attackTime1;
    bool live;
    GameObject gameManager;

    public int Damage;
    GameObject skeleton;

    float distanceToSkeleton;
    bool dead;

    private AudioSource[] audios;

	// Use this for initialization
	void Start ()
    {
       
        live = true;
        // Start overwrites any inspector values for health, attackRepeatTime and attackRange.
        health = 10f;
        attackRepeatTime = 3f;
        attackRange = 4.4f;


		attackTime = Time.time;
        attackTime1 = Time.time;

     
        anim = GetComponent<Animation>();

		target = GameObject.FindGameObjectWithTag("Player").transform;

        gameManager = GameObject.FindGameObjectWithTag("GameManager");

        // At least three AudioSources are needed: index 0 is stopped on death, 1 plays on each
        // landed attack and 2 plays on death.
        audios = GetComponents<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {

        Attack();
        // The death branch runs once, so the death sound plays through until the object is gone.
        if(health <= 0 && !dead)
        {
            dead = true;
            live = false;
            anim.CrossFade("Dead");
            audios[0].Stop();
            audios[2].Play();
            Invoke("DestoryEnemy", 1f);
           
           

        }
    }

    void DestoryEnemy()
    {
        transform.parent.gameObject.SendMessage("DestoryWayPoint");
        Destroy(transform.parent.gameObject);
    }

    public void ApplyDamage(float damage)
    {
        health = health - damage;
        anim.CrossFade("Damage");
        // Clearing live pauses Attack for one second until CheckAgain sets it back.
        live = false;


        Invoke("CheckAgain", 1f);
    }


    void CheckAgain()
    {
        live = true;
    }

    void Attack()
    {


        if (skeleton != null)
        {
            distanceToSkeleton = Vector3.Distance(transform.position, skeleton.transform.position);
        }else
        {
            // With no skeleton, the distance is set beyond range so the skeleton branch cannot
            // fire; for example, 4.4 + 10 = 14.4.
            distanceToSkeleton = attackRange + 10f;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, target.position);


     
	    if(live){
		
	
		      if(distanceToPlayer < attackRange)
		      {

			      if(Time.time > attackTime)
			      {
				      // For example, an attack at time 10 with a repeat time of 3 blocks the next
				      // one until after time 13.
				      attackTime = Time.time + attackRepeatTime;
				      anim.CrossFade("Attack");
                      Invoke("Wait", 1f);

                  }
                  

              }else if(distanceToSkeleton < attackRange && playerNotAround)
              {
                  if (Time.time > attackTime)
                  {
                      attackTime = Time.time + attackRepeatTime;
                      anim.CrossFade("Attack");
                      Invoke("Wait2", 1f);

                  }


              }
              else {

			        anim.CrossFade("Walk");
		        }
	     }
    }

    void Wait2()
    {
        anim.CrossFade("Wait");

        if(skeleton != null)
        {
            skeleton.BroadcastMessage("ApplyDamage", 2f);
        }
        audios[1].Play();

    }

    void Wait()
    {
        anim.CrossFade("Wait");

        gameManager.SendMessage("MonsterAttack", Damage);
        audios[1].Play();
    }

    public void AttackSkeleton(GameObject targetSkeleton)
    {
        skeleton = targetSkeleton;
        // Setting a skeleton target re-arms the skeleton branch, even if PlayerAround had cleared
        // it.
        playerNotAround = true;
    }

    bool playerNotAround = true;
    public void PlayerAround()
    {
        playerNotAround = false;
    }

}
