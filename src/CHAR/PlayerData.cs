/*
 * Holds one character's player state: deck lists, hand, cemetery and banish zones, amulets, a
 * current MemoryLacryma snapshot and stored snapshots. PlayerDataInit seeds the current snapshot
 * from a Chara master entry. It copies stats, makes four hand slots, registers the magic list
 * through the game manager's save data, and copies the weakness lists and amulets.
 * MakeAbilityMatrix should run after it: PlayerDataInit clears the ability matrices, and
 * MakeAbilityMatrix only appends to them, drawing from the character's abilities by rarity. New
 * UIDs are the largest existing UID plus one, and LoadMemoryLacryma swaps the current snapshot for
 * a stored one by slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ABILITY;
using ABILITYTABLE;
using AMULET;
using COMDATA;
using DECK;
using GUILD;
using MAGIC;
using STATUSTABLE;
using UnityEngine;

namespace CHAR
{
    [Serializable]
    public class PlayerData
    {
        public ECHARAID eCHARAID;       // キャラ固有値
        public ESTATUSTABLEID ESTATUSTABLEID;      // 職業

        public EABILITYTABLEID EABILITYTABLEID;

        // TOPから右回り（TOP->RIGHT->BOTTOM->LEFT）

        /// <summary>
        /// 現在のデッキ表
        /// </summary>
        public List<MagicSlotData> CurrentDeck;

        /// <summary>
        /// 変更したが未確定のデッキ表
        /// </summary>
        public List<MagicSlotData> TmpDeck;

        /// <summary>
        /// セーブデータごとの情報
        /// </summary>
        public MemoryLacryma currentLacryma = new MemoryLacryma();

        /// <summary>
        /// アイテムボックス
        /// </summary>
        public List<MemoryLacryma> memoryLacrymas = new List<MemoryLacryma>();

        /// <summary>
        /// 手札
        /// </summary>
        public List<MAGIC.MagicSlotData> HandCard = new List<MAGIC.MagicSlotData>();

        /// <summary>
        /// 墓地
        /// </summary>
        public List<MAGIC.MagicSlotData> CemeteryZone = new List<MAGIC.MagicSlotData>();

        /// <summary>
        /// 除外
        /// </summary>
        public List<MagicSlotData> BanishZone = new List<MagicSlotData>();

        /// <summary>
        /// アミュレット
        /// </summary>
        public List<AMULET.EAMULETID> EAMULETIDs = default;

        /// <summary>
        /// Set from Chara.MEMORY in PlayerDataInit.
        /// </summary>
        public int StorageLacryma;

        /// <summary>
        /// Returns 0 for an empty list, where Max would throw; otherwise max plus one, so UIDs 0,
        /// 1, 4 give 5 and gaps are never reused.
        /// </summary>
        public int GetMagicUid()
        {
            if (currentLacryma.MagicList.Count == 0)
            {
                return 0;
            }

            return currentLacryma.MagicList.Max(mx => mx.UID) + 1;
        }

        /// <summary>
        /// Same rule as GetMagicUid, applied to the stored snapshots: 0 when none exist, else the
        /// highest UID plus one.
        /// </summary>
        public int GetMemoryLacrymaUid()
        {
            if (memoryLacrymas.Count == 0)
            {
                return 0;
            }
            
            return memoryLacrymas.Max(mx => mx.UID) + 1;
        }

        #region セーブ処理
        /// <summary>
        /// 選択したキャラを元に初期化
        /// </summary>
        /// <param name="chara"></param>
        public void PlayerDataInit(Chara chara)
        {
            // IDとメモリ保存値
            this.eCHARAID = chara.ID;
            this.StorageLacryma = chara.MEMORY;

            // ステータス(ch欄と同じその場その場での参照値)
            currentLacryma.Hp = chara.HP;
            // Stats are copied straight from the master, with no growth rates applied.
            currentLacryma.Mp = chara.MP;
            currentLacryma.MpGain = chara.MPGAIN;
            currentLacryma.Atk = chara.ATK;
            currentLacryma.Def = chara.DEF;
            currentLacryma.Spd = chara.SPD;
            currentLacryma.Luc = chara.LUC;

            // 手札作成
            HandCard.Clear();
            // 保管庫４つ分
            setMagic(COMMANDID.TOP, HandCard);
            // setMagic only appends, so after the Clear the hand holds exactly four default slots
            // in TOP, RIGHT, BOTTOM, LEFT order.
            setMagic(COMMANDID.RIGHT, HandCard);
            setMagic(COMMANDID.BOTTOM, HandCard);
            setMagic(COMMANDID.LEFT, HandCard);

            // アビリティ
            currentLacryma.AbilityIds.Clear();
            // Empties the grid so that a later MakeAbilityMatrix call, which only adds entries,
            // starts from nothing.
            currentLacryma.AbilityMatrices.Clear();

            int mCnt = 0;
            int uid = 0;
            
            // マジック
            currentLacryma.MagicList.Clear();
            // Builds one MagicSlotData for each magic ID of the character, in list order.
            chara.MAGIC_LIST.ForEach(m =>
            {
                var mx = new MagicSlotData();
                
                // MagicList was just cleared, so the first entry keeps uid 0. Each later entry
                // gets the current maximum plus one, which relies on SetMagic having added the
                // previous entry to MagicList.
                if (currentLacryma.MagicList != null &&
                    currentLacryma.MagicList.Count() > 0)
                {
                    uid = currentLacryma.MagicList.Max(mx => mx.UID) + 1;
                }

                mx.UID = uid;
                mx.EMAGICID = m;
                // The slot is stored through the game manager's save data, not added to MagicList
                // directly here.
                SingletonMonoBehaviour<GameManager>.Ins.GetSaveData()
                    .SetMagic(currentLacryma, mx);
                mCnt++;
            });

            // 弱点クラッシュ属性
            currentLacryma.WEAKCRUSHs = new List<WeakCrush>();
            // Fresh lists keep the master asset's lists untouched when the player's weaknesses
            // change.
            chara.WEAKCRUSHs.ForEach(WE =>
            {
                currentLacryma.WEAKCRUSHs.Add(WE);
            });

            // 弱点属性
            currentLacryma.WEAKELEMENTs = new List<WeakElement>();
            chara.WEAKELEMENTs.ForEach(WE =>
            {
                currentLacryma.WEAKELEMENTs.Add(WE);
            });

            // アミュレットID
            EAMULETIDs = new List<EAMULETID>(chara.EAMULETIDs);

            // ブックカバー状態リセット
            currentLacryma.bookCover.eMAGICIDs.Clear();
            // Both book cover lists are emptied so nothing from an earlier character carries over.
            currentLacryma.bookCover.EABILITIDs.Clear();

            // キャラ自体が所有するアビリティ
            ESTATUSTABLEID = chara.ESTATUSTABLEID;
            // Copies the master's status and ability table IDs onto the player.
            EABILITYTABLEID = chara.EABILITYTABLEID;
        }

        /// <summary>
        /// DBに保存されたメモリからキャラ情報を復元
        /// </summary>
        /// <param name="slot"></param>
        public void LoadMemoryLacryma(int slot)
        {
            // List.Find returns the first snapshot whose slotNo matches, or null when none does,
            // and currentLacryma then becomes null.
            currentLacryma = memoryLacrymas.Find(ml => ml.slotNo == slot);
        }
        #endregion

        #region 主に作成用のメソッド
        /// <summary>
        /// Appends an otherwise default slot tagged with the given direction to the list passed in.
        /// </summary>
        public void setMagic(COMMANDID cOMMANDID, List<MAGIC.MagicSlotData> slotDatas)
        {
            MagicSlotData magicdata = new MagicSlotData();
            magicdata.cOMMANDID = cOMMANDID;
            slotDatas.Add(magicdata);
        }

        /// <summary>
        /// アビリティマトリクスを作成
        /// </summary>
        public void MakeAbilityMatrix(Chara chara)
        {
            // アビリティ持ちしかいない
            if (chara.eABILITIEs == null)
            {
                // A character with a null or empty ability list gets no matrix entries at all.
                return;
            }
            if (chara.eABILITIEs.Count == 0)
            {
                return;
            }

            Debug.Log("AbilityMatrix:" + chara.NAME);


            // レアランクごとに、アビリティIDをリスト化
            List<ABILITY.EABILITID> AbiLv0 = new List<ABILITY.EABILITID>();
            List<ABILITY.EABILITID> AbiLv1 = new List<ABILITY.EABILITID>();
            List<ABILITY.EABILITID> AbiLv2 = new List<ABILITY.EABILITID>();
            List<ABILITY.EABILITID> AbiLv3 = new List<ABILITY.EABILITID>();
            List<ABILITY.EABILITID> AbiLv4 = new List<ABILITY.EABILITID>();
            chara.eABILITIEs.ForEach(EAB =>
            {
                // Buckets each ability by its LV in the ability master; an LV outside 0 to 4
                // matches no case, so that ability is left out.
                switch (SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES
                    .Find(ab => ab.ID == EAB).LV)
                {
                    case 0:
                        AbiLv0.Add(EAB);
                        break;
                    case 1:
                        AbiLv1.Add(EAB);
                        break;
                    case 2:
                        AbiLv2.Add(EAB);
                        break;
                    case 3:
                        AbiLv3.Add(EAB);
                        break;
                    case 4:
                        AbiLv4.Add(EAB);
                        break;
                }
            });

            // レアランクで抜き出したアビリティを、ランダムで指定数選択
            AbiLv0 = AbilityShufful(AbiLv0, 1);
            // The draw counts 1+4+8+8+4 add up to 25, one per grid cell.
            AbiLv1 = AbilityShufful(AbiLv1, 4);
            AbiLv2 = AbilityShufful(AbiLv2, 8);
            AbiLv3 = AbilityShufful(AbiLv3, 8);
            AbiLv4 = AbilityShufful(AbiLv4, 4);

            // マトリクス配置（シャッフルリストから抜き出す）
            for (int i = 1; i < 26; i++)
            {
                // The cells 1 to 25 form a row-major 5x5 grid. LV4 goes to the corners, LV0 to the
                // centre 13 and LV1 to the centre's four neighbours. LV3 goes to the edge cells
                // beside each corner, and LV2 to the edge midpoints and inner diagonals. With only
                // two LV3 abilities, cells 2 and 4 are filled and the other six LV3 cells stay
                // empty.
                switch (i)
                {
                    case 1:
                    case 5:
                    case 21:
                    case 25:
                        {
                            CreateMatrix(currentLacryma, AbiLv4, i);
                            break;
                        }
                    case 2:
                    case 4:
                    case 6:
                    case 10:
                    case 16:
                    case 20:
                    case 22:
                    case 24:
                        {
                            CreateMatrix(currentLacryma, AbiLv3, i);
                            break;
                        }
                    case 3:
                    case 7:
                    case 9:
                    case 11:
                    case 15:
                    case 17:
                    case 19:
                    case 23:
                        {
                            CreateMatrix(currentLacryma, AbiLv2, i);
                            break;
                        }
                    case 8:
                    case 12:
                    case 14:
                    case 18:
                        {
                            CreateMatrix(currentLacryma, AbiLv1, i);
                            break;
                        }
                    case 13:
                        {
                            CreateMatrix(currentLacryma, AbiLv0, i);
                            break;
                        }
                    default:
                        Debug.Log("生成されないインデックス" + i);
                        break;
                }
            }
            
            Debug.Log(chara.ID.ToString() + "完了");
            
        }

        /// <summary>
        /// アビリティIDをレアランク事にシャッフルする
        /// </summary>
        /// <param name="abis"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private List<ABILITY.EABILITID> AbilityShufful(List<ABILITY.EABILITID> abis, int count)
        {
            List<ABILITY.EABILITID> abiList = new List<ABILITY.EABILITID>();
            for (int i = 0; i < count && abis.Count > 0; i++)
            {
                // The index comes from FTDRandom.Range over 0 and the current count. Removing each
                // pick keeps it from being drawn again, and this also shrinks the caller's list.
                var index = FTDRandom.Range(0, abis.Count);
                abiList.Add(abis[index]);
                // 取った値は削除
                abis.RemoveAt(index);
            }

            // Holds min(count, original size) items; three LV1 abilities asked for four give
            // three.
            return abiList;
        }

        private void CreateMatrix(MemoryLacryma lacryma, List<ABILITY.EABILITID> eABILITIDs, int id)
        {
            if (eABILITIDs != null && eABILITIDs.Count > 0)
            {
                var abiM = new AbilityMatrix();
                // Takes the head and removes it, so successive cells of one rarity use the
                // shuffled list in order.
                abiM.ID = eABILITIDs[0];
                eABILITIDs.RemoveAt(0);
                // MATRIX_ID records the grid cell, 1 to 25, where this ability sits.
                abiM.MATRIX_ID = id;
                lacryma.AbilityMatrices.Add(abiM);
            }
        }
        #endregion
    };
}
