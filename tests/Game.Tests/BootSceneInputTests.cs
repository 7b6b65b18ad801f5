using Xunit;

/// <summary>The Player's pointer hold by typed lines: the hold the tutorial's rest step asks for on its ability icon.</summary>
public class BootSceneInputTests
{
    static SaveData Save => GameManager.Ins.GetSaveData();

    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    /// <summary>The tutorial's rest step: a pointer held on the one ability icon it unlocks (icon 7) takes that ability.</summary>
    [Fact]
    public void TutorialRestStepTakesTheHeldIconsAbility()
    {
        Play.ToGuild("PointerHold");
        Play.CloseNews();
        Do("click buttonTutorial", "submit", "hold buttonNextCut 90", "action buttonEvent", "action BookMenuButton", "action buttonEvent");
        Assert.DoesNotContain(ABILITY.EABILITID.AB_N_CHAIN_02, Save.GetMainCharaData().PlayerData.currentLacryma.AbilityIds);
        Do("hold abilityIconPrefab(Clone) 120");
        Assert.Contains(ABILITY.EABILITID.AB_N_CHAIN_02, Save.GetMainCharaData().PlayerData.currentLacryma.AbilityIds);
    }
}
