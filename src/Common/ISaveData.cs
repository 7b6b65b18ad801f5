namespace Common.SaveDataManagement
{
    /// <summary>
    /// Save data that is told before it is written and after it is read.
    /// </summary>
    public interface ISaveData
    {
        void OnAfterDeserialize();
        void OnBeforeSerialize();
    }
}
