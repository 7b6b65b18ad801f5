/*
 * Internal to its assembly; FIRST is 0, followed by ODD at 1 and EVEN at 2.
 */
using UnityEngine;

namespace DUNGEON
{
	internal enum ROADTYPE
	{
		FIRST = 0,
		ODD,
		EVEN
	}
}
