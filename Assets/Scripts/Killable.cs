/*
 * Tracks health for anything that can be hit. It plays a hit sound at most once per
 * hitAudioInterval and a death sound when health first reaches zero.
 */
using UnityEngine;

public class Killable : MonoBehaviour {
    public AudioClip hitSFX;
    public AudioClip deathSFX;
    private float lastHit;
    public float hitAudioInterval;
    public float health { get; set; }
    public bool isAlive { get; set; }
    public float maxHealth;
    public float startHealth;
    
    /// <summary>
    /// Resets health and isAlive; subclasses call it again to revive a pooled or restarted object.
    /// </summary>
    public void Start() {
        health = startHealth;
        isAlive = true;
    }

    public void Hit(float damage) {
        // Hits on a dead object change nothing, so the death sound plays once per life.
        if(isAlive) {
            health -= damage;
            if(health <= 0) {
                health = 0;
                isAlive = false;
                AudioController.Play(deathSFX, 1, transform.position);
            } else if(lastHit + hitAudioInterval < Time.time) {
                AudioController.Play(hitSFX, 1, transform.position);
                lastHit = Time.time;
            }
        }
    }

    /// <summary>
    /// Healing is capped at maxHealth and leaves isAlive as it is.
    /// </summary>
    public void Heal(float healthAmount) {
        health += healthAmount;
        if(health > maxHealth) {
            health = maxHealth;
        }
    }
}
