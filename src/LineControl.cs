/*
 * Keeps a pool of line renderers as children of a single instance. AddLine reuses the first
 * inactive child, or instantiates the prefab when none is free, and ResetAll deactivates every
 * child so all become reusable.
 */
using UnityEngine;

public class LineControl : MonoBehaviour
{
    static LineControl control;

    public Transform linePrefab;

    Color defaultColour;
    void Awake()
    {
        control = this;
        defaultColour = linePrefab.GetComponent<LineRenderer>().colorGradient.colorKeys[0].color;
    }

    /// <summary>
    /// The returned line stays an active pool child until ResetAll deactivates it.
    /// </summary>
    public static LineRenderer AddLine(Vector2 start, Vector2 end)
    {
        LineRenderer line = FindFreeLine();
        // Both endpoints get a z of 0.
        line.SetPositions(new[] { (Vector3)start, (Vector3)end });
        return line;
    }

    static LineRenderer FindFreeLine()
    {
        for (int i = 0; i < control.transform.childCount; i++)
        {
            if (control.transform.GetChild(i).gameObject.activeSelf == false)
            {
                control.transform.GetChild(i).gameObject.SetActive(true);
                return control.transform.GetChild(i).GetComponent<LineRenderer>();
            }
        }

        return Instantiate(control.linePrefab, Vector2.zero, Quaternion.identity, control.transform).GetComponent<LineRenderer>();
    }

    public static void ResetAll()
    {
        for (int i = 0; i < control.transform.childCount; i++)
        {
            control.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
