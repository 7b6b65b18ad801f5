/*
 * Debug tool that refills the main character's magic or restarts a battle. When the system debug
 * flag is on, Awake binds a button to Debugg_AddCARD, which acts on the last entry of
 * CURRENT_SCREENs. In the dungeon it replaces the current lacryma's magic list; in battle it
 * restarts the battle and clears StartActionFlg.
 */
using System;
using COMDATA;
using MAGIC;
using SYS;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
    private SaveData _saveData;

    [SerializeField] GameObject _buttonDEBUG_ADDMAGIC;
    [SerializeField] private bool _DebugMode = false;
    [SerializeField] List<EMAGICID> _debuggMaglist;
    void Awake()
    {
        if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.DbgFlg)
        {
            _buttonDEBUG_ADDMAGIC.GetComponent<Button>().RemoveAllAndAddListener(() => Debugg_AddCARD());
        }
    }

    //仕切り直し
    public void Debugg_AddCARD()
    {
        // The flag is checked again here, so calling this from elsewhere does nothing when
        // debugging is off.
        if (SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.DBGPrm.DbgFlg)
        {
            switch (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count() - 1])
            {
                case ESCREEN.DUGEON:
                    _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
                    var chara = _saveData.GetMainCharaData();
                    int uid = 0;
                    int id = 0;
                    // Cleared first, so afterwards the list holds only the magics added below.
                    chara.PlayerData.currentLacryma.MagicList.Clear();
                    if (_debuggMaglist.Count > 0)
                    {
                        // The serialized list is used when it has entries. UIDs start at 0 on the
                        // emptied list and each next one is the current maximum plus 1, so three
                        // entries get 0, 1 and 2.
                        _debuggMaglist.ForEach(m =>
                        {
                            MAGIC.MagicSlotData magic = new MAGIC.MagicSlotData();
                            if (chara.PlayerData.currentLacryma.MagicList != null && chara.PlayerData.currentLacryma.MagicList.Count() > 0)
                                uid = chara.PlayerData.currentLacryma.MagicList.Max(mx => mx.UID) + 1;
                            magic.UID = uid;
                            magic.EMAGICID = m;
                            chara.PlayerData.currentLacryma.MagicList.Add(magic);
                            id++;
                        });
                    }
                    else
                    {
                        // With an empty debug list, every master magic owned by the main character
                        // is added through SetMagic instead, with UIDs read from the list in the
                        // same way.
                        SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.ForEach(m =>
                        {
                            if (m.eCHARAID == chara.PlayerData.eCHARAID)
                            {
                                MAGIC.MagicSlotData magic = new MAGIC.MagicSlotData();
                                if (chara.PlayerData.currentLacryma.MagicList != null && chara.PlayerData.currentLacryma.MagicList.Count() > 0)
                                    uid = chara.PlayerData.currentLacryma.MagicList.Max(mx => mx.UID) + 1;
                                magic.UID = uid;
                                magic.EMAGICID = m.ID;
                                SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetMagic(chara.PlayerData.currentLacryma, magic);
                                id++;
                            }
                        });

                    }
                    break;
                case ESCREEN.BATTLE:
                    //戦闘再起動
                    SingletonMonoBehaviour<BattleManager>.Ins.ReStart();
                    SingletonMonoBehaviour<BattleManager>.Ins.StartActionFlg = false;
                    break;
                default: break;
            }
        }
    }


}
