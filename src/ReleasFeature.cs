/// <summary>
/// 解放済みの機能
/// </summary>
[System.Serializable]
public class ReleasFeature
{
    public bool DifficultyFlg;
}
