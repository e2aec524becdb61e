// J01 boot, J41 exit, J42 menu navigation and dialogs, through the example host's scenes and loop.
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void BootReachesTheMenuAndASecondStartLoadsTheSavedProfile() {
		string data;
		using (Play first = new Play()) {
			data = first.Data;
			Assert.Contains("STARTUP", first.Log);
			Assert.Contains("No progress found!", first.Log);
			Assert.Equal(Character.CharacterMode.Hold, Character.SharedInstance.Mode);
			Assert.Contains("Version: v", first.Screen);
			ProgressManager.SharedInstance.AddLoot(4321);
		}
		using (Play second = new Play(data)) {
			Assert.DoesNotContain("No progress found!", second.Log);
			Assert.Equal(4321, ProgressManager.SharedInstance.GetCurrentLoot());
		}
	}

	[Fact]
	public void EscapeAsksBeforeExitingAndYesQuits() {
		using (Play play = new Play()) {
			play.Do("key Escape", "step 5");
			Assert.Contains("Exiting", play.Screen);
			Assert.False(Host.QuitRequested);
			play.Do("click No", "step 5");
			Assert.DoesNotContain("Exiting", play.Screen);
			play.Do("key Escape", "step 5", "click Yes");
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void MenuZoomsInOpensSubPanelsAndDialogButtonsSendTheirMessages() {
		using (Play play = new Play()) {
			MenuGUICamera menu = (MenuGUICamera)Object.FindObjectOfType(typeof(MenuGUICamera));
			// The menu is not shown on the title screen: its buttons take no tap.
			play.Do("click StoreButton", "step 30");
			Assert.Contains("Nothing to touch named 'StoreButton'", play.Log);
			Assert.False(ProgressManager.SharedInstance.GetProgressStore().StoreVisited);
			play.Do("click MenuButton", "step 120");
			Assert.True(menu.IsZoomedIn);
			Assert.StartsWith("mode: Menu", play.Screen);
			Assert.Contains("[MainMenuGUI]", play.Screen);
			play.Do("click StoreButton", "step 30");
			Assert.Contains("[StoreGUI]", play.Screen);
			Assert.DoesNotContain("[MainMenuGUI]", play.Screen);
			// Buying with no loot asks to get more; Yes opens the Get Loot screen.
			play.Do("click aa01 Weapon/Collapsed", "step 10", "click BuyButton", "step 10");
			Assert.Contains("Get More Coins!", play.Screen);
			// The dialog's shield keeps the store under it from a tap.
			play.Do("click BackButton", "step 30");
			Assert.Contains("[StoreGUI]", play.Screen);
			Assert.Contains("Nothing to touch named 'BackButton'", play.Log);
			play.Do("click Yes", "step 30");
			Assert.Contains("[GetLootGUI]", play.Screen);
			Assert.DoesNotContain("Get More Coins!", play.Screen);
			play.Do("click BackButton", "step 30");
			Assert.Contains("[StoreGUI]", play.Screen);
			play.Do("click BackButton", "step 30", "click PlayButton", "step 120");
			Assert.False(menu.IsZoomedIn);
			Assert.StartsWith("mode: Staging", play.Screen);
		}
	}
}
