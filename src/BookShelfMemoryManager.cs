/*
 * Shows one memory slot of a book shelf. Initialized either shows the empty-slot view or builds
 * magic command and ability icons from a BookCover. Awake caches the GameManager and hides the
 * selected marker, which SetSelectBook later shows. CreateMagicIcon destroys the icons it made on
 * an earlier call before it builds new ones, so calling it again replaces the icons instead of
 * adding to them. It reads the book type from the stored BookShelfMemory_In, so Initialized must
 * have stored one first.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BookShelfMemoryManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _memorySlot;
    [SerializeField]
    private GameObject _imageBookIcon;
    [SerializeField]
    private GameObject _layoutIconBase;
    [SerializeField]
    private GameObject _emptymemorySlot;
    [SerializeField]
    private GameObject _imageEmptyFlame;
    [SerializeField]
    private GameObject _imageEmptyIcon;

    [SerializeField]
    private GameObject _magicCommandPrefab;
    [SerializeField]
    private GameObject _abilityIconPrefab;
    [SerializeField]
    private GameObject _SelectedBookIcon;


    private GameManager _gameManager;
    private BookShelfMemory_In _bookShelfMemory_In;
    private List<GameObject> _magicCmdList = new List<GameObject>();
    private List<GameObject> _abilityList = new List<GameObject>();

    [SerializeField]
    private Button _buttonDetail;

    void Awake()
    {
        // Awake runs before Initialized, so the masters used by CreateMagicIcon are reachable
        // through this reference.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();


        _SelectedBookIcon.SetActive(false);
    }
    public void Initialized(BookShelfMemory_In bookShelf)
    {
        _bookShelfMemory_In = bookShelf;

        // An empty slot only switches which view is visible; no icons are built.
        if (bookShelf.EmptyFlg)
        {
            _memorySlot.SetActive(false);
            _emptymemorySlot.SetActive(true);
        }
        else
        {
            _memorySlot.SetActive(true);
            _emptymemorySlot.SetActive(false);

            // The input is stored above before this call because CreateMagicIcon reads its
            // eBOOKTYPE; with no stored input that read would throw.
            CreateMagicIcon(bookShelf.bookCover);

        }
    }
    public void SetSelectBook()
    {
        _SelectedBookIcon.SetActive(true);
    }
    public Button GetDetailButton()
    {
        return _buttonDetail;
    }

    public void CreateMagicIcon(BookCover bookCover)
    {
        //初期化
        _magicCmdList.ForEach(mc => { Destroy(mc); });
        _magicCmdList.Clear();
        _abilityList.ForEach(ab => { Destroy(ab); });
        _abilityList.Clear();

        //本の背表紙のデータをどうして作る
        foreach (var magicid in bookCover.eMAGICIDs)
        {
            var magicdata = new MagicCommandManager.MagicViewData();
            // List.Find returns the type's default when no master entry has this ID, and that
            // value is then passed to Init.
            magicdata.Magic = _gameManager.magicMaster.MAGICs.Find(mg => mg.ID == magicid);
            magicdata.MagicPosition = COMDATA.COMMANDID.NONE;
            // Icons take the sorting order of the Canvas on this object, so this object needs a
            // Canvas component.
            magicdata.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;

            GameObject magicObj = Instantiate(_magicCommandPrefab);
            magicObj.GetComponent<MagicCommandManager>().Init(magicdata);
            // SetParent with one argument keeps the icon's world position; the layout under
            // _layoutIconBase then places it.
            magicObj.transform.SetParent(_layoutIconBase.transform);

            magicObj.GetComponent<MagicCommandManager>().SetCoverView();
            _magicCmdList.Add(magicObj);

            switch (_bookShelfMemory_In.eBOOKTYPE)
            {
                case EBOOKTYPE.CHARA_SELECT:
                    magicObj.GetComponent<MagicCommandManager>().SetCoverViewMini();
                    // In character select each icon is shrunk and the layout moves to the fixed
                    // local position (18, -39). This is set on every loop pass with the same
                    // value, and it is never set when the cover has no magic IDs.
                    _layoutIconBase.transform.localPosition = new Vector3(18f, -39f);
                    break;
                case EBOOKTYPE.BOOKSHELF:
                    break;
            }
        }

        int counter = 0;

        foreach (var abilityid in bookCover.EABILITIDs)
        {
            GameObject abilityObj = Instantiate(_abilityIconPrefab);

            abilityObj.transform.SetParent(_layoutIconBase.transform);

            ABILITYICON.AbilityIconViewData abilityIconViewData = new ABILITYICON.AbilityIconViewData();
            abilityIconViewData.AbilityData = _gameManager.abilityMaster.ABILITIES.Find(abi => abi.ID == abilityid);
            // MatrixID is the ability's zero-based place in EABILITIDs: the first ability gets 0,
            // the second 1, and so on, because counter grows only in this loop.
            abilityIconViewData.MatrixID = counter;
            abilityIconViewData.eVIEW_MODE = RestManager.EVIEW_MODE.VIEWMODE;
            abilityObj.GetComponent<ABILITYICON.AbilityIconManager>().Init(abilityIconViewData);
            counter++;

            abilityObj.GetComponent<ABILITYICON.AbilityIconManager>().SetCoverView();
            _abilityList.Add(abilityObj);

            switch (_bookShelfMemory_In.eBOOKTYPE)
            {
                case EBOOKTYPE.CHARA_SELECT:

                    break;
                case EBOOKTYPE.BOOKSHELF:
                    break;
            }
        }
    }

    /// <summary>
    /// Input for Initialized: the book type picks the layout, bookCover gives the IDs to show, and
    /// EmptyFlg picks the empty view.
    /// </summary>
    public class BookShelfMemory_In
    {
        public EBOOKTYPE eBOOKTYPE;
        public BookCover bookCover;
        public bool EmptyFlg;
    }
    public enum EBOOKTYPE
    {
        CHARA_SELECT,
        BOOKSHELF
    }
}
