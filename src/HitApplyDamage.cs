/*
 * Damages objects tagged Slime or Skeleton by broadcasting ApplyDamage through their hierarchy. It
 * deals 4 per particle collision, and 3 per physics collision or trigger entry, plus a sound.
 */
using UnityEngine;

public class HitApplyDamage : MonoBehaviour {

    private AudioSource audio;

	// Use this for initialization
	void Start () {
        audio = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnParticleCollision(GameObject other)
    {
        // Particle hits play no sound, unlike the other two handlers.
        if (other.tag == "Slime")
        {
            // BroadcastMessage also reaches children, so a damage receiver on a child of the hit
            // object gets the call.
            other.BroadcastMessage("ApplyDamage", 4f);
        }else if(other.tag == "Skeleton")
        {
            other.BroadcastMessage("ApplyDamage", 4f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Slime")

        {

            collision.gameObject.BroadcastMessage("ApplyDamage", 3f);

            audio.Play();

        }else if (collision.gameObject.tag == "Skeleton")

        {

            collision.gameObject.BroadcastMessage("ApplyDamage", 3f);

            audio.Play();

        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Slime")

        {

            other.gameObject.BroadcastMessage("ApplyDamage", 3f);

            audio.Play();

        }else if (other.tag == "Skeleton")

        {

            other.gameObject.BroadcastMessage("ApplyDamage", 3f);
            audio.Play();

        }

    }

}
