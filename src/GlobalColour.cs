/*
 * Holds a palette of colours and, for each game role such as default nodes, security nodes,
 * viruses, search, scanners and good, bad and neutral text, an index into that palette, and
 * exposes the chosen colours through static properties on a single instance. Awake registers the
 * instance in control and loads every index from SaveSystem.Data, so the properties only work
 * after that Awake has run. Each Next method steps one role's index forward through the palette,
 * wrapping at the end, writes the new index back into SaveSystem.Data and returns the new colour.
 * This class never calls SaveSystem.Save itself.
 */
using UnityEngine;

public class GlobalColour : MonoBehaviour
{
    public static GlobalColour control;

    /// <summary>
    /// Palette shared by all roles; because each role keeps its own index, several roles may point
    /// at the same entry.
    /// </summary>
    public Color[] colours;

    [Space]
    [SerializeField]
    int defaultNodeColour;
    [SerializeField]
    int securityNodeColour;
    [SerializeField]
    int virusColour;
    [SerializeField]
    int searchColour;
    [SerializeField]
    int scannerColour;
    [SerializeField]
    int badColour;
    [SerializeField]
    int goodColour;
    [SerializeField]
    int neutralColour;

    /// <summary>
    /// Each getter reads the palette through the static instance, so an index outside colours
    /// throws rather than being clamped.
    /// </summary>
    public static Color defualtNode
    {
        get
        {
            return control.colours[control.defaultNodeColour];
        }
    }

    public static Color securityNode
    {
        get
        {
            return control.colours[control.securityNodeColour];
        }
    }

    public static Color virus
    {
        get
        {
            return control.colours[control.virusColour];
        }
    }

    public static Color search
    {
        get
        {
            return control.colours[control.searchColour];
        }
    }

    public static Color scanner
    {
        get
        {
            return control.colours[control.scannerColour];
        }
    }

    public static Color bad
    {
        get
        {
            return control.colours[control.badColour];
        }
    }

    public static Color good
    {
        get
        {
            return control.colours[control.goodColour];
        }
    }

    public static Color neutral
    {
        get
        {
            return control.colours[control.neutralColour];
        }
    }

    void Awake()
    {
        // Saved indices replace whatever was set on the serialized fields in the inspector.
        control = this;
        defaultNodeColour = SaveSystem.Data.defaultNodeColour;
        securityNodeColour = SaveSystem.Data.securityNodeColour;
        virusColour = SaveSystem.Data.virusColour;
        searchColour = SaveSystem.Data.searchColour;
        scannerColour = SaveSystem.Data.scannerColour;
        badColour = SaveSystem.Data.badColour;
        goodColour = SaveSystem.Data.goodColour;
        neutralColour = SaveSystem.Data.neutralColour;
    }

    public static Color NextDefaultNodeColour()
    {
        // The index is passed by ref so the instance field itself advances.
        NextColour(ref control.defaultNodeColour);
        SaveSystem.Data.defaultNodeColour = control.defaultNodeColour;
        return defualtNode;
    }

    public static Color NextSecurityNodeColour()
    {
        NextColour(ref control.securityNodeColour);
        SaveSystem.Data.securityNodeColour = control.securityNodeColour;
        return securityNode;
    }

    public static Color NextVirusColour()
    {
        NextColour(ref control.virusColour);
        SaveSystem.Data.virusColour = control.virusColour;
        return virus;
    }

    public static Color NextSearchColour()
    {
        NextColour(ref control.searchColour);
        SaveSystem.Data.searchColour = control.searchColour;
        return search;
    }

    public static Color NextScannerColour()
    {
        NextColour(ref control.scannerColour);
        SaveSystem.Data.scannerColour = control.scannerColour;
        return scanner;
    }

    public static Color NextBadColour()
    {
        NextColour(ref control.badColour);
        SaveSystem.Data.badColour = control.badColour;
        return bad;
    }

    public static Color NextGoodColour()
    {
        NextColour(ref control.goodColour);
        SaveSystem.Data.goodColour = control.goodColour;
        return good;
    }

    public static Color NextNeutralColour()
    {
        NextColour(ref control.neutralColour);
        SaveSystem.Data.neutralColour = control.neutralColour;
        return neutral;
    }

    /// <summary>
    /// Wraps around the palette: with 5 colours, index 4 becomes 0 and index 2 becomes 3.
    /// </summary>
    static void NextColour(ref int index)
    {
        index = (index + 1) % control.colours.Length;
    }
}
