/*
 * Slides an order entry out and destroys it, after Init has cached the game and battle managers,
 * the character and enemy masters and the order-list settings. Init finds both managers by scene
 * object name, so those objects must exist when it runs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;


public class BUIActionOrderList : MonoBehaviour
{
    [SerializeField]
    private GameObject _OrderObjectPrefab;
    [SerializeField]
    private GameObject _imgeOrderObjectOutline;
    private GameManager _gameManager;
    private BattleManager _battleManager;
    //現在あるオーダー
    private List<COMDATA.OrderList> _liveOrderSEQs = new List<COMDATA.OrderList>();
    private CHAR.CharaMaster _charaMaster;
    private ENEMY.EnemyMaster _enemyMaster;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private SYS.BUIActionOrderListVariable _bUIActionOrderListVariable;

    public void Init()
    {
        // GameObject.Find returns null when no object has this name, and the GetComponent call on
        // that null then throws, so Init must run only once the GameManager object is in the
        // scene.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _battleManager = GameObject.Find("ScreenBattle").GetComponent<BattleManager>();
        _charaMaster = _gameManager.charaMaster;
        _enemyMaster = _gameManager.enemyMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _bUIActionOrderListVariable = _systemVariableMaster.ScreenBDUI.BUIActionOrderListVariable;

    }

    public void NewOrderList(List<COMDATA.OrderList> Order)
    {
    }

    public void UpdateOrderList(List<COMDATA.OrderList> Order)
    {
    }

    /// <summary>
    /// オーダーListから外す時の処理
    /// </summary>
    /// <param name="order"></param>
    IEnumerator DestoryOrder(GameObject order)
    {
        // Moves the entry 100 local units to the left over 0.1 seconds, keeping y and setting z to
        // 0.
        order.transform.DOLocalMove(new Vector3(order.transform.localPosition.x - 100, order.transform.localPosition.y, 0), 0.1f);
        // The wait matches the tween's 0.1 second duration, so the object is destroyed only after
        // the slide has played; destroying it at once would cut the animation.
        yield return new WaitForSeconds(0.1f);
        Destroy(order);
    }

    public void TerminateOrder()
    {

    }
}
