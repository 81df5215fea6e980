using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out each floor's nodes in chains. nodePool holds one child a node, with the Node on that
/// child's first child; child 0 is the security node, which stands alone.
/// </summary>
public class MapControl : MonoBehaviour
{
    [Header("//MAP SHIT")]
    public Vector2 mapSize = new Vector2(16, 9);
    public int numNodes = 30;
    public float edgeMargin = 0.5f;

    [Header("//CHAIN SHIT")]
    public int minChainLength = 3;
    public int maxChainLength = 6;
    // Chain links sit this fraction of an infection wave's radius apart, so each wave reaches the next.
    [Range(0f, 1f)] public float linkReach = 0.6f;

    [Header("//REFERENCE SHIT")]
    public Transform nodePool;
    public Transform nodePrefab;

    WorldControl worldControl;
    List<Node> nodes = new List<Node>();

    void Awake()
    {
        worldControl = GetComponent<WorldControl>();
    }

    /// <summary>
    /// Replaces the last floor's map before the first yield, so the pool is complete for StartGame.
    /// </summary>
    public IEnumerator GenerateMap()
    {
        LineControl.ResetAll();

        CircleCollider2D prefabCollider = nodePrefab.GetChild(0).GetComponent<CircleCollider2D>();
        float nodeRadius = prefabCollider.radius * Mathf.Max(prefabCollider.transform.lossyScale.x, prefabCollider.transform.lossyScale.y);
        float reach = worldControl.virusWaveInfectMaxSize / 2;

        List<List<Vector2>> chains = LayOut(reach * linkReach, reach + nodeRadius * 2, nodeRadius * 3);

        nodes.Clear();
        int index = 0;
        foreach (List<Vector2> chainPositions in chains)
        {
            List<Node> chain = new List<Node>();
            for (int i = 0; i < chainPositions.Count; i++)
            {
                Transform holder = index < nodePool.childCount ? nodePool.GetChild(index) : Instantiate(nodePrefab, chainPositions[i], Quaternion.identity, nodePool);
                holder.gameObject.SetActive(true);
                holder.localPosition = chainPositions[i];

                Node node = holder.GetChild(0).GetComponent<Node>();
                LineRenderer line = i > 0 ? LineControl.AddLine(chainPositions[i - 1], chainPositions[i]) : null;
                node.Setup(index == 0, chain, line);
                chain.Add(node);
                nodes.Add(node);
                index++;
            }
        }

        yield break;
    }

    /// <summary>
    /// The security node's spot, then chains of ordinary nodes: links are linkDistance apart, and
    /// different chains stay chainDistance apart. A layout that gets stuck starts again.
    /// </summary>
    List<List<Vector2>> LayOut(float linkDistance, float chainDistance, float minDistance)
    {
        Bounds area = new Bounds(Vector3.zero, mapSize - Vector2.one * edgeMargin * 2);
        List<List<Vector2>> chains = new List<List<Vector2>>();

        bool Free(Vector2 point, List<Vector2> own)
        {
            if (!area.IsPointInside(point))
                return false;
            foreach (List<Vector2> chain in chains)
                foreach (Vector2 other in chain)
                    if (Vector2.Distance(point, other) < (chain == own ? minDistance : chainDistance))
                        return false;
            return true;
        }

        Vector2 RandomPoint()
        {
            return new Vector2(Random.Range(area.min.x, area.max.x), Random.Range(area.min.y, area.max.y));
        }

        for (int attempt = 0; attempt < 1000; attempt++)
        {
            chains.Clear();
            int placed = 0;
            int startTries = 0;
            while (placed < numNodes + 1 && startTries < 200)
            {
                List<Vector2> chain = new List<Vector2>();
                Vector2 start = RandomPoint();
                startTries++;
                if (!Free(start, chain))
                    continue;

                chains.Add(chain);
                chain.Add(start);
                placed++;

                // The first chain is the security node on its own.
                int length = chains.Count == 1 ? 1 : Mathf.Min(Random.Range(minChainLength, maxChainLength + 1), numNodes + 1 - placed + 1);
                for (int tries = 0; chain.Count < length && tries < 40; tries++)
                {
                    Vector2 next = chain[chain.Count - 1] + FuckingAngles.DirectionFromAngle(Random.Range(0f, 360f)) * linkDistance;
                    if (Free(next, chain))
                    {
                        chain.Add(next);
                        placed++;
                    }
                }
            }

            if (placed == numNodes + 1)
                return chains;
        }

        throw new System.InvalidOperationException($"{numNodes} nodes don't fit in a {mapSize} map");
    }

    /// <summary>
    /// Pathogen: one random uninfected node catches the virus and spreads it.
    /// </summary>
    public void OnPathogenModInvoked()
    {
        RandomUninfectedNode()?.Infect(true);
    }

    /// <summary>
    /// Vulnerability: every node shows for a moment, then fades as usual.
    /// </summary>
    public void OnGlimpseInvoked()
    {
        foreach (Node node in nodes)
            node.visibilityAmount = 1;
    }

    /// <summary>
    /// Panic: the whole chain of one random uninfected node is infected.
    /// </summary>
    public void OnPanicInvoked()
    {
        RandomUninfectedNode()?.InfectEntireChain();
    }

    Node RandomUninfectedNode()
    {
        List<Node> uninfected = nodes.FindAll(node => !node.infected);
        return uninfected.Count == 0 ? null : uninfected[Random.Range(0, uninfected.Count)];
    }
}
