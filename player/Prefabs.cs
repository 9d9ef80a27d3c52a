// The start's prefab table: the Resources paths the code instantiates, and under "Scenes/" the
// prefabs the scenes refer to, each built with the components and children its user expects.
using System;
using UnityEngine;
using static Scenes;

public static class Prefabs
{
	/// <summary>
	/// The order matters: the rig loop passes each name's result as the next call's second
	/// argument, and Bones[0] also names the root bone that every model piece's mesh points at.
	/// </summary>
	static readonly string[] Bones = { "bn_root01", "bn_spine01", "bn_spine02", "bn_neck01", "bn_head01" };
	static readonly string[] HeadBones = { "bn_eyeopen_R01", "bn_eyeclose_R01", "bn_eyeopen_L01", "bn_eyeclose_L01" };
	static readonly string[] Eyes = { "FemaleREye01", "FemaleREye02", "FemaleLEye01", "FemaleLEye02", "FemaleRPupil01", "FemaleLPupil01" };

	/// <summary>
	/// Each set call only stores a builder under its path; no object is made until that builder is
	/// invoked, and every invocation runs the whole lambda again.
	/// </summary>
	internal static void Register()
	{
		// The lambdas below capture loop variables. foreach variables and variables declared
		// inside a loop body are fresh on each pass, so each registered builder keeps its own
		// name.
		Action<string, Func<GameObject>> set = (path, build) => Host.Prefabs[path] = build;

		// Characters of the castle, and the fairy body every avatar is made on.
		foreach (string name in new string[] { "pfbGriselda", "pfbFaragonda", "pfbPalladium", "pfbWizGig" })
		{
			set("Prefabs/" + name, () => Character(name).gameObject);
		}
		set("Prefabs/pfbIntroRabbits", () => Figure("pfbIntroRabbits"));
		set("Prefabs/pfbFairy09", () =>
		{
			// The avatar component, its CharacterModel and its displayPrefab all sit on one
			// object, and displayPrefab points back at that same object.
			FairyAvatar f = Go("pfbFairy09").AddComponent<FairyAvatar>();
			f.Model = f.gameObject.AddComponent<CharacterModel>();
			f.displayPrefab = f.gameObject;
			return f.gameObject;
		});
		// The rig: an animator and the bones the avatar code looks up by name.
		set("Avatars/Models/Rig/FairyRig", () =>
		{
			GameObject rig = Go("FairyRig");
			rig.AddComponent<Animator>();
			// bone starts at the rig and is replaced by each Go result in turn. After the loop it
			// holds the result for bn_head01, and the head bones are passed that.
			GameObject bone = rig;
			foreach (string b in Bones)
				bone = Go(b, bone);
			foreach (string b in HeadBones)
				Go(b, bone);
			// Both wrists take the transform two parents above the bn_head01 result as their
			// second argument, not the last bone itself.
			Go("bn_wrist_R01", bone.transform.parent.parent.gameObject);
			Go("bn_wrist_L01", bone.transform.parent.parent.gameObject);
			return rig;
		});
		set("Avatars/Models/Eyes/Fairy_Eyes_5", () =>
		{
			GameObject eyes = Go("Fairy_Eyes_5");
			foreach (string e in Eyes)
				Add<MeshRenderer>(e, eyes);
			return eyes;
		});
		// The avatar's model pieces (textfiles/model_files: id,path): a mesh each, put on the rig by CharacterModel.
		TextAsset models = Resources.Load<TextAsset>("textfiles/model_files");
		// Without the text asset no model pieces are registered, and nothing reports it.
		if (models != null)
			foreach (string line in models.text.Split('\n'))
			{
				// Takes the text after the first comma, trimmed, which also drops a trailing
				// carriage return. For example "7,Avatars/Models/Hair01" gives
				// "Avatars/Models/Hair01". A line with no comma has IndexOf at -1, so the whole
				// line is taken, but the next check drops it.
				string path = line.Substring(line.IndexOf(',') + 1).Trim();
				// Blank lines, including the empty piece after a final newline, have no comma and
				// are skipped. A path already present is left alone, so the rig and eyes above are
				// not replaced. For a path listed twice, the first line wins.
				if (line.Contains(",") && !Host.Prefabs.ContainsKey(path))
					set(path, () =>
					{
						// The object is named after the last path segment: "Avatars/Models/Hair01"
						// gives "Hair01".
						GameObject m = Go(path.Substring(path.LastIndexOf('/') + 1));
						// The mesh's rootBone is the transform of the bn_root01 object made under
						// this piece, not the rig's own bone.
						Add<SkinnedMeshRenderer>("mesh", m).rootBone = Go(Bones[0], m).transform;
						return m;
					});
			}
		// Registers twelve paths, pfbWingsBelievix0 to 5 and pfbWingsBloomix0 to 5. b and m are
		// declared inside the body, so each lambda builds its own name.
		for (int h = 0; h < 6; h++)
		{
			string b = "pfbWingsBelievix" + h, m = "pfbWingsBloomix" + h;
			set("Avatars/Prefabs/WingsSimulatorRoom/" + b, () => Go(b));
			set("Avatars/Prefabs/WingsSimulatorRoom/" + m, () => Go(m));
		}

		// NGUI pieces the HUD and panels make copies of.
		set("UI/pfbPopupMessage", () =>
		{
			PopupMessage p = Add<PopupMessage>("pfbPopupMessage", null);
			p.m_TitleLabel = Label(p.gameObject, "lblTitle");
			p.m_TextLabel = Label(p.gameObject, "lblText");
			// Handler names are plain strings, so renaming a method on the component is not caught
			// by the compiler. The same holds for every Btn, EzBtn, EzRadio and EventDelegate call
			// here.
			Btn(p.gameObject, "btnOk", p, "btnOkPressed");
			return p.gameObject;
		});
		set("UI/pfbQuestEntry", () =>
		{
			UI_QuestEntry q = Add<UI_QuestEntry>("pfbQuestEntry", null);
			q.m_btnActionType = Btn(q.gameObject, "btnQuestAction", q, "ActionPressed");
			return q.gameObject;
		});
		set("UI/pfbStoryEntry", () =>
		{
			UI_StoryEntry s = Add<UI_StoryEntry>("pfbStoryEntry", null);
			Btn(s.gameObject, "btnReadStory", s, "ReadPressed");
			s.m_btnPlayMovie = Btn(s.gameObject, "btnPlayMovie", s, "PlayMoviePressed");
			return s.gameObject;
		});
		set("UI/pfbBagItem", () =>
		{
			UI_BagItem b = Add<UI_BagItem>("pfbBagItem", null);
			b.m_btnSell = Btn(b.gameObject, "btnSell", b, "SellPressed");
			// The gift button is given no target or method here; only its reference is kept.
			b.m_btnGift = Btn(b.gameObject, "btnGift", null, null);
			return b.gameObject;
		});
		set("UI/Social/pfbFriendEntry", () =>
		{
			GameObject f = Add<UISprite>("pfbFriendEntry", null).gameObject;
			Label(f, "lblTitle");
			Label(f, "lblSubtitle");
			Add<UISprite>("imgLocation", f);
			Btn(f, "btnViewProfile", null, null);
			return f;
		});
		set("UI/Social/objFriendsSpacer", () => Add<UISprite>("objFriendsSpacer", null).gameObject);
		set("UI/ScenePrefabs/popupAdvance", () =>
		{
			PopupAdvanceCraft p = Add<PopupAdvanceCraft>("popupAdvance", null);
			p.btnYes = Btn(p.gameObject, "btnAdvanceYes", p, "btnAdvancePressed").gameObject;
			Btn(p.gameObject, "btnAdvanceNo", p, "btnNoPressed");
			return p.gameObject;
		});
		set("UI/pfbCraftSelectionEntry", () =>
		{
			UI_CraftableItem c = Add<UI_CraftableItem>("pfbCraftSelectionEntry", null);
			c.m_itemButton = Btn(c.gameObject, "btnCraftItem", c, "ItemPressed");
			return c.gameObject;
		});
		set("UI/pfbPurchasePopup", () =>
		{
			UI_BuyPopup p = Add<UI_BuyPopup>("pfbPurchasePopup", null);
			p.m_buyButton = Btn(p.gameObject, "btnBuyConfirm", p, "BuyPressed");
			Btn(p.gameObject, "btnBuyCancel", p, "CancelPressed");
			return p.gameObject;
		});
		set("UI/Customisation/pfbCategoryBtn", () =>
		{
			UI_CategoryButton c = BtnOf<UI_CategoryButton>(null, "pfbCategoryBtn", "ButtonPressed");
			c.m_imgCategoryImage = c.GetComponent<UISprite>();
			c.m_toggleElement = c.gameObject.AddComponent<UIToggle>();
			// The toggle's active sprite is a Checkmark child, separate from the category image on
			// the root.
			c.m_toggleElement.activeSprite = Add<UISprite>("Checkmark", c.gameObject);
			return c.gameObject;
		});
		set("UI/Customisation/pfbCustomiseObject", () => BtnOf<UI_CustomisationItem>(null, "pfbCustomiseObject", "WearItem").gameObject);
		set("UI/Customisation/pfbBuyCustomiseObject", () =>
		{
			UI_BuyCustomisation c = Add<UI_BuyCustomisation>("pfbBuyCustomiseObject", null);
			c.m_btnBuy = Btn(c.gameObject, "btnBuyItem", c, "BuyItem");
			c.m_imgCurrencyType = Add<UISprite>("imgCurrencyType", c.m_btnBuy.gameObject);
			c.m_btnTry = Btn(c.gameObject, "btnTryItem", c, "WearItem");
			return c.gameObject;
		});
		// The old GUI's boutique: a category radio button for each SlidingMenuAvatar field, and an
		// entry of the item strip (the tap goes to its "Manager").
		foreach (System.Reflection.FieldInfo f in typeof(SlidingMenuAvatar).GetFields())
			if (f.Name.StartsWith("pfbRBtnCategory"))
			{
				// Substring(15) strips the 15-character "pfbRBtnCategory" prefix, so a field
				// pfbRBtnCategoryX gives "rbtnX". AvatarCreator reads the same fields by
				// reflection and loads "Scenes/" plus the field name.
				string name = "rbtn" + f.Name.Substring(15);
				set("Scenes/" + f.Name, () => EzRadio(null, name, 12, null, null).gameObject);
			}
		set("Scenes/pfbBtnAvatarItem", () =>
		{
			// A tapped item calls OnSelectedEvent on the ScrollListAvatarItem of its "Manager"
			// child, not on the button's own object.
			EMS_UIButton b = Add<EMS_UIButton>("btnAvatarItem", null);
			b.gameObject.AddComponent<UIListItemContainer>();
			b.scriptWithMethodToInvoke = Add<ScrollListAvatarItem>("Manager", b.gameObject);
			b.methodToInvoke = "OnSelectedEvent";
			Add<SimpleSprite>("sprBackground", b.gameObject);
			foreach (string s in new string[] { "sprFgTick", "sprFgPadlock", "sprCurrencyIcon", "sprNewIcon" })
				Add<PackedSprite>(s, b.gameObject).curAnim = 0;
			Add<SpriteText>("txtCurrencyInGame", b.gameObject);
			Add<SpriteText>("txtLockedFairyLevel", b.gameObject);
			return b.gameObject;
		});
		set("UI/ScenePrefabs/UIShop", Shop);
		set("UI/PremiumShop/objShopEntry", () =>
		{
			UI_PremiumItem p = BtnOf<UI_PremiumItem>(null, "objShopEntry", "AttemptBuyItem");
			// The spacer is a plain child; the entry's own handler is AttemptBuyItem on the root.
			p.m_objSpacer = Go("objSpacer", p.gameObject);
			return p.gameObject;
		});
		set("UI/Simulator/pnlSpellPurchase", () =>
		{
			// Outside the simulator room the panel answers to a controller of its own.
			UI_SpellPanel p = SpellPanel(null, null, true);
			UI_SimulatorGUIController gui = Add<UI_SimulatorGUIController>("SimulatorGUIController", p.gameObject);
			gui.m_spellPanel = p;
			gui.m_simulatorInfo = Add<UI_InfoPanel>("pnlSimulatorInfo", gui.gameObject, false);
			gui.m_highscore = Add<UI_SimulatorHighScore>("pnlHighScore", gui.gameObject, false);
			gui.m_simHud = Add<UI_SimulatorHud>("SimulatorHud", gui.gameObject, false);
			p.m_simulatorRoot = gui;
			return p.gameObject;
		});
		set("UI/Simulator/pnlSimulatorLocked", () =>
		{
			UI_InfoPanel p = Add<UI_InfoPanel>("pnlSimulatorLocked", null);
			Btn(p.gameObject, "btnCloseLocked", p, "ClosePanel");
			return p.gameObject;
		});
		set("UI/Tutorial/pnlBoutiqueTutorial", () =>
		{
			BoutiqueTutorialManager t = Add<BoutiqueTutorialManager>("pnlBoutiqueTutorial", null);
			t.m_pnlLarge = Page<UI_TutorialPanel>("pnlLarge", t.gameObject);
			t.m_pnlSmall = Page<UI_TutorialPanel>("pnlSmall", t.gameObject);
			t.m_pnlLarge.m_pageWidget = t.m_pnlLarge.GetComponent<UIWidget>();
			t.m_pnlSmall.m_pageWidget = t.m_pnlSmall.GetComponent<UIWidget>();
			t.m_lblText1 = Label(t.m_pnlLarge.gameObject, "lblText1");
			t.m_lblText2 = Label(t.m_pnlLarge.gameObject, "lblText2");
			t.m_portrait1 = Add<UISprite>("imgPortrait1", t.m_pnlLarge.gameObject);
			t.m_portrait2 = Add<UISprite>("imgPortrait2", t.m_pnlLarge.gameObject);
			// The large and small pages each have a next button, and both call the same
			// NextPressed on the manager.
			Btn(t.m_pnlLarge.gameObject, "btnTutorialNext", t, "NextPressed");
			t.m_lblsmall = Label(t.m_pnlSmall.gameObject, "lblSmall");
			Btn(t.m_pnlSmall.gameObject, "btnTutorialNextSmall", t, "NextPressed");
			return t.gameObject;
		});
		set("UI/Tutorial/pfbButtonHighlight", () => Add<UISprite>("pfbButtonHighlight", null).gameObject);
		set("UI/Tutorial/pfbTutorialRotate", () => Add<UISprite>("pfbTutorialRotate", null).gameObject);

		// Prefabs the scenes refer to.
		set("Scenes/pfbServerManager", () => Add<ServerManager>("ServerManager", null).gameObject);
		set("Scenes/pfbFigure", () => Figure("Figure"));
		// A character walking in a room: it follows the paths it is sent on, and shows where it is.
		set("Scenes/pfbAICharacter", () => Mesh("AICharacter").AddComponent<PathFollowingObject>().gameObject);
		// The dorm's furniture, a mesh in the item's own material, and the room's shell, whose wall and
		// floor materials (found by these names) take the wallpaper and the flooring.
		foreach (string name in new string[] { "Bed01", "Chair01", "Desk01", "Wardrobe01", "Rug01", "Rug02", "Shelf01", "Stereo01", "Lamp01" })
		{
			set("Dorm/DynamicItems/" + name, () => Mesh(name, name));
		}
		set("Dorm/DynamicItems/DormRoom", () => Mesh("DormRoom", "DormWall", "PlayersDormFloor"));
		set("Scenes/pfbAvatarResources", () => Add<ResourcesAvatar>("AvatarResources", null).gameObject);
		set("Scenes/pfbIAPManager", () =>
		{
			IAPManager m = Add<IAPManager>("IAPManager", null);
			int[] hearts = { 100, 300, 700, 1500, 4000 }, sapphires = { 10, 30, 70, 150, 400 };
			string[] prices = { "0.99", "2.99", "4.99", "9.99", "19.99" };
			// Ten items: indices 0 to 4 are hearts and 5 to 9 are sapphires. Both halves use i % 5
			// for size and price, so the same size in each category has the same price.
			m.m_Items = new IAPItem[10];
			for (int i = 0; i < 10; i++)
			{
				IAPItem item = m.m_Items[i] = new IAPItem();
				item.Category = i < 5 ? IAPInfo.Category.HEARTS : IAPInfo.Category.SAPPHIRES;
				item.Size = (IAPInfo.Size)(i % 5);
				// Tracing i = 7: category SAPPHIRES, size cast from 2, quantity sapphires[2] = 70,
				// price "4.99".
				item.Quantity = i < 5 ? hearts[i] : sapphires[i - 5];
				// The title joins the category name and the size name, each with its first letter
				// kept and the rest lowercased. HEARTS becomes "Hearts", followed by the size
				// written the same way.
				item.ItemTitle = item.Category.ToString().Substring(0, 1) + item.Category.ToString().Substring(1).ToLower() + item.Size.ToString().Substring(0, 1) + item.Size.ToString().Substring(1).ToLower();
				item.ItemPrice = prices[i % 5];
			}
			return m.gameObject;
		});
		// Markers over the castle's unlocked locations; a tap zooms to the location.
		set("Scenes/pfbLocationGui", () =>
		{
			GuiCastleLocation g = Add<GuiCastleLocation>("pfbLocationGui", null);
			UIEZButton b = g.gameObject.AddComponent<UIEZButton>();
			// b was added to g's own object, so the chained assignment sets one object's layer.
			g.gameObject.layer = b.gameObject.layer = LayerMask.NameToLayer("GUI");
			// A tap on the marker calls OnTouchEvent on the GuiCastleLocation of the same object.
			b.scriptWithMethodToInvoke = g;
			b.methodToInvoke = "OnTouchEvent";
			return g.gameObject;
		});
		set("Scenes/pfbSpeechBubbleCastle", () =>
		{
			SpeechBubbleCastle s = BtnOf<SpeechBubbleCastle>(null, "SpeechBubble", "OnBubblePressed");
			// The bubble widget is the UISprite expected on the object BtnOf returns. The text
			// label is a child.
			s.m_bubbleWidget = s.GetComponent<UISprite>();
			s.m_bubbleText = Label(s.gameObject, "lblBubble");
			return s.gameObject;
		});
		// The prefabs rooms' cutscenes create (speech bubble, tool tip, award, tap triggers, like button and its burst, wings, portal, treasure).
		set("Scenes/pfbSpeechBubble", () =>
		{
			SpeechBubble s = BtnOf<SpeechBubble>(null, "pfbSpeechBubble", "OnBubblePressed");
			s.m_bubbleWidget = s.GetComponent<UISprite>();
			s.m_bubbleText = Label(s.gameObject, "lblBubble");
			// Unlike the castle bubble, this one also has a UITexture back image as a child.
			s.m_bubbleBack = Add<UITexture>("imgBubbleBack", s.gameObject);
			return s.gameObject;
		});
		set("Scenes/pfbToolTip", () => Add<ToolTip>("pfbToolTip", null).gameObject);
		set("Scenes/pfbRisingAwardFX", () => Add<RisingAwardFX>("pfbRisingAwardFX", null).gameObject);
		// The burst a liked room or a found treasure gives, with its rising text; it fades away when done.
		foreach (string name in new string[] { "pfbSpellStartFX", "pfbGameTreasurePickkUpFX" })
		{
			set("Scenes/" + name, () =>
			{
				ParticleFader f = Add<ParticleFader>(name, null);
				// Empty arrays, not null, so the fader has nothing to fade but has arrays to walk.
				f.m_ParticleSystems = new ParticleSystem[0];
				f.m_ObjMaterials = new GameObject[0];
				// The rising text is a child whose SpriteText and TextRisingFX share one object.
				Add<SpriteText>("txtRising", f.gameObject).gameObject.AddComponent<TextRisingFX>();
				return f.gameObject;
			});
		}
		set("Scenes/pfbCraftTrigger", () => Add<BoxCollider>("pfbCraftTrigger", null).gameObject.AddComponent<AITrigger>().gameObject);
		set("Scenes/pfbLikeButton", () =>
		{
			GameObject b = Go("pfbLikeButton");
			// The collider and the LikeRoom handler sit on the child "LikeRoom", not on the root.
			Add<BoxCollider>("LikeRoom", b).gameObject.AddComponent<LikeRoom>();
			return b;
		});
		// A room's treasure: the pickup below the root it shrinks away.
		set("Scenes/pfbTreasureRoom", () =>
		{
			GameObject t = Go("pfbTreasureRoom");
			// Renderer, collider and TreasurePickupRoom all share the "Chest" child, one level
			// below the root.
			Add<MeshRenderer>("Chest", t).gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<TreasurePickupRoom>();
			return t;
		});
		set("Scenes/pfbDormWings", () =>
		{
			DormWings w = Add<BoxCollider>("pfbDormWings", null).gameObject.AddComponent<DormWings>();
			// Several calls Asset six times, one entry per call; the portal below takes two.
			w.pfbWings = Several("Scenes/pfbFigure", 6);
			return w.gameObject;
		});
		set("Scenes/pfbSimPortal", () =>
		{
			DormSimPortal p = Add<BoxCollider>("pfbSimPortal", null).gameObject.AddComponent<DormSimPortal>();
			p.pfbPortals = Several("Scenes/pfbFigure", 2);
			return p.gameObject;
		});
		// The castle treasure: the pickup sits two levels below the root it shrinks away.
		set("Scenes/pfbTreasureAlfea", () =>
		{
			GameObject t = Go("pfbTreasureAlfea");
			// Only the root gets the CastleLocation layer. The Chest and Treasure children keep
			// whatever layer they are made with.
			t.layer = LayerMask.NameToLayer("CastleLocation");
			Add<BoxCollider>("Treasure", Add<MeshRenderer>("Chest", t).gameObject).gameObject.AddComponent<TreasurePickupAlfea>();
			return t;
		});
		// Fairies shown by the avatar renderer and the simulator: the fairy body dressed from a saved look.
		set("Scenes/pfbPlayerAvatar", () => Avatar("PlayerAvatar", "MyFairyAvatar", true));
		set("Scenes/pfbFriendAvatar", () => Avatar("FriendAvatar", "DefaultAvatar", false));
		set("Scenes/pfbBloomAvatar", () => Avatar("BloomAvatar", "Bloom", false));
		set("Scenes/pfbAvatarRenderer", () =>
		{
			AvatarRenderer r = Add<AvatarRenderer>("AvatarRenderer", null);
			// Asset runs only when this builder runs, so these paths need to be registered by
			// then, not before this set call.
			r.m_pfbAvatar = Asset("Scenes/pfbPlayerAvatar");
			r.m_pfbFriendsAvatar = Asset("Scenes/pfbFriendAvatar");
			r.m_pfbBloomAvatar = Asset("Scenes/pfbBloomAvatar");
			return r.gameObject;
		});

		// The old GUI's popups the room editor opens (each hides its GuiElements until shown).
		set("Scenes/pfbPopupSendMsg", () =>
		{
			PopupSendMsg p = EzPopup<PopupSendMsg>("PopupSendMsg", "LevelUp", out GameObject gui);
			// Six sticker radio buttons, btnSticker0 to btnSticker5, all given the same group
			// number.
			p.emoticons = new UIRadioBtn[6];
			for (int i = 0; i < p.emoticons.Length; i++)
			{
				p.emoticons[i] = Add<UIRadioBtn>("btnSticker" + i, gui);
				p.emoticons[i].group = 7;
			}
			EzBtn(gui, "btnSendSticker", p, "OnSendMsgButtonPressed");
			// The close button is both wired to Hide and stored as the popup's closeButton.
			p.closeButton = EzBtn(gui, "btnCloseSticker", p, "Hide").gameObject;
			return p.gameObject;
		});
		set("Scenes/pfbPopupSpecialOffer", () =>
		{
			PopupSpecialOffer p = EzPopup<PopupSpecialOffer>("PopupSpecialOffer", "LevelUp", out GameObject gui);
			p.infoText = Add<SpriteText>("infoText", gui);
			p.sprOfferImage = Add<MeshRenderer>("sprOfferImage", gui).gameObject.AddComponent<SimpleSprite>();
			EzBtn(gui, "btnTakeOffer", p, "OnOfferButtonPressed");
			EzBtn(gui, "btnCloseOffer", p, "Hide");
			return p.gameObject;
		});
		set("Scenes/pfbPopupUpgradeApp", () =>
		{
			PopupUpgradeApp p = EzPopup<PopupUpgradeApp>("PopupUpgradeApp", "LevelUp", out GameObject gui);
			EzBtn(gui, "btnUpgradeApp", p, "OnUpgradeButtonPressed");
			EzBtn(gui, "btnCloseUpgrade", p, "Hide");
			return p.gameObject;
		});
		set("Scenes/pfbPopupShop", () =>
		{
			PopupShop p = EzPopup<PopupShop>("PopupShop", "Shop", out GameObject gui);
			p.pfbIAPManager = Asset("Scenes/pfbIAPManager");
			p.pfbStylePackGroup = Asset("Scenes/pfbStylePackGroup");
			// The tabs (hearts, sapphires, style packs), the four packs on sale, the pack list.
			p.rBtnHearts = EzRadio(gui, "rBtnHearts", 20, p, "CategorySelected", 0);
			p.rBtnSapphires = EzRadio(gui, "rBtnSapphires", 20, p, "CategorySelected", 1);
			p.rBtnStylePacks = EzRadio(gui, "rBtnStylePacks", 20, p, "CategorySelected", 2);
			PopupShopItem[] items = new PopupShopItem[4];
			for (int i = 0; i < 4; i++)
				items[i] = EzBtn(gui, new[] { "itemPurse", "itemHandbag", "itemMessengerBag", "itemSuitcase" }[i], p, "OnItemSelectedEvent", i).gameObject.AddComponent<PopupShopItem>();
			p.itemPurse = items[0];
			p.itemHandbag = items[1];
			p.itemMessengerBag = items[2];
			p.itemSuitcase = items[3];
			p.txtDescription = Add<SpriteText>("txtDescription", gui);
			p.scrollListStylePacks = Add<UIScrollList>("scrollListStylePacks", gui);
			p.fadePanel = Go("fadePanel", gui, false);
			// A pack's view: buy, no thanks (closes) or owned; the avatar view's six item slots.
			p.containerSPackAvatar = Go("containerSPackAvatar", gui);
			p.btnBuyAvatar = EzBtn(p.containerSPackAvatar, "btnBuyAvatar", p, "OnPurchaseStylePack", 1);
			p.btnNoThanksAvatar = EzBtn(p.containerSPackAvatar, "btnNoThanksAvatar", p, "Hide");
			p.btnOwnedAvatar = EzBtn(p.containerSPackAvatar, "btnOwnedAvatar", null, null);
			p.txtDescSPackAvatar = Add<SpriteText>("txtDescSPackAvatar", p.containerSPackAvatar);
			p.txtCostSPackAvatar = Add<SpriteText>("txtCostSPackAvatar", p.containerSPackAvatar);
			p.sprAvatar = Add<SimpleSprite>("sprAvatar", p.containerSPackAvatar);
			SimpleSprite[] slots = new SimpleSprite[6];
			for (int i = 0; i < 6; i++)
				slots[i] = Add<SimpleSprite>("sprIcon", Go("slot" + i, p.containerSPackAvatar));
			p.sprIconHair = slots[0];
			p.sprIconTop = slots[1];
			p.sprIconLegs = slots[2];
			p.sprIconFeet = slots[3];
			p.sprIconItem01 = slots[4];
			p.sprIconItem02 = slots[5];
			p.containerSPackDorm = Go("containerSPackDorm", gui);
			p.btnBuyDorm = EzBtn(p.containerSPackDorm, "btnBuyDorm", p, "OnPurchaseStylePack", 0);
			p.btnNoThanksDorm = EzBtn(p.containerSPackDorm, "btnNoThanksDorm", p, "Hide");
			p.btnOwnedDorm = EzBtn(p.containerSPackDorm, "btnOwnedDorm", null, null);
			p.txtDescSPackDorm = Add<SpriteText>("txtDescSPackDorm", p.containerSPackDorm);
			p.txtCostSPackDorm = Add<SpriteText>("txtCostSPackDorm", p.containerSPackDorm);
			p.sprDormItems = Add<SimpleSprite>("sprDormItems", p.containerSPackDorm);
			EzBtn(gui, "btnCloseShop", p, "OnTapOutsidePanelEvent");
			return p.gameObject;
		});
		// A row of the shop's pack list: two packs, a tap shows the pack.
		set("Scenes/pfbStylePackGroup", () =>
		{
			GameObject g = Go("StylePackGroup");
			g.layer = LayerMask.NameToLayer("Shop");
			g.AddComponent<PopupStylePackGroup>();
			for (int i = 1; i <= 2; i++)
			{
				UIEZButton b = EzBtn(g, "btnPack0" + i, null, "OnStylePackPressed");
				b.scriptWithMethodToInvoke = b.gameObject.AddComponent<PopupStylePack>();
			}
			return g;
		});
	}

	// Several entries of one prefab, for arrays of prefabs.
	internal static GameObject[] Several(string path, int n)
	{
		// n = 0 gives an empty array. A negative n makes the array allocation throw
		// OverflowException.
		GameObject[] all = new GameObject[n];
		for (int i = 0; i < n; i++)
			all[i] = Asset(path);
		return all;
	}

	static GameObject Figure(string name)
	{
		GameObject go = Go(name);
		go.AddComponent<Animation>();
		return go;
	}

	static GameObject Mesh(string name, params string[] materials)
	{
		// With no materials the renderer's shared materials are left as they are.
		MeshRenderer r = Add<MeshRenderer>(name, null);
		if (materials.Length > 0)
			r.sharedMaterials = Array.ConvertAll(materials, m => Resources.Load<Material>("Dorm/Materials/" + m));
		return r.gameObject;
	}

	internal static Character Character(string name, GameObject parent = null)
	{
		Character c = Add<Character>(name, parent);
		c.gameObject.AddComponent<Animation>();
		// The head is a "head" child of the character, and its transform is stored.
		c.head = Go("head", c.gameObject).transform;
		return c;
	}

	internal static GameObject Avatar(string name, string look, bool local, GameObject parent = null)
	{
		AvatarRoomEditor a = Add<AvatarRoomEditor>(name, parent);
		// The fairy body comes from the Prefabs/pfbFairy09 builder. look and local only set
		// fields.
		a.fairyMesh = Asset("Prefabs/pfbFairy09");
		a.FairyName = look;
		a.IsLocalFairy = local;
		return a.gameObject;
	}

	// An old-GUI popup: the component, its hidden GuiElements on the popup's layer and its render camera.
	internal static T EzPopup<T>(string name, string layer, out GameObject gui) where T : Component
	{
		T p = Add<T>(name, null);
		p.gameObject.layer = LayerMask.NameToLayer(layer);
		gui = Go("GuiElements", p.gameObject);
		Camera cam = Cam("Camera", null, p.gameObject);
		cam.cullingMask = 1 << p.gameObject.layer;
		// The render camera starts inactive.
		cam.gameObject.SetActive(false);
		// T needs a public instance field named renderCamera. Otherwise GetField returns null and
		// SetValue throws.
		typeof(T).GetField("renderCamera").SetValue(p, cam);
		return p;
	}

	// The premium shop: hearts, sapphires and more-games tabs over their lists.
	static GameObject Shop()
	{
		UI_PremiumShop s = Add<UI_PremiumShop>("UIShop", null);
		GameObject go = s.gameObject;
		go.AddComponent<UIPanel>();
		s.pfbIAPManager = Asset("Scenes/pfbIAPManager");
		s.m_pageWidget = Add<UIWidget>("Page", go);
		// Each tab calls its own method on the shop through an NGUI EventDelegate with the
		// method's name as a string.
		s.m_btnHearts = Tab(go, "tabShopHearts", 3, new EventDelegate(s, "HeartPressed"));
		s.m_btnSapphires = Tab(go, "tabShopSapphires", 3, new EventDelegate(s, "SapphiresPressed"));
		s.m_btnMoreGames = Tab(go, "tabShopMoreGames", 3, new EventDelegate(s, "MoreGamesPressed"));
		s.m_objHeartScroll = Scroll(go, "HeartScroll");
		// Each item root is a UIWidget child of its scroll's object.
		s.m_objHeartRoot = Add<UIWidget>("HeartItems", s.m_objHeartScroll.gameObject).gameObject;
		s.m_objSappireScroll = Scroll(go, "SapphireScroll");
		s.m_objSappireRoot = Add<UIWidget>("SapphireItems", s.m_objSappireScroll.gameObject).gameObject;
		s.m_objGamesScroll = Scroll(go, "GamesScroll");
		// The games scroll has no item root, only a button that calls GoToMoreGamesPage.
		Btn(s.m_objGamesScroll.gameObject, "btnMoreGames", s, "GoToMoreGamesPage");
		s.m_objGamesSides = Go("GamesSides", go);
		return go;
	}
}
