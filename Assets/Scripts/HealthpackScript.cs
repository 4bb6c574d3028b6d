/*
 * Moves a pooled health pack up from below the play area to a random height, easing only during
 * MAINGAMELOOP. GameControllerScript calls Activate and Disable, and the player disables the pack
 * on pickup.
 */
using UnityEngine;

public class HealthpackScript : MonoBehaviour {
    private Vector3 distanation;
    private float activationTime;
    void Start() {

    }

    void Update() {
        if(GameControllerScript.Instance.CurrentGameState == GameState.MAINGAMELOOP) {

            // The factor starts at 0 and reaches 1 ten seconds after activation. Each frame lerps
            // from the current position, so the pack closes in fast and sits exactly on the target
            // by then.
            transform.position =
            Vector3.Lerp(
                transform.position,
                distanation,
                (Time.time - activationTime) / 10);
        }
    }

    public void Activate() {
        transform.position = new Vector3(Random.Range(-15f, 15f), -7, 0);
        distanation = new Vector3(transform.position.x, Random.Range(-5f, 5f), 0);

        activationTime = Time.time;
        gameObject.SetActive(true);
    }

    public void Disable() {
        gameObject.SetActive(false);
    }
}
