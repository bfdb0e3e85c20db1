/*
 * Checks that the capped conversions saturate at int's bounds, truncate by default, and round only
 * in the rounded variant.
 */
using Xunit;

public class ExtensionsTests
{
    [Fact]
    public void CappedConversionsClampInsteadOfOverflowing()
    {
        Assert.Equal(int.MaxValue, 1e20f.ToCappedInt());
        Assert.Equal(int.MinValue, (-1e20).ToCappedInt());
        Assert.Equal(int.MaxValue, (long.MaxValue).ToCappedInt());
        Assert.Equal(2, 2.6f.ToCappedInt());
        Assert.Equal(3, 2.6f.ToRoundedCappedInt());
    }
}
