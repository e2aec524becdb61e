// The game scene's NGUI screens: the title, HUD, equip bar, menus and their sub-panels, dialogs and banners, with the prefabs
// their scripts fill (store rows, loot rows, achievement rows, news rows, dialog boxes) and the 3D touch targets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	internal static partial class Scenes {
		/// <summary>
		/// Wires the screens to the scene objects that BuildGame stores in the static fields
		/// (master, knight, the cameras, the managers), so BuildGame calls it last, once every
		/// field it reads is set.
		/// </summary>
		static void BuildGui(GameObject ui, GameObject dialogs) {
			GameMaster gm = master;
			Character c = knight;
			GameObject menuCam = menuCamera.gameObject;
			// Gives the GameMaster its path, cameras and knight before any screen below is
			// attached to it.
			gm.PathMaster = pathMaster; gm.MainCamera = gameCamera; gm.TheCharacter = c; gm.MainMenuCamera = menuCamera;

			// The 3D touch targets of the starting area, 4 m before the game camera's start: start the run, zoom to the menu. They
			// take a tap while the game camera looks at them.
			GameObject touch = Go("Touch3D", startingArea.gameObject, new Vector3(0f, 3f, 6f));
			// Scales the touch targets from UI units to world units at 0.02 per unit, so a
			// 100-unit offset under Touch3D is 2 units in the world.
			touch.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
			// The start target sends StartClicked to the knight's object, and the dialog manager
			// keeps its UIButtonMessage as StartRunTouch.
			dialogManager.StartRunTouch = Add<UIButtonMessage>(MessageButton(touch, "StartButton", "Tap to start", c.gameObject, "StartClicked"));
			dialogManager.MenuTouch = Add<UIButtonMessage>(MessageButton(touch, "MenuButton", "Menu", menuCam, "ZoomIn"));
			// With the 0.02 scale, (-100, 50) puts the menu target 2 units left of and 1 unit
			// above the Touch3D origin.
			dialogManager.MenuTouch.transform.localPosition = new Vector3(-100f, 50f, 0f);
			GameObject swipe = Go("SwipeDetector", ui);
			Sprite(swipe, "Touch");
			// The detector reads touches through the game camera's UICamera, which BuildCameras
			// has already added, and hands swipes to the input manager.
			Add<UISwipeDetector>(swipe, s => { s.TouchDetector = gameCamera.GetComponent<UICamera>(); s.IManager = inputManager; });

			// TitleGUI, MainMenuGUI, NewsGUI and TutorialPanel are the panels built with true; the
			// others are built with false.
			UIPanel title = Panel("TitleGUI", ui, true);
			Label(title.gameObject, "Title", "Dungeon Runner");
			gm.TitleGUI = title;
			gm.VersionLabel = Label(title.gameObject, "Version");

			// HUD during a run.
			UIPanel hud = gm.GameGUI = Panel("GameGUI", ui, false);
			GameObject h = hud.gameObject;
			Add<ShowScore>(Label(h, "Score").gameObject, s => s.MainCharacter = c);
			Add<ShowCoins>(Label(h, "Coins").gameObject, s => s.MainCharacter = c);
			UILabel mult = Label(h, "Multiplier");
			Add<ShowMultiplier>(mult.gameObject, s => s.MainCharacter = c);
			// The multiplier label carries two scripts: ShowMultiplier for its text and
			// MultiplierVisibility, which the knight keeps as UIMult. Both refer to this same
			// label.
			c.UIMult = Add<MultiplierVisibility>(mult.gameObject, m => { m.IndicatorLabel = mult; m.MainCharacter = c; });
			Add<ShowShields>(Label(h, "Shields").gameObject, s => s.MainCharacter = c);
			Add<ShowSwords>(Label(h, "Swords").gameObject, s => s.MainCharacter = c);
			// Since C# 5, foreach gives each pass its own `type`, so each lambda keeps its own
			// value even if it runs later. For Shield the pass builds "ShieldIndicator" with a
			// sprite "shield" and a label "Shield".
			foreach (PickupIndicator.IndicatorType type in new[] { PickupIndicator.IndicatorType.Shield, PickupIndicator.IndicatorType.Sword }) {
				GameObject ind = Go(type + "Indicator", h);
				Add<PickupIndicator>(ind, p => { p.Master = gm; p.Char = c; p.Type = type; p.IndicatorSprite = Sprite(ind, "Icon", type.ToString().ToLower()); p.IndicatorLabel = Label(ind, "Label", type.ToString()); });
			}
			GameObject crystals = Go("ManaCrystals", h);
			// Adds Crystal1 to Crystal4 in order. Game.Screen reads this list and counts the
			// sprites named "mana_collected" to print "N of 4 lit".
			Add<CrystalIndiators>(crystals, ci => { ci.MainCharacter = c; for (int i = 1; i <= 4; i++) ci.Crystals.Add(Sprite(crystals, "Crystal" + i)); });
			GameObject plate = Go("PausePlate", h);
			gm.PauseButton = Add<PauseButton>(Button(plate, "PauseButton", "II"), p => { p.GameController = gm; p.Char = c; });
			// The pause screen shows the paused plate and its buttons; the 3-2-1 count on resuming is on the HUD.
			UIPanel pause = gm.PauseGUI = Panel("PauseGUI", ui, false);
			GameObject count = Go("CountPlate", h);
			// A single ResumePlate reaches both panels. Its count label and the pause plate are on
			// the HUD, while its paused sprite and label are built on the pause panel.
			gm.CountPlate = Add<ResumePlate>(count, r => {
				r.GameGUI = h; r.gamemaster = gm; r.PausePlate = plate; r.CountLabel = Label(count, "Count");
				r.PauseSprite = Sprite(pause.gameObject, "PauseSprite", "paused"); r.PauseLabel = Label(pause.gameObject, "PauseLabel", "PAUSED");
			});
			// Both pause-screen buttons get the pause panel they belong to.
			Add<ResumeButton>(Button(pause.gameObject, "ResumeButton", "Resume"), r => r.PausePanel = pause);
			Add<QuitRunButton>(Button(pause.gameObject, "QuitRunButton", "Quit Run"), q => q.PausePanel = pause);

			// Equip bar in the starting area: potions, outfits, trinkets.
			UIPanel equip = gm.EquipGUI = Panel("EquipGUI", ui, false);
			// Walks the enum from 0 up to the MAX sentinel, which gets no button of its own, so
			// there is one button per potion type, named "Equip" plus the value's name.
			for (PotionManager.PotionTypes p = 0; p < PotionManager.PotionTypes.MAX; p++) {
				GameObject b = Button(equip.gameObject, "Equip" + p);
				// A for loop has one variable for all its passes. This copy gives each lambda its
				// own value; without it, a lambda run after the loop would read MAX.
				PotionManager.PotionTypes type = p;
				// The "Checkbox" child is the mark that Game.State finds by name to print [x] or [
				// ] for this button.
				Add<EquipPotionButton>(b, e => { e.PotionType = type; e.Checkbox = Go("Checkbox", b); e.QuantityLabel = Label(b, "Quantity"); });
			}
			for (SkinManager.SkinTypes s = 0; s < SkinManager.SkinTypes.Max; s++) {
				GameObject b = Button(equip.gameObject, "Equip" + s);
				// The same per-pass copy as for potions, here for outfits.
				SkinManager.SkinTypes type = s;
				// The icon sprite's name is the lowercased enum name.
				Add<EquipSkinCheckbox>(b, e => { e.SkinType = type; e.Checkbox = Go("Checkbox", b); e.Sprite = Sprite(b, "Icon", type.ToString().ToLower()); });
			}
			for (TrinketManager.TrinketType t = 0; t < TrinketManager.TrinketType.Max; t++) {
				GameObject b = Button(equip.gameObject, "Equip" + t);
				// The same per-pass copy, for trinkets.
				TrinketManager.TrinketType type = t;
				Add<EquipTrinketCheckbox>(b, e => { e.trinketType = type; e.Checkbox = Go("Checkbox", b); e.Sprite = Sprite(b, "Icon", type.ToString().ToLower()); });
			}
			GameObject potionLabel = Go("PotionLabel", ui);
			// The potion label sits under the UI root, outside the equip panel, and is handed to
			// the potion manager.
			potionManager.PotionLabel = Add<PotionLabelPanel>(potionLabel, p => p.PotionLabel = Label(potionLabel, "Label"));

			// The menus, seen through the menu camera.
			UIPanel main = gm.MainMenuGUI = Panel("MainMenuGUI", ui, true);
			UIPanel store = gm.StoreGUI = Panel("StoreGUI", ui, false), gameOver = gm.GameOverGUI = Panel("GameOverGUI", ui, false),
				postRun = gm.PostRunFeatsGUI = Panel("PostRunFeatsGUI", ui, false), feats = Panel("FeatsGUI", ui, false),
				options = Panel("OptionsGUI", ui, false), credits = Panel("CreditsGUI", ui, false), vault = Panel("VaultGUI", ui, false),
				news = Panel("NewsGUI", ui, true), getLoot = Panel("GetLootGUI", ui, false), fallback = Panel("GetLootFallbackGUI", ui, false);
			// Puts every menu panel on MenuLayer. BuildCameras leaves that layer out of the game
			// camera's mask and puts it in the menu camera's, and Game.Screen decides what is
			// shown from the enabled cameras' masks.
			foreach (UIPanel p in new[] { main, store, gameOver, postRun, feats, options, credits, vault, news, getLoot, fallback }) p.gameObject.layer = MenuLayer;
			GameObject m = main.gameObject;
			GameObject newsButton = SubButton(m, "NewsButton", "News", main, news).gameObject;
			// The News button scales to 1.2 over 0.5 s and back, repeating without end.
			Tween(newsButton, iTweenEvent.TweenType.ScaleTo, "scale", new Vector3(1.2f, 1.2f, 1f), "time", 0.5f, "looptype", "pingPong");
			Add<MainMenuGUI>(m, mm => mm.NewsButton = newsButton);
			// Play sends OnRunAgainClicked to the menu camera, the same message that Run Again
			// sends on the game-over panel.
			Add<UIEscapeAsClick>(MessageButton(m, "PlayButton", "Play", menuCam, "OnRunAgainClicked"));
			BuyBadge(SubButton(m, "StoreButton", "Store", main, store).gameObject);
			SubButton(m, "FeatsButton", "Feats", main, feats);
			SubButton(m, "OptionsButton", "Options", main, options);
			SubButton(m, "CreditsButton", "Credits", main, credits);
			SubButton(m, "VaultButton", "Treasure Vault", main, vault);
			Bugs(ui, m);

			GameObject go = gameOver.gameObject;
			// Builds four labels, RunScore, RunDistance, RunLoot and RunBooster. Each reads its
			// own source from the knight.
			foreach (SetRunValues.ValueSource v in new[] { SetRunValues.ValueSource.Score, SetRunValues.ValueSource.Distance, SetRunValues.ValueSource.Loot, SetRunValues.ValueSource.Booster })
				Add<SetRunValues>(Label(go, "Run" + v).gameObject, s => { s.Char = c; s.Source = v; });
			// Run Again also leaves the game-over panel for the main menu, as the Menu button does (the next run's end shows it anew).
			Add<EnableSubGUI>(Add<UIEscapeAsClick>(MessageButton(go, "RunAgainButton", "Run Again", menuCam, "OnRunAgainClicked")).gameObject, e => { e.MyPanel = gameOver; e.SubPanel = main; });
			BuyBadge(SubButton(go, "StoreButton", "Store", gameOver, store).gameObject);
			SubButton(go, "MainMenuButton", "Menu", gameOver, main);
			Add<LootBoosterQuestionButton>(Button(go, "LootBoosterButton", "?"));
			// Each list has three entries, the same count as the bugs that Bugs puts in BugList.
			// The main menu's BugRequester gets the same lists.
			Add<BugRequester>(go, b => { b.ShouldFlyIn = List(true, false, true); b.ShouldFlyOut = List(true, false, true); });
			SidePanels(ui);

			BuildPostRun(postRun, gameOver);
			BuildStoreGui(store, getLoot, main);
			BuildGetLoot(getLoot, fallback, store);
			BuildFeats(feats, main);
			BuildOptions(options, main);
			GameObject cr = Go("Credits", credits.gameObject);
			Add<UITable>(cr);
			// The credits table gets three label prefabs, each built by CreditLabel at 20 times
			// scale.
			Add<Credits>(cr, k => { k.Header = CreditLabel("credits_header"); k.Label = CreditLabel("credits_label"); k.LabelMajor = CreditLabel("credits_label_major"); });
			Back(credits, main);
			BuildVault(vault, main);
			BuildNews(news, main);

			// Banners and effects over the game.
			UIPanel tut = gm.TutorialPanel = Panel("TutorialPanel", ui, true);
			// The Web hints are keyboard versions of the swipe hints (arrow keys, up, down). The
			// script receives each hint as its whole object, not just its label.
			tutorialManager.TutorialPanel = Add<TutorialPanel>(tut.gameObject, t => {
				t.SwipeRight = Swipe(tut, "SwipeRight", SwipeSprite.SwipeDirection.Right); t.SwipeLeft = Swipe(tut, "SwipeLeft", SwipeSprite.SwipeDirection.Left);
				t.SwipeUp = Swipe(tut, "SwipeUp", SwipeSprite.SwipeDirection.Up); t.SwipeDown = Swipe(tut, "SwipeDown", SwipeSprite.SwipeDirection.Down);
				t.ChangeLanes = Hint(tut, "ChangeLanes", "Swipe left or right to change lanes!"); t.Loot = Hint(tut, "Loot", "Grab the loot!");
				t.Jump = Hint(tut, "Jump", "Swipe up to jump!"); t.Slide = Hint(tut, "Slide", "Swipe down to slide!");
				t.Sword = Hint(tut, "Sword", "Swords smash critters!"); t.Shield = Hint(tut, "Shield", "Shields smash obstacles!");
				t.Luck = Hint(tut, "Luck", "Good luck, knight!"); t.Turn = Hint(tut, "Turn", "Swipe to turn at corners!");
				t.AvoidTraps = Hint(tut, "AvoidTraps", "Avoid the traps!");
				t.WebChangeLanes = Hint(tut, "WebChangeLanes", "Use the arrow keys to change lanes!"); t.WebSlide = Hint(tut, "WebSlide", "Press down to slide!");
				t.WebJump = Hint(tut, "WebJump", "Press up to jump!"); t.WebTurn = Hint(tut, "WebTurn", "Press left or right to turn!");
			});
			// Holds the banner for 3 s. Extend moves the offset by -60 and retract by +60, so a
			// full show ends where it began (-60 + 60 = 0). The tween ends call FinishExtend and
			// FinishRetract.
			gm.GoalsPanel = Banner<ObjectivePanel, ObjectiveOffset>(ui, "GoalsPanel", (p, o) => {
				o.objectivepanel = p; p.offset = o.gameObject; p.DurationToShow = 3f;
				p.mypanel = AchievementRow(Go("AchievementPanel", o.gameObject)); p.LootRewardLabel = Label(o.gameObject, "LootReward");
				p.extendtween = Slide(o.gameObject, -60f, "FinishExtend"); p.retracttween = Slide(o.gameObject, 60f, "FinishRetract");
			});
			// Built like the goals banner, plus a ChallengeComplete part with its BonusLoot label.
			// The GameMaster keeps the banner's UIPanel rather than the script that Banner
			// returns.
			gm.MidRunAchievementPanel = Banner<MidRunAchievement, MidRunOffset>(ui, "MidRunAchievement", (p, o) => {
				o.midrunpanel = p; p.offset = o.gameObject; p.DurationToShow = 3f;
				p.mypanel = AchievementRow(Go("AchievementPanel", o.gameObject));
				p.ChallengeCompletePanel = Go("ChallengeComplete", o.gameObject);
				p.DoubleLootText = Label(p.ChallengeCompletePanel, "BonusLoot");
				p.extendtween = Slide(o.gameObject, -60f, "FinishExtend"); p.retracttween = Slide(o.gameObject, 60f, "FinishRetract");
			}).GetComponent<UIPanel>();
			GameObject fanfare = Go("CollectibleFanfare", ui);
			Add<CollectibleFanfare>(fanfare, f => {
				f.CollectibleOffset = Go("CollectibleOffset", fanfare);
				// The offset rises 1 unit in local space over 1 s.
				Tween(f.CollectibleOffset, iTweenEvent.TweenType.MoveBy, "amount", new Vector3(0f, 1f, 0f), "time", 1f, "islocal", true);
				// Adds prefabs in enum order from 0, so CollectiblePrefabs[i] is the one for
				// collectible type i, named "fanfare_" plus the lowercased type.
				for (Collectible.CollectibleType t = 0; t < Collectible.CollectibleType.Max; t++) f.CollectiblePrefabs.Add(Prefab("fanfare_" + t.ToString().ToLower()));
				f.DestroyEffect = Prefab("fanfare_poof"); f.SpotLight = Prefab("fanfare_spotlight"); f.UIGlow = Prefab("fanfare_glow"); f.Duration = 3f;
			});
			GameObject proc = Go("ProcPanel", ui);
			Add<ProcPanel>(proc, p => { p.Container = Go("Container", proc); p.Label = Label(p.Container, "Label"); });

			// Dialogs: anchors, the click shield, the dialog prefabs.
			DialogManager dm = dialogManager;
			// Dialogs and edit dialogs get their own anchor children under the UI root.
			dm.DialogAnchor = Child<UIAnchor>(ui, "DialogAnchor");
			dm.EditAnchor = Child<UIAnchor>(ui, "EditAnchor");
			dm.ClickShieldPanel = Panel("ClickShield", ui, false);
			// A 100000-unit square collider covers the shield panel. Game.Screen skips a panel's
			// own collider when it lists buttons.
			Box(dm.ClickShieldPanel.gameObject, Vector3.zero, new Vector3(100000f, 100000f, 1f));
			// A single button prefab serves the plain, edit and ad dialogs.
			DialogBoxButton button = DialogButton(Prefab("DialogButton"));
			dm.DialogBoxPrefab = DialogPrefab<DialogBox>("DialogBox", button);
			EditDialogBox edit = DialogPrefab<EditDialogBox>("EditDialogBox", button);
			edit.InputBox = Go("InputBox", edit.gameObject);
			// The input box gets its own 400 by 200 collider, apart from the dialog's buttons.
			Box(edit.InputBox, Vector3.zero, new Vector3(400f, 200f, 1f));
			edit.InputLabel = Label(edit.InputBox, "Input");
			edit.InputBG = Sprite(edit.InputBox, "InputBackground");
			edit.TwitterLogo = Sprite(edit.gameObject, "TwitterLogo", "twitter_logo");
			dm.EditDialogBoxPrefab = edit;
			dm.TempleRunAdBoxPrefab = AdPrefab("PromoAd1", "Our Other Game", "Another game of ours. Free to play!", button);
			dm.TinyHeroesAdBoxPrefab = AdPrefab("PromoAd2", "Our Next Game", "Coming soon from us. Free to play!", button);
			// The menu's screens are on the menu layer all through; the dialogs and the shield behind them on the dialog layer.
			foreach (Transform t in ui.transform) if (t.gameObject.layer == MenuLayer) SetLayer(t.gameObject, MenuLayer);
			// These parts go to DialogLayer, which the menu camera's mask includes.
			foreach (Component d in new Component[] { button, dm.DialogBoxPrefab, edit, dm.TempleRunAdBoxPrefab, dm.TinyHeroesAdBoxPrefab, dm.ClickShieldPanel })
				SetLayer(d.gameObject, DialogLayer);
		}

		// ---- pieces of the screens ----

		// The badge on a store button showing how many things the loot can buy (bounces when there are some).
		static void BuyBadge(GameObject button) {
			GameObject badge = Go("BuyBadge", button);
			Add<SetNumBuyables>(badge, s => s.label = Label(Go("Count", badge), "Label"));
			// The badge springs from 0.2 scale to its own size over 0.5 s.
			Tween(badge, iTweenEvent.TweenType.ScaleFrom, "scale", new Vector3(0.2f, 0.2f, 1f), "time", 0.5f, "easetype", "spring");
		}
		static void Back(UIPanel panel, UIPanel to) {
			// UIEscapeAsClick goes on every Back button, as on Play and Run Again.
			Add<UIEscapeAsClick>(SubButton(panel.gameObject, "BackButton", "Back", panel, to).gameObject);
		}
		static GameObject Hint(UIPanel panel, string name, string text) {
			GameObject h = Go(name, panel.gameObject);
			Label(h, "Label", text);
			// Returns the whole hint object, with its TweenScale, rather than the label.
			Add<TweenScale>(h);
			return h;
		}
		static GameObject Swipe(UIPanel panel, string name, SwipeSprite.SwipeDirection dir) {
			GameObject s = Go(name, panel.gameObject);
			Add<SwipeSprite>(s, k => k.Direction = dir);
			Sprite(s, "Finger", "swipe_finger");
			return s;
		}
		// A slide-in banner: the panel's script on a panel object, its tween-end handler on the moving offset under it.
		static T Banner<T, TOffset>(GameObject ui, string name, Action<T, TOffset> wire) where T : MonoBehaviour where TOffset : MonoBehaviour {
			GameObject b = Go(name, ui);
			Add<UIPanel>(b);
			T panel = Add<T>(b);
			wire(panel, Child<TOffset>(b, "offset"));
			return panel;
		}
		static iTweenEvent Slide(GameObject go, float y, string onComplete) {
			// Moves the object by y in local space over 0.5 s, then sends onComplete. Callers pair
			// the moves so they cancel out: -60 with +60, and 80 with -80.
			return Tween(go, iTweenEvent.TweenType.MoveBy, "amount", new Vector3(0f, y, 0f), "time", 0.5f, "islocal", true, "oncomplete", onComplete);
		}
		// An achievement's row (banners, feats screens): the AchievementPanel on row, with its labels and sprites.
		static AchievementPanel AchievementRow(GameObject row) {
			return Add<AchievementPanel>(row, a => {
				a.NameLabel = Label(row, "Name"); a.DescriptionLabel = Label(row, "Description");
				a.AchievementIcon = Sprite(row, "Icon"); a.BackgroundSprite = Sprite(row, "Background", "achievement_bg");
			});
		}
		static UILabel CreditLabel(string name) {
			GameObject p = Prefab(name);
			// Scales the label prefab by 20 in x and y, leaving z at 1, and returns the UILabel
			// added to it.
			p.transform.localScale = new Vector3(20f, 20f, 1f);
			return Add<UILabel>(p);
		}

		// The slide-out panels of the video replay and the free-loot offer wall.
		static void SidePanels(GameObject ui) {
			// This panel is created on MenuLayer. The free-loot panel below is created without a
			// layer argument.
			GameObject p = Go("EveryplayPanel", ui, default(Vector3), MenuLayer);
			EveryplayPanel panel = Add<EveryplayPanel>(p);
			// The buttons are clickable once their panel has slid out (the tweens' ends enable them).
			panel.EveryplayButton = Add<EveryplayButton>(Button(p, "EveryplayButton", "Watch Replay"));
			// The collider is off when built; per the comment above, EnableButton at the end of
			// the extend tween turns it on.
			panel.EveryplayButton.collider.enabled = false;
			panel.extendTween = Slide(p, 80f, "EnableButton");
			panel.retractTween = Slide(p, -80f, "DisableButton");
			// The master keeps both side panels.
			master.everyplayPanel = panel;
			GameObject f = Go("FreeLootOfferPanel", ui);
			FreeLootOfferPanel offer = Add<FreeLootOfferPanel>(f);
			offer.freeLootButton = Add<FreeLootOfferButton>(Button(f, "FreeLootButton", "Free Loot!"));
			offer.freeLootButton.collider.enabled = false;
			offer.extendTween = Slide(f, 80f, "EnableButton");
			offer.retractTween = Slide(f, -80f, "DisableButton");
			master.freeLootOfferPanel = offer;
		}

		// The social bugs that fly onto the menu; squashing one opens the share dialog.
		static void Bugs(GameObject ui, GameObject main) {
			// The bugs sit 200 units apart at x = -200, 0 and 200.
			GameObject bugs = Go("SocialBugs", ui, default(Vector3), MenuLayer);
			ButtonBug twitter = Bug<TwitterBug>(bugs, "TwitterBug", -200f), gameCenter = Bug<GameCenterBug>(bugs, "GameCenterBug", 0f);
			FacebookBug facebook = Bug<FacebookBug>(bugs, "FacebookBug", 200f);
			// The Facebook bug gets the Twitter bug as its MasterBug.
			facebook.MasterBug = twitter;
			// BugList holds the bugs in the order Twitter, Game Center, Facebook.
			bugController.BugList = List(twitter, gameCenter, facebook);
			Add<BugRequester>(main, b => { b.ShouldFlyIn = List(true, false, true); b.ShouldFlyOut = List(true, false, true); });
		}
		static T Bug<T>(GameObject ui, string name, float x) where T : ButtonBug {
			GameObject b = Button(ui, name);
			// The bug starts inactive.
			b.active = false;
			return Add<T>(b, k => {
				k.InitialPos = new Vector3(x, 400f, 0f);
				k.BugVis = Go("BugVis", b);
				Anim(k.BugVis, "landing:1", "idle:2", "idle wing flap:2", "walk cycle:0.5", "squash:0.5");
				// Each bug starts at (x, 400) and flies in to (x, 200), calling "landed". Flying
				// out returns it to (x, 400), and falling moves it by -400, so from y = 200 it
				// ends at y = -200. Both of those end with "disappear".
				k.FlyInTween = Tween(b, iTweenEvent.TweenType.MoveTo, "position", new Vector3(x, 200f, 0f), "islocal", true, "time", 1f, "oncomplete", "landed");
				k.FlyOutTween = Tween(b, iTweenEvent.TweenType.MoveTo, "position", new Vector3(x, 400f, 0f), "islocal", true, "time", 1f, "oncomplete", "disappear");
				k.FallTween = Tween(b, iTweenEvent.TweenType.MoveBy, "amount", new Vector3(0f, -400f, 0f), "islocal", true, "time", 1f, "oncomplete", "disappear");
				k.WalkSound = Audio(b, "bug_walk");
				k.SplatPrefab = Prefab("bug_splat");
				// The splat prefab's SplatFade gets the splat mesh's object.
				Add<SplatFade>(k.SplatPrefab, s => s.Vis = Mesh(k.SplatPrefab, "splat").gameObject);
			});
		}

		// ---- dialog prefabs ----

		static DialogBoxButton DialogButton(GameObject p) {
			// The collider and the background sprite are both 200 by 40, so the touch area matches
			// the drawn button.
			Box(p, Vector3.zero, new Vector3(200f, 40f, 1f));
			return Add<DialogBoxButton>(p, b => { b.Label = Label(p, "Label"); b.Sprite = Sprite(p, "Background", "button"); b.Sprite.transform.localScale = new Vector3(200f, 40f, 1f); });
		}
		static T DialogPrefab<T>(string name, DialogBoxButton button) where T : DialogBox {
			GameObject p = Prefab(name);
			Add<UIPanel>(p);
			// Each dialog prefab has its own UIPanel and shares the single button prefab. Its
			// Background, Header and Body children are named the same for every dialog type.
			return Add<T>(p, d => {
				d.ButtonPrefab = button;
				d.BackgroundSprite = Child<UISlicedSprite>(p, "Background");
				d.HeaderLabel = Label(p, "Header");
				d.BodyLabel = Label(p, "Body");
			});
		}
		static AdDialogBox AdPrefab(string name, string header, string body, DialogBoxButton button) {
			AdDialogBox ad = DialogPrefab<AdDialogBox>(name, button);
			// The texts are set after DialogPrefab returns, once the header and body labels exist.
			ad.HeaderLabel.text = header;
			ad.BodyLabel.text = body;
			// The background sprite is named after the lowercased prefab name, for example
			// "promoad1" for "PromoAd1".
			ad.AdBackground = Sprite(ad.gameObject, "AdBackground", name.ToLower());
			// Both ad buttons are built by DialogButton on new children of the ad, so each gets
			// the 200 by 40 collider and sprite.
			ad.DismissButton = DialogButton(Go("NoThanks", ad.gameObject));
			ad.DismissButton.Label.text = "No thanks";
			ad.GetAppButton = DialogButton(Go("GetIt", ad.gameObject));
			ad.GetAppButton.Label.text = "Get it!";
			return ad;
		}
	}
}
