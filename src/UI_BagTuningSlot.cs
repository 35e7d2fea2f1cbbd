/*
 * Shows the bag's eight tuning slots (three normal, five VIP), each with a lock icon, a
 * required-level label and a help label, and parents item views into them. OpenBagTuningSlot
 * refreshes the slots one per frame, reading each slot's state from TuningDataManager by a 1-based
 * slot number. SetPositionTuningItem and ResetPositionTuningItem keep tuningItems in step with the
 * slot transforms, and GetTuningItem reads that array back.
 */
using UnityEngine;
using System.Collections;
using Table;
using Delta.Protocol;

public class UI_BagTuningSlot : MonoBehaviour 
{
	/// <summary>
	/// The four arrays run parallel, with one entry per eTuningSlot value, so array position i is
	/// table slot i + 1.
	/// </summary>
	public GameObject[] tuningLockIcon = new GameObject[(int)eTuningSlot.Type_End];
	public UILabel[] tuneNeedLevelText = new UILabel[(int)eTuningSlot.Type_End];
	public UILabel[] tuneOpenHelpText = new UILabel[(int)eTuningSlot.Type_End];

	public Transform[] tuneSlotTrans = new Transform[(int)eTuningSlot.Type_End];

	/// <summary>
	/// Holds the item view placed in each slot; null marks an empty slot.
	/// </summary>
	private UI_Item[] tuningItems = new UI_Item[(int)eTuningSlot.Type_End];

	public enum eTuningSlot
	{
		NormalSlot1,
		NormalSlot2,
		NormalSlot3,
		VipSlot1,
		VipSlot2,
		VipSlot3,
		VipSlot4,
		VipSlot5,
		Type_End,
	}

	public void OpenBagTuningSlot( )
	{
		StartCoroutine(cSetTuningSlotInfo());
	}
	
	/// <summary>
	/// Refreshes one slot per frame, so all eight slots are current only after eight frames.
	/// </summary>
	IEnumerator cSetTuningSlotInfo()
	{
		for( int i = 0; i < (int)eTuningSlot.Type_End;  ++i )
		{
			SetTuningSlotInfo( i );
			yield return null;
		}
	}

	public void SetTuningSlotInfo( int index )
	{
		string tempString = string.Empty;
		
		// A non-null result means the slot already holds tuning data, so it is shown unlocked with
		// every hint hidden.
		TuningInfoRes.Slot data = TuningDataManager.kInstance.GetTuningInfoToSlotIndex(index + 1);
		if( null != data )
		{
			UnityHelper.SetActive(tuningLockIcon[index], false);
			UnityHelper.SetActive(tuneNeedLevelText[index], false);
			UnityHelper.SetActive(tuneOpenHelpText[index], false);
			Util_NGUI.Label_SetText(tuneOpenHelpText[index], TableManager.kInstance.GetLanguageString(24521));
		}
		else
		{
			// Otherwise the unlock rule decides; if the slot has no rule, its widgets are left as
			// they were.
			TuningDataManager.TuningSlotLevel slotLevel = TuningDataManager.kInstance.GetSlotLevelToSlotIndex(index + 1);
			if( null != slotLevel )
			{
				// Normal slots compare needLevel with the account level and VIP slots with the VIP
				// level; e.g. a normal slot with needLevel 20 and account level 15 shows the lock
				// and a label formatted with 20.
				if( slotLevel.isVip == false )
				{
					if( slotLevel.needLevel <= Global.account.userInfo.Level )
					{
						UnityHelper.SetActive(tuningLockIcon[index], false);
						UnityHelper.SetActive(tuneNeedLevelText[index], false);
						UnityHelper.SetActive(tuneOpenHelpText[index], true);
						Util_NGUI.Label_SetText(tuneOpenHelpText[index], TableManager.kInstance.GetLanguageString(24521));
					}
					else
					{
						UnityHelper.SetActive(tuningLockIcon[index], true);
						UnityHelper.SetActive(tuneNeedLevelText[index], true);
						tempString = string.Format(TableManager.kInstance.GetLanguageString(10001), slotLevel.needLevel);
						Util_NGUI.Label_SetText(tuneNeedLevelText[index], tempString);
						Util_NGUI.Label_SetText(tuneOpenHelpText[index], TableManager.kInstance.GetLanguageString(24520));
					}
				}
				else
				{	
					if( slotLevel.needLevel <= Global.account.userInfo.VipLevel )
					{
						UnityHelper.SetActive(tuningLockIcon[index], false);
						UnityHelper.SetActive(tuneNeedLevelText[index], false);
						UnityHelper.SetActive(tuneOpenHelpText[index], true);
						Util_NGUI.Label_SetText(tuneOpenHelpText[index], TableManager.kInstance.GetLanguageString(24521));
					}
					else
					{
						UnityHelper.SetActive(tuningLockIcon[index], true);
						UnityHelper.SetActive(tuneNeedLevelText[index], true);
						tempString = string.Format(TableManager.kInstance.GetLanguageString(10002), slotLevel.needLevel);
						Util_NGUI.Label_SetText(tuneNeedLevelText[index], tempString);
						Util_NGUI.Label_SetText(tuneOpenHelpText[index], TableManager.kInstance.GetLanguageString(24520));
					}
				}
			}
		}

	}
 
	public void SetPositionTuningItem( UI_Item _uiItem )
	{
		if( null == _uiItem )
		{
			Debug.LogError("SetPositionTuningItem() - UI_Item NULL Reference!!");
			return;
		}

		TuningInfoRes.Slot data = TuningDataManager.kInstance.GetTuningInfoToUID( _uiItem.item.ID );
		if( null != data )
		{
			// Slot Index is 1-based, so slot 1 maps to array position 0; any view already in the
			// slot is destroyed before the new one takes its place.
			int arrayIndex = data.Index - 1;
			if( null != tuningItems[arrayIndex] )
			{
				Destroy(tuningItems[arrayIndex].gameObject);
			}

			tuningItems[arrayIndex] = _uiItem;
			_uiItem.gameObject.transform.parent = tuneSlotTrans[arrayIndex];
			_uiItem.gameObject.transform.localScale = Vector3.one;
			_uiItem.gameObject.transform.localPosition = Vector3.zero;
			UnityHelper.SetActive(tuneOpenHelpText[arrayIndex], false);
		}
	}

	public void ResetPositionTuningItem( int slotIndex )
	{
		// Accepts a 1-based slot number from 1 to Type_End; an empty slot is left untouched.
		if( 0 < slotIndex && (int)eTuningSlot.Type_End >= slotIndex )
		{
			if( null != tuningItems[slotIndex - 1] )
			{
				// The view is detached first, so DeleteAllChildren no longer reaches it; the help
				// label then comes back for the empty slot.
				tuningItems[slotIndex - 1].gameObject.transform.parent = null;
				tuningItems[slotIndex - 1] = null;
				UnityHelper.DeleteAllChildren(tuneSlotTrans[slotIndex - 1]);
				UnityHelper.SetActive(tuneOpenHelpText[slotIndex - 1], true);
			}
		}
		else
		{
			Debug.LogError("ResetPositionTuningItem() - slotIndex Not Array Index!!");
		}
	}

	public UI_Item GetTuningItem()
	{
		// Returns the first filled slot in enum order, or null when every slot is empty.
		for( int i = 0; i < (int)eTuningSlot.Type_End; ++i )
		{
			if( null != tuningItems[i] )
				return tuningItems[i];
		}

		return null;
	}
}
