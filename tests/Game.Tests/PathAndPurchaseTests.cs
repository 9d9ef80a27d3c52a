using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathAndPurchaseTests : GameTest
{
	// A 16x16 dorm floor with a wall down column 8 to row Bottom, loaded as the game loads a room.
	static void Room(int bottom)
	{
		EncryptedPlayerPrefs.SetString("TestRoom16", "{\"ol\":[{\"id\":501,\"X\":0,\"Y\":0},{\"id\":502,\"X\":8,\"Y\":" + (bottom - 15) + ",\"R\":90}]}");
		Assert.True(LevelManager.instance.LoadLevel("TestRoom", true, true));
		LevelManager.instance.CreateObjects(false, -1);
	}

	static List<Vector2i> Search(Vector2i from, Vector2i to)
	{
		return new ShortestPathGraphSearch<Vector2i, Vector2i>(new ShortestPathFinder()).GetShortestPath(from, to);
	}

	[Fact]
	public void PathGoesTheShortestWayAroundWallsAndNoneWhenWalledIn()
	{
		Room(11);
		Vector2i tile = new Vector2i(2, 2), goal = new Vector2i(14, 2);
		List<Vector2i> steps = Search(tile, goal);
		float cost = 0f;
		bool viaGap = false;
		foreach (Vector2i step in steps)
		{
			tile += step;
			cost += step.magnitude;
			viaGap |= tile.Equals(new Vector2i(8, 12));
			bool soft = false, hard = false;
			LevelObject obstacle = null;
			Assert.False(LevelManager.instance.CheckTileCollision(null, tile.x, tile.y, ref soft, ref hard, ref obstacle));
		}
		Assert.Equal(goal, tile);
		Assert.True(viaGap);
		// Round the wall's end (8,12): 6 diagonal and 4 straight steps each way, no cheaper way.
		Assert.Equal(20, steps.Count);
		Assert.Equal(2f * (6f * Mathf.Sqrt(2f) + 4f), cost, 3);

		// A character sent across walks the found tiles (down to row 12) and ends on the spot.
		PathFollowingObject walker = new GameObject("Walker").AddComponent<PathFollowingObject>();
		walker.transform.position = new Vector3(0.625f, 0f, -0.625f);
		Vector3 spot = new Vector3(3.625f, 0f, -0.625f);
		walker.SetDestination(spot);
		float deepest = 0f;
		for (int i = 0; i < 600 && !walker.IsIdle(); i++)
		{
			Host.Frame();
			deepest = Mathf.Min(deepest, walker.transform.position.z);
		}
		Assert.True((walker.transform.position - spot).magnitude < 0.001f);
		Assert.True(deepest < -3f);

		Room(15);
		Assert.Null(Search(new Vector2i(2, 2), goal));
		walker.SetDestination(new Vector3(0.625f, 0f, -0.625f));
		Assert.True(walker.IsIdle());
	}

	[Fact]
	public void PurchaseAnswerReachesTheShopAndOnlyPaidOnesAddHearts()
	{
		Scenes.Register();
		Host.LoadScene("Room_Dorm");
		Host.Frame();
		// The HUD waits behind the dorm's welcome talk; its hearts button does this.
		GameObject.Find("UI Root").GetComponentsInChildren<UI_Hud>(true)[0].OpenShopOnHearts();
		Host.Frame();
		IAPManager.IAPManagerPurchaseEventDelegate shopCallback = IAPManager.DelegatePurchaseCompleted;
		List<string> answers = new List<string>();
		IAPManager.DelegatePurchaseCompleted = (ok, item, code) =>
		{
			answers.Add(ok + " " + item.Sku + " " + code);
			shopCallback(ok, item, code);
		};
		try
		{
			int hearts = PlayerManager.CurrencyInGame;
			Host.Tap("HeartsPurse");
			Host.Run(0.1f);
			Assert.Equal(new[] { "False com.alnero.heartpurse FAILED" }, answers);
			Assert.Equal(hearts, PlayerManager.CurrencyInGame);
			Assert.False(UI_PremiumShop.PurchasePending);

			Unibiller.PayNextPurchase = true;
			Host.Tap("HeartsPurse");
			Host.Run(0.1f);
			Assert.Equal("True com.alnero.heartpurse SUCCESS", answers[1]);
			Assert.Equal(hearts + 100, PlayerManager.CurrencyInGame);
		}
		finally
		{
			IAPManager.DelegatePurchaseCompleted = null;
		}
	}
}
