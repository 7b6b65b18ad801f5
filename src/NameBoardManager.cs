/*
 * Builds and animates a name board made of an icon, a divider line and three text lines. Set first
 * resets every part to invisible. It then picks tween durations from the board type and start
 * positions from the side, and fades, slides and grows the parts in with DOTween. Set copies the
 * side into _nameboard_in, and SelfDestruct later reads it to slide the texts out the matching way
 * before fading and destroying the board. A non-zero FadeDuration makes Set start SelfDestruct
 * itself; otherwise the board stays until something else removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NameBoardManager : MonoBehaviour {
    [SerializeField]
    private NameBoard_In _nameboard_in = new NameBoard_In();

    [SerializeField]
    private GameObject _imageGuild;

    [SerializeField]
    private GameObject _imageEnemy;

    [SerializeField]
    private GameObject _imageLine;

    [SerializeField]
    private GameObject _textAka;

    [SerializeField]
    private GameObject _textName;

    [SerializeField]
    private GameObject _textType;

    /// <summary>
    /// Every visible part is reset before tweening: the line gets height 0, the icon is transparent
    /// and the text is alpha-zero, whatever state the prefab or a previous call left them in.
    /// </summary>
    public void Set(NameBoard_In nameBoard_In) {
        this._imageEnemy.SetActive(false);
        this._nameboard_in.eNAMEBOARD = nameBoard_In.eNAMEBOARD;
        this._imageLine.GetComponent<RectTransform>().sizeDelta = new Vector2(5f, 0f);
        this._imageGuild.GetComponent<CanvasGroup>().alpha = 0f;
        this._imageGuild.GetComponent<Image>().sprite = nameBoard_In.Icon;
        this._textAka.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
        this._textName.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
        this._textType.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
        this._textAka.GetComponent<TextMeshProUGUI>().text = nameBoard_In.Aka_Guild;
        this._textName.GetComponent<TextMeshProUGUI>().text = nameBoard_In.Name;
        this._textType.GetComponent<TextMeshProUGUI>().text = nameBoard_In.Type;
        // Thai text gets extra vertical spacing. With THAI the aka line sits at y 21+10=31, the
        // type line at -26-10=-36, and the divider grows to 60+15=75 instead of 60.
        float thaiTextOffset = 0f;
        float thaiLineExtra = 0f;
        if (SingletonMonoBehaviour<GameManager>.Ins.LANG == COMDATA.ELANG.THAI) {
            thaiTextOffset = 10f;
            thaiLineExtra = 15f;
        }
        // These durations stay 0 for any board type not handled below, so the tweens jump straight
        // to their end values.
        float guildFadeDuration = 0f;
        float textColorDuration = 0f;
        float slideDuration = 0f;
        float lineGrowDuration = 0f;
        switch (nameBoard_In.eNAMEBOARDTYPE) {
            case ENAMEBOARDTYPE.CHARA:
                guildFadeDuration = 0.7f;
                textColorDuration = 0.5f;
                slideDuration = 0.1f;
                lineGrowDuration = 0.2f;
                break;
            case ENAMEBOARDTYPE.CUTCHARA:
                guildFadeDuration = 2f;
                textColorDuration = 1f;
                slideDuration = 1f;
                lineGrowDuration = 0.5f;
                break;
            // The enemy variant swaps the guild icon for the enemy image and scales the whole
            // board to 1.3. It uses the same timings as CHARA.
            case ENAMEBOARDTYPE.ENEMY:
                guildFadeDuration = 0.7f;
                textColorDuration = 0.5f;
                slideDuration = 0.1f;
                lineGrowDuration = 0.2f;
                this._imageGuild.SetActive(false);
                this._imageEnemy.SetActive(true);
                this._imageEnemy.GetComponent<RectTransform>().localPosition = new Vector3(-256f, -9.5f);
                base.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.3f, 1.3f);
                break;
            case ENAMEBOARDTYPE.MESSAGE:
                guildFadeDuration = 2f;
                textColorDuration = 1f;
                slideDuration = 1f;
                lineGrowDuration = 0.5f;
                break;
        }
        switch (nameBoard_In.eNAMEBOARD) {
            // Right-side boards keep the texts' existing alignment and slide all three 6 units
            // right, from x -95 to -89, over the same duration.
            case ENAMEBOARD.RIGHT:
                {
                    this._textAka.GetComponent<RectTransform>().localPosition = new Vector3(-95f, 21f + thaiTextOffset);
                    this._textName.GetComponent<RectTransform>().localPosition = new Vector3(-95f, -1f);
                    this._textType.GetComponent<RectTransform>().localPosition = new Vector3(-95f, -26f - thaiTextOffset);
                    this._imageGuild.GetComponent<CanvasGroup>().DOFade(1f, guildFadeDuration);
                    this._textAka.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._textName.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._textType.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._imageLine.GetComponent<RectTransform>().localPosition = new Vector3(78f, -3f);
                    this._textAka.GetComponent<RectTransform>().DOLocalMoveX(-89f, slideDuration).SetEase(Ease.OutQuad);
                    this._textName.GetComponent<RectTransform>().DOLocalMoveX(-89f, slideDuration).SetEase(Ease.OutQuad);
                    this._textType.GetComponent<RectTransform>().DOLocalMoveX(-89f, slideDuration).SetEase(Ease.OutQuad);
                    break;
                }
            // Left-side boards left-align the texts and slide them in from x 107 with staggered
            // finish times. For CHARA the aka line takes 0.1s, the name 0.1+0.2=0.3s and the type
            // 0.1+0.3=0.4s.
            case ENAMEBOARD.LEFT:
                {
                    this._textAka.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.Left;
                    this._textName.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.Left;
                    this._textType.GetComponent<TextMeshProUGUI>().alignment = TextAlignmentOptions.Left;
                    this._textAka.GetComponent<RectTransform>().localPosition = new Vector3(107f, 21f + thaiTextOffset);
                    this._textName.GetComponent<RectTransform>().localPosition = new Vector3(107f, -1f);
                    this._textType.GetComponent<RectTransform>().localPosition = new Vector3(107f, -26f - thaiTextOffset);
                    this._imageGuild.GetComponent<CanvasGroup>().DOFade(1f, guildFadeDuration);
                    this._textAka.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._textName.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._textType.GetComponent<TextMeshProUGUI>().DOColor(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorEnable, textColorDuration);
                    this._imageLine.GetComponent<RectTransform>().localPosition = new Vector3(-62f, -3f);
                    this._textAka.GetComponent<RectTransform>().DOLocalMoveX(103f, slideDuration).SetEase(Ease.OutQuad);
                    this._textName.GetComponent<RectTransform>().DOLocalMoveX(101f, slideDuration + 0.2f).SetEase(Ease.OutQuad);
                    this._textType.GetComponent<RectTransform>().DOLocalMoveX(101f, slideDuration + 0.3f).SetEase(Ease.OutQuad);
                    // Only left-side enemy boards move the enemy image; on the right it stays
                    // where the ENEMY case placed it.
                    switch (nameBoard_In.eNAMEBOARDTYPE)
                    {
                        case ENAMEBOARDTYPE.ENEMY:
                            this._imageEnemy.GetComponent<RectTransform>().DOLocalMoveX(-16f, 0.25f).SetEase(Ease.InQuad);
                            break;
                    }
                    break;
                }
        }
        // The line keeps its width of 5 and grows only in height, starting from the 0 set at the
        // top of Set.
        this._imageLine.GetComponent<RectTransform>().DOSizeDelta(new Vector2(5f, 60f + thaiLineExtra), lineGrowDuration).SetEase(Ease.Linear);
        // A FadeDuration of exactly 0 means no automatic removal; any other value becomes the
        // fade-out length passed to SelfDestruct.
        if (nameBoard_In.FadeDuration != 0f) {
            base.StartCoroutine(this.SelfDestruct(nameBoard_In.FadeDuration));
        }
    }

    /// <summary>
    /// Reverses the entrance. After a 0.1s pause it shrinks the line, slides the texts back, fades
    /// the board's own CanvasGroup to 0 and destroys the GameObject once wait seconds pass; with
    /// wait 2, the destroy comes about 2.1s after the call. It relies on Set having stored
    /// eNAMEBOARD first. For a side other than RIGHT or LEFT the texts don't move, but the fade and
    /// destroy still happen.
    /// </summary>
    public IEnumerator SelfDestruct(float wait = 1f) {
        yield return new WaitForSeconds(0.1f);
        this._imageLine.GetComponent<RectTransform>().DOSizeDelta(new Vector2(5f, 0f), wait).SetEase(Ease.Linear);
        switch (this._nameboard_in.eNAMEBOARD) {
            case ENAMEBOARD.RIGHT:
                this._textAka.GetComponent<RectTransform>().DOLocalMoveX(-95f, wait).SetEase(Ease.InQuad);
                this._textName.GetComponent<RectTransform>().DOLocalMoveX(-95f, wait + 0.2f).SetEase(Ease.InQuad);
                this._textType.GetComponent<RectTransform>().DOLocalMoveX(-95f, wait + 0.3f).SetEase(Ease.InQuad);
                break;
            // Left-side texts leave toward x 125, past their 107 start, rather than returning to
            // it.
            case ENAMEBOARD.LEFT:
                this._textAka.GetComponent<RectTransform>().DOLocalMoveX(125f, wait).SetEase(Ease.InQuad);
                this._textName.GetComponent<RectTransform>().DOLocalMoveX(125f, wait + 0.2f).SetEase(Ease.InQuad);
                this._textType.GetComponent<RectTransform>().DOLocalMoveX(125f, wait + 0.3f).SetEase(Ease.InQuad);
                break;
        }
        // The board's root object must carry a CanvasGroup for this fade to work.
        base.gameObject.GetComponent<CanvasGroup>().DOFade(0f, wait).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(wait);
        UnityEngine.Object.Destroy(base.gameObject);
        yield break;
    }

}
