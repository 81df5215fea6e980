/*
 * A hover panel listing purchased mods. Entering builds one upper-cased line per mod, sizes the
 * view to the text height and sets the target fill to 1; leaving sets it to 0. Update eases the
 * fill toward the target only in the Hub view and inverts the prompt and button colours while the
 * panel shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowBoughtNodes : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Text prompt;
	public Image view;
	public Image buttonBG;
	public Text text;
	public float accel = 0.1f;

	private WorldControl worldControl;
	private RectTransform viewRect;

	/// <summary>
	/// SmoothDamp's velocity must persist between frames.
	/// </summary>
	private float velRef;

	private float targetFillAmount;

	private void Awake()
	{
		worldControl = FindObjectOfType<WorldControl>();
		viewRect = view.GetComponent<RectTransform>();
	}

	private void Update()
	{
		if (WorldControl.currentView == GameView.Hub)
		{
			view.fillAmount = Mathf.SmoothDamp(view.fillAmount, targetFillAmount, ref velRef, accel); //smooth damp makes it feel nicer
			// SmoothDamp only approaches the target, so values near zero snap to closed.
			if(view.fillAmount <= 0.01)
			{
				view.fillAmount = 0;
				prompt.color = Color.white;
				buttonBG.color = Color.black;
			}
			else
			{
				prompt.color = Color.black;
				buttonBG.color = Color.white;
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		var mods = worldControl.modsPurchased.GetArray();
		if(mods.Length == 0)
		{
			text.text = "NO MODS BOUGHT\n";
		}
		else
		{
			text.text = "";
			for (int m = 0; m < mods.Length; m++)
			{
				text.text += $"{mods[m].MakeEnumReadable().ToUpper()}\n"; //little bit scuffed but whatever
			}
		}
		// Sets the height before opening so every line fits.
		viewRect.sizeDelta = new Vector2(viewRect.sizeDelta.x, text.preferredHeight);
		targetFillAmount = 1;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		targetFillAmount = 0;
	}
}
