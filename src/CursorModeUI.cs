/*
 * Text label that follows the mouse in world space at a fixed offset while its renderer is
 * enabled; Show toggles its visibility and UpdateText sets the string it shows.
 */
using UnityEngine;

public class CursorModeUI : MonoBehaviour
{
    TextMesh text;
    MeshRenderer meshRenderer;

    Camera mainCam;

    public Vector2 offset;

    void Awake()
    {
        text = GetComponent<TextMesh>();
        meshRenderer = GetComponent<MeshRenderer>();

        mainCam = Camera.main;
    }

    void Update()
    {
        if (meshRenderer.enabled)
        transform.localPosition = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition) + offset;
    }

    public void Show(bool enable)
    {
        meshRenderer.enabled = enable;
    }

    public void UpdateText(string text)
    {
        this.text.text = text;
    }
}
