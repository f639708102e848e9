namespace DyAutoClick.Core.Models;

public enum SettlementMethod
{
    RevenuePercent,
    PerOrder,
    PerHour,
    BaseSalary,
    Mixed
}

/// <summary>
/// Values run 0 to 2 in declaration order, so inserting a member shifts later ones.
/// </summary>
public enum ClickMode
{
    FirstLinkOnly,
    SecondLinkOnly,
    PreferFirstThenSecond
}
