/*
 * Keeps the selected UI element visible inside a ScrollRect by moving the content vertically
 * whenever the EventSystem selection changes. Start copies the current selection into a
 * ReactiveProperty on every frame. The property notifies only when the value changes, so
 * ScrollWithSelection runs once for each new selection. It compares the element's edges with the
 * visible band and moves the content, clamped to its scroll range.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ScrollRect用のScroll位置調整クラス
/// ※ScrollViewのContentに自分より上の要素が含まれてしまうとうまく動作しない。
///   Contentを空にして、冒頭に空のRectTransformを配置するとうまく動く
/// </summary>
public class ScrollRectPosition : MonoBehaviour
{
    /// <summary> スクロールの移動時間(Duration) </summary>
    [SerializeField] private float _tweenDuration = 0.2f;

    /// <summary> ScrollRectのTransform </summary>
    private RectTransform _scrollRectTransform;

    /// <summary> ContentPanelのTransform </summary>
    private RectTransform _contentPanel;

    /// <summary> 移動用のTween </summary>
    Tweener _scrollTweener;

    void Start()
    {
        // Expects a ScrollRect on this object and treats this object's rect height as the visible
        // height.
        _scrollRectTransform = GetComponent<RectTransform>();
        _contentPanel = GetComponent<ScrollRect>().content;

        var currentSelected = new ReactiveProperty<GameObject>();

        // Updateで更新
        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                var now = EventSystem.current?.currentSelectedGameObject;
                // An empty selection is ignored, so the property keeps the last selected object.
                if (! now) return;

                currentSelected.Value = EventSystem.current.currentSelectedGameObject;
            });

        // スクロールイベントの登録
        currentSelected
            .Where(x => x)
            .Subscribe(ScrollWithSelection);
    }

    /// <summary>
    /// Scroll実行
    /// </summary>
    /// <param name="selectedObj">選択中のGameObject</param>
    private void ScrollWithSelection(GameObject selectedObj)
    {
        // 選択中のオブジェクトがスクロールエリア外のものは無視
        if (selectedObj.transform.parent != _contentPanel.transform) return;

        // RectTransform取得
        var nowSelected = selectedObj.GetComponent<RectTransform>();
        
        // 現在選択中のUIの位置と大きさ取得
        var posy = nowSelected.anchoredPosition.y;
        var selectObjHeight = nowSelected.rect.height;
        
        // Content、RectTransformの大きさ取得
        var contentHeight = _contentPanel.rect.height; 
        var scrollRectHeight = _scrollRectTransform.rect.height;
        
        // 現在視野に入っているUIの位置
        var viewTop = _contentPanel.anchoredPosition.y; 
        var viewBottom = _contentPanel.anchoredPosition.y + scrollRectHeight;
        
        // 現在選択中のUIの位置（選択中のUIが隠れないように少しマージンを取る）
        var nowLeftEdge = Mathf.Abs(posy) - selectObjHeight / 2;
        // With posy -250 and height 50, the edges are 225 and 275. With the content at 0 and a
        // view height of 300, the visible band is 0 to 300. Because 275 > 300 - 50, the content
        // moves to 275 + 50 - 300 = 25.
        var nowRightEdge = Mathf.Abs(posy) + selectObjHeight / 2;

        // 下端チェック
        if (nowRightEdge > viewBottom - selectObjHeight)
        {
            // 下にスクロール 
            ClampScroll(nowRightEdge + selectObjHeight - scrollRectHeight); 
        }
        // 上端チェック
        else if (nowLeftEdge < viewTop + selectObjHeight)
        {
            // 上にスクロール
            ClampScroll(nowLeftEdge - selectObjHeight); 
        }
        
        return;

        // Contentの位置を動かす
        void ClampScroll(float newPosY)
        {
            // 要素が前後にあるときはScollしない
            newPosY = Mathf.Clamp(newPosY, 0, contentHeight - scrollRectHeight); 
            // The target is clamped between 0 and the content height minus the view height; with
            // 600 and 300, it stays between 0 and 300.
            _contentPanel.anchoredPosition = new Vector2(_contentPanel.anchoredPosition.x, newPosY);
        }
    }
}
