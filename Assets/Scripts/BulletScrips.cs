/*
 * A pooled projectile that flies horizontally, wraps between minPosition and maxPosition, and
 * damages the first Killable it touches before switching itself off. The script sits on a child
 * object, and Fire and Disable toggle the parent, so the whole bullet object is pooled as one.
 */
using UnityEngine;

public class BulletScrips : MonoBehaviour {
    public float minPosition;
    public float maxPosition;

    private float damage;

    public void Fire(Vector2 _position, float _velosity, float _damage) {
        damage = _damage;
        transform.parent.gameObject.SetActive(true);
        transform.position = _position;
        // Velocity is purely horizontal; the sign of _velosity sets the direction.
        GetComponent<Rigidbody2D>().velocity = new Vector2(_velosity, 0);
    }

    void Update() {
        // Wraps x across the interval: leaving past maxPosition reappears at minPosition and the
        // reverse, keeping y and z.
        if(transform.position.x > maxPosition)
            transform.position = new Vector3(minPosition, transform.position.y, transform.position.z);
        if(transform.position.x < minPosition)
            transform.position = new Vector3(maxPosition, transform.position.y, transform.position.z);
    }

    void OnTriggerEnter2D(Collider2D col) {
        // Searches the hit object, then its children, then its parents, and damages only the first
        // Killable found. The bullet is deactivated whatever it touches.
        Killable killable = col.transform.GetComponent<Killable>();
        if(killable == null)
            killable = col.transform.GetComponentInChildren<Killable>();
        if(killable == null)
            killable = col.transform.GetComponentInParent<Killable>();

        if(killable != null) {
            killable.Hit(damage);
        }

        if(col.tag == "Bullet") {
            Debug.Log("hit Bullet");
        }
        transform.parent.gameObject.SetActive(false);
    }

    internal void Disable() {
        transform.parent.gameObject.SetActive(false);
    }
}
