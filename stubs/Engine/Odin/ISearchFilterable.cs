// Stand-in for Odin Inspector's ISearchFilterable (not Odin's code): the interface the game's data classes implement.
namespace Sirenix.OdinInspector
{
    public interface ISearchFilterable
    {
        bool IsMatch(string searchString);
    }
}
