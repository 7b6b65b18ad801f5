/*
 * Drives one character tile. Initialized copies the character and index from a
 * CharaSelectPanel_In, sets the face sprite and the localized name, and sets up the child
 * bookshelf as an empty chara-select shelf. Callers then toggle the check mark, fade the bookshelf
 * through its CanvasGroup, or fetch the two indicators and the bookshelf object.
 */
using CALBETEC.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class CharaSelectPanelManager : MonoBehaviour
{
	[SerializeField]
	GameObject _imageFace;
	[SerializeField]
	GameObject _textName;
	[SerializeField]
	GameObject _imagePlus;
	[SerializeField]
	GameObject _imageFlame;
	[SerializeField]
	GameObject _imageBook;
	[SerializeField]
	GameObject _bookShelfMemory;
	[SerializeField]
	GameObject _imageCheck;
	[SerializeField]
	ButtonIndicatorController _chara_C;
	[SerializeField]
	ButtonIndicatorController _bookShelfMemory_C;

	public CHAR.Chara Chara = null;
	public int Index = 0;

	// 初期化
	public void Initialized(CharaSelectPanel_In selectPanel_In)
	{
		Chara = selectPanel_In.chara;
		Index = selectPanel_In.index;

		// Needs a non-null chara in the input; a null one throws here.
		_imageFace.GetComponent<Image>().sprite = Chara.IMGFACE;

		_textName.GetComponent<TextMeshProUGUI>().text
			= UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, Chara.ID.ToString());

		// 本棚の初期化
		var bookshelfParam = new BookShelfMemoryManager.BookShelfMemory_In();
		bookshelfParam.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.CHARA_SELECT;
		// The shelf is always set up empty here, whatever the input carries.
		bookshelfParam.EmptyFlg = true;

		EnableBook(bookshelfParam);

		// Info mode deactivates the bookshelf after it has been initialised; the memory-view
		// methods only change alpha and never reactivate it.
		if( selectPanel_In.InfoMode )
		{
			_bookShelfMemory.SetActive( false );
		}
	}

	// インジケーターを取得する
	public ButtonIndicatorController GetIndicator()
	{
		return _chara_C;
	}
	public ButtonIndicatorController GetBookIndicator()
	{
		return _bookShelfMemory_C;
	}
	// 本の表示、非表示
	public void EnableBook(BookShelfMemoryManager.BookShelfMemory_In bookShelfMemory_In)
	{
		_bookShelfMemory.GetComponent<BookShelfMemoryManager>().Initialized(bookShelfMemory_In);
	}
	public void CheckOn()
	{
		_imageCheck.SetActive(true);
	}
	public void CheckOff()
	{
		_imageCheck.SetActive(false);
	}
	public void SoloMemoryView()
	{
		// Alpha 0 hides the shelf visually but leaves it active, unlike info mode's
		// SetActive(false).
		_bookShelfMemory.GetComponent<CanvasGroup>().alpha = 0;
	}
	public void TeamMemoryView()
	{
		_bookShelfMemory.GetComponent<CanvasGroup>().alpha = 1;
	}
	public GameObject GetBookObj()
    {
		return _bookShelfMemory;
    }
}
