/*
 * Builds a layered scrolling background from a BackGround setting and shifts its layers by scroll
 * position. CutSceneInitialized clears any old layers, then creates one child Transform per
 * sprite, each holding IMAGE_MAX copies laid end to end. StartScroll or StartScrollY then moves
 * each layer by the position times its rate, wrapping every image width or height. The Get helpers
 * read _backGround, so they need an initialized background.
 */
using System.Collections.Generic;
using UnityEngine;
using DUN;

/// <summary>
/// 背景画像を層ごとに並べ、スクロール率に応じてずらす多重スクロール背景
/// </summary>
public class ParallaxBackgroundManager : MonoBehaviour
{
    /// <summary>
    /// Read by GetOffset, GetSize and GetRate; set to null by ClaerBG.
    /// </summary>
    private BackGround _backGround;
    private List<Transform> _layers = new List<Transform>();

    /// <summary>
    /// 背景の生成（層ごとにIMAGE_MAX枚をスクロール方向へ並べる）
    /// </summary>
    public void CutSceneInitialized(BackGround bg, int orderOffset = 0)
    {
        // Removes the layers of any earlier background so that rebuilding does not stack them.
        ClaerBG();
        _backGround = bg;
        for (int i = 0; i < bg.BACKGROUND_SPRITE.Length; i++)
        {
            Transform layer = new GameObject("BG_LAYER_" + i).transform;
            layer.SetParent(transform, false);
            layer.localPosition = GetOffset(i);
            Vector2 size = GetSize(i);
            for (int n = 0; n < bg.IMAGE_MAX; n++)
            {
                GameObject img = new GameObject("BG_" + i + "_" + n);
                img.transform.SetParent(layer, false);
                // Copies sit one sprite size apart along the scroll axis. For example, a width of
                // 10 with IMAGE_MAX 3 places them at x 0, 10 and 20; a zero size stacks them on
                // top of each other.
                img.transform.localPosition = bg.ESCROLLDIRECTION == ESCROLLDIRECTION.HORIZON ? new Vector3(size.x * n, 0, 0) : new Vector3(0, size.y * n, 0);
                // Per-layer arrays are optional: when one is null or too short, scale and size
                // keep their defaults and the sorting order falls back to 0 plus orderOffset.
                if (bg.SPRITE_LOCAL_SCALE != null && i < bg.SPRITE_LOCAL_SCALE.Length) img.transform.localScale = bg.SPRITE_LOCAL_SCALE[i];
                SpriteRenderer sr = img.AddComponent<SpriteRenderer>();
                sr.sprite = bg.BACKGROUND_SPRITE[i];
                if (bg.BG_MATERIAL != null) sr.material = bg.BG_MATERIAL;
                sr.drawMode = bg.SpriteDrawMode;
                sr.maskInteraction = bg.spriteMaskInteraction;
                if (bg.SPRITE_SIZE != null && i < bg.SPRITE_SIZE.Length) sr.size = bg.SPRITE_SIZE[i];
                sr.sortingOrder = (bg.SORTING_ORDER != null && i < bg.SORTING_ORDER.Length ? bg.SORTING_ORDER[i] : 0) + orderOffset;
            }
            _layers.Add(layer);
        }
    }

    /// <summary>
    /// 横スクロール：スクロール位置にスクロール率を掛けた分だけ各層をずらす（画像1枚分で折り返す）
    /// </summary>
    public void StartScroll(Vector3 pos)
    {
        for (int i = 0; i < _layers.Count; i++)
        {
            float move = pos.x * GetRate(i);
            float width = GetSize(i).x;
            Vector3 offset = GetOffset(i);
            // Mathf.Repeat wraps the shift into the range 0 to width. For example, a move of 23
            // with width 10 shifts by 3. A width of 0 (no size given) shifts without wrapping.
            _layers[i].localPosition = new Vector3(offset.x - (width > 0 ? Mathf.Repeat(move, width) : move), offset.y, offset.z);
        }
    }

    /// <summary>
    /// 縦スクロール
    /// </summary>
    public void StartScrollY(Vector3 pos)
    {
        for (int i = 0; i < _layers.Count; i++)
        {
            float move = pos.y * GetRate(i);
            float height = GetSize(i).y;
            Vector3 offset = GetOffset(i);
            _layers[i].localPosition = new Vector3(offset.x, offset.y - (height > 0 ? Mathf.Repeat(move, height) : move), offset.z);
        }
    }

    /// <summary>
    /// 背景の削除
    /// </summary>
    public void ClaerBG()
    {
        foreach (Transform layer in _layers)
        {
            // Destroy takes effect at frame end, but the list is cleared at once, so only new
            // layers are tracked.
            Destroy(layer.gameObject);
        }
        _layers.Clear();
        _backGround = null;
    }

    private Vector3 GetOffset(int i)
    {
        return _backGround.BACKGROUND_OFFSETS != null && i < _backGround.BACKGROUND_OFFSETS.Length ? (Vector3)_backGround.BACKGROUND_OFFSETS[i] : Vector3.zero;
    }

    private Vector2 GetSize(int i)
    {
        return _backGround.BACKGROUND_SPRITE_SIZES != null && i < _backGround.BACKGROUND_SPRITE_SIZES.Length ? _backGround.BACKGROUND_SPRITE_SIZES[i] : Vector2.zero;
    }

    private float GetRate(int i)
    {
        // A layer with no rate given moves one to one with the position.
        return _backGround.SCROLL_RATES != null && i < _backGround.SCROLL_RATES.Length ? _backGround.SCROLL_RATES[i] : 1f;
    }
}
