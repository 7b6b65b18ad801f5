/*
 * Drives one entry of the tutorial menu list. Initialize stores the TutorialMenuPanel_In data and
 * shows the name, with the new mark for unread entries or the check mark otherwise. Check later
 * shows the check mark for an entry the player has just read. GetID and GetIndex let
 * TutorialManager match the entry to a tutorial and a scroll position.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TUT
{
    public class TutorialMenuPanelManager : MonoBehaviour
    {
        [SerializeField] GameObject _textName;
        [SerializeField] GameObject _newMark;
        [SerializeField] GameObject _checkMark;

        [SerializeField] TutorialMenuPanel_In _tutorialMenuPanel_In;

        void Awake()
        {
            // The new mark starts hidden, so an entry shows it only when Initialize sees NEWFLG.
            _newMark.SetActive(false);
        }

        public void Initialize(TutorialMenuPanel_In tutorialMenuPanel_In)
        {
            _tutorialMenuPanel_In = tutorialMenuPanel_In;
            _textName.GetComponent<TextMeshProUGUI>().text = tutorialMenuPanel_In.NAME;
            if (tutorialMenuPanel_In.NEWFLG == true)
            {
                _newMark.SetActive(true);
            }
            else
            {
                _checkMark.SetActive(true);
            }


        }
        public void Check()
        {
            _checkMark.GetComponent<Image>().sprite = null;
            _checkMark.SetActive(true);

            _checkMark.GetComponent<Animator>().SetEnable(true);
        }
        public TUTORIALID GetID()
        {
            return _tutorialMenuPanel_In.tUTORIALID;
        }
        public int GetIndex()
        {
            return _tutorialMenuPanel_In.index;
        }
    }


    public class TutorialMenuPanel_In
    {
        public int index;
        public TUTORIALID tUTORIALID;
        public string NAME;
        public bool NEWFLG;
    }
}
