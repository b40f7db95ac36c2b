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

    /// <summary>
    /// A particle hit deals 4 damage and body contact deals 3. BroadcastMessage reaches ApplyDamage
    /// on the hit object and on all of its children.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        if (other.tag == "Slime")
        {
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
            // Play(44100) schedules the same source after 44100 samples, which is one second at
            // the 44.1 kHz rate that this delay assumes.
            audio.Play(44100);

        }else if (collision.gameObject.tag == "Skeleton")

        {

            collision.gameObject.BroadcastMessage("ApplyDamage", 3f);

            audio.Play();
            audio.Play(44100);

        }
    }

    /// <summary>
    /// Trigger contact deals the same 3 damage as a solid collision.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Slime")

        {

            other.gameObject.BroadcastMessage("ApplyDamage", 3f);

            audio.Play();
            audio.Play(44100);

        }else if (other.tag == "Skeleton")

        {

            other.gameObject.BroadcastMessage("ApplyDamage", 3f);
            audio.Play();
            audio.Play(44100);

        }

    }

}
