/*
 * Tests the lobby bag's tuning slots (UI_BagTuningSlot). It checks how each of the eight slots
 * shows itself open or locked for the player's level and premium level. It also checks how tuning
 * items are placed into, replaced in and cleared from their slots. The constructor sets server and
 * client state before OpenLobby so the bag is built from it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BagTuningTests : LobbySceneTest
{
	readonly UI_BagTuningSlot bag;

	// The bag opened from the lobby at level 5, premium level 2, with items in tuning slots 2, 4 and 7.
	public BagTuningTests()
	{
		// Seven entries, one per slot counted from 1, where non-zero values are item ids. Slot 2
		// holds 11, slot 4 holds 12 and slot 7 holds 31, which gives child counts 0,1,0,1,0,0,1,0
		// over the eight slot transforms.
		account.Tuning = new long[] { 0, 11, 0, 12, 0, 0, 31 };
		Global.account.userInfo.Level = 5;
		Global.account.userInfo.VipLevel = 2;
		OpenLobby();
		Tap("UI_Lobby/MyBag");
		bag = Object.FindObjectOfType<UI_BagTuningSlot>();
	}

	UI_Item Item(long uid)
	{
		UI_Item item = Scenes.Node("Item" + uid, null, typeof(UI_Item)).GetComponent<UI_Item>();
		item.item.ID = uid;
		return item;
	}

	// Per slot: lock icon, level text, help text shown (1) or not (0).
	string Shown(int i)
	{
		return string.Concat(new[] { bag.tuningLockIcon[i], bag.tuneNeedLevelText[i].gameObject, bag.tuneOpenHelpText[i].gameObject }.Select(g => g.activeSelf ? "1" : "0"));
	}

	[Fact]
	public void OpeningTheBag_ShowsEachSlotOpenOrLockedOneSlotPerFrame()
	{
		// Right after opening, slot 0 already shows as open while slot 4 still shows the locked
		// look it loses once its frame comes. Running 0.3 s gives every slot its turn.
		Assert.Equal(("001", "111"), (Shown(0), Shown(4)));
		Host.RunFor(0.3f);

		string[] expected = { "001", "000", "111", "000", "001", "111", "000", "111" };
		Assert.Equal(expected, Enumerable.Range(0, 8).Select(Shown));
		Assert.Equal(("Lv.10", "VIP 3", "VIP 5"), (bag.tuneNeedLevelText[2].text, bag.tuneNeedLevelText[5].text, bag.tuneNeedLevelText[7].text));
		Assert.Equal(("Slot open: tap to tune.", "Reach the required level to open this slot.", "Slot open: tap to tune."),
			(bag.tuneOpenHelpText[0].text, bag.tuneOpenHelpText[2].text, bag.tuneOpenHelpText[4].text));
	}

	[Fact]
	public void TuningItems_GoToTheirSlotReplaceTheOneThereAndReset()
	{
		// Opening the bag put each tuned item under its slot.
		Assert.Equal(new[] { 0, 1, 0, 1, 0, 0, 1, 0 }, bag.tuneSlotTrans.Select(slot => slot.childCount));
		// GetTuningItem returns the item under slot index 1 (id 11). A new item with the same id
		// replaces it, and after a frame the first is destroyed, which Unity's == null reports.
		UI_Item first = bag.GetTuningItem(), second = Item(11);
		Assert.Equal((11L, bag.tuneSlotTrans[1]), (first.item.ID, first.transform.parent));
		bag.SetPositionTuningItem(second);
		Host.Step();
		Assert.True(first == null);
		Assert.Equal((bag.tuneSlotTrans[1], Vector3.one, false), (second.transform.parent, second.transform.localScale, bag.tuneOpenHelpText[1].gameObject.activeSelf));
		Assert.Same(second, bag.GetTuningItem());

		// An item in no tuning slot stays where it is.
		UI_Item loose = Item(99);
		bag.SetPositionTuningItem(loose);
		Assert.Null(loose.transform.parent);

		// This argument counts slots from 1, so 2 clears slot index 1; GetTuningItem then finds
		// the id 12 item. A null item and the slot numbers 0 and 9 each log one error.
		bag.ResetPositionTuningItem(2);
		Host.Step();
		Assert.Equal(((Transform)null, true, 0), (second.transform.parent, bag.tuneOpenHelpText[1].gameObject.activeSelf, bag.tuneSlotTrans[1].childCount));
		Assert.True(second != null);
		Assert.Equal(12L, bag.GetTuningItem().item.ID);

		var errors = Errors();
		bag.SetPositionTuningItem(null);
		bag.ResetPositionTuningItem(0);
		bag.ResetPositionTuningItem(9);
		Assert.Equal(3, errors.Count);
	}
}
