/*
 * Serializable record of one memory lacryma: its id, slot, abilities, stats, magic lists,
 * weaknesses, dungeon steps, cover and points.
 */
using System;
using System.Collections.Generic;
using ABILITY;
using COMDATA;
using DUNRANK;
using MAGIC;
using UnityEngine;

[Serializable]
public class MemoryLacryma
{
	public int UID;
	public int slotNo;
	public List<EABILITID> AbilityIds = new();

	public List<AbilityMatrix> AbilityMatrices = new();

	public bool Equip;

	public int DeckName;

	public int Hp;
	public int Mp;
	public int MpGain;
	public int Atk;
	public int Def;
	public int Spd;
	public int Luc;

	public List<MagicSlotData> MagicList = new();
	public List<EMAGICID> EMAGICIDs = new();

	public List<WeakCrush> WEAKCRUSHs = new();

	public List<WeakElement> WEAKELEMENTs = new();

	public List<DSteps> Dsteps = new();

	public BookCover bookCover = new();

	public List<DPointCountr> dPoints = new();

	/// <summary>
	/// Shallow copy: all lists and bookCover are shared with the original. EMAGICIDClone and
	/// MagicSlotDataClone give separate magic lists.
	/// </summary>
	public MemoryLacryma Clone()
	{
		return (MemoryLacryma)MemberwiseClone();
	}

	public List<EMAGICID> EMAGICIDClone()
	{
		List<EMAGICID> ls = new();
		foreach (var magic in EMAGICIDs)
		{
			ls.Add(magic);
		}
		return ls;
	}

	/// <summary>
	/// Builds a new list from each slot's own Clone result, so the returned list is separate from
	/// MagicList.
	/// </summary>
	public List<MagicSlotData> MagicSlotDataClone()
	{
		List<MagicSlotData> ls = new();
		foreach (var magic in MagicList)
		{
			ls.Add(magic.Clone());
		}
		return ls;
	}
}

public class BookCover
{
	public List<EMAGICID> eMAGICIDs = new();
	public List<EABILITID> EABILITIDs = new();
	public Color color;

	/// <summary>
	/// Shallow copy: both id lists are shared, while color, being a struct, is copied.
	/// </summary>
	public BookCover Clone()
	{
		return (BookCover)MemberwiseClone();
	}
}
