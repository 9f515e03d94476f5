/*
 * Plays the memory scene by tapping Flip cards and checks the dump and the number of active cards.
 * A mismatch turns back, a found pair leaves the table, and a cleared table deals again and
 * restarts the clock. It also checks that Coroutiner keeps a routine running across a scene load
 * and removes its host afterwards, that Reporter draws on the GUI pass, and that ObjectPool reuses
 * objects before it grows. Each card test sets memorial after "key A" deals, and Pick depends on
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The memory card game, Coroutiner, the log viewer hook, and the pool rules the screens and the board rest on.
public class MemoryGameTests : GameTest
{
	/// <summary>
	/// Set by each card test after the deal; Pick reads its flipContainer.
	/// </summary>
	private MemorialManager memorial;

	// Taps both cards as the player would, by their index among the cards on the table.
	private string TapCards(Flip first, Flip second, string wait)
	{
		// Each index is looked up from the cards active when the command is built, as the dump
		// numbers them.
		return Run("tap Flip.pointerUp #" + Host.FindActive("Flip").IndexOf(first), "tap Flip.pointerUp #" + Host.FindActive("Flip").IndexOf(second), "wait " + wait);
	}

	// The two cards left on the table that show the same face (named with their pair index), or a mismatch.
	private Flip[] Pick(bool matching)
	{
		List<Flip> cards = new List<Flip>();
		foreach (Flip card in memorial.flipContainer.elements)
		{
			// A card destroyed after a match compares equal to null and is skipped.
			if (card != null)
			{
				cards.Add(card);
			}
		}
		// Every card is compared with the first one: a matching pick finds its twin, and a
		// mismatch takes any other face. The result is null when no card qualifies.
		for (int i = 1; i < cards.Count; i++)
		{
			if ((cards[i].name == cards[0].name) == matching)
			{
				return new[] { cards[0], cards[i] };
			}
		}
		return null;
	}

	[Fact]
	public void PairsAreFoundUntilANewDealStarts()
	{
		Start(MemoryScene.Name);
		Run("key A", "wait 1");
		memorial = Object.FindObjectOfType<MemorialManager>();
		// Eight cards make four pairs.
		Assert.Equal(8, Host.FindActive("Flip").Count);

		Flip[] wrong = Pick(false);
		// Card #7, tapped while the mismatch is shown and input is off, is not turned.
		string shown = TapCards(wrong[0], wrong[1], "0.7") + Run("tap Flip.pointerUp #7", "show");
		Assert.Contains("input is off", shown);
		Assert.DoesNotContain("#7 logo (turning)", shown);
		Assert.Contains(wrong[0].contentImage.sprite.texture.name, shown);
		shown = Run("wait 1.3", "show");
		// After 1.3 s more, counting the " logo" pieces shows all 8 cards face down again.
		Assert.Equal(8, shown.Split(" logo").Length - 1);
		Assert.DoesNotContain("input off", shown);

		for (int pair = 0; pair < 4; pair++)
		{
			Flip[] right = Pick(true);
			TapCards(right[0], right[1], "1.2");
			Assert.True(right[0] == null && right[1] == null);
			// Each found pair removes two cards, which leaves 6, 4, 2 and then 0.
			Assert.Equal(6 - pair * 2, Host.FindActive("Flip").Count);
		}
		float clock = memorial.playingTime;
		Run("wait 0.1");
		// The clock stops once the table is cleared.
		Assert.Equal(clock, memorial.playingTime);

		shown = Run("wait 1", "show");
		Assert.Equal(8, Host.FindActive("Flip").Count);
		Assert.DoesNotContain("--", shown);
		// One second later a new deal puts 8 cards back, with the clock restarted under 1 s, while
		// the finished round ran for more than 5 s.
		Assert.True(memorial.playingTime < 1f && clock > 5f);
	}

	[Fact]
	public void AThirdCardTurnsBackAndADealMidGameStartsClean()
	{
		Start(MemoryScene.Name);
		Run("key A", "wait 1");
		memorial = Object.FindObjectOfType<MemorialManager>();
		Flip[] wrong = Pick(false);
		Flip third = null;
		foreach (Flip card in memorial.flipContainer.elements)
		{
			// The third card differs in face from both picks, so it cannot complete a pair with
			// either of them.
			if (third == null && card != wrong[0] && card != wrong[1] && card.name != wrong[0].name && card.name != wrong[1].name)
			{
				third = card;
			}
		}
		// A third card tapped while the second turns is turned back; the game goes on.
		string shown = Run("tap Flip.pointerUp #" + Host.FindActive("Flip").IndexOf(wrong[0]), "tap Flip.pointerUp #" + Host.FindActive("Flip").IndexOf(wrong[1]), "tap Flip.pointerUp #" + Host.FindActive("Flip").IndexOf(third), "wait 2", "show");
		Assert.Equal(8, shown.Split(" logo").Length - 1);
		Assert.DoesNotContain("input off", shown);

		// A deal while that pair waits to turn back starts a clean round.
		TapCards(wrong[0], wrong[1], "0.7");
		Run("key A", "wait 1", "show");
		Assert.DoesNotContain("Exception", Object.FindObjectOfType<Reporter>().lastDrawn);
		Assert.Equal(8, Host.FindActive("Flip").Count);
		HashSet<Vector2> places = new HashSet<Vector2>();
		foreach (Flip card in memorial.flipContainer.elements)
		{
			places.Add(((RectTransform)card.transform.parent).anchoredPosition);
		}
		// Eight distinct positions show that the clean deal put no two cards in the same place.
		Assert.Equal(8, places.Count);
		Flip[] right = Pick(true);
		TapCards(right[0], right[1], "1.2");
		Assert.True(right[0] == null && right[1] == null);
	}

	[Fact]
	public void CoroutinerRunsARoutineAcrossScenesThenGoes()
	{
		Start(MemoryScene.Name);
		bool ended = false;
		// A 1 s routine is started and a scene is loaded in the middle of it. At 0.5 s it is still
		// pending and its host still exists. At 1.1 s it has ended and the host is gone.
		Coroutiner.StartCoroutine(Wait(1f, () => ended = true));
		EngineHost.LoadScene(MemoryScene.Name);
		EngineHost.RunSeconds(0.5f);
		Assert.False(ended);
		Assert.NotNull(Object.FindObjectOfType<CoroutinerInstance>());
		EngineHost.RunSeconds(0.6f);
		Assert.True(ended);
		Assert.Null(Object.FindObjectOfType<CoroutinerInstance>());
	}

	private static IEnumerator Wait(float seconds, System.Action then)
	{
		yield return new WaitForSeconds(seconds);
		then();
	}

	[Fact]
	public void ReporterGUIDrawsTheLogOnTheGUIPass()
	{
		Start(MemoryScene.Name);
		Debug.LogWarning("cards dealt");
		Run("show");
		// The show frame's GUI pass drew the log, ending with the warning.
		Assert.EndsWith("[Warning] cards dealt", Object.FindObjectOfType<Reporter>().lastDrawn);
	}

	private class Counted : PoolableObject
	{
		/// <summary>
		/// Records the flag of each OnSpawn call, in order.
		/// </summary>
		public List<bool> spawns = new List<bool>();

		public override void OnSpawn(bool isFirstTime)
		{
			spawns.Add(isFirstTime);
		}
	}

	[Fact]
	public void PoolsReuseDespawnedObjectsBeforeMakingNew()
	{
		GameObject prefab = EngineHost.CreatePrefab("Coin");
		prefab.AddComponent<Counted>();
		ObjectPool pool = new ObjectPool("MemoryTestCoins", prefab, 1, false);
		ObjectManager.AddPool(pool);

		Counted first = ObjectManager.SpawnLike<Counted>("MemoryTestCoins", Vector3.zero, Quaternion.identity, null);
		// The pool holds one object and does not grow yet, so a second spawn gives null.
		Assert.Null(ObjectManager.Spawn("MemoryTestCoins"));
		ObjectManager.Despawn(first);
		// The despawned object is handed out again, and its second OnSpawn reports false.
		Assert.Same(first, ObjectManager.Spawn("MemoryTestCoins"));
		Assert.Equal(new[] { true, false }, first.spawns);

		pool.canGrow = true;
		// Once growth is allowed, a new object is made, and its only spawn reports true.
		Counted grown = (Counted)ObjectManager.Spawn("MemoryTestCoins");
		Assert.NotSame(first, grown);
		Assert.Equal(new[] { true }, grown.spawns);
	}
}
