using UnityEngine;

public class WorldBorderScript : MonoBehaviour {
    void Update() {

    }

    /// <summary>
    /// Deals 1000 to any Killable reached through the collider's parent, its children or its
    /// ancestors.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        Killable killable = col.transform.parent != null ? col.transform.parent.GetComponent<Killable>() : null;
        if(killable == null)
            killable = col.transform.GetComponentInChildren<Killable>();
        if(killable == null)
            killable = col.transform.GetComponentInParent<Killable>();

        if(killable != null) {
            killable.Hit(1000);
        }
    }
}
