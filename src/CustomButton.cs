/*
 * Component for a selectable UI button. When the event system selects it, it runs its registered
 * select callbacks, and on request it moves a shared pointer onto itself through UtilityManager.
 * Two separate flags, a global one and a per-button one, each block both SetPointer and OnSelect,
 * and either one alone is enough. The callbacks live in one private UnityEvent.
 * RemoveAllAndAddListenerOnSelect replaces every earlier listener, while AddListenerOnSelect adds
 * to them.
 */
using DUNGEON;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 選択した時にポインターを動かします。
/// </summary>
public class CustomButton : MonoBehaviour, ISelectHandler
{
	[SerializeField]
	public float _posX = 0f ;

	[SerializeField]
	public float _posY = 0f ;

    [SerializeField]
	bool _setPointer = true ;

	[SerializeField]
	bool _setPointerMain = false ;

	UnityEvent _selectEvent = new UnityEvent();

	/// <summary>
	/// 初期化イベント無効
	/// </summary>
	bool _disableOnSelect;

	bool _disableIndividualOnSelect;

	/// <summary>
	/// ポインターを移動させます。
	/// </summary>
	public void SetPointer()
	{
		Debug.Log("Call SetPointer");
		Debug.Log(this.gameObject.name);

		Debug.Log(_disableOnSelect + " _disableOnSelect was selected");
		Debug.Log(_disableIndividualOnSelect + " _disableIndividualOnSelect was selected");
		
		if(_disableOnSelect == true)
		{
			return;
		}

		if(_disableIndividualOnSelect == true)
		{
			return;
		}


		// When _setPointer and _setPointerMain are both true, one call moves both pointers, and
		// each gets the same _posX and _posY.
		if( _setPointer == true )
		{
			UtilityManager.Ins.SetPointer(this.gameObject , _posX , _posY , true , true , false , false , false ) ;
		}

		if( _setPointerMain == true )
		{
			UtilityManager.Ins.SetPointerMain(this.gameObject , _posX , _posY , true , true ,true , false , 1f ) ;
		}
	}

	public void ChangePointer(bool flg)
	{
		_setPointer = flg;
	}

	/// <summary>
	/// ダンジョンポインターを移動させます。
	/// </summary>
	public void SetDungeonPointer()
	{
		// ポインターを適切な位置に設定する
		UtilityManager.Ins.SetDungeonPointer( this.gameObject, _posX , _posY, true, false ) ;
		
		// ダンジョン情報更新
		Debug.Log("SetDungeonPointer : ID :" + this.gameObject.GetComponent<DungeonRoomManager>().RoomData.Id);
		// Needs a DungeonRoomManager on this object and throws without one; its room Id becomes
		// DungeonManager's selected room.
		DungeonManager.Ins.SelectRoomPos = this.gameObject.GetComponent<DungeonRoomManager>().RoomData.Id;
	}

public void SetBattlePointer()
{
}

	/// <summary>
	/// イベント空にして登録　バトル中に
	/// </summary>
	public void RemoveAllAndAddListenerOnSelect( UnityAction _cb )
	{
		_selectEvent.RemoveAllListeners();
		_selectEvent.AddListener(_cb);
	}

	/// <summary>
	/// イベント空にしてバトル中に
	/// </summary>
	public void RemoveAllListenerOnSelect()
	{
		_selectEvent.RemoveAllListeners();
	}

	/// <summary>
	/// イベント登録 バトル中に
	/// </summary>
	/// <param name="_cb"></param>
	public void AddListenerOnSelect( UnityAction _cb)
	{
		_selectEvent.AddListener(_cb);
	}

	/// <summary>
	/// 結合先： OnSelect
	/// </summary>
	/// <param name="eventData"></param>
	public void OnSelect(BaseEventData eventData)
	{


		Debug.Log(this.gameObject.name + " was selected");

		Debug.Log(_disableOnSelect + " _disableOnSelect was selected");
		Debug.Log(_disableIndividualOnSelect + " _disableIndividualOnSelect was selected");
		
		if(_disableOnSelect == true)
		{
			return;
		}

		if(_disableIndividualOnSelect == true)
		{
			return;
		}

		//イベント呼出
		_selectEvent.Invoke();
	}

	/// <summary>
	/// 反応するかしないか
	/// 個別のボタンなど
	/// </summary>
	/// <param name="enable"></param>
	public void EnableIndividualOnSelect(bool enable)
	{
		// Stored inverted: passing true clears the block, passing false sets it.
		_disableIndividualOnSelect = !enable;          
	}

	public void EnableOnSelect(bool enable)
	{
		_disableOnSelect = !enable;    
	}

}
