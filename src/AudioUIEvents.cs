/*
 * Plays a one-shot sound from the required AudioSource when the pointer enters this UI element,
 * and another when it is clicked; the source is cached in Awake before any pointer event can
 * arrive.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource))]
public class AudioUIEvents : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    public AudioClip clickSound;
    public AudioClip pointerEnterSound;

    AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        source.PlayOneShot(clickSound);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        source.PlayOneShot(pointerEnterSound);
    }
}
