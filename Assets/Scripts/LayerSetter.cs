/*
 * Sets the sorting layer and order of a TextMesh's renderer at Awake so the text draws in front of
 * or behind sprites as configured.
 */
using UnityEngine;

public class LayerSetter : MonoBehaviour {
    public int sortingOrder;
    public string LAYER_NAME;

    void Awake() {
        var rendererComponent = GetComponent<TextMesh>().GetComponent<Renderer>();
        rendererComponent.sortingOrder = sortingOrder;
        rendererComponent.sortingLayerName = LAYER_NAME;
    }
}
