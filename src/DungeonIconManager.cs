/*
 * Sets up a dungeon icon from a DungeonIconManager_in holder, which carries a UI sprite, a second
 * icon sprite and an optional animator controller.
 */
using UnityEngine;
public class DungeonIconManager : MonoBehaviour
{
    public UnityEngine.UI.Image _uiicon;
    public UnityEngine.UI.Image _icon;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="iconManager_In"></param>
    public void Initialize(DungeonIconManager_in iconManager_In)
    {

        // uiに表示するアイコンセット
        if (iconManager_In.UiIconImage != null)
        {
            // A null UI sprite leaves the current one unchanged.
            _uiicon.sprite = iconManager_In.UiIconImage;
        }

        // に表示するアイコンセット
        if (iconManager_In.IconImage != null)
        {
            _icon.sprite = iconManager_In.IconImage;
        }
        else
        {
            // With no icon sprite, the icon is made invisible with the system zero-alpha color and
            // does not keep showing its earlier sprite.
            _icon.color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
        }

        if (iconManager_In.animatorController != null)
        {
            _icon.gameObject.GetComponent<Animator>().runtimeAnimatorController = iconManager_In.animatorController;
        }
        else
        {
            // With no controller supplied, the Animator is switched off.
            _icon.gameObject.GetComponent<Animator>().enabled = false;
        }
    }
}

/// <summary>
/// DungeonIconManagerで使用する変数
/// </summary>
public class DungeonIconManager_in
{
    public Sprite UiIconImage;
    public Sprite IconImage;
    public RuntimeAnimatorController animatorController;
}
