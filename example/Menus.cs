// The menu's sub-panels (store, get loot, feats, post-run feats, options, treasure vault, news) and the row prefabs their
// scripts instantiate and fill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	internal static partial class Scenes {
		// A scrolling list: a clipped draggable panel holding a table.
		static UITable ScrollTable(GameObject panel, string table, out UIDraggablePanel scroller) {
			// The scroller sits between the panel and the table, so the table scrolls inside the
			// clipped area instead of the whole panel moving.
			GameObject s = Go("Scroller", panel);
			// In NGUI, clipRange is centre x, centre y, width and height. This gives a 600 by 500
			// window centred 250 below the scroller, so it spans y 0 to -500.
			Add<UIPanel>(s, p => p.clipRange = new Vector4(0f, -250f, 600f, 500f));
			// The draggable panel is handed out through scroller so each caller can store it in
			// its own GUI field. Only the table is returned.
			scroller = Add<UIDraggablePanel>(s);
			return Child<UITable>(s, table);
		}
		/// <summary>
		/// Builds the panel's loot total label. The LootLabel component on the label's object is
		/// what drives it.
		/// </summary>
		static UILabel LootTotal(GameObject panel) {
			UILabel l = Label(panel, "TotalLoot");
			Add<LootLabel>(l.gameObject);
			return l;
		}

		// A store or loot row: name and icon, a collapsed part to expand it, an expanded part with the description, the cost
		// and the buy button.
		sealed class Row { internal GameObject Root, Collapsed, Expanded, Cost, Buy; internal UILabel Name, Description, Price; internal UISprite Icon, Coin; }
		/// <summary>
		/// With buyWhenExpanded true, the "Buy" button sits in BuyHolder under Expanded and appears
		/// only with the expanded part. With false (loot rows), a "Get" button goes on the root and
		/// shows in both states.
		/// </summary>
		static Row StoreRow(string name, bool buyWhenExpanded = true) {
			Row r = new Row();
			r.Root = Prefab(name);
			r.Name = Label(r.Root, "Name");
			r.Icon = Sprite(r.Root, "Icon");
			// The collapsed part gets Expand true and the expanded part false, so a click on
			// either part asks for the other state.
			r.Collapsed = Toggle(r.Root, "Collapsed", true);
			r.Expanded = Toggle(r.Root, "Expanded", false);
			r.Description = Label(r.Expanded, "Description");
			r.Cost = Go("Cost", r.Expanded);
			r.Price = Label(r.Cost, "Price");
			r.Coin = Sprite(r.Cost, "Coin", "coin");
			r.Buy = buyWhenExpanded ? Button(Go("BuyHolder", r.Expanded), "BuyButton", "Buy") : Button(r.Root, "BuyButton", "Get");
			return r;
		}
		/// <summary>
		/// Each toggle is also a drag contents, so dragging on a toggle part scrolls the list as
		/// well as the row root.
		/// </summary>
		static GameObject Toggle(GameObject parent, string name, bool expand) {
			GameObject t = Button(parent, name);
			Add<UIDragPanelContents>(t);
			Add<ExpandToggle>(t, e => e.Expand = expand);
			return t;
		}

		/// <summary>
		/// Builds the store panel: the scrolling item table with its section headers, one prefab
		/// per kind of store row wired to its item script, the two callout banners, and buttons to
		/// get loot and go back to main.
		/// </summary>
		static void BuildStoreGui(UIPanel panel, UIPanel getLoot, UIPanel main) {
			GameObject p = panel.gameObject;
			StoreGUI gui = Add<StoreGUI>(p);
			gui.ItemTable = ScrollTable(p, "ItemTable", out gui.Scroller);
			// Each header label is named by the full string, while its text drops the first five
			// characters and "Label". For example, "aa00 UpgradesLabel" gets the name as is and
			// the text "Upgrades".
			foreach (string section in new[] { "aa00 UpgradesLabel", "bb00 PotionsLabel", "bc00 TrinketsLabel", "cc00 SkinsLabel" })
				Label(gui.ItemTable.gameObject, section, section.Substring(5).Replace("Label", ""));
			gui.TotalLoot = LootTotal(p);

			Row u = StoreRow("UpgradeItem");
			gui.UpgradePrefab = u.Root;
			// The lambda wires the shared row parts into the item's own fields and adds a
			// buy-button script on the row's buy button.
			Add<UpgradeItem>(u.Root, i => {
				i.UpgradeSprite = u.Icon; i.UpgradeName = u.Name; i.UpgradeDescription = u.Description; i.UpgradeCost = u.Price; i.CoinSprite = u.Coin;
				i.UpgradeButton = Add<BuyUpgradeButton>(u.Buy); i.Collapsed = u.Collapsed; i.Expanded = u.Expanded;
				i.GemHolder = Go("Gems", u.Root);
				// The bound is inclusive, so seven gems are made, gem0 through gem6, all using the
				// same upgrade_gem sprite.
				for (int g = 0; g <= 6; g++) Sprite(i.GemHolder, "gem" + g, "upgrade_gem");
			});
			Row po = StoreRow("PotionItem");
			gui.PotionPrefab = po.Root;
			Add<PotionItem>(po.Root, i => {
				i.PotionSprite = po.Icon; i.PotionName = po.Name; i.PotionDescription = po.Description; i.PotionCost = po.Price;
				i.BuyButton = Add<BuyPotionButton>(po.Buy); i.Collapsed = po.Collapsed; i.Expanded = po.Expanded;
				i.quantity = Go("Quantity", po.Root); i.quantityLabel = Label(i.quantity, "Label");
			});
			Row sk = StoreRow("SkinStoreItem");
			gui.SkinStoreItemPrefab = sk.Root;
			SkinStoreItem skin = Add<SkinStoreItem>(sk.Root, i => {
				i.SkinSprite = sk.Icon; i.SkinName = sk.Name; i.SkinDescription = sk.Description; i.SkinCost = sk.Price;
				// Skin and trinket rows keep the cost section and an "Owned!" section side by side
				// in the expanded part.
				i.Collapsed = sk.Collapsed; i.Expanded = sk.Expanded; i.CostSection = sk.Cost; i.OwnedSection = Owned(sk.Expanded);
			});
			// The buy button is added once Add has returned the SkinStoreItem, so skinGUI can
			// point back to that component.
			skin.BuyButton = Add<BuySkinButton>(sk.Buy, b => b.skinGUI = skin);
			Row tr = StoreRow("TrinketItem");
			gui.TrinketStoreItemPrefab = tr.Root;
			Add<TrinketItem>(tr.Root, i => {
				i.TrinketSprite = tr.Icon; i.TrinketName = tr.Name; i.TrinketDescription = tr.Description; i.TrinketCost = tr.Price;
				i.BuyButton = Add<BuyTrinketButton>(tr.Buy); i.Collapsed = tr.Collapsed; i.Expanded = tr.Expanded;
				i.CostSection = tr.Cost; i.OwnedSection = Owned(tr.Expanded);
			});
			// Only the four row prefabs are moved to the menu layer here.
			foreach (Row row in new[] { u, po, sk, tr }) SetLayer(row.Root, MenuLayer);

			// The two banners: slot 1 the offer wall, slot 2 a random bundle or pack (sized from the banner atlas).
			UIAtlas atlas = Child<UIAtlas>(p, "BannerAtlas");
			// Every callout type whose icon name is not empty gets a 300 by 80 entry in the banner
			// atlas. Types with an empty name are skipped, so no blank sprite is added.
			foreach (StoreCalloutButton.CalloutType t in Enum.GetValues(typeof(StoreCalloutButton.CalloutType))) {
				string sprite = StoreCalloutButton.GetIconForType(t);
				if (sprite.Length > 0) atlas.spriteList.Add(new UIAtlas.Sprite { name = sprite, outer = new Rect(0f, 0f, 300f, 80f) });
			}
			for (int i = 1; i <= 2; i++) {
				GameObject callout = Go("Callout " + i, p);
				// The holder's StoreCalloutButton owns the "Graphic" sliced sprite. Its atlas is
				// set on the next line, once Add has returned with ButtonGraphic filled in.
				StoreCalloutButton cb = Add<StoreCalloutButton>(callout, k => k.ButtonGraphic = Child<UISlicedSprite>(callout, "Graphic"));
				cb.ButtonGraphic.atlas = atlas;
				// A second StoreCalloutButton sits on the clickable child, and its myPanel links
				// it to the holder's instance.
				Add<StoreCalloutButton>(Button(callout, "Button"), k => k.myPanel = cb);
			}
			SubButton(p, "GetLootButton", "Get Loot", panel, getLoot);
			Back(panel, main);
		}
		/// <summary>
		/// Adds an "Owned!" section under the given parent. Callers store it beside the cost
		/// section in the same expanded part.
		/// </summary>
		static GameObject Owned(GameObject parent) {
			GameObject o = Go("Owned", parent);
			Label(o, "Label", "Owned!");
			return o;
		}

		/// <summary>
		/// Builds the get-loot panel and its fallback. The GUI is also stored on master, and it
		/// gets a table of paid rows plus three free row prefabs and a restore-purchases button.
		/// The fallback panel gets its own message and a way back to the store.
		/// </summary>
		static void BuildGetLoot(UIPanel panel, UIPanel fallback, UIPanel store) {
			GameObject p = panel.gameObject;
			GetLootGUI gui = master.GetLootGUI = Add<GetLootGUI>(p);
			gui.GetLootItemTable = ScrollTable(p, "LootTable", out gui.Scroller);
			// The panel to drag is the same draggable panel that ScrollTable created.
			gui.PanelToDrag = gui.Scroller;
			gui.FallbackPanel = fallback;
			gui.LootItemPrefab = LootRow("GetLootItem");
			gui.FacebookItemPrefab = FreeLootRow("FacebookLootItem", "Like us on Facebook");
			gui.TwitterItemPrefab = FreeLootRow("TwitterLootItem", "Follow us on Twitter");
			gui.OfferWallItemPrefab = FreeLootRow("OfferWallItem", "Free coin offers");
			// Unlike the store, this total label is not kept in any field.
			LootTotal(p);
			Add<RestorePurchasesButton>(Button(p, "RestorePurchasesButton", "Restore Purchases"));
			Back(panel, store);
			Label(fallback.gameObject, "Message", "The store can't be reached right now.");
			Back(fallback, store);
		}
		static GameObject LootRow(string name) {
			// Passing false puts the "Get" button on the row root, so it can be pressed without
			// expanding the row.
			Row r = StoreRow(name, false);
			Add<UIDragPanelContents>(r.Root);
			Add<GetLootItem>(r.Root, i => {
				i.AmountLabel = r.Name; i.CostLabel = r.Price; i.icon = r.Icon; i.Description = r.Description;
				// GetComponent finds the drag contents added on the root above, not those on the
				// toggles.
				i.BuyLootButton = Add<BuyLootButton>(r.Buy); i.DragPanel = r.Root.GetComponent<UIDragPanelContents>();
				i.Collapsed = r.Collapsed; i.Expanded = r.Expanded;
			});
			SetLayer(r.Root, MenuLayer);
			return r.Root;
		}

		// A free row (like, follow, offer wall): it says what it offers and never expands; the amount is filled in by SetUp.
		static GameObject FreeLootRow(string name, string what) {
			GameObject r = Prefab(name);
			Add<UIDragPanelContents>(r);
			Label(r, "Offer", what);
			Add<GetLootItem>(r, i => {
				// The icon sprite is named after the lowercased prefab name, for example
				// "FacebookLootItem" gives "facebooklootitem". Collapsed and Expanded stay unset
				// for these rows.
				i.AmountLabel = Label(r, "Name"); i.icon = Sprite(r, "Icon", name.ToLower());
				i.BuyLootButton = Add<BuyLootButton>(Button(r, "BuyButton", "Get")); i.DragPanel = r.GetComponent<UIDragPanelContents>();
			});
			SetLayer(r, MenuLayer);
			return r;
		}

		/// <summary>
		/// Builds the feats panel: the achievement scroll table, an achievement row prefab and a
		/// stats prefab whose labels StatsGUI fills.
		/// </summary>
		static void BuildFeats(UIPanel panel, UIPanel main) {
			GameObject p = panel.gameObject;
			FeatsGUI gui = Add<FeatsGUI>(p);
			gui.AchievementsTable = ScrollTable(p, "AchievementsTable", out gui.FeatsScroll);
			// Each call makes a separate prefab, so feats and post-run feats do not share a row
			// object.
			gui.AchievementPrefab = RowPrefab();
			GameObject stats = gui.StatsPrefab = Prefab("StatsPanel");
			Add<UIDragPanelContents>(stats);
			Add<StatsGUI>(stats, s => {
				s.HighScore = Label(stats, "HighScore"); s.BestDistance = Label(stats, "BestDistance"); s.TotalDistance = Label(stats, "TotalDistance");
				s.BestLoot = Label(stats, "BestLoot"); s.TotalLoot = Label(stats, "TotalLoot");
			});
			Back(panel, main);
		}
		// An achievement row prefab (feats screen, post-run feats): the AchievementPanel on the row itself, with its drag contents.
		static GameObject RowPrefab() {
			GameObject p = Prefab("AchievementRow");
			Add<UIDragPanelContents>(p);
			AchievementRow(p);
			return p;
		}

		static void BuildPostRun(UIPanel panel, UIPanel gameOver) {
			GameObject p = panel.gameObject;
			PostRunFeatsGUI gui = Add<PostRunFeatsGUI>(p);
			gui.ContentsTable = ScrollTable(p, "Contents", out gui.FeatsScroll);
			// Both sub-tables are children of the scrolling contents table, so achievements and
			// collectables scroll together.
			gui.AchievementsTable = Child<UITable>(gui.ContentsTable.gameObject, "a Achievements");
			gui.CollectablesTable = Child<UITable>(gui.ContentsTable.gameObject, "b Collectables");
			gui.AchievementPrefab = RowPrefab();
			GameObject c = gui.CollectablePrefab = Prefab("CollectableRow");
			Add<UIDragPanelContents>(c);
			Add<CollectablePanel>(c, k => {
				k.NameLabel = Label(c, "Name"); k.DescriptionLabel = Label(c, "Description");
				k.CollectableIcon = Sprite(c, "Icon"); k.BackgroundSprite = Sprite(c, "Background", "collectable_bg");
			});
			// SubButton returns a component, and its gameObject gets UIEscapeAsClick.
			Add<UIEscapeAsClick>(SubButton(p, "ContinueButton", "Continue", panel, gameOver).gameObject);
		}

		static void BuildOptions(UIPanel panel, UIPanel main) {
			GameObject p = panel.gameObject;
			GameOptions options = Add<GameOptions>(p);
			// The checkbox and the sliders send changes by function name to eventReceiver. That
			// receiver is p, which holds the GameOptions added above.
			options.TutorialCheck = Add<UIPreMultAlphaCheckbox>(Button(p, "TutorialCheck", "Show Tutorial"), k => {
				k.eventReceiver = p; k.functionName = "OnTutorialActivate"; k.checkSprite = Sprite(k.gameObject, "Check", "checkmark");
			});
			options.SoundSlider = Slider(p, "SoundSlider", "OnSoundSliderChange");
			options.MusicSlider = Slider(p, "MusicSlider", "OnMusicSliderChange");
			options.SensitivitySlider = Slider(p, "SensitivitySlider", "OnSensitivitySliderChange");
			options.UserID = Label(p, "UserID");
			// The support mail, the user id reveal and the FPS counter are GameOptions on buttons named for them.
			Add<GameOptions>(Button(p, "userIdButton", "Support"));
			Add<GameOptions>(Button(p, "SecretButton", "?"));
			Add<GameOptions>(Button(p, "FPSButton", "FPS"));
			// ResetProgress gets an "Are you sure?" label on its own button and a reference to the
			// panel's main GameOptions.
			Add<ResetProgress>(Button(p, "ResetProgress", "Reset Progress"), r => { r.ConfirmText = Label(r.gameObject, "Confirm", "Are you sure?").gameObject; r.OptionsGUI = options; });
			Back(panel, main);
		}
		static UISlider Slider(GameObject parent, string name, string function) {
			// The slider's button text is its name without "Slider", for example "SoundSlider"
			// shows "Sound".
			return Add<UISlider>(Button(parent, name, name.Replace("Slider", "")), s => { s.eventReceiver = parent; s.functionName = function; });
		}

		static void BuildVault(UIPanel panel, UIPanel main) {
			GameObject p = panel.gameObject;
			VaultManager vm = Add<VaultManager>(p);
			// One button for each collectible type from 0 up to, but not including, Max. Each
			// button is named "Vault" plus the type name.
			for (Collectible.CollectibleType t = 0; t < Collectible.CollectibleType.Max; t++) {
				GameObject b = Button(p, "Vault" + t);
				Collectible.CollectibleType type = t;
				// TempleIdol and Tinypedia get their own icon subclasses. Every other type gets a
				// plain VaultIcon.
				VaultIcon icon = t == Collectible.CollectibleType.TempleIdol ? Add<TempleIdolVaultIcon>(b)
					: t == Collectible.CollectibleType.Tinypedia ? Add<TinypediaVaultIcon>(b) : Add<VaultIcon>(b);
				// Sprite names come from the lowercased type name, for example TempleIdol uses
				// "templeidol" and "templeidol_label".
				string sprite = t.ToString().ToLower();
				icon.MyType = type; icon.Label = Sprite(b, "Label", sprite + "_label"); icon.Icon = Sprite(b, "Icon", sprite); icon.EmptyIcon = Sprite(b, "Empty", "empty_slot");
				// IconList is filled in enum order, one icon per type.
				vm.IconList.Add(icon);
			}
			Add<VaultInfoText>(Label(p, "VaultInfo", "You have found $X of $Y treasures!").gameObject);
			Back(panel, main);
		}

		/// <summary>
		/// Builds the news panel: a scrolling news table and a news row prefab whose labels
		/// NewsItem fills. The panel starts shown and then hides itself.
		/// </summary>
		static void BuildNews(UIPanel panel, UIPanel main) {
			GameObject p = panel.gameObject;
			NewsPanel news = Add<NewsPanel>(p);
			news.NewsTable = ScrollTable(p, "NewsTable", out news.DraggablePanel);
			GameObject row = Prefab("NewsItem");
			Box(row, Vector3.zero, new Vector3(500f, 100f, 1f));
			Add<UIDragPanelContents>(row);
			// Here the prefab field holds the NewsItem component itself, not the row's GameObject
			// as in the other panels.
			news.NewsItemPrefab = Add<NewsItem>(row, n => {
				n.BackgroundSprite = Child<UISlicedSprite>(row, "Background");
				n.HeaderLabel = Label(row, "Header"); n.DateLabel = Label(row, "Date"); n.BodyLabel = Label(row, "Body");
			});
			SetLayer(row, MenuLayer);
			Back(panel, main);
			// Shown at load so that it hears the news arrive, then hidden (the game's StartDisabled).
			Add<StartDisabled>(p);
		}
	}
}
