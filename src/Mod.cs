/*
 * Asset describing a purchasable mod: its type, icon, cost and shop texts, with the display name
 * derived from the type.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Mod")]
public class Mod : ScriptableObject
{
    public ModType type;

    public string name => type.MakeEnumReadable();
    public Sprite icon;

    [Space] public int cost;
    
    [Space]
    [TextArea]
    public string shopkeepText;
    
    [Space]
    [TextArea]
    public string description;
}
