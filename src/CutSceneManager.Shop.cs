/*
 * Runs a cut-scene shop and the hand-off from a cut scene into battle. ShopOpen builds one button
 * per item, lacrima, charm and spell on offer. It places them in six slots, wires touch and select
 * handlers, and marks prices the player cannot afford. A touch stores the entry in _selectSale and
 * shows its text; a buy runs TouchBuy's checks and then one of the Buy overloads, each of which
 * ends with EndEvent. Buying a charm reprices every entry through ApplayAmuletEffect. The navigate
 * mode disables the shop buttons until CloseNavigate restores them.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using CINEMA;
using CALBETEC;
using QUEST;
using MAGIC;
using MAGICSELECT;
using DBOARD;
using CALBETEC.UI;
using ENEMY;
using NAVI;
using UnityEngine.EventSystems;
using AMULET;
using static CALBETEC.UI.ShortCutUIManager;
using CHAR;

public partial class CutSceneManager : MonoBehaviour
{
    #region WaitAnimeSkip
    /// <summary>
    /// Plays an animator trigger, waits about as long as the resulting state lasts, and then
    /// advances the cut scene through NextBehavior. BehaviorWait stays true during the wait.
    /// Triggers that contain "ready" only wait 0.01 s; c_jump and c_away wait 0.2 s longer than the
    /// state. For example, a 1.0 s state reached by c_jump waits 1.2 s.
    /// </summary>
    public IEnumerator WaitAnimeSkip(GameObject animeobj, string trigger)
    {
        BehaviorWait = true;

        Debug.Log("WaitAnimeSkip : " + trigger);

        // Clears leftover triggers first, so a trigger set earlier cannot fire together with the
        // new one.
        ResetTriggers(animeobj.GetComponent<Animator>());

        animeobj.GetComponent<Animator>().SetTrigger(trigger);
        var animator = animeobj.GetComponent<Animator>();
        // Evaluating the animator with a zero step lets the new trigger take effect before the
        // state info is read, so the length below is read after the trigger is applied.
        animator.Update(0f);
        var clip = animator.GetCurrentAnimatorStateInfo(0);

        float offsetTime = 0f;

        if(trigger == "c_jump" || trigger == "c_away")
        {
            offsetTime = 0.2f;
        }
        if(!trigger.Contains("ready"))
        {
            yield return new WaitForSeconds(clip.length + offsetTime);
        }
        else
        {
            yield return new WaitForSeconds(0.01f);
        }

        BehaviorWait = false;

        NextBehavior();
    }
    #endregion

    #region バトル開始
    /// <summary>
    /// Waits, then switches from the cut scene to battle. Deactivating this object stops coroutines
    /// running on it, so that step comes last.
    /// </summary>
    private IEnumerator WaitAndDeactivate(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        //次バトル用データを作成
        var battleData = _saveData.tmpBattleData.battleManager_In;
        // Fresh UnityEvents replace any listeners kept in the stored battle data, so the win and
        // lose callbacks are attached exactly once for this battle.
        battleData.ResumeFlg = true;
        battleData.WinEvent = new UnityEvent();
        battleData.LoseEvent = new UnityEvent();
        battleData.WinEvent.AddListener(() => BattleWinEnd());
        battleData.LoseEvent.AddListener(() => BattleLoseEnd());
        battleData.WakeUpObject = this.gameObject;

        //バトルカメラ有効
        _battleCamera.ReSetCamera();

        //シネマカメラ無効
        CinematicUiManager.Ins.SetChinematic(false);

        //カットシーンマネージャー非表示&バトルシーンマネージャー表示
        _cutSceneManager_In.ResumeFlg = false;
        // The battle screen opens before the dungeon and cut-scene UI are hidden.
        GameManager.Ins.OpenBattleScreen(battleData);

        
        //ダンジョンのUIを非アクティブ
        GameObject screenDungeon = _gameManager.GetScreenDungeon();
        if(screenDungeon != null) { screenDungeon.SetActive(false); }

        _screenBDUI.SetActive(true);
        _cutUiObjectGroup.SetActive(false);
        _loadPanel.SetActive(false);
        this.gameObject.SetActive(false);
    }
    #endregion

    #region ショップ関連
    /// <summary>
    /// Builds the shop screen from shopData and gives focus to the first entry, so at least one
    /// entry is expected. The four Set calls append to _buttonCutSceneShops in the order item,
    /// lacrima, charm, spell, and SaleAlignment assigns slots by list position, so this order fixes
    /// where each kind appears.
    /// </summary>
    private void ShopOpen(ShopData shopData)
    {
        _bDUIMenu = BDUIManager.Ins.GetUIObject(EUIOBJ.MENU);
        _bDUINavigate = BDUIManager.Ins.GetUIObject(EUIOBJ.NAVI);
        // Points the navigator's open button at this shop's OpenBDUINavigate. CloseNavigate
        // registers it again.
        _bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject().GetButton().RemoveAllAndAddListener(() => OpenBDUINavigate());
        _shopText = Instantiate(_shopTextPrefab);
        _shopText.transform.SetParent(_cutUiObjectGroup.transform);

        _bDUILacrimaManager = BDUIManager.Ins.GetUIObject(EUIOBJ.LACRIMA).GetComponent<BDUILacrimaManager>();

        SetItem(shopData);
        SetLacrima(shopData);
        SetAmulet(shopData);
        SetMagic(shopData);

        SaleAlignment();

        // Each button gets three hooks: keyboard or pad selection and pointer hover both show the
        // entry, and a pointer press starts a purchase.
        _buttonCutSceneShops.ForEach(sb => {
            sb.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => { TouchShop(sb); });
            EventTrigger eventTrigger = sb.AddComponent<EventTrigger>();
            eventTrigger.AddPointerEnterListener(_ => TouchShop(sb));
            eventTrigger.AddPointerDownListener(_ => onTouchBuy());
        });

        _buttonCutSceneShops.Select(GetButton).SetGridNavigationSideToSide(3);

        // The cancel sound is set to the select sound while the shop is open.
        AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);
        _buttonCutSceneShops[0].GetComponent<Button>().Select();

        ShopTextUpdate();
    }

    /// <summary>
    /// Opens navigate mode over the owned charm objects and disables the shop buttons until
    /// CloseNavigate runs. slot is passed through unchanged, with -1 by default. If no charm
    /// objects exist, the previous selection is restored and CloseNavigate runs at once, so the
    /// buttons come back.
    /// </summary>
    public void OpenBDUINavigate(int slot = -1)
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.OK);

        BDUINavigateManager_In bDUINavigateManager_In = new BDUINavigateManager_In();
        bDUINavigateManager_In.EndEvent = new UnityEvent();
        bDUINavigateManager_In.NaviObjects = new();
        bDUINavigateManager_In.AccseceUIOBJs = _accseceDetailScreenUIOBJs;

        foreach (GameObject button in _buttonCutSceneShops)
        {
            button.GetCanvasGroup().interactable = false;
            button.GetCanvasGroup().blocksRaycasts = false;
        }

        bDUINavigateManager_In.EndEvent.AddListener(() => { CloseNavigate(); });
        // Keeps the currently selected object so the no-target branch can return focus to it.
        bDUINavigateManager_In.EventSystemTarget = EventSystem.current.currentSelectedGameObject;
        bDUINavigateManager_In.slot = slot;

        // Focus returns to the last touched sale entry when navigation ends.
        _escapeNaviTarget = _selectSale.Obj;
        
        BUICommandManager.Ins.GetCommandMagics();

        List<GameObject> amulets = new();
        amulets.AddRange(BDUIManager.Ins.GetUIObject(EUIOBJ.AMULET).GetComponent<BDUIAmuletManager>().GetAmuletObjects());

        bDUINavigateManager_In.NaviObjects.AddRange(amulets);

        if(bDUINavigateManager_In.NaviObjects.Count == 0)
        {
            EventSystem.current.SetSelectedGameObject(bDUINavigateManager_In.EventSystemTarget);
            CloseNavigate();
            return;
        }

        UtilityManager.Ins.AwayPointerMain();

        CutScreenControl(false, ShopAccseceUIOBJs);

        _bDUINavigate.GetCanvasGroup().interactable = true;
        _bDUiItem.SetActive(false);
        _bDUIMenu.SetActive(false);
        BDUIAmuletManager.Ins.SetTouchAmulet();

        BDUINavigateManager.Ins.OpenNavigateMode(bDUINavigateManager_In);
    }

    /// <summary>
    /// Undoes OpenBDUINavigate. It restores the charm UI mode, re-enables the shop buttons,
    /// rebuilds shortcuts, shows the item and menu UI, removes the description board and puts focus
    /// back on the stored sale entry.
    /// </summary>
    private void CloseNavigate()
    {
        BDUIAmuletManager.Ins.SetNavigate();

        foreach (GameObject button in _buttonCutSceneShops)
        {
            button.GetCanvasGroup().interactable = true;
            button.GetCanvasGroup().blocksRaycasts = true;
        }
        
        CutSceneShortCut();

        _bDUiItem.SetActive(true);
        _bDUIMenu.SetActive(true);
        UtilityManager.Ins.AwayPointer();
        UtilityManager.Ins.DelDescriptionBoard();

        // The button's listeners were replaced with RemoveAllAndAddListener, so the open handler
        // is registered again here.
        _bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject().GetButton().RemoveAllAndAddListener(() => OpenBDUINavigate());

        EventSystem.current.SetSelectedGameObject(_escapeNaviTarget);
    }

    /// <summary>
    /// Creates one sale button per listed item. Each listed ID must exist in the item master,
    /// because the lookup result is used at once for its icon and price.
    /// </summary>
    private void SetItem(ShopData shopData)
    {
        shopData.ITEMIDs.ForEach(it =>
        {
            SaleData saleData = new SaleData();
            saleData.Obj = Instantiate(_buttonCutSceneShop);
            saleData.TYPE = ESHOPLIST.ITEM;
            saleData.ID = (int)it.ID;
            saleData.SOLDOUT = it.SOLDOUT;
            saleData.SHOPPOS = it.SHOPPOS;
            saleData.Item = _itemMaster.Items.Find(id => id.ID == it.ID);
            saleData.Num = it.Num;
            saleData.Icon = saleData.Item.ITEMICON;
            saleData.shopData = shopData;
            // The base price is kept in ORG_BUYC so that ApplayAmuletEffect can later recompute
            // BUYC from it rather than from an already adjusted price.
            saleData.ORG_BUYC = saleData.Item.BUYC;
            AmuletEffect_return amuletEffect_return = new AmuletEffect_return();
            amuletEffect_return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_SHOP_EVENT;
            amuletEffect_return.GetNum = saleData.Item.BUYC;
            // BUYC is added to here, while ApplayAmuletEffect assigns it.
            saleData.BUYC += AmuletEffectManager.Ins.AmuletEffect_return(amuletEffect_return);
            saleData.name = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, it.ID.ToString());
            saleData.Description = UtilityManager.Ins.MakeItemDesc((ITEM.EITEMID)it.ID);
            // Battle-only items get an extra localized note line after their description.
            if (saleData.Item.eITEMTYPE == ITEM.EITEMTYPE.BATTLE_ONLY)
            {
                saleData.Description += "\n" + UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_NOTE);
            }

            saleData.Obj.GetComponent<CutShopButtonManager>().Initialize(saleData);
            saleData.Obj.GetButton().RemoveAllAndAddListener(() => { onTouchShop(saleData.Obj); });
            _buttonCutSceneShops.Add(saleData.Obj);

        });
    }

    /// <summary>
    /// Reprices every shop entry from ORG_BUYC after the charms change. It assigns the price
    /// instead of adding to it, so calling it again does not stack. Lacrima ORG_BUYC is unit price
    /// × count taken after the ownership cap, matching the price that was first shown. Spell
    /// ORG_BUYC is set, so spells are repriced too.
    /// </summary>
    public void ApplayAmuletEffect()
    {
        // count is increased for each entry but is not read.
        int count = 0;
        foreach(GameObject obj in _buttonCutSceneShops)
        {
            var csBM = obj.GetComponent<CutShopButtonManager>();
            SaleData saleData = csBM.CurrentSaleData;
            var pastBUYC = saleData.BUYC;
            AmuletEffect_return amuletEffect_return = new AmuletEffect_return();
            amuletEffect_return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_SHOP_EVENT;
            amuletEffect_return.GetNum = saleData.ORG_BUYC;
            if (saleData.TYPE == ESHOPLIST.AMULET && _saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
            {
                // Repeats the MUGEN correction from SetAmulet, because ORG_BUYC holds the charm's
                // plain price.
                amuletEffect_return.GetNum = saleData.Amulet.BUYC * _systemVariableMaster.mUGENPrm.shopPrm.AMULET_PRICE_CORRECTION_FACTOR;
            }
            saleData.BUYC = AmuletEffectManager.Ins.AmuletEffect_return(amuletEffect_return);
            // The old and new prices are both passed to the button, so it can show the change.
            csBM.UpdateBUYC(pastBUYC, saleData.BUYC);
            count++;
        }
    }

    /// <summary>
    /// Creates one sale button per listed charm. The charm-effect price is added to BUYC in the
    /// same way as for items.
    /// </summary>
    private void SetAmulet(ShopData shopData)
    {
        shopData.AMULETIDs.ForEach(it =>
        {
            SaleData saleData = new SaleData();
            saleData.Obj = Instantiate(_buttonCutSceneShop);
            saleData.TYPE = ESHOPLIST.AMULET;
            saleData.ID = (int)it.ID;
            saleData.SOLDOUT = it.SOLDOUT;
            saleData.SHOPPOS = it.SHOPPOS;
            saleData.Amulet = _amuletMaster.Amulets.Find(id => id.ID == it.ID);
            saleData.Icon = saleData.Amulet.ICON;
            saleData.shopData = shopData;
            saleData.ORG_BUYC = saleData.Amulet.BUYC;
            AmuletEffect_return amuletEffect_return = new AmuletEffect_return();
            amuletEffect_return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_SHOP_EVENT;
            // Only in MUGEN quests is the charm price multiplied by the correction factor before
            // the charm effect is applied. That factor is not kept in ORG_BUYC, so
            // ApplayAmuletEffect applies it again on repricing.
            if(_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
            {
                amuletEffect_return.GetNum = saleData.Amulet.BUYC * _systemVariableMaster.mUGENPrm.shopPrm.AMULET_PRICE_CORRECTION_FACTOR;
            }
            else
            {
                amuletEffect_return.GetNum = saleData.Amulet.BUYC;
            }
            
            saleData.BUYC += AmuletEffectManager.Ins.AmuletEffect_return(amuletEffect_return);
            saleData.name = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, it.ID.ToString());
            saleData.Description = UtilityManager.Ins.MakeAmuletEffect(saleData.Amulet);

            saleData.Obj.GetComponent<CutShopButtonManager>().Initialize(saleData);

            saleData.Obj.GetButton().RemoveAllAndAddListener(() => { onTouchShop(saleData.Obj); });
            _buttonCutSceneShops.Add(saleData.Obj);
        });
    }

    /// <summary>
    /// Creates one sale button per listed lacrima. Its price scales with the number sold after
    /// capping, not with the listed count.
    /// </summary>
    private void SetLacrima(ShopData shopData)
    {   
        shopData.LACRIMAIDs.ForEach(it =>
        {
            SaleData saleData = new SaleData();
            saleData.Obj = Instantiate(_buttonCutSceneShop);
            saleData.TYPE = ESHOPLIST.LACRIMA;
            saleData.ID = (int)it.ID;
            saleData.SOLDOUT = it.SOLDOUT;
            saleData.SHOPPOS = it.SHOPPOS;
            saleData.Lacrima = _lacrimaMaster.Lacrimas.Find(id => id.ID == it.ID);
            saleData.Num = it.Num;
            saleData.Icon = saleData.Lacrima.ICON;
            // The count is capped by CheckGetLaclimaNum, and both the original cost and the
            // displayed price use the capped count. For example, with unit price 10, 5 listed and
            // a cap of 3, ORG_BUYC is 30 and the price before charms is 30.
            LacrimaData lacrimaData = new LacrimaData();
            lacrimaData.eLACRIMAID = saleData.Lacrima.ID;
            lacrimaData.Number = saleData.Num;
            // The count stored on the sale entry is replaced by the capped count, so the later
            // purchase grants the capped amount.
            saleData.Num = UtilityManager.Ins.CheckGetLaclimaNum(lacrimaData);
            saleData.ORG_BUYC = saleData.Lacrima.BUYC * saleData.Num;
            saleData.shopData = shopData;
            AmuletEffect_return amuletEffect_return = new AmuletEffect_return();
            amuletEffect_return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_SHOP_EVENT;
            amuletEffect_return.GetNum = saleData.Lacrima.BUYC * saleData.Num;
            saleData.BUYC += AmuletEffectManager.Ins.AmuletEffect_return(amuletEffect_return);
            saleData.name = saleData.Lacrima.NAME;
            saleData.Description = saleData.Lacrima.DESCRIPTION;

            saleData.Obj.GetComponent<CutShopButtonManager>().Initialize(saleData);

            saleData.Obj.GetButton().RemoveAllAndAddListener(() => { onTouchShop(saleData.Obj); });
            _buttonCutSceneShops.Add(saleData.Obj);
        });
    }

    /// <summary>
    /// Builds spell offers. Only the number of entries in shopData.eMAGICIDs matters here, because
    /// each spell is picked by CheckMagicList. The reward settings come from the current room
    /// type's details, or a default RewardMagicDiff when the room type is not listed.
    /// </summary>
    private void SetMagic(ShopData shopData)
    {
        QuestRoomTypeDetails details = _saveData.currentDungeon.QuestDetails.eROOMTYPEs.Find(er => er.eROOMTYPE == _saveData.currentDungeon.CURRENT_ROOMTYPE);
        RewardMagicDiff diff;
        if(details != null)
        {
            diff = details.rewardMagicDiff;
        }
        else
        {
            diff = new RewardMagicDiff();
        } 

        List<MagicSlotData> magicSlotDatas = new List<MagicSlotData>();

        List<EMAGICID> equipSkills = new List<EMAGICID>();

        // One MagicSlotData variable is reused, but each loop pass assigns it the object returned
        // by CheckMagicList before adding it to the list.
        MagicSlotData magicSlotDataCrip = new MagicSlotData();

        foreach (var magic in shopData.eMAGICIDs)
        {
            CharaData eCharData = null;
            // In MUGEN quests each offer is rolled for a randomly chosen party member; otherwise
            // every offer is for the main character.
            if(_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
            {
                int value = FTDRandom.Range(0, _saveData.charaDatas.Count);
                eCharData = _saveData.charaDatas[value];
            }
            else
            {
                eCharData = _saveData.GetMainCharaData();
            }

            magicSlotDataCrip = UtilityManager.Ins.CheckMagicList(eCharData, _saveData.currentDungeon.qUESTID, diff, equipSkills, _saveData.tmpQuestData.Difficulty);
            // The character ID is stored on the slot data so that Buy can find the same character
            // in MUGEN quests.
            magicSlotDataCrip.eCHARAID = eCharData.PlayerData.eCHARAID;
            // Each pick is added to equipSkills, and the growing list is passed to CheckMagicList
            // for the later picks.
            equipSkills.Add(magicSlotDataCrip.EMAGICID);
            magicSlotDatas.Add(magicSlotDataCrip);
        }
        foreach (var it in magicSlotDatas)
        {
            SaleData saleData = new SaleData();
            Magic magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == it.EMAGICID);
            saleData.Obj = Instantiate(_buttonCutSceneShop);
            saleData.TYPE = ESHOPLIST.MAGIC;
            saleData.ID = (int)it.EMAGICID;
            saleData.magicSlotData = it;
            saleData.Icon = magic.SPRITE_ICONA;
            saleData.shopData = shopData;
            // Spells take their base price from the magic master; SOLDOUT and SHOPPOS are not set
            // for them here.
            saleData.ORG_BUYC = magic.BUYC;
            AmuletEffect_return amuletEffect_return = new AmuletEffect_return();
            amuletEffect_return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_SHOP_EVENT;
            amuletEffect_return.GetNum = magic.BUYC;
            saleData.BUYC += AmuletEffectManager.Ins.AmuletEffect_return(amuletEffect_return);
            saleData.name = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString());
            saleData.Description = UtilityManager.Ins.GetMagicDiscription(magic.ID, it);

            saleData.Obj.GetComponent<CutShopButtonManager>().Initialize(saleData);

            // The touch handler goes on the spell icon that the button manager provides, not on
            // the root button as for the other kinds.
            saleData.Obj.GetComponent<CutShopButtonManager>().GetMagicIcon().RemoveAllAndAddListener(() => { onTouchShop(saleData.Obj); });
            _buttonCutSceneShops.Add(saleData.Obj);
        }
    }

    /// <summary>
    /// Parents entries to the six slot anchors in list order and resets their local position and
    /// scale. Entries after the sixth keep their current parent but are still reset.
    /// </summary>
    private void SaleAlignment()
    {
        int count = 0;
        foreach(var obj in _buttonCutSceneShops)
        {
            SaleData saleData = obj.GetComponent<CutShopButtonManager>().CurrentSaleData;
            switch (count)
            {
                case 0:
                    obj.transform.SetParent(_ShopButtonPos1.transform);
                    break;
                case 1:
                    obj.transform.SetParent(_ShopButtonPos2.transform);
                    break;
                case 2:
                    obj.transform.SetParent(_ShopButtonPos3.transform);
                    break;
                case 3:
                    obj.transform.SetParent(_ShopButtonPos4.transform);
                    break;
                case 4:
                    obj.transform.SetParent(_ShopButtonPos5.transform);
                    break;
                case 5:
                    obj.transform.SetParent(_ShopButtonPos6.transform);
                    break;
            }
            count++;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Marks each entry whose price is above the lacrima held; for example, a price of 120 with 100
    /// held is marked. Entries that are affordable are left as they are, so an earlier mark is not
    /// cleared here.
    /// </summary>
    private void ShopTextUpdate()
    {
        foreach(var obj in _buttonCutSceneShops)
        {
            CutShopButtonManager cutShopButton = obj.GetComponent<CutShopButtonManager>();
            if(cutShopButton.CurrentSaleData.BUYC > _saveData.GetLacrimaNum())
            {
                cutShopButton.CostShortageText();
            }
        }
    }

    /// <summary>
    /// Safe to call from other screens at any time: it acts only while the current cut-scene
    /// behavior is a shop.
    /// </summary>
    public void IsShopAndUpdate()
    {
        if (ESHORT_CUT_eBHAVIORTYPE == CUT.EBHAVIORTYPE.SHOP)
        {
            ShopTextUpdate();
        }
    }

    /// <summary>
    /// Like IsShopAndUpdate, this only enables or disables the shop buttons while a shop behavior
    /// is active.
    /// </summary>
    public void IsShopAndBlock(bool flg)
    {
        if (ESHORT_CUT_eBHAVIORTYPE == CUT.EBHAVIORTYPE.SHOP)
        {
            ShopItemBlock(flg);
        }
    }

    private void ShopItemBlock(bool flg)
    {
        foreach (var obj in _buttonCutSceneShops)
        {
            obj.GetComponent<CanvasGroup>().interactable = flg;
            obj.GetComponent<CanvasGroup>().blocksRaycasts = flg;
        }
    }

    /// <summary>
    /// Makes obj the current sale, fills the shop text and the description board, and moves the
    /// pointer marker so that only this button shows it.
    /// </summary>
    private void TouchShop(GameObject obj)
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.SELECT, true);
        CutShopButtonManager clickButtonManager = obj.GetComponent<CutShopButtonManager>();
        SaleData saleData = clickButtonManager.CurrentSaleData;

        _selectSale = saleData;
        SetDescription(_selectSale);
        string itemName = _selectSale.name;
        string typeName = "";
        string effects = _selectSale.Description;
        var descriptionBoardViewData = new DescriptionBoardViewData();
        descriptionBoardViewData.Type = COMDATA.EBOARD.ITEM;
        descriptionBoardViewData.Name = itemName;
        descriptionBoardViewData.Desc = typeName;
        descriptionBoardViewData.Effect = effects;
        descriptionBoardViewData.EffectColor = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        UtilityManager.Ins.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, GameManager.Ins.systemVariableMaster.Utility.BOARD_TOPRIGHT_SHOP);

        _buttonCutSceneShops.ForEach(i => i.GetComponent<CutShopButtonManager>().SetPointer(false));
        obj.GetComponent<CutShopButtonManager>().SetPointer(true);
    }

    /// <summary>
    /// Validates and dispatches a purchase of _selectSale. The description board is removed first,
    /// even when the purchase is refused. Checks run in order: no selection, sold out, then price
    /// above the lacrima held. For example, a price of 50 with 40 held shows the shortage warning.
    /// Only then does the entry go to the Buy overload for its type.
    /// </summary>
    private void TouchBuy()
    {
        UtilityManager.Ins.DelDescriptionBoard();
        if (_selectSale == null) { return; }
        GameObject obj = _selectSale.Obj;
        CutShopButtonManager clickButtonManager = obj.GetComponent<CutShopButtonManager>();
        if (_selectSale.SOLDOUT == true)
        {
            Debug.Log("Sold Out");
            UtilityManager.Ins.SetSystemMessagePop(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SHOP_WARN_SOLDOUT), COMDATA.ETEXTTYPE.WARNING, 2f, new Vector3(0f, 90f, 0f), true);
            return;
        }
        if (_selectSale.BUYC > _saveData.GetLacrimaNum())
        {
            Debug.Log("leak of Lacrima");
            UtilityManager.Ins.SetSystemMessagePop(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SHOP_WARN_LEAK_OF_MONEY), COMDATA.ETEXTTYPE.WARNING, 2f, new Vector3(0f, 90f, 0f), true);
            clickButtonManager.CostShortageCost();
            return;
        }
        // ITEM and LACRIMA are rebuilt as data objects carrying the entry's count; AMULET passes
        // only the ID; MAGIC passes the slot data chosen in SetMagic.
        switch (_selectSale.TYPE)
        {
            case ESHOPLIST.ITEM:
                ItemData itemData = new ItemData();
                itemData.eITEMID = (ITEM.EITEMID)_selectSale.ID;
                itemData.Number = _selectSale.Num;
                Buy(obj, itemData);
                break;
            case ESHOPLIST.AMULET:
                Buy(obj, (AMULET.EAMULETID)_selectSale.ID);
                break;
            case ESHOPLIST.LACRIMA:
                LacrimaData lacrimaData = new LacrimaData();
                lacrimaData.eLACRIMAID = (LA.ELACRIMAID)_selectSale.ID;
                lacrimaData.Number = _selectSale.Num;
                Buy(obj, lacrimaData);
                break;
            case ESHOPLIST.MAGIC:
                Buy(obj, _selectSale.magicSlotData, _selectSale.eCHARAID);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Spells reuse the description built with their slot data; the other kinds rebuild theirs from
    /// master data.
    /// </summary>
    private void SetDescription(SaleData saleData)
    {
        string description = "";
        switch(saleData.TYPE)
        {
            case ESHOPLIST.ITEM:
                description = UtilityManager.Ins.MakeItemDesc(saleData.Item.ID);
                break;
            case ESHOPLIST.AMULET:
                description = UtilityManager.Ins.MakeAmuletEffect(saleData.Amulet);
                break;
            case ESHOPLIST.LACRIMA:
                description = saleData.Lacrima.DESCRIPTION;
                break;
            case ESHOPLIST.MAGIC:
                description = saleData.Description;
                break;
            default:
                break;
        }
        _shopText.GetComponent<CutShopTextManager>().SetText(saleData.name, description);
    }

    /// <summary>
    /// Refuses the item when the number of held item entries has reached itemSlot. Otherwise it
    /// stores the item and ends the purchase.
    /// </summary>
    private void Buy(GameObject game, ItemData itemData)
    {
        var createObj = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
        var systemMessage = createObj.GetComponent<BDUISystemMessage>();
        if (_saveData.itemDatas.Count >= _saveData.itemSlot)
        {
            Debug.Log("アイテム所持数限界");
            UtilityManager.Ins.SetSystemMessagePop(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REWARD_WARN_REWARDITEMMAX), COMDATA.ETEXTTYPE.WARNING, 2f, new Vector3(0f, 90f, 0f), true);
            return;
        }
        _saveData.SetItem(itemData);
        EndEvent(game);
    }

    /// <summary>
    /// Adds bought lacrima through the lacrima UI. If the held amount plus the bought amount would
    /// exceed 9999, nothing is granted and EndEvent is not called; for example, 9990 held plus 20
    /// bought is refused.
    /// </summary>
    private void Buy(GameObject game, LacrimaData lacrimaData)
    {
        int currentNumIndex = _saveData.lacrimaDatas.FindIndex(ld => ld.eLACRIMAID == lacrimaData.eLACRIMAID); ;
        int currentNum = 0;
        if (currentNumIndex != -1)
        {
            currentNum = _saveData.lacrimaDatas[currentNumIndex].Number;
        }
        if (currentNum + lacrimaData.Number > 9999)
        {
            Debug.Log("所持数限界");
            lacrimaData.Number = 9999;
            return;
        }
        var createObj = _bDUIManager.GetUIObject(EUIOBJ.LACRIMA);
        var lacrima = createObj.GetComponent<BDUILacrimaManager>();
        lacrima.GetLacrima(lacrimaData, EFFECTTYPE.INCREMENT);
        EndEvent(game);
    }

    /// <summary>
    /// In MUGEN quests the character is looked up by the ID stored in SetMagic; otherwise the main
    /// character is used. With exactly 20 spells on the current lacryma, the spell-select screen
    /// opens in ADD mode and EndEvent runs from its end event. Otherwise the spell gets a new UID,
    /// is flagged new, is saved, and deck bonuses are recalculated.
    /// </summary>
    private void Buy(GameObject game, MagicSlotData magicData, CHAR.ECHARAID eCHARAID)
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true);
        CharaData charaData = null;
        if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN) {
            charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == magicData.eCHARAID);
        }
        else
        {
            charaData = _saveData.GetMainCharaData();
        }
        
        var listCount = charaData.PlayerData.currentLacryma.MagicList.Count;
        if (listCount == 20)
        {
            MagicReward magicReward = new MagicReward();
            magicReward.magicSlotData = magicData;
            UnityEvent end = new UnityEvent();
            UnityEvent end_UI = new UnityEvent();
            end.AddListener(() => { EndEvent(game); });
            // end_UI undoes the sub-screen set-up done just below when the selection screen
            // closes.
            end_UI.AddListener(() => { SubScreenInitialize(false, COMDATA.ESCREENCUT.SHOP); });
            SubScreenInitialize(true, COMDATA.ESCREENCUT.SHOP);
            MAGICSELECT.MagicSelectManager_In magicReward_In = new MAGICSELECT.MagicSelectManager_In();
            magicReward_In.eSELECTMAGICMODE = MAGICSELECT.ESELECTMAGICMODE.ADD;
            magicReward_In.SEQ = charaData.SEQ;
            magicReward_In.magicReward = magicReward;
            magicReward_In.EndEvent = end;
            magicReward_In.EndEvent_UI = end_UI;
            GameManager.Ins.OpenSelectMagicScreen(magicReward_In);
        }
        else
        {
            magicData.UID = charaData.PlayerData.GetMagicUid();
            magicData.NewFlg = true;
            GameManager.Ins.GetSaveData().SetMagic(charaData.PlayerData.currentLacryma, magicData);

            GameObject uiObject = _screenBDUI.GetComponent<BDUIManager>().GetBDUIStatusPrefabs()[charaData.SEQ];

            UtilityManager.Ins.SetDeckBonusStatus(charaData);
            EndEvent(game);
        }
        
    }

    /// <summary>
    /// Buys a charm. A false result from CheckCurrentAmuletDuplication refuses it with a duplicate
    /// warning. On success every shop price is recomputed, because the new charm can change the
    /// shop-event price effect. Shortcuts are then cleared and rebuilt before the purchase ends.
    /// </summary>
    private void Buy(GameObject game, EAMULETID eAMULETID)
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true);
        UnityEvent end = new UnityEvent();
        end.AddListener(() => { EndEvent(game); });

        if (!AmuletEffectManager.Ins.CheckCurrentAmuletDuplication(eAMULETID))
        {
            Debug.Log("アミュレット重複");
            UtilityManager.Ins.SetSystemMessagePop(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SHOP_WARN_DUPLICATION_AMULET), COMDATA.ETEXTTYPE.WARNING, 2f, new Vector3(0f, 90f, 0f), true);
            return;
        }
        AmuletEffectManager.Ins.GetAmulet(eAMULETID);
        ApplayAmuletEffect();
        ShortCutUIManager.Ins.ClearShortCut();
        CutSceneShortCut();
        EndEvent(game);
    }
    #endregion
}
