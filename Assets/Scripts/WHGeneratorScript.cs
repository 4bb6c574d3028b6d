/*
 * A pooled enemy that descends from above the screen to a random height and plays the wormhole
 * animation once it arrives. As a Killable it takes damage from bullets and border hits. Activate
 * revives it through Killable.Start, places it, and restarts its animation and particles. During
 * MAINGAMELOOP it reports its time since activation to GameControllerScript.SetHot every frame,
 * which picks the arrow target.
 */
using UnityEngine;

public class WHGeneratorScript : Killable {
    Animator anim;
    private Vector3 distanation;
    private float activationTime;
    private bool PlayedDead;
    private ParticleSystem[] particleSystems;

    void Awake() {
        anim = GetComponent<Animator>();
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    void Start() {
        base.Start();
    }

    void Update() {
        if(GameControllerScript.Instance.CurrentGameState == GameState.MAINGAMELOOP) {
            if(isAlive) {
                // This works like the health pack: the factor reaches 1 ten seconds after
                // activation, so the enemy is on its target by then.
                transform.parent.transform.position =
                    Vector3.Lerp(
                        transform.parent.transform.position,
                        distanation,
                        (Time.time - activationTime) / 10);
                // Within 0.1 units of the target, OpenWormhole is requested every frame.
                if(Mathf.Abs((distanation - transform.parent.transform.position).magnitude) < .1) {
                    anim.Play("OpenWormhole");
                }
            } else if(!PlayedDead) {
                // A dead enemy plays its dying clip where it stands.
                anim.Play("EnemyDying");
            }
            GameControllerScript.Instance.SetHot(this, Time.time - activationTime);
        }
    }

    private void WormwholeDone() {
        // Ends the main loop by switching the game to WORMHOLE.
        GameControllerScript.Instance.CurrentGameState = GameState.WORMHOLE;
    }

    public void Activate() {
        base.Start();
        // The enemy spawns at y = 7 with x in [-15, 15] and heads straight down to a y in [-5, 5].
        transform.parent.transform.position = new Vector3(Random.Range(-15f, 15f), 7, 0);
        distanation = new Vector3(transform.parent.transform.position.x, Random.Range(-5f, 5f), 0);

        activationTime = Time.time;
        transform.parent.gameObject.SetActive(true);
        anim.Play("WormholeGenerator");
        PlayedDead = false;
        foreach(var item in particleSystems) {
            // Simulate(0) restarts each particle system at time zero before the enemy shows again.
            item.Simulate(0);
        }
    }

    public void Disable() {
        transform.parent.gameObject.SetActive(false);
    }
}
