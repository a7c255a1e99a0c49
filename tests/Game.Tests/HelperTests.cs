/*
 * Pins the behaviour of small helpers: SpecUtil's string trimming and scale check, dictionary
 * lookups with defaults, and element-wise array arithmetic with string repetition.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class HelperTests
{
    [Fact]
    public void SpecUtilDropsTheLastCharacterAndComparesScales()
    {
        Assert.Equal("1,2,3", SpecUtil.GetFirstSplitString("1,2,3,"));
        Assert.False(SpecUtil.IsScaleReady("3/5"));
        Assert.True(SpecUtil.IsScaleReady("5/5"));
        // A scale with no slash throws rather than returning false, so callers must pass the "a/b"
        // form.
        Assert.Throws<IndexOutOfRangeException>(() => SpecUtil.IsScaleReady("5"));
    }

    [Fact]
    public void DictionaryValuesFallBackToTheirDefaults()
    {
        var dic = new Dictionary<string, object> { { "on", true }, { "count", 3 }, { "big", 3L } };
        Assert.True(dic.GetBoolValue("on"));
        Assert.True(dic.GetBoolValue("missing", true));
        Assert.Equal(3, dic.GetValue("count", 0));
        Assert.Equal(7, dic.GetValue("missing", 7));
        // The stored long is not narrowed to int, so the lookup throws InvalidCastException
        // instead of returning the default.
        Assert.Throws<InvalidCastException>(() => dic.GetValue("big", 0));
    }

    [Fact]
    public void ArraysMultiplyAndDivideAndZeroDividesByOne()
    {
        int[] a = { 2, 5, -4 };
        Assert.Equal(new[] { 6, 15, -12 }, a.Multiply(3));
        Assert.Equal(new[] { 1, 2, -2 }, a.Divide(2));
        // Dividing by zero returns the elements unchanged, as if dividing by one.
        Assert.Equal(a, a.Divide(0));
        Assert.Equal("ababab", "ab".Repeat(3));
        Assert.Equal("", "ab".Repeat(0));
    }
}
