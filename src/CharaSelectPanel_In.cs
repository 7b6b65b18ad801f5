/*
 * Input for CharaSelectPanelManager.Initialized: character, bookshelf settings, info-mode flag and
 * index.
 */
using UnityEngine;

public class CharaSelectPanel_In
{
	public CHAR.Chara chara = null;
	public BookShelfMemoryManager.BookShelfMemory_In   bookShelfMemory_In = null;
	public bool InfoMode = false;
	public int  index = 0;
}
