/*
 * Checks when GuardMagic.Validation accepts a guard: ID NONE fails, a non-NONE ID with GuardCount
 * 3 passes, and initializeGuardMagic makes it fail again.
 */
using CHAR;
using Xunit;

public class GuardMagicTests
{
    [Fact]
    public void GuardHoldsOnlyWithAnIdAndStoredTurns()
    {
        var guard = new GuardMagic { ID = MAGIC.EMAGICID.NONE, GuardCount = 3 };
        Assert.False(guard.Validation(0, guard));
        guard.ID = (MAGIC.EMAGICID)1;
        Assert.True(guard.Validation(0, guard));
        guard.initializeGuardMagic();
        Assert.False(guard.Validation(0, guard));
    }
}
