/*
 * Forwards each pointer callback from Unity's event system to a UnityEvent configured in the
 * inspector. Click, press and release go under click; enter and exit go under hover. Callbacks
 * arrive only when an EventSystem routes pointer events to this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIEvents : MonoBehaviour,
                        IPointerClickHandler,
                        IPointerEnterHandler,
                        IPointerExitHandler,
                        IPointerDownHandler,
                        IPointerUpHandler
{

    /// <summary>
    /// Serialized so the events can be wired in the inspector; each is invoked with no arguments.
    /// </summary>
    [System.Serializable]
    private struct ClickEvents {
        public UnityEvent OnClick;
        public UnityEvent OnMouseDown;
        public UnityEvent OnMouseUp;
    }

    [System.Serializable]
    private struct HoverEvents {
        public UnityEvent OnEnter;
        public UnityEvent OnExit;
    }

    [SerializeField] private ClickEvents click;
    [SerializeField] private HoverEvents hover;

    //Do something when target is clicked once
    #region Clicks
    public void OnPointerClick(PointerEventData eventData) {
        click.OnClick.Invoke();
    }
    
    public void OnPointerDown(PointerEventData eventData) {
        click.OnMouseDown.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        hover.OnEnter.Invoke();
    }
    #endregion

    //Do something on hover with target
    #region Hovers
    public void OnPointerExit(PointerEventData eventData) {
        hover.OnExit.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData) {
        click.OnMouseUp.Invoke();
    }
    #endregion
}
