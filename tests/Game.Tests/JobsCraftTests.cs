using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The craft rooms' jobs, each from a save the test prepares: Ann, a fairy of the level given,
// with 50 sapphires, 100 hearts, her errands done (no errand toasts come between) and the
// Moonpetals, skills and tasks given. Tasks run on game time from the clock read at start.
public class JobsCraftTests : JobTest
{
	const string PotionSkill = ",\"sbp\":10},\"psl\":[{\"id\":3,\"lvl\":2}]}";

	void Save(int level, int moonpetals, string skills = "}}", string tasks = null)
	{
		SetPrefs("errandmanager16", ErrandsDone(), "taskmanager16", "{\"tmd\":{\"tId\":2},\"til\":[" + tasks + "]}",
			"playermanager16", "{\"inv\":[{\"id\":101,\"no\":" + moonpetals + "}],\"pd\":{\"na\":\"Ann\",\"ho\":3,\"fl\":" + level + ",\"cp\":50,\"cg\":100,\"lu\":39" + skills);
	}

	// A task of the save, finished long ago (stamp 1) and not yet marked ready.
	static string Done(int id, int type, string item, eAlfeaLocation at)
	{
		return (id > 1 ? "," : "") + "{\"tid\":\"" + id + "\",\"ty\":" + type + ",\"iid\":\"" + item + "\",\"ts\":1,\"loc\":" + (int)at + ",\"st\":0}";
	}

	[Fact]
	public void CraftingUsesTheIngredientsAndTakesTheTimeLessTheSkillBonus()
	{
		Save(2, 3, PotionSkill);
		string[] shows = Shows(PlayFrom("Room_PotionsLab", "wait 1", "tap btnCraft", "tap btnCraftItem", "wait 1", "show",
			"tap btnMake", "tap btnMenu", "wait 1", "tap tabBag", "wait 0.5", "show"));
		// 45 s less 10 per cent for Potions level 2; one Moonpetal of three needed, one left over after.
		Assert.Contains("m_lblTime: \"40s\"", shows[1]);
		Assert.Contains("m_quantity: \"1 / 1\"", shows[1]);
		Assert.Contains("Come back when your Sparkle Potion is ready.", shows[2]);
		Assert.Contains("m_lblQuantity: \"2\"", shows[2]);
	}

	[Fact]
	public void CraftingIsRefusedWithTooFewIngredientsOrBelowTheLevel()
	{
		Save(2, 0);
		string[] shows = Shows(PlayFrom("Room_PotionsLab", "wait 1", "tap btnCraft", "tap btnCraftItem", "wait 1", "tap btnMake", "show"));
		Assert.Contains("lblText: \"You need more items to make this.\"", shows[1]);
		Assert.DoesNotContain("Come back when", shows[1]);

		// At level 1 the level-2 potions are locked in the list, and the old GUI's popup offers only cancel.
		Save(1, 1);
		shows = Shows(PlayFrom("Room_PotionsLab", "wait 1", "tap btnCraft", "wait 1", "show", "tap btnCatalogue0", "show"));
		Assert.Contains("btnCraftItem: button disabled", shows[1]);
		Assert.Contains("m_lblUnlockNum: \"2\"", shows[1]);
		Assert.Contains("txtRequired: \"Level 2\"", shows[2]);
		Assert.DoesNotContain("btnGeneralCraft", shows[2]);
		Assert.DoesNotContain("btnGeneralBuy", shows[2]);

		// Herb02 needs Cultivating learnt: with its Moonpetals at hand the old GUI's popup, as the craft panel, doesn't offer it.
		Save(2, 2);
		shows = Shows(PlayFrom("Room_Greenhouse", "wait 1", "tap btnCatalogue1", "show"));
		Assert.Contains("txtRequired: \"You need more items to make this.\"", shows[1]);
		Assert.DoesNotContain("btnGeneralCraft", shows[1]);
	}

	[Fact]
	public void LearningASkillStartsItsLesson()
	{
		Save(2, 0);
		string[] shows = Shows(PlayFrom("Room_Herbology", "wait 1", "tap btnCatalogue0", "show", "tap btnGeneralCraft", "tap btnCraft", "wait 1", "show"));
		Assert.Contains("txtMessage: \"Start learning 'Cultivating'?\"", shows[1]);
		Assert.Contains("Good choice! Your lesson in Plant Lore has begun.", shows[2]);
		// The first level takes 10 s (setting SKILL_COMPLETION_TIME), a second of it gone.
		Assert.Contains("lblTimer: \"9s\"", shows[2]);
	}

	[Fact]
	public void SapphiresBuyTheMissingIngredientsOrTheLessonAndFinishAtOnce()
	{
		Save(2, 0, PotionSkill);
		string[] shows = Shows(PlayFrom("Room_PotionsLab", "wait 1", "tap btnCraft", "tap btnCraftItem", "wait 1", "tap btnBuyIngredients",
			"show", "tap btnBuyConfirm", "wait 1", "tap Talk", "wait 1", "show"));
		// 40 s of crafting cost 10 sapphires.
		Assert.Contains("m_lblPrice: \"10\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"40\"", shows[2]);
		Assert.Contains("Your Sparkle Potion is ready!", shows[2]);

		shows = Shows(PlayFrom("Room_Herbology", "wait 1", "tap btnCatalogue0", "tap btnGeneralBuy", "show", "tap btnCraftBuyConfirm", "wait 1", "tap Talk", "wait 1", "show"));
		Assert.Contains("txtPrice: \"2\"", shows[1]);
		Assert.Contains("txtItemName: \"Plant Lore\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"38\"", shows[2]);
		Assert.Contains("Your lesson in Plant Lore is finished!", shows[2]);
	}

	[Fact]
	public void SapphiresFinishARunningTaskEarly()
	{
		// Through the station the room's cutscene puts down, then through the list.
		Save(2, 2, PotionSkill);
		string[] shows = Shows(PlayFrom("Room_PotionsLab", "wait 1", "tap btnCraft", "tap btnCraftItem", "wait 1", "tap btnMake", "wait 1", "tap Talk", "wait 1",
			"tap FinishCraftingEarlyTrigger", "wait 1", "show", "tap btnAdvanceYes", "wait 1", "show"));
		Assert.Contains("popupAdvance(Clone)/m_price: \"9\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"41\"", shows[2]);
		Assert.Contains("Your Sparkle Potion is ready!", shows[2]);

		shows = Shows(PlayFrom("Room_PotionsLab", "wait 3", "tap Harvest", "wait 1", "tap btnCraft", "tap btnCraftItem", "wait 1", "tap btnMake", "tap btnCraft",
			"tap btnCraftItem", "show", "tap btnBuyConfirm", "wait 1", "tap Talk", "wait 1", "show"));
		Assert.Contains("m_lblBuyMessage: \"Finish now?\"", shows[1]);
		Assert.Contains("m_lblPrice: \"10\"", shows[1]);
		Assert.Contains("m_lblSapphires: \"31\"", shows[2]);
		Assert.Contains("Your Sparkle Potion is ready!", shows[2]);
	}

	[Fact]
	public void CollectingGivesTheItemOrTheSkillLevelWithTheirRewards()
	{
		Save(2, 0, "}}", Done(1, 0, "Herb01", eAlfeaLocation.GREENHOUSE) + Done(2, 1, "Cultivating", eAlfeaLocation.HERBOLOGY));
		string[] shows = Shows(PlayFrom("Room_Greenhouse", "wait 3", "tap Harvest", "tap btnMenu", "wait 1", "tap tabBag", "wait 0.5", "show"));
		Assert.Contains("Harvested item: Herb01", shows[0]);
		Assert.Contains("m_lblHearts: \"105\"", shows[1]);
		Assert.Contains("txtAwardValue: \"20\"", shows[1]);
		Assert.Contains("m_lblItemName: \"MOONPETAL\"", shows[1]);
		Assert.Contains("Well done! You can find it in your bag.", shows[1]);

		shows = Shows(PlayFrom("Room_Herbology", "wait 3", "tap Harvest", "wait 1", "tap btnCraft", "show"));
		Assert.Contains("m_lblHearts: \"115\"", shows[1]);
		Assert.Contains("m_lblcurrentVal: \"1\"", shows[1]);
		Assert.Contains("Your very first lesson!", shows[1]);
	}

	[Fact]
	public void AReadyTaskIsToldInAToastThatLeadsToItsRoom()
	{
		Save(2, 0, "}}", Done(1, 0, "Herb01", eAlfeaLocation.GREENHOUSE));
		string[] shows = Shows(PlayFrom("Room_PotionsLab", "wait 4.5", "show", "tap btnNotification", "wait 3", "show"));
		Assert.Contains("lblInfo: \"Moonpetal is ready in the Greenhouse!\"", shows[1]);
		Assert.StartsWith("Room_Greenhouse", shows[2]);
		Assert.Contains("Your Moonpetal is ready! Tap the workbench to collect it.", shows[2]);
	}
}

// The rules the jobs rest on, in-process.
public class CraftRuleTests : GameTest
{
	[Fact]
	public void ATaskRunsOutOnGameTimeAndIsReadyOnceWithItsToastAndSaved()
	{
		TaskManager.Reset();
		ToastManager.RemoveAllToasts(false);
		List<string> completed = new List<string>();
		System.Action<string> done = id => completed.Add(id);
		TaskManager.TaskCompletedEvent += done;
		string task = TaskManager.AddTask(eTaskType.CRAFT_ITEM, "Herb01", 30.9f, eAlfeaLocation.GREENHOUSE).ToString();
		Host.Run(30f);
		TaskManager.Update();
		Assert.True(TaskManager.IsTaskInProgress(task));
		Assert.InRange(TaskManager.GetTaskTimeRemaining(task), 0.8, 1.0);
		Host.Run(1f);
		TaskManager.Update();
		TaskManager.Update();
		TaskManager.TaskCompletedEvent -= done;
		Assert.Equal(new[] { task }, completed);
		Assert.Equal("Moonpetal is ready in the Greenhouse!", ToastManager.GetActiveToast().m_Text);
		ToastManager.RemoveActiveToast();
		Assert.Null(ToastManager.GetActiveToast());

		// Saved as it changed: a reload finds it ready; collected (killed), it is gone from the save too.
		TaskManager.LoadTaskData();
		Assert.True(TaskManager.IsTaskReadyToHarvest(task));
		TaskManager.KillTask(task);
		TaskManager.LoadTaskData();
		Assert.Empty(TaskManager.GetTaskIdsByLocation(eAlfeaLocation.GREENHOUSE));
	}

	[Fact]
	public void SkillLevelsAddToTheCraftBonusUpToTheSkillsMaximum()
	{
		PlayerManager.Reset();
		SkillTemplate potions = SkillTemplateManager.getTemplate(3);
		PlayerManager.AddSkillLevel(potions, 0, false);
		Assert.Equal(0f, PlayerManager.GetSkillBonus(Category.Potion));
		PlayerManager.AddSkillLevel(potions, -1, false);
		PlayerManager.AddSkillLevel(potions, -1, false);
		// 5 per cent a level of the category's skills; none for the other categories.
		Assert.Equal(10f, PlayerManager.GetSkillBonus(Category.Potion));
		Assert.Equal(0f, PlayerManager.GetSkillBonus(Category.Herb));
		PlayerManager.AddSkillLevel(potions, 99, false);
		Assert.Equal(10, PlayerManager.GetSkillLevel(potions));
		Assert.Equal(50f, PlayerManager.GetSkillBonus(Category.Potion));
		PlayerManager.AddSkillLevel(potions, 0, false);
		// A quarter of the seconds in sapphires; from a minute on, the time to the power 2/3.
		Assert.Equal(14, Helpers.GetCraftSkillPrice(59f));
		Assert.Equal(15, Helpers.GetCraftSkillPrice(60f));
		Assert.Equal(234, Helpers.GetCraftSkillPrice(3600f));
	}
}
