/*
 * Plays swarm sounds from swarmClips on this object's AudioSource and stops playback once the
 * owner's health reaches zero. Leaving swarmBoss empty marks a normal enemy, whose health comes
 * from its own Enemy component; otherwise Update reads health from the boss hurt box. Index 0
 * holds the idle and move clip, and index 1 the attack clip.
 */
using UnityEngine;

public class SwarmAudio : MonoBehaviour {

    public AudioClip[] swarmClips;
    AudioSource audioSource;
    Enemy enemy;
    public SwarmBossHurtBox swarmBoss;
    float health;
    bool normalEnemy;
    EnemyAttack eAttack;



    // Use this for initialization

    void Awake () {
        audioSource = GetComponent<AudioSource>();
        eAttack = GetComponent<EnemyAttack>();
    }

	void Start() {
        if (swarmBoss == null) {
            normalEnemy = true;
        }
        else {
            normalEnemy = false;
        }


        if (normalEnemy) {
            enemy = GetComponent<Enemy>();
        }
	}

	// Update is called once per frame
	void Update () {

        if (!normalEnemy) {
            health = swarmBoss.CurrentHealth;
        }
        else {
            health = enemy.health;
        }

        if (health <= 0) {
            audioSource.Stop();
        }


	}

    public void SwarmIdleSound () {
        audioSource.clip = swarmClips[0];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void SwarmMoveSound() {
        audioSource.clip = swarmClips[0];
        audioSource.PlayOneShot(audioSource.clip);
    }

    public void SwarmAttackSound() {

        // Clears the attack's hitting-sound flag before this clip plays.
        if(eAttack.playHittingSound == true)
            eAttack.playHittingSound = false;

        audioSource.clip = swarmClips[1];
        audioSource.PlayOneShot(audioSource.clip);
    }
    
}
