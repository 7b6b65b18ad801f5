/// <summary>
/// What the dungeon does when a cut scene ends; kept in CutSceneManager_in so that a resumed cut
/// scene ends the same way.
/// </summary>
public enum CUT_ENDEVENT_TYPE
{
    EVENT_END,
    SET_FIRSTEND_EVENT,
    SET_FIRSTEND_EVENT_CHARA,
    SET_FIRSTEND_EVENT_SUB,
    LANTAN_END_EVENT,
    DUNGEON_QUEST_EVENT,
    DUNGEON_MUGEN_EVENT,
}
