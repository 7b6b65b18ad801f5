/*
 * Fills an enemy name label: when a touch handler is supplied it is wired onto the CustomButton on
 * the same object, then the label shows the localized enemy name for a read entry or the system
 * unknown text for an unread one.
 */
using COMDATA;
using UnityEngine;

namespace LIB
{
	/// <summary>
	/// 図鑑の敵の名前部分
	/// </summary>
	public class LibEnemyNamePanelManager : MonoBehaviour
	{
		/// <summary>
		/// 名前のtext
		/// </summary>
		[SerializeField]
		private GameObject _textName;
		private CustomButton GetCustomButton() => GetComponent<CustomButton>();

		/// <summary>
		/// コンポーネント
		/// </summary>
		private LibEnemyNamePanelManager_In _libEnemy_In;

		private void Awake()
		{

		}

		/// <summary>
		/// パネルの情報の設定
		/// </summary>
		/// <param name="libEnemyNamePanelManager_In"></param>
		public void Initialize(LibEnemyNamePanelManager_In libEnemyNamePanelManager_In)
		{
			_libEnemy_In = libEnemyNamePanelManager_In;
			// With a null handler the button call is skipped, so listeners already on the button
			// are not removed.
			if (_libEnemy_In.TouchEvent_Lib != null)
			{
				GetCustomButton().RemoveAllAndAddListenerOnSelect(_libEnemy_In.TouchEvent_Lib);
			}
			//読んだかどうか
			switch (_libEnemy_In.eLIBREAD)
			{
				//読んだ
				case ELIBREAD.READ:
					// The lookup key is the enum member name of eENEMYID, passed to GetString_N
					// rather than GetString; ELIBREAD values other than these two cases leave the
					// text unchanged.
					_textName.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, _libEnemy_In.eENEMYID.ToString());
					break;

				//読んでない
				case ELIBREAD.NO_READ:
					_textName.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNKNOWN.ToString());
					break;
			}
		}
	}
}
