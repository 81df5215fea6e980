using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One node of the map. Search waves reveal it, and it fades out again unless infected. An infected
/// node sends its own virus wave, which carries the infection along its chain.
/// </summary>
public class Node : MonoBehaviour
{
    [Range(0f, 1f)]
    public float visibilityAmount;
    public float fadeTime = 2f;
    public bool isSecurityNode;
    public bool infected;

    WorldControl worldControl;
    SpriteRenderer spriteRenderer;
    Color colour;
    List<Node> chain;
    // The line to the previous node of the chain; the first node of a chain has none.
    LineRenderer line;

    void Awake()
    {
        worldControl = FindObjectOfType<WorldControl>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Starts the node hidden and uninfected for a new floor.
    /// </summary>
    public void Setup(bool isSecurityNode, List<Node> chain, LineRenderer line)
    {
        this.isSecurityNode = isSecurityNode;
        this.chain = chain;
        this.line = line;
        infected = false;
        visibilityAmount = 0;
        ResetColour();
    }

    void Update()
    {
        if (!WorldControl.isPaused && !infected)
            visibilityAmount = Mathf.Max(0, visibilityAmount - Time.deltaTime / fadeTime);

        Show();
    }

    /// <summary>
    /// The alpha follows visibility; an infected node stays visible.
    /// </summary>
    void Show()
    {
        Color shown = colour;
        shown.a = infected ? 1 : visibilityAmount;
        spriteRenderer.color = shown;
        if (line != null)
            line.colorGradient = shown.AsGradient();
    }

    /// <summary>
    /// The player's click in INFECT mode: one action, and a breach wave from here.
    /// </summary>
    public void Breach()
    {
        worldControl.ConsumeAction();
        worldControl.MakeVirusWave(transform.position, worldControl.VirusBreachSize);
    }

    public void Infect(bool spread)
    {
        if (infected)
            return;

        bool wasHidden = visibilityAmount <= 0;
        infected = true;
        visibilityAmount = 1;
        colour = GlobalColour.virus;
        Show();

        if (isSecurityNode)
            worldControl.OnSecurityNodeInfected();
        else
            worldControl.OnNodeInfected();

        if (wasHidden && worldControl.modsPurchased.Has(ModType.StealthInfectionBonus))
            VirtualCoinPurse.AddMoney(MoneyCategory.InvisibleNodeInfection);

        if (spread)
            worldControl.MakeVirusWave(transform.position, worldControl.virusWaveInfectMaxSize);
    }

    public void InfectEntireChain()
    {
        foreach (Node node in chain)
            node.Infect(false);
    }

    public List<Node> GetChain()
    {
        return chain;
    }

    public void SetColour(Color colour)
    {
        this.colour = colour;
        Show();
    }

    public void ResetColour()
    {
        SetColour(infected ? GlobalColour.virus : isSecurityNode ? GlobalColour.securityNode : GlobalColour.defualtNode);
    }
}
