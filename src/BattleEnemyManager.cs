/*
 * Every timeOut seconds, pulls an enemy's RectTransform back to the position held in its
 * BattleActionManager character data with a short DOTween move and clears its rotation; the timer
 * pauses while blnAction is set.
 */
using UnityEngine;
using DG.Tweening;
using AM;
using COMDATA;
using UnityEngine.UI;

public class BattleEnemyManager : MonoBehaviour
{
    /** タイマー */
    private float timeElapsed;
    /** 処理の終了宣言 */
    public bool blnAction;
    /** スーパードット有無 */
    public bool SDflg;
    /// <summary>
    /// Seconds to accumulate before each reset.
    /// </summary>
    public float timeOut = 2f;
    public UnityEngine.Material EnemyMaterial;
    // 動かし可視化用
    private Vector3 v;
    public bool moveflg = true;
    private void Awake()
    {
    }
    /// <summary>
    /// this：バトルエネミーの値を持つスクリプト
    /// 00：敵専用マテリアル
    /// </summary>
    public void SetEnemyMaterial()
    {
        this.gameObject.GetComponent<SpriteRenderer>().material = EnemyMaterial;
    }
    /// <summary>
    /// this：バトルエネミーの値を持つスクリプト
    /// 02：呼び出し用のゲームオブジェクトの挙動取得
    /// </summary>
    void Update()
    {
        // Only ENEMY characters count time, and the timer keeps its value while blnAction is true.
        if (this.gameObject.GetComponent<BattleActionManager>().charaData.eCHARATYPE == ECHARATYPE.ENEMY && !this.blnAction)
        {
            timeElapsed += Time.deltaTime;
            // With timeOut 2 at 60 fps, about 120 frames pass before the move fires.
            if (timeElapsed >= timeOut)
            {
                var moveRecievePosition = this.gameObject.GetComponent<RectTransform>();
                if (moveflg == true)
                {
                    // Tweens to charaData.Pos over 0.1 seconds.
                    moveRecievePosition.DOLocalMove(
                        new UnityEngine.Vector3(
                        this.gameObject.GetComponent<BattleActionManager>().charaData.Pos.x,
                        this.gameObject.GetComponent<BattleActionManager>().charaData.Pos.y,
                        this.gameObject.GetComponent<BattleActionManager>().charaData.Pos.z),
                        0.1f);
                    moveRecievePosition.transform.localRotation
                        = Quaternion.identity;
                }

                // Resets even when moveflg is false, so the interval keeps running.
                timeElapsed = 0;
            }
        }
    }
    void Start()
    {
        // Takes the world position, not the local position the tween uses.
        v = this.gameObject.GetComponent<RectTransform>().position;
    }
}
