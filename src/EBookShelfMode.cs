/// <summary>
/// What the book shelf screen is opened for: saving to a slot, loading a slot, or only viewing.
/// </summary>
public enum EBookShelfMode
{
    SAVE,
    LOAD,
    VIEWMODE,
}
