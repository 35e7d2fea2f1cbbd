/*
 * Holds the player's pond entries in an in-memory list, with a flag for whether they have been
 * loaded. Callers fill it through Add, read it by index, and remove entries by reference or by ID.
 * RemoveAll empties the list and clears the flag together, so the list counts as not loaded again.
 */
using UnityEngine;
using System.Collections.Generic;
using Delta;
using Delta.Protocol;

/// <summary>
/// 내 양어장 정보 리스트
/// </summary>
public class kMyPond {
    private bool isLoadPondInfos = false;
    public bool IsLoadPondInfos
    {
        set
        {
            isLoadPondInfos = value;
        }
        get
        {
            return isLoadPondInfos;
        }
    }
    public int Count()
    {
        return pondFishList.Count;
    }

    /// <summary>
    /// Returns the new entry's index at the end of the list; a null entry is not stored and gives
    /// -1 with an error log.
    /// </summary>
    public int Add(PondInfo _pondInfo)
    {
        if (_pondInfo == null)
        {
            Debug.LogError("pondInfo NULL Reference!!");
            return -1;
        }
        pondFishList.Add(_pondInfo);
        return pondFishList.Count - 1;
    }

    /// <summary>
    /// List.Remove drops only the first equal entry and returns false when none is found.
    /// </summary>
    public bool Remove(PondInfo _deleteItem)
    {
        if (_deleteItem == null)
        {
            return false;
        }
        else
        {
            return pondFishList.Remove(_deleteItem);
        }
    }

    /// <summary>
    /// Removes only the first entry whose ID matches; null entries are skipped, and no match leaves
    /// the list unchanged.
    /// </summary>
    public void RemoveOfFishId(long _id)
    {
        for (int n = 0; n < pondFishList.Count; ++n)
        {
            if (pondFishList[n] != null && pondFishList[n].ID == _id)
            {
                pondFishList.Remove(pondFishList[n]);
                break;
            }
        }
    }

    /// <summary>
    /// 리스트 초기화
    /// 계정 변경(Player ID 변경시 호출됨)
    /// </summary>
    public void RemoveAll()
    {
        pondFishList.Clear();
        isLoadPondInfos = false;
    }

    /// <summary>
    /// Out-of-range indexes, negatives included, log an error and return null rather than throwing.
    /// </summary>
    public PondInfo GetListItem(int _index)
    {
        if (pondFishList == null || _index < 0 || pondFishList.Count <= _index)
        {
            Debug.LogError("PondInfoList Invalid Index!!");
            return null;
        }
        return pondFishList[_index];
    }

    private List<PondInfo> pondFishList = new List<PondInfo>();
}
