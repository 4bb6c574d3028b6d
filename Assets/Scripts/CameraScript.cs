/*
 * Follows a target horizontally with smoothing, keeping the camera at y = 0 and z = -10 with x
 * clamped to [minX, maxX].
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    public float minX;
    public float maxX;
    public Transform ToBeFollowed;
    public float dampTime = 0.3f;

    private Vector3 result;
    private Vector3 velocity = Vector3.zero;

    void Start() {
        var temp = ToBeFollowed.position;
        temp.z = transform.position.z;
        result = temp;
        transform.position = temp;
    }

    void FixedUpdate() {
        // Takes the target's offset from the world point now at the viewport centre, at the
        // target's depth. Adding that offset to the last result gives the spot that would centre
        // the target.
        Vector3 screenPosition = GetComponent<Camera>().WorldToViewportPoint(ToBeFollowed.position);
        Vector3 center = new Vector3(0.5f, 0.5f, screenPosition.z);
        Vector3 playerDelta = ToBeFollowed.position - GetComponent<Camera>().ViewportToWorldPoint(center);
        Vector3 destination = result + playerDelta;
        destination.y = 0;
        playerDelta.y = 0;
        // SmoothDamp eases toward that spot over roughly dampTime seconds, with velocity carried
        // between frames.
        result = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
        result.y = 0;
        result.z = -10;

        if(result.x < minX)
            result.x = minX;
        if(result.x > maxX)
            result.x = maxX;


        transform.position = result;
    }
}
