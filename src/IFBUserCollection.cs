/*
 * Read-only list of FBUser items, with a count and whether more follow.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IFBUserCollection
{
	List<FBUser> data						{ get; }
	bool hasNext							{ get; }
	int count								{ get; }
}
