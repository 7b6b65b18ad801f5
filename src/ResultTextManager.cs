/*
 * Animates one result row from a ResultTextManager_In using DOTween. Initialized shows or hides a
 * line image, types out the title and unit, and counts the point value and the total up from zero.
 * PlayFX plays a particle effect on its own. str_TotalPoint is always parsed as an integer, so it
 * must hold digits.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ResultTextManager : SingletonMonoBehaviour<RankBonusManager>
{
    [SerializeField]
    private GameObject _textName;  //ポイントの項目名変数
    [SerializeField]
    private GameObject _textValue; //ポイント数変数
    [SerializeField]
    private GameObject _textUnit; //ポイント単位変数
    [SerializeField]
    private GameObject _textResult; //トータルポイント変数
    [SerializeField]
    private GameObject _textPoints; //獲得赤ポイント変数
    [SerializeField]
    private GameObject _getFX; //獲得時FX変数
    [SerializeField]
    private GameObject _imageLine; //ライン画像変数

    /// <summary>
    /// 獲得ポイント初期化処理
    /// </summary>
    /// <param name="bonus_In">ポイント管理用In</param>
    public void Initialized(ResultTextManager_In bonus_In)
    {
        //トータルフラグが立っていたらラインを伸ばす
        if (bonus_In.totalflg)
        {
            //ライン設定
            _imageLine.SetActive(true);
            // RectTransformの幅を0にする（必要に応じて）
            var rectTransform = _imageLine.GetComponent<RectTransform>();
            // Setting the X scale to zero lets DOScaleX grow the line to full width over 0.2
            // seconds, while Y keeps its scale.
            rectTransform.localScale = new Vector2(0.0f, rectTransform.localScale.y);

            // 0.2秒で大きさを変える
            rectTransform
                .DOScaleX(1.0f, 0.2f);
        }
        else
        {
            _imageLine.SetActive(false);
        }

        //項目名設定
        _textName.GetComponent<TextMeshProUGUI>().DOText(bonus_In.str_PointTitleName, 0.3f);

        //ポイント数設定
        if (bonus_In.str_Num == "")
        {
            // An empty value clears the text, because int.Parse would throw on an empty string.
            _textValue.GetComponent<TextMeshProUGUI>().text = "";
        }
        else
        {
            // A value such as "150" counts from 0 up to 150 over 0.5 seconds.
            _textValue.GetComponent<TextMeshProUGUI>().DOCounter(0, int.Parse(bonus_In.str_Num) , 0.5f);
        }

        //ポイント単位設定
        _textUnit.GetComponent<TextMeshProUGUI>().DOText(bonus_In.str_Unit, 0.8f);

        //トータルポイント設定
        _textResult.GetComponent<TextMeshProUGUI>().DOCounter(0, int.Parse(bonus_In.str_TotalPoint), 1);

    }

    public void PlayFX()
    {
        _getFX.GetComponent<ParticleSystem>().Play();
    }
}
