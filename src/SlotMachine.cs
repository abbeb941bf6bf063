/*
 * Runs a slot machine window: a spin costs a free spin or stars, draws a distinct item type for
 * each slot under grouping rules, and starts the slots with staggered lengths. The slots report
 * back through CompleteThis, which waits until all are complete, credits free spins and re-enables
 * the buttons. The start button then turns the last draw, kept in indexes, into level bonuses and
 * loads the level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

class SlotMachine : MainWindowScript 
{
	private int starsPrice = 100;
	
	public float startSpeed;
	public tk2dButton spinButton;
	public GameObject startButton;
	public tk2dTextMesh spinLabel;
	
	public List<SlotMachineSlot> slots = new List<SlotMachineSlot>();
	
	public override void Init ()
	{
		string priceString = string.Empty;
		// The price in stars is the gold prize for the current level's complexity minus 50. When
		// there are free spins, the label shows how many remain instead.
		starsPrice = GameService.instance.levelPrizesCollection.GetPrize(ProfileService.instance.currentLevelData.complexityType, LevelResult.Gold) - 50;
		if (ProfileService.instance.commonData.freeSpins > 0)
		{
			priceString = ProfileService.instance.commonData.freeSpins.ToString();
		}
		else
		{
			priceString = '©' + starsPrice.ToString();
		}
		spinLabel.text = LanguageDispatcher.instance.GetString("spin") + " (" + priceString + ")";
	}
	
	/// <summary>
	/// Item values of the latest spin, one per slot in slot order; they are replaced on every spin
	/// and read by CompleteThis and StartButtonClick.
	/// </summary>
	private List<int> indexes = new List<int>();
	public void SpinButtonClick()
	{
		// Free spins are spent before stars. With neither, the bank opens on its stars page and
		// nothing spins.
		if (ProfileService.instance.commonData.freeSpins > 0)
		{
			ProfileService.instance.commonData.freeSpins -= 1;
			EventsService.Instance.LogEvent(FlurryLogs.SpinSlotMachine, null);
		}
		else if (ProfileService.instance.commonData.stars >= starsPrice)
		{
			ProfileService.instance.commonData.stars -= starsPrice;
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object>() { {"summ", starsPrice.ToString()}, {"target", "slot_machine"} });
		}
		else
		{
			WindowPanelController bank = WindowManager.instance.OpenWindow(WindowTypes.Bank, 
		                                        cachedTransform.position + new Vector3(0.0f, 0.0f, -1.0f));
			(bank.mainWindowScript as ZombieBank).InitAsBuyStars();
			return;
		}

		EventDispatcher.instance.FireEvent(EventTypes.Spin);

		string priceString = string.Empty;
		if (ProfileService.instance.commonData.freeSpins > 0)
		{
			priceString = ProfileService.instance.commonData.freeSpins.ToString();
		}
		else
		{
			priceString = '©' + starsPrice.ToString();
		}
		spinLabel.text = LanguageDispatcher.instance.GetString("spin") + " (" + priceString + ")";
		
		string[] names = System.Enum.GetNames(typeof(SlotMachineItemTypes));
		indexes = new List<int>();
		foreach(SlotMachineSlot slot in slots)
		{
			int val = -1;
			
			while(true)
			{
				// Unity's int Range excludes its upper bound, so the draw is 0 to names.Length -
				// 2. Draws above 27 are moved up by 73 (28 becomes 101, for example), so the
				// values run 0 to 27 and 101 upward.
				val = Random.Range(0, names.Length - 1);
				
				if (val > 27)
					val += 73;
				
				// Each rule below rejects the draw and retries. A spin holds no repeated value, at
				// most one value of 100 or more, and at most one value from each listed group.
				if (indexes.Contains(val))
					continue;
				
				if (val >= 100)
				{
					if (indexes.FirstOrDefault(a => a >= 100) > 0)
						continue;
				}
				
				if (val >= 0 && val <= 2)
				{
					if (indexes.Count(a => a >= 0 && a <= 2) > 0)
						continue;
				}
				if (val >= 3 && val <= 5)
				{
					if (indexes.Count(a => a >= 3 && a <= 5) > 0)
						continue;
				}
				if (val >= 6 && val <= 8)
				{
					if (indexes.Count(a => a >= 6 && a <= 8) > 0)
						continue;
				}
				if (val >= 9 && val <= 11)
				{
					if (indexes.Count(a => a >= 9 && a <= 11) > 0)
						continue;
				}
				if (val >= 12 && val <= 14)
				{
					if (indexes.Count(a => a >= 12 && a <= 14) > 0)
						continue;
				}
				
				if (val >= 20 && val <= 22)
				{
					if (indexes.Count(a => a >= 20 && a <= 22) > 0)
						continue;
				}
				
				if (val == 23 || val == 24 || (val >= 103 && val <= 106))
				{
					if (indexes.Count(a => a == 23 || a == 24 || (a >= 103 && a <= 106)) > 0)
						continue;
				}
				
				if (val >= 0 && val <= 11)
				{
					if (indexes.Count(a => a == 100) > 0)
						continue;
				}
				if (val == 100)
				{
					if (indexes.Count(a => a >= 0 && a <= 11) > 0)
						continue;
				}
				
				if (val == 107 || val == 108)
				{
					if (indexes.Count(a => a == 107 || a == 108) > 0)
						continue;
				}
				
				// Reached only when every rule passes; the loop keeps drawing until then.
				break;
			}
			indexes.Add(val);
			slot.Init((SlotMachineItemTypes)val);
		}
		
		for(int i = 0; i < slots.Count; i++)
		{
			// The second argument grows by one per slot: 5, 6 and 7 for three slots.
			slots[i].Spin(startSpeed, 5.0f + 1.0f * i);	
		}
		
		// Both buttons stay unclickable until CompleteThis sees every slot complete.
		spinButton.collider.enabled = false;
		startButton.collider.enabled = false;
	}
	
	/// <summary>
	/// Applies the last spin's items: a _3 or _5 item adds the matching _1 bonus three or five
	/// times, and other types except free spins are added as themselves. Then the window closes and
	/// the level scene loads.
	/// </summary>
	void StartButtonClick()
	{
		foreach(int index in indexes)
		{
			switch((SlotMachineItemTypes)index)
			{
				case SlotMachineItemTypes.Epidemic_3:
					for(int i = 0; i < 3; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.Epidemic_1);
					}
					break;
				case SlotMachineItemTypes.Epidemic_5:
					for(int i = 0; i < 5; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.Epidemic_1);
					}
					break;
				case SlotMachineItemTypes.Freezy_3:
					for(int i = 0; i < 3; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.Freezy_1);
					}
					break;
				case SlotMachineItemTypes.Freezy_5:
					for(int i = 0; i < 5; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.Freezy_1);
					}
					break;
				case SlotMachineItemTypes.FireStorm_3:
					for(int i = 0; i < 3; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.FireStorm_1);
					}
					break;
				case SlotMachineItemTypes.FireStorm_5:
					for(int i = 0; i < 5; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.FireStorm_1);
					}
					break;
				case SlotMachineItemTypes.AutoRepair_3:
					for(int i = 0; i < 3; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.AutoRepair_1);
					}
					break;
				case SlotMachineItemTypes.AutoRepair_5:
					for(int i = 0; i < 5; i++)
					{
						ProfileService.instance.currentLevelData.InitLevelBonus(SlotMachineItemTypes.AutoRepair_1);
					}
					break;
				// Free spins went into the profile as the slots stopped (CompleteThis), not into the
				// level bonuses.
				case SlotMachineItemTypes.FreeSpins_1:
				case SlotMachineItemTypes.FreeSpins_2:
				case SlotMachineItemTypes.FreeSpins_3:
					break;
				default:
					ProfileService.instance.currentLevelData.InitLevelBonus((SlotMachineItemTypes)index);
					break;
			}
		}
		windowController.Close();
		EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { {"mission", GameService.instance.mainWorkflow.loadedLevel.ToString()}, {"reason", "game"} });
		LoadingScreen.instance.LoadLevel("Level");
	}
	
	public void CompleteThis(SlotMachineSlot _slot)
	{
		// Called as slots stop; it does nothing while any slot is still incomplete.
		foreach(SlotMachineSlot slot in slots)
		{
			if (!slot.complete)
				return;
		}
		
		// Only values 20 to 22 are checked, since those are the ones matched against the three
		// free spin cases.
		foreach(int index in indexes.Where(a => a >= 20 && a <= 22))
		{
			switch (index)
			{
				case (int)SlotMachineItemTypes.FreeSpins_1:
					ProfileService.instance.commonData.freeSpins += 1;
					break;
				case (int)SlotMachineItemTypes.FreeSpins_2:
					ProfileService.instance.commonData.freeSpins += 2;
					break;
				case (int)SlotMachineItemTypes.FreeSpins_3:
					ProfileService.instance.commonData.freeSpins += 3;
					break;
			}
		}
	
		// Refreshed after crediting, so new free spins show in the label and are used by the next
		// spin before stars.
		string priceString = string.Empty;
		if (ProfileService.instance.commonData.freeSpins > 0)
		{
			priceString = ProfileService.instance.commonData.freeSpins.ToString();
		}
		else
		{
			priceString = '©' + starsPrice.ToString();
		}
		spinLabel.text = LanguageDispatcher.instance.GetString("spin") + " (" + priceString + ")";
		spinButton.collider.enabled = true;
		startButton.collider.enabled = true;
	}
}
