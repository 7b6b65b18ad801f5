/// <summary>
/// Which cut scene master CutSceneManager reads: the normal one, Labi's, the tutorial's, or the
/// version 1.1 additions.
/// </summary>
public enum CUT_MASTER_TYPE
{
    NOMAL,
    LABI,
    TUTORIAL,
    CUTID_Var1_1,
}
