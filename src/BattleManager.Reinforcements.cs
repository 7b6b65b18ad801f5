/*
 * Gives BattleManager shortcut properties to other singleton managers. It also adds a step that
 * creates the sprites for a reinforcement enemy group.
 */
using System;
using UnityEngine;
using ENEMY;
using GIMMICK;
using CINEMA;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// Each property reads the singleton's Ins on every access; none of them is cached.
    /// </summary>
    private GameManager SINGLE_GameManager => SingletonMonoBehaviour<GameManager>.Ins;
    private UtilityManager SINGLE_UtilityManager => SingletonMonoBehaviour<UtilityManager>.Ins;
    private AudioManager SINGLE_AudioManager => SingletonMonoBehaviour<AudioManager>.Ins;
    private BDUIManager SINGLE_BDUIManager => SingletonMonoBehaviour<BDUIManager>.Ins;
    private BattleGimmickManager SINGLE_BattleGimmickManager => SingletonMonoBehaviour<BattleGimmickManager>.Ins;
    private CinematicUiManager SINGLE_CinematicUiManager => SingletonMonoBehaviour<CinematicUiManager>.Ins;
    /// <summary>
    /// Returns the same BattleGimmickManager instance as SINGLE_BattleGimmickManager.
    /// </summary>
    private BattleGimmickManager SINGLE_GIMMICK => SingletonMonoBehaviour<BattleGimmickManager>.Ins;

    /// <summary>
    /// 増援の敵を生成する
    /// </summary>
    void CharaInitEnemyReinforcements(EnemyGroupSet enemyGroup)
    {
        Debug.Log("=> Call CharaInitEnemyReinforcements");
        // Reinforcements are set up here only by creating the group's enemy sprites.
        CreateEnemySprites(enemyGroup);
    }
}
