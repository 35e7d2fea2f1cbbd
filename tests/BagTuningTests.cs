using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class BagTuningTests : ServerTest
{
	readonly UI_BagTuningSlot bag;

	// The bag popup's tuning panel: eight slots, each with its lock icon, level text and help text.
	public BagTuningTests()
	{
		bag = Scenes.Node("Bag", Scenes.BuildUIRoot().transform, typeof(UI_BagTuningSlot)).GetComponent<UI_BagTuningSlot>();
		for (int i = 0; i < 8; ++i)
		{
			Transform slot = Scenes.Node("Slot" + (i + 1), bag.transform).transform;
			bag.tuneSlotTrans[i] = slot;
			bag.tuningLockIcon[i] = Scenes.Node("Lock", slot.parent);
			bag.tuneNeedLevelText[i] = Scenes.Node("NeedLevel", slot.parent, typeof(UILabel)).GetComponent<UILabel>();
			bag.tuneOpenHelpText[i] = Scenes.Node("Help", slot.parent, typeof(UILabel)).GetComponent<UILabel>();
		}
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

	Account LoadTuning(int level, int vipLevel, params long[] slots)
	{
		Account account = LogIn();
		Global.account.userInfo.Level = level;
		Global.account.userInfo.VipLevel = vipLevel;
		Server.Tuning[account.UID] = slots;
		RunCoroutine(TuningDataManager.kInstance.cSendTuningInfo());
		return account;
	}

	[Fact]
	public void OpenBagTuningSlot_ShowsEachSlotOpenOrLockedOneSlotPerFrame()
	{
		LoadTuning(5, 2, 0, 0, 0, 0, 0, 0, 31);
		bag.OpenBagTuningSlot();
		Assert.Equal(("001", "111"), (Shown(0), Shown(1)));
		Host.RunFor(0.3f);

		string[] expected = { "001", "001", "111", "001", "001", "111", "000", "111" };
		Assert.Equal(expected, Enumerable.Range(0, 8).Select(Shown));
		Assert.Equal(("Lv.10", "VIP 3", "VIP 5"), (bag.tuneNeedLevelText[2].text, bag.tuneNeedLevelText[5].text, bag.tuneNeedLevelText[7].text));
		Assert.Equal(("Slot open: tap to tune.", "Reach the required level to open this slot.", "Slot open: tap to tune."),
			(bag.tuneOpenHelpText[0].text, bag.tuneOpenHelpText[2].text, bag.tuneOpenHelpText[6].text));
	}

	[Fact]
	public void TuningItems_GoToTheirSlotReplaceTheOneThereAndReset()
	{
		LoadTuning(1, 0, 0, 11, 0, 12);
		UI_Item first = Item(11), second = Item(11), other = Item(12);
		Assert.Null(bag.GetTuningItem());
		bag.SetPositionTuningItem(other);
		Assert.Same(other, bag.GetTuningItem());
		bag.SetPositionTuningItem(first);
		bag.SetPositionTuningItem(second);
		Host.Step();
		Assert.True(first == null);
		Assert.Equal((bag.tuneSlotTrans[1], Vector3.one, false), (second.transform.parent, second.transform.localScale, bag.tuneOpenHelpText[1].gameObject.activeSelf));
		Assert.Same(second, bag.GetTuningItem());

		// An item in no tuning slot stays where it is.
		UI_Item loose = Item(99);
		bag.SetPositionTuningItem(loose);
		Assert.Null(loose.transform.parent);

		bag.ResetPositionTuningItem(2);
		Host.Step();
		Assert.Equal(((Transform)null, true, 0), (second.transform.parent, bag.tuneOpenHelpText[1].gameObject.activeSelf, bag.tuneSlotTrans[1].childCount));
		Assert.True(second != null);
		Assert.Same(other, bag.GetTuningItem());

		var errors = Errors();
		bag.SetPositionTuningItem(null);
		bag.ResetPositionTuningItem(0);
		bag.ResetPositionTuningItem(9);
		Assert.Equal(3, errors.Count);
	}
}
