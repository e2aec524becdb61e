// J13 vault, J15 feats, J16 store, J17 spend loot, J18 equip, J21 real-money loot, J22 restore, J23 free loot, J33 credits,
// through the example host's scenes and loop.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a fresh Play, drives it with scripted "click" and "step" commands, and reads
/// its Screen text, its Log and the shared managers. A Play built from another Play's Data string
/// starts from the progress that string carries, which is how saving is checked.
/// </summary>
public class StoreTests {
	/// <summary>
	/// Fails the test if any error was logged during the play, and puts the last exception's text
	/// in the failure message so the cause shows up in the test output.
	/// </summary>
	static void NoErrors() {
		Assert.True(Debug.s_ErrorCount == 0, "" + Debug.s_LastException);
	}
	/// <summary>
	/// Zooms into the menu from the title screen (120 steps let the zoom finish), taps the named
	/// button and waits 30 steps. It returns the same Play so that further Do calls can be chained
	/// onto it.
	/// </summary>
	static Play Menu(Play play, string button) {
		return play.Do("click MenuButton", "step 120", "click " + button, "step 30");
	}

	[Fact]
	public void StoreNagOpensTheStoreWithItsTableLaidOutInNameOrder() {
		using (Play play = new Play()) {
			// With loot in hand and the store not yet visited, five steps are enough for the store
			// nag dialog to show.
			ProgressManager.SharedInstance.AddLoot(2000);
			play.Do("step 5");
			Assert.Contains("Did you know?", play.Screen);
			play.Do("click WHERE?", "step 120");
			Assert.Contains("[StoreGUI]", play.Screen);
			Assert.Contains("Potion of Valor", play.Screen);
			Assert.True(ProgressManager.SharedInstance.GetProgressStore().StoreVisited);
			// Rows go down the table in name order: section labels, upgrades, potions, trinkets, skins.
			List<Transform> rows = new List<Transform>();
			// Only active rows are counted, because hidden rows stay in the table as children. The
			// sort puts the highest localPosition.y first, so index 0 is the top row.
			foreach (Transform t in StoreGUI.SharedInstance.ItemTable.transform) if (t.gameObject.active) rows.Add(t);
			rows.Sort((a, b) => -a.localPosition.y.CompareTo(b.localPosition.y));
			Assert.Equal(28, rows.Count);
			// Ordinal comparison of each neighbouring pair checks strict name order from top to
			// bottom, so two rows with the same name also fail. The offending row's name is the
			// assertion message.
			for (int i = 1; i < rows.Count; i++) Assert.True(string.CompareOrdinal(rows[i - 1].name, rows[i].name) < 0, rows[i].name);
			Assert.Equal("aa00 UpgradesLabel", rows[0].name);
			Assert.Equal("aa01 Weapon", rows[1].name);
			Assert.StartsWith("cc", rows[rows.Count - 1].name);
			// The second banner opens the Get Loot screen at its offer.
			play.Do("click Callout 2/Button", "step 30");
			Assert.Contains("[GetLootGUI]", play.Screen);
			Assert.Contains("Found child: ", play.Log);
			// Searches only the log after the last "Found child: " entry, so an earlier lookup
			// can't satisfy the check.
			Assert.Contains(StoreCalloutButton.Callout2.ToString(), play.Log.Substring(play.Log.LastIndexOf("Found child: ")));
			// The main menu's store button counts what 2,000 loot buys: five upgrades and five potions.
			play.Do("click BackButton", "step 30", "click BackButton", "step 30");
			// The count is 10 because 2,000 loot buys five upgrades plus five potions.
			Assert.Equal("10", ((SetNumBuyables)Object.FindObjectOfType(typeof(SetNumBuyables))).label.text);
			// Once visited, no more nag.
			play.Do("click PlayButton", "step 150");
			Assert.DoesNotContain("Did you know?", play.Screen);
			NoErrors();
		}
	}

	[Fact]
	public void BuyingAnUpgradeAPotionATrinketAndAnOutfitSpendsTheLootAndIsSaved() {
		string data;
		using (Play play = new Play()) {
			data = play.Data;
			ProgressManager.SharedInstance.AddLoot(100000);
			// Marking the store as visited keeps the store nag from covering the store during the
			// purchases.
			ProgressManager.SharedInstance.GetProgressStore().StoreVisited = true;
			Menu(play, "StoreButton");
			play.Do("click aa01 Weapon/Collapsed", "step 10", "click BuyButton", "step 10");
			// Two taps on BuyButton on the same expanded row buy two potions.
			play.Do("click bb02 Potion of Valor/Collapsed", "step 10", "click BuyButton", "step 10", "click BuyButton", "step 10");
			play.Do("click bcMonkeyPaw/Collapsed", "step 10", "click BuyButton", "step 10");
			play.Do("click ccMayorKnight/Collapsed", "step 10", "click BuyButton", "step 10");
			// Expected loot traced: 100000 - 500 (weapon) - 2 × 1500 (two Valor potions) - 75000
			// (MonkeyPaw) - 20000 (MayorKnight) = 1500.
			Assert.Equal(100000 - 500 - 2 * 1500 - 75000 - 20000, ProgressManager.SharedInstance.GetCurrentLoot());
			Assert.Contains("TotalLoot: 1,500", play.Screen);
			// The outfit is owned now; another costs more than is left.
			Assert.Contains("Owned!", play.Screen);
			// DreadKnight costs more than the 1,500 left, so the store offers more coins and the
			// loot stays unchanged.
			play.Do("click ccDreadKnight/Collapsed", "step 10", "click BuyButton", "step 10");
			Assert.Contains("Get More Coins!", play.Screen);
			Assert.Equal(1500, ProgressManager.SharedInstance.GetCurrentLoot());
			NoErrors();
		}
		// A Play built from the saved data must read back every purchase: the loot, the weapon
		// level, the potions, the trinket and the outfit.
		using (Play again = new Play(data)) {
			Assert.Equal(1500, ProgressManager.SharedInstance.GetCurrentLoot());
			Assert.Equal(1, ProgressManager.SharedInstance.GetUpgradeLevelForChainType(UpgradeChain.UpgradeType.Weapon));
			Assert.Equal(2, PotionManager.SharedInstance.GetPotionQuantity(PotionManager.PotionTypes.Valor));
			Assert.True(TrinketManager.SharedInstance.IsTrinketUnlocked(TrinketManager.TrinketType.MonkeyPaw));
			Assert.True(ProgressManager.SharedInstance.IsSkinUnlocked(SkinManager.SkinTypes.MayorKnight));
		}
		// Each weapon upgrade brings a sword pickup that looks as good as the last one's or better.
		using (Play play = new Play()) {
			ProgressManager.SharedInstance.AddLoot(10000000);
			ProgressManager.SharedInstance.GetProgressStore().StoreVisited = true;
			Menu(play, "StoreButton").Do("click aa01 Weapon/Collapsed", "step 10");
			// look holds the last SwordPrefabIndex. Each of the six weapon buys must keep it equal
			// or raise it, and after the sixth buy it ends at 4.
			int look = 0;
			for (int level = 1; level <= 6; level++) {
				play.Do("click BuyButton", "step 10");
				Assert.True(PickUpRuleManager.SharedInstance.SwordPrefabIndex >= look);
				look = PickUpRuleManager.SharedInstance.SwordPrefabIndex;
			}
			Assert.Equal(4, look);
		}
	}

	[Fact]
	public void EquipBarEquipsPotionsUpToTwoTrinketsAndOwnedOutfitsAndOffersTheStoreForTheRest() {
		string data;
		// Ownership is set up in this first play, and the equip bar is then checked in a second
		// play loaded from the same data.
		using (Play first = new Play()) {
			data = first.Data;
			ProgressManager pm = ProgressManager.SharedInstance;
			pm.GetProgressStore().StoreVisited = true;
			PotionManager.SharedInstance.AddPotionToInventory(PotionManager.PotionTypes.Valor, 1);
			foreach (TrinketManager.TrinketType t in new[] { TrinketManager.TrinketType.MonkeyPaw, TrinketManager.TrinketType.TurkeyBone, TrinketManager.TrinketType.ArmoryKey })
				TrinketManager.SharedInstance.UnlockTrinket(t);
			pm.UnlockSkin(SkinManager.SkinTypes.MayorKnight);
			pm.EndTutorialMode();
		}
		using (Play play = new Play(data)) {
			Assert.Contains("EquipValor", play.Screen);
			play.Do("click EquipValor", "step 10");
			Assert.True(PotionManager.SharedInstance.IsPotionEquipped(PotionManager.PotionTypes.Valor));
			// The third trinket tap goes over the limit of two, so TurkeyBone and MonkeyPaw stay
			// equipped and the limit dialog shows.
			play.Do("click EquipMonkeyPaw", "click EquipTurkeyBone", "click EquipArmoryKey", "step 10");
			Assert.Contains("You can only equip 2 Trinkets", play.Screen);
			// After OK, tapping MonkeyPaw unequips it and ArmoryKey takes the free slot. That
			// leaves TurkeyBone and ArmoryKey equipped, as checked below.
			play.Do("click OK", "click EquipMonkeyPaw", "click EquipArmoryKey", "step 10");
			// The list is indexed by each TrinketType value cast to int.
			List<bool> equipped = TrinketManager.SharedInstance.EquippedTrinkets;
			Assert.False(equipped[(int)TrinketManager.TrinketType.MonkeyPaw]);
			Assert.True(equipped[(int)TrinketManager.TrinketType.TurkeyBone] && equipped[(int)TrinketManager.TrinketType.ArmoryKey]);
			play.Do("click EquipMayorKnight", "step 10");
			Assert.Equal(SkinManager.SkinTypes.MayorKnight, SkinManager.SharedInstance.CurrentSkin);
			// An outfit not owned offers the store, scrolled to the outfits.
			play.Do("click EquipChickenSuit", "step 10");
			Assert.Contains("You don't have this outfit!", play.Screen);
			play.Do("click Yes", "step 120");
			Assert.Contains("[StoreGUI]", play.Screen);
			// cc00 SkinsLabel is the first row of the outfit section in name order, so the store
			// scrolls to where the outfits begin.
			Assert.Contains("Found child: cc00 SkinsLabel", play.Log);
			NoErrors();
		}
		using (Play again = new Play(data)) {
			Assert.Equal(SkinManager.SkinTypes.MayorKnight, SkinManager.SharedInstance.CurrentSkin);
			Assert.True(TrinketManager.SharedInstance.IsTrinketEquipped(TrinketManager.TrinketType.ArmoryKey));
		}
	}

	[Fact]
	public void BuyingLootIsRefusedUnpaidAndWhenTheTestPaysTheLootIsAddedAndSaved() {
		string data;
		using (Play play = new Play()) {
			data = play.Data;
			Menu(play, "StoreButton").Do("click GetLootButton", "step 30");
			Assert.Contains("5,000 Loot Pack", play.Screen);
			// GoogleIAB.TestPaid is still unset here, so the purchase fails and the loot stays at
			// 0.
			play.Do("click 01 Coins Small/BuyButton", "step 5");
			Assert.Contains("Transaction Failed!", play.Screen);
			Assert.Equal(0, ProgressManager.SharedInstance.GetCurrentLoot());
			play.Do("click OK", "step 5");
			// Setting TestPaid makes the next purchase succeed, and the same button then adds
			// 5,000 loot.
			GoogleIAB.TestPaid = true;
			play.Do("click 01 Coins Small/BuyButton", "step 5");
			Assert.Contains("You purchased 5,000 Loot!", play.Screen);
			Assert.Equal(5000, ProgressManager.SharedInstance.GetCurrentLoot());
			NoErrors();
		}
		// The 5,000 bought with money must be saved and come back after a reload.
		using (Play again = new Play(data))
			Assert.Equal(5000, ProgressManager.SharedInstance.GetCurrentLoot());
	}

	[Fact]
	public void RestoringPurchasesGrantsAnOwnedBundleAgainAfterAProgressReset() {
		using (Play play = new Play()) {
			GoogleIAB.TestPaid = true;
			Menu(play, "StoreButton").Do("click GetLootButton", "step 30", "click 12 Skin Bundle/BuyButton", "step 5");
			Assert.Contains("You've purchased ALL Outfits!", play.Screen);
			Assert.True(ProgressManager.SharedInstance.IsSkinUnlocked(SkinManager.SkinTypes.DreadKnight));
			// The bundle row is gone once owned.
			Assert.DoesNotContain("12 Skin Bundle", play.Screen);
			// Goes back to the main menu, opens Options and confirms Reset Progress, which clears
			// the unlocked outfits.
			play.Do("click OK", "click BackButton", "step 30", "click BackButton", "step 30", "click OptionsButton", "step 30",
				"click ResetProgress", "click RESET!", "click OK", "step 5");
			Assert.False(ProgressManager.SharedInstance.IsSkinUnlocked(SkinManager.SkinTypes.DreadKnight));
			// Restore Purchases must unlock the bought bundle again even though the reset cleared
			// it.
			play.Do("click BackButton", "step 30", "click StoreButton", "step 30", "click GetLootButton", "step 30",
				"click RestorePurchasesButton", "step 5");
			Assert.Contains("Your previous purchases have been restored!", play.Screen);
			Assert.True(ProgressManager.SharedInstance.IsSkinUnlocked(SkinManager.SkinTypes.DreadKnight));
			NoErrors();
		}
	}

	[Fact]
	public void LikeAndFollowRowsOpenTheirPagesAndAwardCoinsOnceAndTheOfferWallOpens() {
		using (Play play = new Play()) {
			// The first free row is the like row. Application.s_LastURL records the page that was
			// opened.
			Menu(play, "StoreButton").Do("click GetLootButton", "step 30", "click cc01/BuyButton");
			Assert.Contains("facebook.com", Application.s_LastURL);
			// A second free row tapped while the award is pending is ignored.
			play.Do("click cc02/BuyButton", "step 70");
			Assert.Contains("You've been gifted 1,000 coins!", play.Screen);
			Assert.Equal(1000, ProgressManager.SharedInstance.GetCurrentLoot());
			Assert.True(ProgressManager.SharedInstance.HasLikedFacebook());
			Assert.False(ProgressManager.SharedInstance.HasFollowedTwitter());
			// The rows are rebuilt without the like row: the follow row is now the first free row.
			play.Do("click OK", "step 10", "click cc01/BuyButton", "step 70");
			Assert.Contains("twitter.com", Application.s_LastURL);
			Assert.Equal(2000, ProgressManager.SharedInstance.GetCurrentLoot());
			Assert.True(ProgressManager.SharedInstance.HasFollowedTwitter());
			// With both awards given, cc01 is the offer wall row. The log must hold exactly one
			// offer wall call.
			play.Do("click OK", "step 10", "click cc01/BuyButton", "step 5");
			Assert.Single(Regex.Matches(play.Log, "show offer wall"));
			// Back at the start the free-loot panel slides out; its button opens the offer wall too.
			play.Do("click BackButton", "step 30", "click BackButton", "step 30", "click PlayButton", "step 150");
			Assert.Contains("FreeLootButton 'Free Loot!'", play.Screen);
			play.Do("click FreeLootButton");
			// The free loot button's call is the second match in the log.
			Assert.Equal(2, Regex.Matches(play.Log, "show offer wall").Count);
			NoErrors();
		}
	}

	[Fact]
	public void FeatsShowTheRecordsAndAchievementProgressRefreshedOnEachOpening() {
		using (Play play = new Play()) {
			ProgressManager pm = ProgressManager.SharedInstance;
			// The first two values show up as HighScore 12,345 and BestDistance 678m.
			pm.UpdateRecords(12345, 678, 90, 0, 0);
			// 250 progress on A-1 shows as 50%, and adding 125 more later gives 375, shown as 75%.
			pm.AddProgressToAchievement("A-1", 250);
			pm.AddProgressToAchievement("A-19", 1);
			Menu(play, "FeatsButton");
			Assert.Contains("HighScore: 12,345", play.Screen);
			Assert.Contains("BestDistance: 678m", play.Screen);
			Assert.Contains("Name: Adventurer (50%)", play.Screen);
			// A-19, finished with one progress point, has a label at full alpha, while every other
			// panel is drawn at half alpha.
			FeatsGUI feats = (FeatsGUI)Object.FindObjectOfType(typeof(FeatsGUI));
			// The table holds one child beyond the achievement panels. The same count after
			// reopening shows the panels are not built twice.
			Assert.Equal(1 + AchievementManager.SharedInstance.Achievements.Count, feats.AchievementsTable.transform.childCount);
			foreach (AchievementPanel panel in feats.GetComponentsInChildren<AchievementPanel>())
				Assert.Equal(panel.achievementID == "A-19" ? 1f : 0.5f, panel.NameLabel.color.a);
			// Built once; the progress shown moves on when the screen opens again.
			pm.AddProgressToAchievement("A-1", 125);
			play.Do("click BackButton", "step 30", "click FeatsButton", "step 30");
			Assert.Contains("Name: Adventurer (75%)", play.Screen);
			NoErrors();
			Assert.Equal(1 + AchievementManager.SharedInstance.Achievements.Count, feats.AchievementsTable.transform.childCount);
		}
	}

	[Fact]
	public void VaultCountsTheTreasuresFoundAndTheFoundIdolOpensItsAd() {
		using (Play play = new Play()) {
			// Before the idol is found, tapping it shows the treasure count instead of the ad.
			Menu(play, "VaultButton").Do("click VaultTempleIdol", "step 5");
			Assert.Contains("You have found 0 of 12 treasures!", play.Screen);
			Assert.DoesNotContain("Our Other Game", play.Screen);
			// The collectible is added straight to the store, and the vault is reopened so that it
			// reads the store again.
			ProgressManager.SharedInstance.GetProgressStore().Collectibles.Add(Collectible.CollectibleType.TempleIdol);
			play.Do("click BackButton", "step 30", "click VaultButton", "step 30");
			Assert.Contains("You have found 1 of 12 treasures!", play.Screen);
			VaultManager vault = (VaultManager)Object.FindObjectOfType(typeof(VaultManager));
			foreach (VaultIcon icon in vault.IconList)
				Assert.Equal(icon.MyType == Collectible.CollectibleType.TempleIdol, icon.Icon.gameObject.active);
			// The screen text lists each vault icon with its sprite. Unfound icons show as empty.
			Assert.Contains("VaultSilverAnkh (empty), VaultTempleIdol (templeidol)", play.Screen);
			play.Do("click VaultTempleIdol", "step 5");
			Assert.Contains("Our Other Game", play.Screen);
			play.Do("click GetIt", "step 5");
			// Get It opens a market link and closes the ad dialog.
			Assert.StartsWith("market://", Application.s_LastURL);
			Assert.DoesNotContain("Our Other Game", play.Screen);
			// Adds every type from 0 up to Max, so the vault reports all treasures found.
			for (Collectible.CollectibleType t = 0; t < Collectible.CollectibleType.Max; t++)
				ProgressManager.SharedInstance.GetProgressStore().Collectibles.Add(t);
			play.Do("click BackButton", "step 30", "click VaultButton", "step 30");
			Assert.Contains("You have found all of the treasures!", play.Screen);
			NoErrors();
		}
	}

	[Fact]
	public void CreditsAreBuiltOnceInOrder() {
		using (Play play = new Play()) {
			// Credits is opened twice so that the 45-row count also proves the rows are not built
			// again on the second opening.
			Menu(play, "CreditsButton").Do("click BackButton", "step 30", "click CreditsButton", "step 30");
			Credits credits = (Credits)Object.FindObjectOfType(typeof(Credits));
			List<Transform> rows = new List<Transform>();
			foreach (Transform t in credits.transform) rows.Add(t);
			Assert.Equal(45, rows.Count);
			// Sorting by y from the top down puts row 1 at 0002_Credits with the Director heading
			// and the last row at 0045_Credits.
			rows.Sort((a, b) => -a.localPosition.y.CompareTo(b.localPosition.y));
			Assert.Equal("0002_Credits", rows[1].name);
			Assert.Equal("Director", rows[1].GetComponent<UILabel>().text);
			Assert.Equal("0045_Credits", rows[44].name);
			Assert.Contains("Joel Stark", play.Screen);
			NoErrors();
		}
	}

	[Fact]
	public void PaidBundlesAndTheBoosterGrantTheirContentsOnce() {
		using (Play play = new Play()) {
			GoogleIAB.TestPaid = true;
			Menu(play, "StoreButton").Do("click GetLootButton", "step 30", "click 10 Potion Bundle/BuyButton", "step 5");
			Assert.Contains("You've purchased 20 of each Potion!", play.Screen);
			// Each OK closes the previous purchase dialog before the next bundle's buy button is
			// tapped.
			play.Do("click OK", "click 11 Trinket Bundle/BuyButton", "step 5", "click OK", "click 13 Booster/BuyButton", "step 5");
			Assert.Contains("You purchased the Loot Booster!", play.Screen);
			play.Do("click OK", "step 30");
			for (PotionManager.PotionTypes p = 0; p < PotionManager.PotionTypes.MAX; p++)
				Assert.Equal(20, PotionManager.SharedInstance.GetPotionQuantity(p));
			Assert.True(TrinketManager.SharedInstance.IsTrinketUnlocked(TrinketManager.TrinketType.ArmoryKey));
			// Buying the bundles completes A-41.
			Assert.True(ProgressManager.SharedInstance.AchievementIsComplete("A-41"));
			Assert.True(ProgressManager.SharedInstance.GetProgressStore().LootBoosterUnlocked);
			// Rows for the trinket bundle and the booster are removed once they are owned, while
			// the potion bundle row stays on offer.
			Assert.DoesNotContain("11 Trinket Bundle", play.Screen);
			Assert.DoesNotContain("13 Booster", play.Screen);
			Assert.Contains("10 Potion Bundle", play.Screen);
			NoErrors();
		}
	}
}
