/*
 * Defines two small enums, each valued implicitly as 0 and 1.
 */
namespace COMDATA
{
    //セーブ画面で使用
    public enum ESAVELOAD
    {
        SAVE,
        LOAD,
    }

    public enum ESLIDER
    {
        BGM,
        SE,
    }
}
