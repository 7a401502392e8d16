/*
 * Checks two amount formatters: ConvertToIndian groups digits in threes then twos and keeps the
 * sign, and ConvertToCurrency shortens to K, L and Cr, e.g. 250000 becomes 2.5L.
 */
using System.Globalization;
using Xunit;

public class ExtensionMethodsTests
{
    [Fact]
    public void AmountsAreGroupedTheIndianWayAndShortenedToCurrency()
    {
        // The invariant culture keeps the decimal point a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("999", 999.ConvertToIndian());
        Assert.Equal("12,345", 12345.ConvertToIndian());
        Assert.Equal("12,34,567", 1234567.ConvertToIndian());
        Assert.Equal("1,23,45,678", 12345678.ConvertToIndian());
        Assert.Equal("-12,34,567", (-1234567).ConvertToIndian());

        Assert.Equal("999", 999.ConvertToCurrency());
        Assert.Equal("1.5K", 1500.ConvertToCurrency());
        Assert.Equal("2.5L", 250000.ConvertToCurrency());
        Assert.Equal("2.5Cr", 25000000.ConvertToCurrency());
        Assert.Equal("1.5K", 1500f.ConvertToCurrency());
    }
}
