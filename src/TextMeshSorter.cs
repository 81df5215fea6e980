/*
 * Pushes a serialized sorting layer name and order onto the attached MeshRenderer whenever the
 * component is enabled, and on demand through Set.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class TextMeshSorter : MonoBehaviour
{
    [SerializeField] private string layerName = "UI";
    [SerializeField] private int sortingOrder = 1;

    private MeshRenderer meshRenderer;

    [ContextMenu("Update Shit")]
    void OnEnable()
    {

        meshRenderer = GetComponent<MeshRenderer>();
        Set(layerName, sortingOrder);
        
    }

    /// <summary>
    /// Stores the values back into the serialized fields, then applies them through the renderer
    /// cached by OnEnable, so the component must have been enabled once first.
    /// </summary>
    public void Set(string layerName, int sortingOrder)
    {
        this.layerName = layerName;
        this.sortingOrder = sortingOrder;

        meshRenderer.sortingLayerName = layerName;
        meshRenderer.sortingOrder = sortingOrder;
    }
}
