/*
 * List item positions; None is -1, and Type_End at 3 counts the real positions.
 */
using UnityEngine;

public enum eCatcherListItemType
{
	None = -1,
	Left,
	Center,
	Right,

	Type_End,
}
