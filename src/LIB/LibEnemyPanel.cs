/*
 * Sets up an enemy panel's image and HP text from the enemy master entry whose ID matches the
 * input. The image first takes the enemy sprite at its texture size and the master's LIB_SCALE. A
 * read entry then shows the HP number at a fixed local position, while an unread one swaps in a
 * 64×64 question image and the unknown text. Both cases tint the image with the system enable
 * color through SetColoer.
 */
using COMDATA;
using ENEMY;
using UnityEngine;
using UnityEngine.UI;

namespace LIB
{
	/// <summary>
	/// 図鑑敵パネルマネージャ
	/// </summary>
	public class LibEnemyPanel : MonoBehaviour
	{
		[SerializeField]
		private GameObject _Imange;

		[SerializeField]
		private TMPro.TextMeshProUGUI _textHp;

		/// <summary>
		/// コンポーネント
		/// </summary>
		private LibEnemyPanel_In _LibEnemyPanel_In;
		private void Awake()
		{
		}
		private Image GetImage(GameObject obj)
		{
			return obj.GetComponent<Image>();
		}

		/// <summary>
		/// インスタンス生成直後の初期化
		/// </summary>
		/// <param name="libEnemyPanel_In"></param>
		public void Initialize(LibEnemyPanel_In libEnemyPanel_In)
		{
			_LibEnemyPanel_In = libEnemyPanel_In;
			var current_Data = SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(en => en.ID == _LibEnemyPanel_In.eENEMYID);

			GetImage(_Imange).sprite = current_Data.IMGENEMY;
			// The rect size comes from the sprite's texture, so a 128×96 texture gives a 128×96
			// rect before LIB_SCALE applies.
			_Imange.GetComponent<RectTransform>().sizeDelta = new Vector2(_Imange.GetComponent<Image>().sprite.texture.width, _Imange.GetComponent<Image>().sprite.texture.height);
			_Imange.GetComponent<RectTransform>().localScale = current_Data.LIB_SCALE;
			switch (libEnemyPanel_In.eLIBREAD)
			{
				//読んだキャラ
				case ELIBREAD.READ:
					SetColoer(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable);
					_textHp.text = current_Data.HP.ToString();
					// EN_ACNOROGIA is placed 20 units higher than other read enemies, which all
					// sit at x 302.
					if (_LibEnemyPanel_In.eENEMYID == EENEMYID.EN_ACNOROGIA)
					{
						_Imange.GetComponent<RectTransform>().localPosition = new Vector3(302, 20);
					}
					else
					{
						_Imange.GetComponent<RectTransform>().localPosition = new Vector3(302, 0);
					}
					break;

				//読んでないキャラ
				case ELIBREAD.NO_READ:
					// Unread panels override the texture-based size with 64×64 but keep the
					// enemy's own LIB_SCALE.
					_Imange.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);
					_Imange.GetComponent<RectTransform>().localScale = current_Data.LIB_SCALE;
					GetImage(_Imange).sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageQuestion;
					SetColoer(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable);
					_textHp.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNKNOWN.ToString());
					break;
			}
		}

		/// <summary>
		/// 色を変更する
		/// </summary>
		/// <param name="coloer"></param>
		public void SetColoer(Color coloer)
		{
			GetImage(_Imange).color = coloer;
		}
	}
}
