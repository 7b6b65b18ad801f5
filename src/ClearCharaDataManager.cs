/*
 * Fills one party-member panel of a cleared quest. It finds the character master entry by ID and
 * shows its face, a name-and-stats text and one label per ability, hiding the unused label slots.
 * The master tables come from the scene's GameManager in Awake, so SetCharaData must run after
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ClearCharaDataManager : MonoBehaviour
{
    [SerializeField] private GameObject _imageCharaFace;
    [SerializeField] private GameObject _textCharaStatus;
    [SerializeField] private GameObject _buttonMagicUp;
    [SerializeField] private GameObject _buttonMagicDown;
    [SerializeField] private GameObject _buttonMagicLeft;
    [SerializeField] private GameObject _buttonMagicRight;
    [SerializeField] List<GameObject> _textCharaAbility = new List<GameObject>();

    [SerializeField] private GameManager _gameManager;
    private CHAR.CharaMaster _charaMaster;
    private ABILITY.AbilityMaster _abilityMaster;
    private MAGIC.MagicMaster _magicMaster;

    private CHAR.Chara _chara;

    const int ABILITYAMAX = 6;
    void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _charaMaster = _gameManager.charaMaster;
        _abilityMaster = _gameManager.abilityMaster;
        _magicMaster = _gameManager.magicMaster;
    }

    public void SetCharaData(CHAR.CharaData charaData)
    {
        // If no master entry matches, _chara is null and the next line throws.
        _chara = _charaMaster.Charas.Find((ch) => ch.ID == charaData.PlayerData.eCHARAID);
        _imageCharaFace.GetComponent<Image>().sprite = _chara.IMGFACE;
        string CharaName = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _chara.ID.ToString());
        // The stats are read from CharaData itself, not from currentLacryma. The literal prefix is
        // joined to the name with no separator.
        _textCharaStatus.GetComponent<TextMeshProUGUI>().text = "CharaName" + CharaName + " \n" +
                                                                string.Format("HP : {0} MP :  {1} MPGAIN : {2}\n", charaData.Hp, charaData.Mp, charaData.MpGain) +
                                                                string.Format("ATK : {0} DEF : {1} SPD {2} LUK {3}\n", charaData.Atk, charaData.Def, charaData.Spd, charaData.Luc);

        int abcound = 0;
        // Each ability ID takes the next label slot. With more IDs than _textCharaAbility holds,
        // the index runs out of range and throws.
        charaData.PlayerData.currentLacryma.AbilityIds.ForEach((ab) =>
        {
            _textCharaAbility[abcound].SetActive(true);
            ABILITY.Ability ability = _abilityMaster.ABILITIES.Find((am) => am.ID == ab);
            _textCharaAbility[abcound].GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, ab.ToString()); ;
            abcound++;
        });

        // Hides the remaining slots up to ABILITYAMAX. For example, two abilities hide slots 2 to
        // 5. If the list holds fewer than six labels, this loop throws.
        while (ABILITYAMAX > abcound)
        {
            _textCharaAbility[abcound].SetActive(false);
            abcound++;
        }
    }
}
