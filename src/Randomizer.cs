using UnityEngine;

public static class Randomizer
{
    /// <summary>
    /// Draws an index with a chance in proportion to its weight. With no weights it gives -1.
    /// </summary>
    public static int GetRandomIndex(float[] weights)
    {
        float total = 0;
        foreach (float weight in weights)
            total += weight;

        float pick = Random.Range(0f, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (pick < weights[i])
                return i;
            pick -= weights[i];
        }
        return weights.Length - 1;
    }
}
