/*
 * Calls Infect(true) on every Node-tagged collider entering this 2D trigger.
 */
using UnityEngine;

public class VirusWave : Wave
{
    void OnTriggerEnter2D(Collider2D other) {
        if(other.CompareTag("Node"))
            other.GetComponent<Node>().Infect(true);
    }
}
