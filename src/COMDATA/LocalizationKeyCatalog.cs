/*
 * Localization key categories with spread-out values; WordDicName (150) and WordDicDesc (250) are
 * declared after SystemDesc (300), so declaration order differs from numeric order.
 */
namespace COMDATA {
    public enum LocalizationKeyCatalog {
        Input = 0,
        SpriteSingle = 10,
        SpriteAtlas = 20,
        MissionName = 100,
        MissionDesc = 200,
        SystemDesc = 300,
        WordDicName = 150,
        WordDicDesc = 250,
        CutSceneText = 400,
        DungeonTalkText = 500,
        BattleTalkText = 600,
        MaterialText = 700,
        PlaceNameText = 800,
        ItemNameText = 900,
        ItemDescText = 950,
        SoulbitText = 1000,
        EnemyNameText = 1100,
        TutorialTitleText = 1200,
    }
}
