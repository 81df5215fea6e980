/*
 * Abstract scanner component that only exposes detection and alarm events.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Scanner : MonoBehaviour
{
	public UnityEvent OnDetect;
	public UnityEvent OnTriggerAlarm;
}
