namespace Common.SaveDataManagement
{
    /// <summary>
    /// Marks a class as save data kept by the save data management.
    /// </summary>
    public interface ISaveData
    {
    }
}
