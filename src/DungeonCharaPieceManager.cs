/*
 * Moves the player's chess-piece sprite on the dungeon map and tracks its logical grid position in
 * _currentPlayerPos. StartCharaPiece first hides the sprite children through Initialized and then
 * fades them in while dropping them from a random height. MovePiece hops between rooms along a
 * two-point path, and MovePieceRoom slides within a room. Both add the step to _currentPlayerPos
 * at once, not when the tween ends. ResetCharaPice puts both the transform and the tracked
 * position back to the origin.
 */
using DG.Tweening;
using UnityEngine;

public class DungeonCharaPieceManager : MonoBehaviour
{

    /// <summary>
    /// Grid position in whole units; both move methods cast it and the step to int, truncating
    /// toward zero, before adding them.
    /// </summary>
    private Vector2 _currentPlayerPos = new Vector2(0, 0);

    [SerializeField]
    private float _chara_start_fallspeed = 0.5f;

    [SerializeField]
    private float _movespeed;

    [SerializeField]
    private float _Move_Path_offset1_x;

    [SerializeField]
    private float _Move_Path_offset1_y;

    [SerializeField]
    private float _Move_Path_offset2_x;

    [SerializeField]
    private float _Move_Path_offset2_y;

    [SerializeField]
    private float _Move_Path_offset3_x;

    [SerializeField]
    private float _Move_Path_offset3_y;

    [SerializeField]
    private PathType _pathType;

    [SerializeField]
    private Ease _easePiece;

    [SerializeField]
    private Ease ease_Move_Room;

    [SerializeField]
    private float _chara_start_posy_max;

    [SerializeField]
    private float _chara_start_posy_min;

    [SerializeField]
    private GameObject _charaSprite;

    public void StartCharaPiece()
    {
        Initialized();

        foreach (Transform child in gameObject.transform)
        {
            child.gameObject.SetActive(true);

            if (child.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                child.gameObject.GetComponent<SpriteRenderer>().DOFade(1, 0.5f);
                // The start height is a random float between the two inspector values, and the
                // child then falls to its local origin over _chara_start_fallspeed seconds.
                child.transform.localPosition = new Vector3(0, UnityEngine.Random.Range(_chara_start_posy_max, _chara_start_posy_min), 0);
                child.gameObject.transform.DOLocalMove(new Vector3(0, 0, 0), _chara_start_fallspeed).SetEase(ease_Move_Room);
            }
        }
    }

    public void ResetCharaPice()
    {
        gameObject.transform.localPosition = Vector2.zero;
        _currentPlayerPos = Vector2.zero;
    }

    public void UpdatePice(CHAR.ECHARAID eCHARAID)
    {
        // Swaps the piece sprite for the IMGPIECE of the chara master entry with the given ID.
        _charaSprite.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == eCHARAID).IMGPIECE;
    }

    private void Initialized()
    {
        // オブジェクトは表示されないが位置を決めておく
        _charaSprite.GetComponent<SpriteRenderer>().sprite = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().GetMainCharaData().PlayerData.eCHARAID).IMGPIECE;
        foreach (Transform child in gameObject.transform)
        {
            if(child.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                // Sets alpha to 0 and keeps RGB, so the later DOFade to 1 in StartCharaPiece fades
                // in from fully transparent.
                child.gameObject.GetComponent<SpriteRenderer>().GetComponent<SpriteRenderer>().color =
                    new Color(child.gameObject.GetComponent<SpriteRenderer>().color.r, child.gameObject.GetComponent<SpriteRenderer>().color.g, child.gameObject.GetComponent<SpriteRenderer>().color.b, 0);

                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 共通のチェスの駒の動き(ルームからルームの動き）
    /// </summary>
    /// <param name="movepos"></param>
    /// <param name="eROOMCONNECT"></param>
    /// <param name="wait"></param>
    public void MovePiece(Vector2 movepos, EROOMCONNECT eROOMCONNECT, bool wait)
    {
        Debug.Log("MovePiece Before _currentPlayerPos" + _currentPlayerPos.ToString());

        int x = (int)_currentPlayerPos.x;
        int y = (int)_currentPlayerPos.y;
        int movepos_x = (int)movepos.x;
        int movepos_y = (int)movepos.y;
        x += movepos_x;
        y += movepos_y;

        // 1つ目 移動量
        float tx = x * 0.5f + _Move_Path_offset1_x;
        float ty = y * 0.5f + _Move_Path_offset1_y;

        // 3つ目 移動量
        float t3x = x + _Move_Path_offset3_x;
        float t3y = y + _Move_Path_offset3_y;

        // Each of the four listed directions lifts the first point by 10, and N and S also shift
        // it 10 to the left; any other value leaves it unchanged.
        switch (eROOMCONNECT)
        {
            case EROOMCONNECT.N:
                ty += 10;
                tx -= 10;

                break;
            case EROOMCONNECT.E:
                ty += 10;

                break;
            case EROOMCONNECT.W:
                ty += 10;
                break;
            case EROOMCONNECT.S:
                tx -= 10;
                ty += 10;
                break;
        }

        float movetime = 0;

        // When wait is true the duration stays 0, so the piece arrives at once.
        if (!wait)
        {
            movetime = _movespeed;
        }

        Debug.Log("MovePiece movepos1_x" + tx.ToString() + "movepos1_y" + ty.ToString());
        Debug.Log("MovePiece movepos3_x" + t3x.ToString() + "movepos3_y" + t3y.ToString());

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.PIECE_JUMPING);

        // Landing plays the landing sound when the path tween completes.
        transform.gameObject.transform.DOLocalPath(new Vector3[] { new Vector3(tx, ty, 0), new Vector3(t3x, t3y, 0) }, movetime, _pathType).SetEase(_easePiece).OnComplete(() => { Landing(); });

        _currentPlayerPos = new Vector2(x, y);
        Debug.Log("MovePiece After _currentPlayerPos" + _currentPlayerPos.ToString());
    }

    /// <summary>
    /// 共通のチェスの駒の動き(ルーム内での移動）
    /// </summary>
    /// <param name="movepos"></param>
    public void MovePieceRoom(Vector2 movepos, float movespeed)
    {
        Debug.Log("MovePieceRoom Before _currentPlayerPos" + _currentPlayerPos.ToString());

        int x = (int)_currentPlayerPos.x;
        int y = (int)_currentPlayerPos.y;
        int movepos_x = (int)movepos.x;
        int movepos_y = (int)movepos.y;
        x += movepos_x;
        y += movepos_y;

        // Unlike MovePiece, this tweens straight to the grid position with no offsets, over
        // movespeed seconds.
        gameObject.transform.DOLocalMove(new Vector2(x, y), movespeed).SetEase(ease_Move_Room);

        _currentPlayerPos = new Vector2(x, y);
        Debug.Log("MovePieceRoom After _currentPlayerPos" + _currentPlayerPos.ToString());
    }

    private void Landing()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.PIECE_LANDING,false);
    }

}
