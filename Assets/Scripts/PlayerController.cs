/*
 * Drives the player ship, a Killable whose behaviour each frame depends on GameControllerScript's
 * current state. It shows and hides the whole object tree by scaling its root. It moves the root
 * Rigidbody2D from input plus forces from two side walls, fires from a ring of 100 pooled bullets,
 * and turns trigger contacts into damage, healing or knockback. When health runs out it switches
 * the game to DYING, and Dead moves the game on to WORMHOLE.
 */
using UnityEngine;

public enum GunType { GUN, ROCKET, LAZER };
public class PlayerController : Killable {
    public GameObject Bullet;
    int bulletIndex;

    public AudioClip sfxFire;

    public AudioClip sfxHealth;

    public static PlayerController Instance { get; private set; }
    /// <summary>
    /// Player holds the same reference as Instance.
    /// </summary>
    public static PlayerController Player;
    /// <summary>
    /// Holds the last horizontal facing. It keeps its value while horizontal input is zero and
    /// starts false, so the ship begins facing left.
    /// </summary>
    private bool movingRight;
    public Transform healthIndicator;
    public float speed;
    public float maxSpeed;
    Animator anim;

    public float firePower;

    BulletScrips[] bullets = new BulletScrips[100];

    void Awake() {
        if(Instance == null) {
            Instance = this;
            Player = Instance;
        } else {
            Destroy(gameObject);
        }
    }

    void Start() {
        base.Start();
        anim = GetComponent<Animator>();
        for(int i = 0; i < bullets.Length; i++) {
            bullets[i] = Instantiate(Bullet).GetComponentInChildren<BulletScrips>();
            bullets[i].Disable();
        }

        // The ship starts hidden at scale zero until INITGAME.
        transform.root.transform.localScale = Vector3.zero;
    }

    void Update() {
        if(GameControllerScript.Instance.CurrentGameState == GameState.INITGAME) {
            anim.Play("PlayerIdle");
            transform.root.transform.localScale = Vector3.one;
        }

        if(GameControllerScript.Instance.CurrentGameState == GameState.GAMEOVERINIT) {
            // GAMEOVERINIT resets health and isAlive through Killable.Start, recalls every bullet,
            // and hides the ship at the origin for the next run.
            base.Start();
            for(int i = 0; i < bullets.Length; i++) {
                bullets[i].Disable();
            }
            transform.root.transform.position = Vector3.zero;
            transform.root.transform.localScale = Vector3.zero;
        }

        if(GameControllerScript.Instance.CurrentGameState == GameState.MAINGAMELOOP) {
            // The health bar is 4 units wide at full health; for example, 50 of 100 gives an x
            // scale of 2.
            healthIndicator.localScale = new Vector3(4 * (health / maxHealth), .25f, 1);
            if(!isAlive) {
                // On death the ship stops, plays its dying clip and hands over to DYING. The
                // return skips movement and firing for this frame.
                transform.root.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                anim.Play("PlayerDying");
                GameControllerScript.Instance.CurrentGameState = GameState.DYING;
                return;
            }

            UpdatePosition();

            //firing
            //-------------------------------------------//
            if(Input.GetButtonDown("Fire1")) {
                // The bullet starts one unit ahead in the facing direction and moves at 25 units
                // per second that way.
                var dir = !movingRight ? -1 : 1;
                bullets[bulletIndex].Fire(transform.position + (Vector3.right * dir), dir * 25, firePower);
                AudioController.Play(sfxFire, 1, transform.position);
                // After 100 shots the oldest bullet is reused, even if it is still in flight.
                bulletIndex++;
                if(bulletIndex >= bullets.Length) {
                    bulletIndex = 0;
                }
            }
        }
        if(GameControllerScript.Instance.CurrentGameState == GameState.WORMHOLE) {
            transform.root.transform.position = Vector3.zero;
            transform.root.transform.localScale = Vector3.zero;
        }
    }

    public void Dead() {
        GameControllerScript.Instance.CurrentGameState = GameState.WORMHOLE;
    }

    private void UpdatePosition() {
        var moveHor = Input.GetAxis("Horizontal");
        var moveVert = Input.GetAxis("Vertical");

        var direction = new Vector2(moveHor, moveVert);
        // Normalizing gives every nonzero input, diagonal or partial, the same full force of
        // speed.
        var vector = direction.normalized * speed;
        transform.root.GetComponent<Rigidbody2D>().AddForce(vector, ForceMode2D.Force);


        if(moveHor < 0) {
            movingRight = false;
        } else if(moveHor > 0) {
            movingRight = true;
        }
        var localScale = transform.localScale;
        localScale.x = !movingRight ? -1 : 1;
        // Facing is shown by setting the parent's x scale to -1 or 1.
        transform.parent.transform.localScale = localScale;

        float d;
        float force;

        // Each wall, at x = -35 and x = 35, adds a force of 3750 / d² along x toward itself, where
        // d is the distance to that wall. At x = 0 the two forces are about 3.06 each and cancel.
        // At x = 30 the pull to the right is 150 against about 0.85 to the left.
        d = -35 - transform.root.transform.position.x;
        force = 5 / (d * d) * 750;
        transform.root.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * force, ForceMode2D.Force);

        d = 35 - transform.root.transform.position.x;
        force = 5 / (d * d) * 750;
        transform.root.GetComponent<Rigidbody2D>().AddForce(Vector2.right * force, ForceMode2D.Force);

        // Caps speed at maxSpeed while keeping direction; this also limits the knockback set in
        // OnTriggerEnter2D on the next update.
        if(transform.root.GetComponent<Rigidbody2D>().velocity.magnitude > maxSpeed) {
            transform.root.GetComponent<Rigidbody2D>().velocity = transform.root.GetComponent<Rigidbody2D>().velocity.normalized * maxSpeed;
        }

        Vector2 pos = transform.root.transform.position;

        // y is clamped to [-6, 6] by moving the transform directly, and the velocity is left
        // unchanged.
        if(pos.y < -6) {
            pos.y = -6;
        }
        if(pos.y > 6) {
            pos.y = 6;
        }

        transform.root.transform.position = pos;
    }

    void OnTriggerEnter2D(Collider2D col) {
        // LevelEdge costs 25 and reflects vertical speed at ten times its size. Enemy costs 50 and
        // reverses both axes at twenty times. Health heals 50, and InnerSpace deals 1000 in one
        // hit.
        if(col.tag == "LevelEdge") {
            Hit(25);

            transform.root.GetComponent<Rigidbody2D>().velocity =
                new Vector2(
                    transform.root.GetComponent<Rigidbody2D>().velocity.x * 10,
                    -transform.root.GetComponent<Rigidbody2D>().velocity.y * 10
                );
        }
        if(col.tag == "Enemy") {
            Hit(50);

            transform.root.GetComponent<Rigidbody2D>().velocity =
                new Vector2(
                    -transform.root.GetComponent<Rigidbody2D>().velocity.x * 20,
                    -transform.root.GetComponent<Rigidbody2D>().velocity.y * 20
                );
        }
        if(col.tag == "Health") {
            Heal(50);
            AudioController.Play(sfxHealth, 1, transform.position);
            // The pack is disabled so it cannot be collected again until it respawns.
            col.gameObject.GetComponent<HealthpackScript>().Disable();
        }
        if(col.tag == "InnerSpace") {
            Hit(1000);
        }
    }
}
