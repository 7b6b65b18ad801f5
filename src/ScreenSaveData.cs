/// <summary>
/// 画面ごとに覚えておく設定
/// </summary>
[System.Serializable]
public class ScreenSaveData
{
    /// <summary>
    /// Because it is created with the class, a new ScreenSaveData always has an AmuletSelected.
    /// </summary>
    public AmuletSelected ScreenAmuletSelected = new AmuletSelected();

    [System.Serializable]
    public class AmuletSelected
    {
        public bool SelectedFilter;
    }
}
