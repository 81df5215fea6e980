/*
 * A shop entry bound to one Mod by Setup. UpdateNamePriceShit compares the mod's cost with the
 * VirtualCoinPurse found in Awake to set canAfford, and the pointer handlers use canAfford and
 * bought to pick background colours and price text. A click raises OnClick with the mod only when
 * it is affordable and not yet bought, and the entry then stays marked bought until the next
 * Setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A concrete serializable subclass so a Mod-carrying UnityEvent can be assigned in the inspector.
/// </summary>
[System.Serializable] public class NModEvent : UnityEvent<Mod> { };
public class ShopModItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerClickHandler
{
	public Text nameText;
	public Text priceText;
	public Color highlightColour;
	public Color deactivatedColour;
	public Color pressedColour;

	[Space]
	public NModEvent OnClick;
	public NModEvent OnHover;
	public NModEvent OnStopHover;

	public Mod mod;

	private Image bg;
	private Color defaultColour;
	private VirtualCoinPurse coinPurse;
	private bool canAfford;
	private bool bought;
	private bool hovering;

	void Awake()
	{
		bg = GetComponent<Image>();
		defaultColour = bg.color;
		coinPurse = FindObjectOfType<VirtualCoinPurse>();
	}

	public void Setup(Mod mod)
	{
		this.mod = mod;

		nameText.text = mod.name;
		bought = false;
		UpdateNamePriceShit();

		// Resets the background and the plain price text. It also raises OnStopHover; eventData is
		// not read, so null is accepted.
		OnPointerExit(null); //set colours and shit like that. This is a scuffed way of doing it and I would rather do it a different way but fuck you.
	}

	public void UpdateNamePriceShit()
	{
		// For example, with a cost of 50 and 40 money, canAfford is false, so the name is greyed
		// and the price uses the bad colour.
		canAfford = mod.cost <= coinPurse.totalMoney;

		nameText.color = canAfford && !bought? GlobalColour.neutral : deactivatedColour;
		priceText.color = bought ? GlobalColour.good : canAfford ? GlobalColour.neutral : GlobalColour.bad;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Once bought, further clicks do nothing.
		if (!canAfford || bought) return;

		bg.color = highlightColour;
		priceText.text = "BOUGHT";
		bought = true;
		OnClick.Invoke(mod);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		hovering = true;
		bg.color = highlightColour;
		if(canAfford && !bought)
		{
			priceText.text = "BUY - " + $"${mod.cost}".Colour(GlobalColour.good);
		}
		OnHover.Invoke(mod);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		hovering = false;
		bg.color = defaultColour;
		if (!bought)
		{
			priceText.text = $"${mod.cost}";
		}
		OnStopHover.Invoke(mod);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (canAfford && !bought)
			bg.color = pressedColour;
	}
}
