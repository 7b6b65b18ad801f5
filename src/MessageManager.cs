/*
 * Drives one battle message panel: it places the panel, fills in the action text, MP cost, action
 * number and either a target portrait and name or an ability icon, then plays an open animation
 * picked by message type. Each SetMessage overload resets the child texts and alphas, fades them
 * in, and starts WinOpenTween. For ENEMY and ABILITY that coroutine goes on to a close tween that
 * fades the whole panel out and destroys it through Finish. READY slides in and then calls
 * MoveTargetName, and neither READY nor ASSIST starts a close tween. Layout offsets are read once
 * in Awake from the GameManager's system variable master.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using DamageNumbersPro;

public class MessageManager : MonoBehaviour
{
    /// <summary>
    /// MSSGPOS_NUM is a positioning mode that scales the offset by num, not a count of the other
    /// values.
    /// </summary>
    public enum EMESSAGEPOS
    {
        MSSGPOS_UP,
        MSSGPOS_DOWN,
        MSSGPOS_NUM,
    }

    GameManager _gameManager;

    [SerializeField] GameObject _textAssistTitle; // アシストタイトル
    [SerializeField] GameObject _textAction = null; // Actionテキスト
    [SerializeField] GameObject _textMagicCost = null; // MPコストテキスト
    [SerializeField] GameObject _imageIcon = null; // イメージアイコン
    [SerializeField] GameObject _textLabelHit = null; // Hitラベルテキスト
    [SerializeField] GameObject _textHit = null; // Hitテキスト
    [SerializeField] GameObject _textLabelTotal = null; // Totalラベルテキスト
    [SerializeField] GameObject _textTotal = null; // Totalテキスト

    [SerializeField] GameObject _uiMpGridLayout;
    /// <summary>
    /// Cached in Awake. Every offset and slide distance below reads from it.
    /// </summary>
    SYS.MessageBattleAction _messageBattleAction;

    [SerializeField] OptionData _option;

    [SerializeField] GameObject _textNumber;

    [SerializeField] GameObject _fxActiveAction;

    [SerializeField] GameObject _abilityPanel;
    [SerializeField] GameObject _abilityIconPrefab;

    [SerializeField] GameObject _targetNameBoard;
    [SerializeField] GameObject _targetNameBoardText;


    [SerializeField] GameObject _targetImage;
    [SerializeField] GameObject _backImage;

    [SerializeField] GameObject _numberIconImage;
    
    void Awake()
    {
        // Looks up the scene object by the exact name "GameManager". If it is absent when Awake
        // runs, this and the next line throw.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        _messageBattleAction = _gameManager.systemVariableMaster.ScreenBattle.MessageBattleAction;

        // Hit and Total labels start hidden. Nothing in this class shows them again.
        _textLabelHit.SetActive(false);
        _textLabelTotal.SetActive(false);
        
    }

    /// <summary>
    /// Offsets are applied to the current local position, so repeated calls add up. With
    /// MessagePosOffsetY 40, UP moves 40 down, DOWN moves 40 up, and NUM with num 2 moves 80 down.
    /// </summary>
    public void SetMessagePos(EMESSAGEPOS eMESSAGEPOS, int num,bool setnum = true)
    {
        if(setnum)
        {
            // Shows num + 1, so an index of 0 displays as 1.
            _textNumber.GetComponent<TextMeshProUGUI>().text = (num+1).ToString();
        }
        
        switch (eMESSAGEPOS)
        {
            case EMESSAGEPOS.MSSGPOS_UP:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    v.y -= _messageBattleAction.MessagePosOffsetY;
                    gameObject.transform.localPosition = v;
                    return;
                }
            case EMESSAGEPOS.MSSGPOS_DOWN:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    v.y += _messageBattleAction.MessagePosOffsetY;
                    gameObject.transform.localPosition = v;
                    return;
                }
            case EMESSAGEPOS.MSSGPOS_NUM:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    v.y -= _messageBattleAction.MessagePosOffsetY * num;
                    gameObject.transform.localPosition = v;
                    return;
                }
        }
    }

    /// <summary>
    /// Sets the cost text, and the MP grid too when one is assigned.
    /// </summary>
    public void UpdateMpCost(int num)
    {
        _textMagicCost.GetComponent<TextMeshProUGUI>().text = num.ToString();

        if(null != _uiMpGridLayout)
        {
            _uiMpGridLayout.GetComponent<BDUIMpManager>().UpdateMp(num );
            
        }
        
    }

    /// <summary>
    /// Resets the panel to the origin before WinOpenTween sets x, so y ends up at 0 for every
    /// message shown through this overload.
    /// </summary>
    public void SetMessage(string action, COMDATA.EMESSAGETYPE msgtype, float wait = 0.1f)
    {

        gameObject.transform.localPosition = Vector3.zero;

        //Hit、Total非表示
        _textLabelHit.SetActive(false);
        _textLabelTotal.SetActive(false);

        //初期化².アルファ値を0.
        _textAction.GetComponent<TextMeshProUGUI>().text = "";

        // Alpha is forced to 0 so that the 0.1 s DOFade below always starts from invisible.
        _textAction.GetComponent<CanvasGroup>().alpha = 0;

        //初期化².アルファ値を0.
        _textMagicCost.GetComponent<TextMeshProUGUI>().text = "";

        _textMagicCost.GetComponent<CanvasGroup>().alpha = 0;

        _imageIcon.GetComponent<CanvasGroup>().alpha = 0;
        // The icon is deactivated here, while the fade on its CanvasGroup still runs.
        _imageIcon.SetActive(false);

        //フェードイン.
        _textAction.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);

        _textMagicCost.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);
        
        _imageIcon.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);

        //メッセージ表示
        _textAction.GetComponent<TextMeshProUGUI>().text = action;



        StartCoroutine(WinOpenTween(wait,msgtype));
        

    }

    /// <summary>
    /// Sets y absolutely rather than adding to it. With MessagePosOffsetY 40, offsetcount 3 and
    /// offsetY 10, y becomes 130. Unlike the other overload, it leaves the Hit/Total labels and the
    /// icon's active state untouched.
    /// </summary>
    public void SetMessage(string action, int mgccost, int offsetcount, COMDATA.EMESSAGETYPE msgtype, float wait = 0.1f,float offsetY = 0,ABILITY.EABILITID eABILITID = ABILITY.EABILITID.AB_NONE,string targetname="",EnemyDataGroup enemyDataGroup=null)
    {
        Vector3 v = gameObject.transform.localPosition;
        v.y = (_messageBattleAction.MessagePosOffsetY * offsetcount) + offsetY;
        gameObject.transform.localPosition = v;

        //初期化².アルファ値を0.
        _textAction.GetComponent<TextMeshProUGUI>().text = "";

        _textAction.GetComponent<CanvasGroup>().alpha = 0;

        //初期化².アルファ値を0.
        _textMagicCost.GetComponent<TextMeshProUGUI>().text = "";

        _textMagicCost.GetComponent<CanvasGroup>().alpha = 0;

        _imageIcon.GetComponent<CanvasGroup>().alpha = 0;

        //フェードイン.
        _textAction.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);

        _textMagicCost.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);

        _imageIcon.GetComponent<CanvasGroup>().DOFade(1f, 0.1f);

        //メッセージ表示
        _textAction.GetComponent<TextMeshProUGUI>().text = action;

        // Target portrait and name board are cleared on every call, so a previous target never
        // carries over.
        _targetImage.SetActive(false);

        _targetNameBoard.GetComponent<CanvasGroup>().alpha = 0;

        _targetNameBoardText.GetComponent<TextMeshProUGUI>().text = "";

        // The name is only written when an enemy group is given. A targetname without one is
        // dropped, and the empty text later tells MoveTargetName to keep the board hidden.
        if(enemyDataGroup != null)
        {
            _targetNameBoardText.GetComponent<TextMeshProUGUI>().text = targetname;

            _targetImage.SetActive(true);

            _targetImage.GetComponent<Image>().sprite = enemyDataGroup.charaData.enemyData.ImgEnemy;

            // Portrait position and size come from the enemy's mask offset and size.
            _targetImage.GetComponent<RectTransform>().localPosition = enemyDataGroup.charaData.enemyData.mask_offset;
            _targetImage.GetComponent<RectTransform>().sizeDelta = enemyDataGroup.charaData.enemyData.mask_size;
        }

        // For non-ability messages the number shows offsetcount as is, without the +1 that
        // SetMessagePos adds.
        if (msgtype != COMDATA.EMESSAGETYPE.ABILITY)
        {
            _textMagicCost.GetComponent<TextMeshProUGUI>().text = mgccost.ToString();

            //行動番号を合わせる
            _textNumber.GetComponent<TextMeshProUGUI>().text = offsetcount.ToString();

            if (null != _uiMpGridLayout)
            {
                _uiMpGridLayout.GetComponent<BDUIMpManager>().UpdateMp(mgccost);

            }
        }
        else
        {
            // Ability messages spawn a new icon under the ability panel, which hops in place: 5
            // jumps with power 20 over 1 s.
            GameObject newab = Instantiate(_abilityIconPrefab);

            newab.transform.SetParent(_abilityPanel.transform);

            newab.transform.localPosition = Vector3.zero;

            newab.transform.DOLocalJump(new Vector3(0, 0, 0), 20f,5,1.0f).SetEase(Ease.OutQuad);


            //データをセットしてアイコンを反映させる
            ABILITYICON.AbilityIconViewData ab = new ABILITYICON.AbilityIconViewData();



            // List.Find returns null when no ability has this ID, and that null is passed to Init.
            ab.AbilityData = _gameManager.abilityMaster.ABILITIES.Find(abi => abi.ID == eABILITID);
            ab.eVIEW_MODE = RestManager.EVIEW_MODE.NONE;

            newab.GetComponent<ABILITYICON.AbilityIconManager>().Init(ab);

            newab.GetComponent<ABILITYICON.AbilityIconManager>().EarnedView(true, false);

            newab.GetComponent<ABILITYICON.AbilityIconManager>().AciteveFX();
            

        }



        StartCoroutine(WinOpenTween(wait, msgtype));


    }


    /// <summary>
    /// Only waits. It has an effect only when a caller yields on it.
    /// </summary>
    public IEnumerator Slow(float wait)
    {
        yield return new WaitForSeconds(wait);
    }


    public void SetActionTextColor(float wait)
    {
        StartCoroutine(SetColor(wait));
    }

    /// <summary>
    /// Nudges the panel to x -20, plays the action particle as a child, waits, then moves it to x 5
    /// and fades the whole panel to 0.4 over 0.5 s, leaving it dimmed rather than destroyed.
    /// </summary>
    IEnumerator SetColor(float wait)
    {
        Debug.Log("SetColor--------------------------------------------------------");

        
        var tmpColor = new Color(_textAction.GetComponent<TextMeshProUGUI>().color.r, _textAction.GetComponent<TextMeshProUGUI>().color.g, _textAction.GetComponent<TextMeshProUGUI>().color.b, _textAction.GetComponent<TextMeshProUGUI>().color.a);

        gameObject.transform.DOLocalMoveX(-20f,0.1f).SetEase(Ease.OutCirc);

        GameObject newfxhit = Instantiate(_fxActiveAction);

        newfxhit.transform.SetParent(gameObject.transform);

        newfxhit.transform.localPosition = Vector3.zero;

        newfxhit.GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(wait);


        gameObject.transform.DOLocalMoveX(5f,0.1f).SetEase(Ease.InCirc);

        gameObject.GetComponent<CanvasGroup>().DOFade(0.4f, 0.5f).SetEase(Ease.InCirc);

        _textAction.GetComponent<TextMeshProUGUI>().color = tmpColor;

    }

    public IEnumerator WinOpenTween(float wait, COMDATA.EMESSAGETYPE msgtype)
    {

        // The whole panel fades to full over 0.3 s while the type-specific slide runs.
        gameObject.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);

        switch (msgtype)
        {
            case COMDATA.EMESSAGETYPE.READY:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    // READY starts at the pre-move x, waits, then slides left by
                    // MoveMasagePlayerPos_X in 0.05 s. With 300 and 250 it ends at x 50, and only
                    // then is the target board revealed.
                    v.x = _messageBattleAction.PreMoveMasagePlayerPos_X;
                    gameObject.transform.localPosition = v;
                    yield return new WaitForSeconds(wait);
                    gameObject.GetComponent<RectTransform>().DOLocalMoveX(gameObject.transform.localPosition.x - _messageBattleAction.MoveMasagePlayerPos_X, 0.05f).SetEase(Ease.OutCirc).OnComplete(MoveTargetName);
                    break;
                }
            case COMDATA.EMESSAGETYPE.ASSIST:
                {
                    // ASSIST hides the number icon and slides at once, 10 units further left than
                    // READY, over 0.2 s. It plays the particle and only waits afterwards.
                    _numberIconImage.SetActive(false);

                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    v.x = _messageBattleAction.PreMoveMasagePlayerPos_X;
                    gameObject.transform.localPosition = v;
                    gameObject.GetComponent<RectTransform>().DOLocalMoveX(gameObject.transform.localPosition.x - _messageBattleAction.MoveMasagePlayerPos_X - 10f, 0.2f).SetEase(Ease.OutCirc);

                    GameObject newfxhit = Instantiate(_fxActiveAction);

                    newfxhit.transform.SetParent(gameObject.transform);

                    newfxhit.transform.localPosition = Vector3.zero;

                    newfxhit.GetComponent<ParticleSystem>().Play();

                    yield return new WaitForSeconds(wait);

                    break;
                }
            case COMDATA.EMESSAGETYPE.ENEMY:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    // Enemy messages come in from the enemy side, moving right by
                    // MoveMessageEnemyPos_X. After the wait they close and are destroyed.
                    v.x = _messageBattleAction.PreMoveMessageEnemyPos_X;
                    gameObject.transform.localPosition = v;
                    gameObject.GetComponent<RectTransform>().DOLocalMoveX(gameObject.transform.localPosition.x + _messageBattleAction.MoveMessageEnemyPos_X, 0.2f).SetEase(Ease.OutSine);
                    yield return new WaitForSeconds(wait);

                    StartCoroutine(WinCloseTween());

                    break;
                }
            case COMDATA.EMESSAGETYPE.ABILITY:
                {
                    //座標を変換
                    Vector3 v = gameObject.transform.localPosition;

                    // Ability messages use fixed coordinates, x 80 and y 100 dropping to 20, and
                    // ignore any y set by SetMessage.
                    v.x = 80;
                    v.y = 100;
                    gameObject.transform.localPosition = v;
                    gameObject.GetComponent<RectTransform>().DOLocalMoveY(20, 0.2f).SetEase(Ease.OutSine);
                    yield return new WaitForSeconds(wait);

                    StartCoroutine(WinCloseTweenAbility());

                    break;
                }

        }

    }


    public void MoveTargetName()
    {
        // Empty name text means no enemy group was given, so the board stays hidden.
        if(_targetNameBoardText.GetComponent<TextMeshProUGUI>().text!="")
        {
            _targetNameBoard.GetComponent<CanvasGroup>().DOFade(1f, 0.05f);

            // Slides the board to the fixed x -205.
            _targetNameBoard.GetComponent<RectTransform>().DOLocalMoveX(-205, 0.05f).SetEase(Ease.OutCirc);
        }
    }

    public IEnumerator WinCloseTween()
    {
        // The panel stays on screen 0.5 s after the open wait before closing.
        yield return new WaitForSeconds(0.5f);


        // Rises 180 units while fading over the same 0.5 s. The two-argument Vector3 sets z to 0,
        // and Finish destroys the panel when the fade ends.
        gameObject.GetComponent<RectTransform>().DOLocalMove(new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 180), 0.5f).SetEase(Ease.InCirc);

        gameObject.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(Finish);

    }

    public IEnumerator WinCloseTweenAbility()
    {
        yield return new WaitForSeconds(0.5f);


        // The open tween has already placed the panel at y 20, so this close is in effect only a
        // fade followed by Finish.
        gameObject.GetComponent<RectTransform>().DOLocalMoveY(20, 0.5f).SetEase(Ease.InCirc);

        gameObject.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(Finish);

    }

    //指定した秒数かけて文字を順番に表示させる
    public IEnumerator TypeText(GameObject text, string msg, float wait = 0.05f)
    {
        // Appends to a legacy UI Text, not TextMeshPro, and keeps the text already there. 10
        // characters at 0.05 take about 0.02 + 0.5 = 0.52 s.
        yield return new WaitForSeconds(0.02f);

        for (int i = 0; i < msg.Length; ++i)
        {
            yield return new WaitForSeconds(wait);

            text.GetComponent<Text>().text += msg[i];
        }
    }

    /// <summary>
    /// Target of the close fades' OnComplete. It destroys the whole panel, its spawned icons and
    /// effects included.
    /// </summary>
    public void Finish()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Does the same as Finish, for callers clearing battle info directly.
    /// </summary>
    public void cleanBattleInfo()
    {
        Destroy(gameObject);
    }
}
