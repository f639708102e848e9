/*
 * Checks the settlement amounts and display texts of StreamDataRecord, the change notifications
 * they raise, the method summary and avatar check of StreamerProfile, and that ObservableModel
 * raises PropertyChanged only when a value changes. Amounts come from revenue, items sold and
 * hours combined with the rates and base salary, as traced in the cases.
 */
using System.ComponentModel;
using System.Globalization;
using DyAutoClick.Core.Common;
using DyAutoClick.Core.Models;
using Xunit;

namespace DyAutoClick.Tests;

public sealed class ModelTests
{
    private static List<string?> RecordChanges(INotifyPropertyChanged model)
    {
        var names = new List<string?>();
        // Names are kept in the order the events fire, so the tests also check that order.
        model.PropertyChanged += (_, e) => names.Add(e.PropertyName);
        return names;
    }

    [Theory]
    [InlineData(SettlementMethod.RevenuePercent, 800, "业绩 5%+¥200", "业绩提成")]
    [InlineData(SettlementMethod.PerOrder, 950, "¥5/件+¥200", "件数提成")]
    [InlineData(SettlementMethod.PerHour, 237, "时薪 ¥5/h+¥200", "时长结算")]
    [InlineData(SettlementMethod.BaseSalary, 200, "底薪 ¥200.00", "底薪")]
    [InlineData(SettlementMethod.Mixed, 1100, "业绩 5%+¥2/件+¥200", "按记录汇总")]
    public void StreamRecord_SettlesEachMethod(SettlementMethod method, double amount, string snapshot, string methodText)
    {
        // The invariant culture fixes number formats such as "200.00" and "3,000" on every
        // machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var record = new StreamDataRecord
        {
            TotalRevenue = 12000,
            ItemsSold = 150,
            LiveDurationHours = 7.4,
            SettlementRate = 5,
            SettlementOrderRate = 2,
            SettlementBaseSalary = 200,
            SettlementMethod = method
        };

        Assert.Equal(amount, record.EstimatedSettlementAmount);
        Assert.Equal(snapshot, record.SettlementSnapshotText);
        Assert.Equal(methodText, record.SettlementMethodText);

        record.SettlementBaseSalary = 0;
        // A zero base salary must drop the "+¥0" part of the snapshot.
        Assert.DoesNotContain("+¥0", record.SettlementSnapshotText);
    }

    [Fact]
    public void StreamRecord_TextsFollowTheirInputs()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var record = new StreamDataRecord { SettlementMethod = SettlementMethod.PerHour, SettlementRate = 30, SettlementBaseSalary = 100 };

        // With no hours, items or revenue the amount is expected to be 0, even with a base salary
        // of 100.
        Assert.Equal(0, record.EstimatedSettlementAmount);
        Assert.Equal(("待结算", "确认结算", "--"), (record.SettlementStatusText, record.SettlementActionText, record.SettlementSettledAtText));
        record.IsSettlementSettled = true;
        record.SettlementSettledAt = new DateTime(2026, 12, 18, 20, 30, 0);
        // The settle time is shown as month/day hour:minute.
        Assert.Equal(("已结算", "已结算", "12/18 20:30"), (record.SettlementStatusText, record.SettlementActionText, record.SettlementSettledAtText));

        Assert.Equal("单场", record.LiveTypeText);
        record.LiveType = "接播";
        Assert.Equal("接播", record.LiveTypeText);
        record.RelayIndex = 2;
        Assert.Equal("接播第2场", record.LiveTypeText);
        // A live type of only whitespace falls back to "单场".
        record.LiveType = " ";
        Assert.Equal("单场", record.LiveTypeText);

        Assert.Equal("--", record.ShiftTimeText);
        record.ShiftStartTime = "20:00";
        Assert.Equal("20:00", record.ShiftTimeText);
        record.ShiftEndTime = "02:00";
        // Start and end times are joined with "~", and a start alone is shown by itself.
        Assert.Equal("20:00~02:00", record.ShiftTimeText);

        Assert.Equal("单场按本场数据入库", record.SettlementSourceText);
        record.DifferentialNote = "多账号差异化";
        // A differential note replaces the default source text.
        Assert.Equal("多账号差异化", record.SettlementSourceText);
    }

    [Fact]
    public void StreamRecord_InputsRaiseTheirDerivedProperties()
    {
        var record = new StreamDataRecord();
        var names = RecordChanges(record);

        record.TotalRevenue = 1;
        record.SettlementRate = 2;
        record.IsSettlementSettled = true;
        record.RelayIndex = 1;
        record.DifferentialNote = "n";

        // Each input raises its own name first, then its dependents in this order; TotalRevenue
        // raises only the amount, since the snapshot shows no revenue.
        Assert.Equal(
        [
            "TotalRevenue", "EstimatedSettlementAmount",
            "SettlementRate", "EstimatedSettlementAmount", "SettlementSnapshotText",
            "IsSettlementSettled", "SettlementStatusText", "SettlementActionText",
            "RelayIndex", "LiveTypeText",
            "DifferentialNote", "HasDifferentialNote", "SettlementSourceText"
        ], names);
    }

    [Fact]
    public void StreamerProfile_SummarizesMethodAndReportsChanges()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // DefaultMethod is not set here, and the first summary shows the revenue-percent form.
        var profile = new StreamerProfile { Name = "小美", DefaultRate = 3, DefaultOrderRate = 2, BaseSalary = 3000.4 };
        var names = RecordChanges(profile);

        Assert.Equal("小美", profile.ToString());
        Assert.Equal("业绩 3%", profile.MethodSummary);
        profile.DefaultMethod = SettlementMethod.PerOrder;
        // PerOrder uses DefaultRate, not DefaultOrderRate, and adds the base salary unrounded,
        // while the BaseSalary form groups thousands and drops the decimals.
        Assert.Equal("¥3/件 + ¥3000.4", profile.MethodSummary);
        profile.DefaultMethod = SettlementMethod.PerHour;
        Assert.Equal("时薪 ¥3/h", profile.MethodSummary);
        profile.DefaultMethod = SettlementMethod.BaseSalary;
        Assert.Equal("底薪 ¥3,000", profile.MethodSummary);
        profile.DefaultMethod = SettlementMethod.Mixed;
        Assert.Equal("业绩 3% + ¥2/件 + ¥3000.4", profile.MethodSummary);
        // Take(2) limits the check to the first method change, since later changes add more
        // events.
        Assert.Equal(["DefaultMethod", "MethodSummary"], names.Take(2));

        var avatar = Path.GetTempFileName();
        names.Clear();
        profile.AvatarPath = avatar;
        Assert.True(profile.HasAvatar);
        Assert.Equal(["AvatarPath", "HasAvatar"], names);
        // HasAvatar turns false after the file is deleted, though no property was set, so the file
        // is checked each time it is read.
        File.Delete(avatar);
        Assert.False(profile.HasAvatar);
    }

    private sealed class Counter : ObservableModel
    {
        private int _count;
        public int Count { get => _count; set => SetProperty(ref _count, value); }
        /// <summary>
        /// Set exposes SetProperty's result, which tells whether the value changed.
        /// </summary>
        public bool Set(int value) => SetProperty(ref _count, value, nameof(Count));
    }

    [Fact]
    public void ObservableModel_RaisesOnlyOnChange()
    {
        var counter = new Counter();
        var names = RecordChanges(counter);

        Assert.True(counter.Set(1));
        // Setting the same value returns false and raises nothing.
        Assert.False(counter.Set(1));
        counter.Count = 2;

        Assert.Equal(["Count", "Count"], names);
        Assert.Equal(2, counter.Count);
    }
}
