using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
	//state vars
	public bool open;

	//reference shit
	public Text description;
	public Text moneyText;
	public Text soldOutText;
	public Mod[] allMods;
	public WorldControl worldControl;
	public VirtualCoinPurse coinPurse;
	public ShopModItem[] shopItems;
	public Button button;
	public Canvas canvas;

	//current vars
	private Mod currentlySelectedMod;
	private Coroutine removingMoneyCoroutine;
	private int moneyToRemove;
	private List<Mod> modInventory;

	private void Start()
	{
		description.text = "";

		//init mod inventory;
		modInventory = new List<Mod>(allMods.Length);
	}

	public void ResetShop()
	{
		modInventory.Clear();
		// Every mod is restocked here. Bought mods are then removed by BuyMod.
		modInventory.AddRange(allMods);
	}

	//opening and closing and shit
	public void OpenShop()
	{
		var modsToSell = GetModsToSell();

		for (int i = 0; i < shopItems.Length; i++)
		{
			if (i < modsToSell.Length)
			{
				shopItems[i].gameObject.SetActive(true);
				shopItems[i].Setup(modsToSell[i]);
			}
			else
			{
				shopItems[i].gameObject.SetActive(false);
			}
		}

		soldOutText.enabled = modsToSell.Length == 0;

		moneyText.text = $"MONEY: ${coinPurse.totalMoney}";

		UpdatePriceShit();
	}

	private void UpdatePriceShit()
	{
		for (int i = 0; i < shopItems.Length; i++)
		{
			shopItems[i].UpdateNamePriceShit();
		}
	}

	private Mod[] GetModsToSell()
	{
		List<Mod> modsToSell = new List<Mod>(shopItems.Length);

		// This also means the retry loop below only runs when there are more mods than slots.
		if (modInventory.Count <= shopItems.Length) //default to all the mods if there are less mods then shop items
			return modInventory.ToArray();

		for (int i = 0; i < shopItems.Length; i++)
		{
			// Draws repeat until every slot has a distinct mod. A duplicate undoes the i++ and
			// draws again.
			int index = UnityEngine.Random.Range(0, modInventory.Count);
			if (!modsToSell.Contains(modInventory[index]))
				modsToSell.Add(modInventory[index]);
			else
				i--;
			
		}

		return modsToSell.ToArray();
	}

	public void BuyMod(Mod mod)
	{
		modInventory.Remove(mod); 
		// Purchases made during a running countdown add to its total instead of starting a second
		// one.
		moneyToRemove += mod.cost;
		// The coroutine starts before totalMoney drops. StartCoroutine runs up to the first yield
		// immediately, so the countdown starts from the old balance.
		if(removingMoneyCoroutine == null)
			removingMoneyCoroutine = StartCoroutine(RemoveMoney());
		// The real balance drops immediately. Only the label counts down.
		coinPurse.totalMoney -= mod.cost;
		UpdatePriceShit();
		MultiEnumHelper.Add(ref worldControl.modsPurchased, mod.type);

		if(mod.type == ModType.ThrillSeeker)
		{
			worldControl.hackConditionsGenerator.currentConditions.startTime = 10; //so ThrillSeeker actually has an effect
		}
	}

	public void HoverMod(Mod mod)
	{
		currentlySelectedMod = mod;

		description.text = mod.shopkeepText ?? "";
	}

	//so we don't erase the description of a different mod by accident
	public void UnhoverMod(Mod mod)
	{
		if(mod == currentlySelectedMod)
		{
			description.text = "";
			currentlySelectedMod = null;
		}
	}

	/// <summary>
	/// Removes money a bit at a time
	/// </summary>
	IEnumerator RemoveMoney()
	{
		int startMoney = coinPurse.totalMoney;
		int removeIncrement = 13;
		while(moneyToRemove > 0)
		{
			// Example: removing 30 takes steps of 13, 13 and then 4, spaced 0.02 s apart.
			startMoney -= Mathf.Min(removeIncrement, moneyToRemove);
			moneyToRemove -= removeIncrement;
			if (moneyToRemove < 0) moneyToRemove = 0; //this is probably a bit scuffed but ok
			moneyText.text = $"MONEY: ${startMoney}" + (moneyToRemove > 0? $"-${moneyToRemove}".Colour(GlobalColour.bad):"");
			yield return new WaitForSeconds(0.02f);
		}
		removingMoneyCoroutine = null;
	}
}
