/*
 * Holds one recorded live session (StreamDataRecord) and one streamer profile (StreamerProfile) as
 * bindable models. Each setter in both classes assigns its field without comparing it to the old
 * value. It then raises PropertyChanged for itself and for the computed properties that read it,
 * so bound views refresh derived texts and the estimated settlement by re-reading the getters.
 * StreamDataRecord stores its settlement parameters as a per-record snapshot, while
 * StreamerProfile stores default parameters and builds a summary text from them. Neither class
 * derives from ObservableModel; each declares its own event and raiser.
 */
using System.ComponentModel;
using DyAutoClick.Core.Common;

namespace DyAutoClick.Core.Models;

/// <summary>
/// 直播数据录入模型
/// 对应直播中控台截图中的字段
/// </summary>
public class StreamDataRecord : INotifyPropertyChanged
{
    /// <summary>
    /// A fresh GUID string is drawn for each instance, so new records get distinct identifiers
    /// unless Id is assigned afterwards.
    /// </summary>
    private string _id = Guid.NewGuid().ToString();
    private string _accountName = "默认账号";
    private string _streamerName = "";
    private string _sessionNote = "";
    /// <summary>
    /// Starts as 单场; the LiveType getter also falls back to this text whenever the field is blank.
    /// </summary>
    private string _liveType = "单场";
    /// <summary>
    /// Zero means no ordinal; LiveTypeText only adds an ordinal when this is greater than zero.
    /// </summary>
    private int _relayIndex;
    private string _shiftStartTime = "";
    private string _shiftEndTime = "";
    private string _liveDashboardImagePath = "";
    private string _qianchuanImagePath = "";
    private string _baiyingImagePath = "";
    /// <summary>
    /// Only the date part of the local clock at construction is kept, so the time of day is
    /// midnight.
    /// </summary>
    private DateTime _recordDate = DateTime.Now.Date;

    // ========== 核心指标 ==========
    private double _totalRevenue;
    private int _totalViewers;
    private int _itemsSold;
    private int _transactionUsers;
    private double _clickToSaleConversionRate;
    private double _gpm;
    private double _buyerFanRatio;

    // ========== 流量数据 ==========
    private int _onlineUsers;
    private int _addCartUsers;
    private int _newFollowers;
    /// <summary>
    /// Whole seconds, not minutes or a formatted duration.
    /// </summary>
    private int _avgWatchTimeSeconds;
    private double _liveDurationHours;

    // ========== 差异化原始数据 ==========
    private double _rawTotalRevenue;
    private int _rawTotalViewers;
    private int _rawItemsSold;
    private double _rawLiveDurationHours;
    private double _qianchuanSpend;
    private double _rawQianchuanSpend;
    private double _qianchuanRoi;
    private double _qianchuanRevenue;
    private int _qianchuanOrders;
    private double _rawQianchuanRevenue;
    private int _rawQianchuanOrders;
    /// <summary>
    /// A blank note makes SettlementSourceText fall back to its default wording.
    /// </summary>
    private string _differentialNote = "";
    private string _differentialWarning = "";

    // ========== 千川辅助统计 ==========
    private double _qianchuanGpm;
    private double _qianchuanViewerConversionRate;
    private double _qianchuanCpa;
    private int _qianchuanOnlineUsers;
    private double _qianchuanExposureViewRate;
    private int _qianchuanTotalViewers;
    private int _qianchuanRoomExposureCount;
    private int _qianchuanRoomViewCount;
    private int _qianchuanProductClickCount;
    private SettlementMethod _settlementMethod;
    /// <summary>
    /// Defaults to 5, which reads as 5% under RevenuePercent; for example, revenue 10000 gives 500
    /// before base salary.
    /// </summary>
    private double _settlementRate = 5;
    private double _settlementHoursPerDay = 8;
    private double _settlementBaseSalary;
    private double _settlementOrderRate;
    /// <summary>
    /// Kept separate from _settlementSettledAt; setting the flag does not stamp a time, and setting
    /// a time does not change the flag.
    /// </summary>
    private bool _isSettlementSettled;
    private DateTime? _settlementSettledAt;

    public string Id
    {
        get => _id;
        // Like every setter in this class, this assigns with no equality check, so assigning the
        // same value still raises PropertyChanged.
        set { _id = value; OnPropertyChanged(nameof(Id)); }
    }

    /// <summary>账号名称</summary>
    public string AccountName
    {
        get => _accountName;
        set { _accountName = value; OnPropertyChanged(nameof(AccountName)); }
    }

    public string StreamerName
    {
        get => _streamerName;
        set { _streamerName = value; OnPropertyChanged(nameof(StreamerName)); }
    }

    public string SessionNote
    {
        get => _sessionNote;
        set { _sessionNote = value; OnPropertyChanged(nameof(SessionNote)); }
    }

    public string LiveType
    {
        // Null, empty or whitespace-only values read back as 单场, so LiveTypeText and comparisons
        // never see a blank type.
        get => string.IsNullOrWhiteSpace(_liveType) ? "单场" : _liveType;
        // LiveTypeText is built from LiveType, so it must be re-announced here, or bound labels
        // keep the old type.
        set { _liveType = value; OnPropertyChanged(nameof(LiveType)); OnPropertyChanged(nameof(LiveTypeText)); }
    }

    /// <summary>接播内的序号：第1/2/3场，只有接播类型使用。</summary>
    public int RelayIndex
    {
        get => _relayIndex;
        // LiveTypeText reads this too. For example, LiveType 接播 with RelayIndex 2 shows 接播第2场,
        // while RelayIndex 0 or any other type shows LiveType unchanged.
        set { _relayIndex = value; OnPropertyChanged(nameof(RelayIndex)); OnPropertyChanged(nameof(LiveTypeText)); }
    }

    /// <summary>界面展示用类型；接播第2场会自动显示为“接播第2场”。</summary>
    public string LiveTypeText => LiveType == "接播" && RelayIndex > 0
        ? $"接播第{RelayIndex}场"
        : LiveType;

    public string ShiftStartTime
    {
        get => _shiftStartTime;
        // ShiftTimeText joins start and end, so both setters re-announce it.
        set { _shiftStartTime = value; OnPropertyChanged(nameof(ShiftStartTime)); OnPropertyChanged(nameof(ShiftTimeText)); }
    }

    public string ShiftEndTime
    {
        get => _shiftEndTime;
        set { _shiftEndTime = value; OnPropertyChanged(nameof(ShiftEndTime)); OnPropertyChanged(nameof(ShiftTimeText)); }
    }

    public string LiveDashboardImagePath
    {
        get => _liveDashboardImagePath;
        set { _liveDashboardImagePath = value; OnPropertyChanged(nameof(LiveDashboardImagePath)); }
    }

    public string QianchuanImagePath
    {
        get => _qianchuanImagePath;
        set { _qianchuanImagePath = value; OnPropertyChanged(nameof(QianchuanImagePath)); }
    }

    public string BaiyingImagePath
    {
        get => _baiyingImagePath;
        set { _baiyingImagePath = value; OnPropertyChanged(nameof(BaiyingImagePath)); }
    }

    public DateTime RecordDate
    {
        get => _recordDate;
        set { _recordDate = value; OnPropertyChanged(nameof(RecordDate)); }
    }

    public string ShiftTimeText
    {
        get
        {
            // "--" is returned only when both ends are blank; one filled side is enough to show
            // text.
            if (string.IsNullOrWhiteSpace(ShiftStartTime) && string.IsNullOrWhiteSpace(ShiftEndTime))
                return "--";
            // Joins with a tilde and trims tildes from both ends. For example, 09:00 and 17:00
            // give 09:00~17:00, 09:00 with an empty end gives 09:00, and an empty start with 17:00
            // gives 17:00.
            return (ShiftStartTime + "~" + ShiftEndTime).Trim('~');
        }
    }

    // ========== 核心指标 ==========

    /// <summary>本场成交金额（元）</summary>
    public double TotalRevenue
    {
        get => _totalRevenue;
        // Revenue is an input to the RevenuePercent and Mixed estimates, so the estimate is
        // re-announced with it.
        set { _totalRevenue = value; OnPropertyChanged(nameof(TotalRevenue)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); }
    }

    /// <summary>总观看人数</summary>
    public int TotalViewers
    {
        get => _totalViewers;
        set { _totalViewers = value; OnPropertyChanged(nameof(TotalViewers)); }
    }

    /// <summary>成交件数</summary>
    public int ItemsSold
    {
        get => _itemsSold;
        // Item count is an input to the PerOrder and Mixed estimates.
        set { _itemsSold = value; OnPropertyChanged(nameof(ItemsSold)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); }
    }

    /// <summary>成交人数</summary>
    public int TransactionUsers
    {
        get => _transactionUsers;
        set { _transactionUsers = value; OnPropertyChanged(nameof(TransactionUsers)); }
    }

    /// <summary>点击成交转化率（%）</summary>
    public double ClickToSaleConversionRate
    {
        get => _clickToSaleConversionRate;
        set { _clickToSaleConversionRate = value; OnPropertyChanged(nameof(ClickToSaleConversionRate)); }
    }

    /// <summary>GPM（每1000观看人数产生的GMV）</summary>
    public double Gpm
    {
        get => _gpm;
        set { _gpm = value; OnPropertyChanged(nameof(Gpm)); }
    }

    /// <summary>成交粉丝占比（%）</summary>
    public double BuyerFanRatio
    {
        get => _buyerFanRatio;
        set { _buyerFanRatio = value; OnPropertyChanged(nameof(BuyerFanRatio)); }
    }

    // ========== 流量数据 ==========

    /// <summary>累计在线人数</summary>
    public int OnlineUsers
    {
        get => _onlineUsers;
        set { _onlineUsers = value; OnPropertyChanged(nameof(OnlineUsers)); }
    }

    /// <summary>加购人数</summary>
    public int AddCartUsers
    {
        get => _addCartUsers;
        set { _addCartUsers = value; OnPropertyChanged(nameof(AddCartUsers)); }
    }

    /// <summary>新增关注数</summary>
    public int NewFollowers
    {
        get => _newFollowers;
        set { _newFollowers = value; OnPropertyChanged(nameof(NewFollowers)); }
    }

    /// <summary>平均观看时长（秒数）</summary>
    public int AvgWatchTimeSeconds
    {
        get => _avgWatchTimeSeconds;
        set { _avgWatchTimeSeconds = value; OnPropertyChanged(nameof(AvgWatchTimeSeconds)); }
    }

    /// <summary>本场时长（小时，如 7:24:11 → 7.4）</summary>
    public double LiveDurationHours
    {
        get => _liveDurationHours;
        // Hours are the input to the PerHour estimate. For example, 7.4 hours at rate 50 gives 370
        // before base salary.
        set { _liveDurationHours = value; OnPropertyChanged(nameof(LiveDurationHours)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); }
    }

    // ========== 差异化原始数据 ==========

    /// <summary>直播中控台原始成交金额（元）</summary>
    public double RawTotalRevenue
    {
        get => _rawTotalRevenue;
        set { _rawTotalRevenue = value; OnPropertyChanged(nameof(RawTotalRevenue)); }
    }

    /// <summary>直播中控台原始观看人数</summary>
    public int RawTotalViewers
    {
        get => _rawTotalViewers;
        set { _rawTotalViewers = value; OnPropertyChanged(nameof(RawTotalViewers)); }
    }

    /// <summary>直播中控台原始商品销量</summary>
    public int RawItemsSold
    {
        get => _rawItemsSold;
        set { _rawItemsSold = value; OnPropertyChanged(nameof(RawItemsSold)); }
    }

    /// <summary>直播中控台原始时长（小时）</summary>
    public double RawLiveDurationHours
    {
        get => _rawLiveDurationHours;
        set { _rawLiveDurationHours = value; OnPropertyChanged(nameof(RawLiveDurationHours)); }
    }

    /// <summary>千川消耗（元，本次选择的账户口径）</summary>
    public double QianchuanSpend
    {
        get => _qianchuanSpend;
        set { _qianchuanSpend = value; OnPropertyChanged(nameof(QianchuanSpend)); }
    }

    /// <summary>千川原始消耗（元）</summary>
    public double RawQianchuanSpend
    {
        get => _rawQianchuanSpend;
        set { _rawQianchuanSpend = value; OnPropertyChanged(nameof(RawQianchuanSpend)); }
    }

    /// <summary>本次差异化口径 ROI：成交金额 / 千川消耗</summary>
    public double QianchuanRoi
    {
        // Stored exactly as supplied; nothing in this class computes it from QianchuanRevenue and
        // QianchuanSpend.
        get => _qianchuanRoi;
        set { _qianchuanRoi = value; OnPropertyChanged(nameof(QianchuanRoi)); }
    }

    /// <summary>本次差异化口径成交金额</summary>
    public double QianchuanRevenue
    {
        get => _qianchuanRevenue;
        set { _qianchuanRevenue = value; OnPropertyChanged(nameof(QianchuanRevenue)); }
    }

    /// <summary>本次差异化口径订单数</summary>
    public int QianchuanOrders
    {
        get => _qianchuanOrders;
        set { _qianchuanOrders = value; OnPropertyChanged(nameof(QianchuanOrders)); }
    }

    /// <summary>千川原始成交金额</summary>
    public double RawQianchuanRevenue
    {
        get => _rawQianchuanRevenue;
        set { _rawQianchuanRevenue = value; OnPropertyChanged(nameof(RawQianchuanRevenue)); }
    }

    /// <summary>千川原始订单数</summary>
    public int RawQianchuanOrders
    {
        get => _rawQianchuanOrders;
        set { _rawQianchuanOrders = value; OnPropertyChanged(nameof(RawQianchuanOrders)); }
    }

    /// <summary>结算来源说明（单场、多账号差异化等）</summary>
    public string DifferentialNote
    {
        get => _differentialNote;
        // HasDifferentialNote and SettlementSourceText both read the note, so both are
        // re-announced.
        set { _differentialNote = value; OnPropertyChanged(nameof(DifferentialNote)); OnPropertyChanged(nameof(HasDifferentialNote)); OnPropertyChanged(nameof(SettlementSourceText)); }
    }

    /// <summary>结算警告；负数和高ROI会写在这里，但不会阻断保存</summary>
    public string DifferentialWarning
    {
        get => _differentialWarning;
        // HasDifferentialWarning reads the warning, so it is re-announced with it.
        set { _differentialWarning = value; OnPropertyChanged(nameof(DifferentialWarning)); OnPropertyChanged(nameof(HasDifferentialWarning)); }
    }

    /// <summary>
    /// Whitespace-only text counts as no note, the same test SettlementSourceText relies on.
    /// </summary>
    public bool HasDifferentialNote => !string.IsNullOrWhiteSpace(DifferentialNote);
    public bool HasDifferentialWarning => !string.IsNullOrWhiteSpace(DifferentialWarning);
    /// <summary>
    /// When the note is blank, the fixed wording 单场按本场数据入库 is shown instead, so single-session
    /// records need no note.
    /// </summary>
    public string SettlementSourceText => HasDifferentialNote ? DifferentialNote : "单场按本场数据入库";

    // ================ 千川辅助统计 ================

    public double QianchuanGpm { get => _qianchuanGpm; set { _qianchuanGpm = value; OnPropertyChanged(nameof(QianchuanGpm)); } }
    /// <summary>
    /// These statistics are plain stored values; neither the settlement estimate nor any computed
    /// text in this class reads them.
    /// </summary>
    public double QianchuanViewerConversionRate { get => _qianchuanViewerConversionRate; set { _qianchuanViewerConversionRate = value; OnPropertyChanged(nameof(QianchuanViewerConversionRate)); } }
    public double QianchuanCpa { get => _qianchuanCpa; set { _qianchuanCpa = value; OnPropertyChanged(nameof(QianchuanCpa)); } }
    public int QianchuanOnlineUsers { get => _qianchuanOnlineUsers; set { _qianchuanOnlineUsers = value; OnPropertyChanged(nameof(QianchuanOnlineUsers)); } }
    public double QianchuanExposureViewRate { get => _qianchuanExposureViewRate; set { _qianchuanExposureViewRate = value; OnPropertyChanged(nameof(QianchuanExposureViewRate)); } }
    public int QianchuanTotalViewers { get => _qianchuanTotalViewers; set { _qianchuanTotalViewers = value; OnPropertyChanged(nameof(QianchuanTotalViewers)); } }
    public int QianchuanRoomExposureCount { get => _qianchuanRoomExposureCount; set { _qianchuanRoomExposureCount = value; OnPropertyChanged(nameof(QianchuanRoomExposureCount)); } }
    public int QianchuanRoomViewCount { get => _qianchuanRoomViewCount; set { _qianchuanRoomViewCount = value; OnPropertyChanged(nameof(QianchuanRoomViewCount)); } }
    public int QianchuanProductClickCount { get => _qianchuanProductClickCount; set { _qianchuanProductClickCount = value; OnPropertyChanged(nameof(QianchuanProductClickCount)); } }

    // ========== 录入记录时保存的结算快照（不会随手动换档变动旧记录） ==========

    public SettlementMethod SettlementMethod
    {
        get => _settlementMethod;
        // The method selects the branch in the method text, the snapshot text and the estimate, so
        // all three are re-announced.
        set { _settlementMethod = value; OnPropertyChanged(nameof(SettlementMethod)); OnPropertyChanged(nameof(SettlementMethodText)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); OnPropertyChanged(nameof(SettlementSnapshotText)); }
    }

    public double SettlementRate
    {
        get => _settlementRate;
        // The rate feeds both the estimate and the snapshot text, and the following setters
        // re-announce the same pair for the same reason.
        set { _settlementRate = value; OnPropertyChanged(nameof(SettlementRate)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); OnPropertyChanged(nameof(SettlementSnapshotText)); }
    }

    public double SettlementHoursPerDay
    {
        get => _settlementHoursPerDay;
        set { _settlementHoursPerDay = value; OnPropertyChanged(nameof(SettlementHoursPerDay)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); OnPropertyChanged(nameof(SettlementSnapshotText)); }
    }

    public double SettlementBaseSalary
    {
        get => _settlementBaseSalary;
        set { _settlementBaseSalary = value; OnPropertyChanged(nameof(SettlementBaseSalary)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); OnPropertyChanged(nameof(SettlementSnapshotText)); }
    }

    public double SettlementOrderRate
    {
        get => _settlementOrderRate;
        set { _settlementOrderRate = value; OnPropertyChanged(nameof(SettlementOrderRate)); OnPropertyChanged(nameof(EstimatedSettlementAmount)); OnPropertyChanged(nameof(SettlementSnapshotText)); }
    }

    public bool IsSettlementSettled
    {
        get => _isSettlementSettled;
        // The status and action texts both read this flag, so both are re-announced.
        set { _isSettlementSettled = value; OnPropertyChanged(nameof(IsSettlementSettled)); OnPropertyChanged(nameof(SettlementStatusText)); OnPropertyChanged(nameof(SettlementActionText)); }
    }

    public DateTime? SettlementSettledAt
    {
        get => _settlementSettledAt;
        // SettlementSettledAtText is derived from this value, so it is re-announced.
        set { _settlementSettledAt = value; OnPropertyChanged(nameof(SettlementSettledAt)); OnPropertyChanged(nameof(SettlementSettledAtText)); }
    }

    /// <summary>
    /// Mixed is shown as 按记录汇总; an enum value outside the listed cases yields empty text.
    /// </summary>
    public string SettlementMethodText => SettlementMethod switch
    {
        SettlementMethod.RevenuePercent => "业绩提成",
        SettlementMethod.PerOrder => "件数提成",
        SettlementMethod.PerHour => "时长结算",
        SettlementMethod.BaseSalary => "底薪",
        SettlementMethod.Mixed => "按记录汇总",
        _ => ""
    };

    /// <summary>
    /// The base salary part appears only when it is above zero. For example, RevenuePercent with
    /// rate 5 and base 3000 gives 业绩 5%+¥3000, and base 0 gives 业绩 5%. Only the BaseSalary case
    /// formats with N2; the others use default number formatting.
    /// </summary>
    public string SettlementSnapshotText => SettlementMethod switch
    {
        SettlementMethod.RevenuePercent => SettlementBaseSalary > 0 ? $"业绩 {SettlementRate}%+¥{SettlementBaseSalary}" : $"业绩 {SettlementRate}%",
        SettlementMethod.PerOrder => SettlementBaseSalary > 0 ? $"¥{SettlementRate}/件+¥{SettlementBaseSalary}" : $"¥{SettlementRate}/件",
        SettlementMethod.PerHour => SettlementBaseSalary > 0 ? $"时薪 ¥{SettlementRate}/h+¥{SettlementBaseSalary}" : $"时薪 ¥{SettlementRate}/h",
        SettlementMethod.BaseSalary => $"底薪 ¥{SettlementBaseSalary:N2}",
        SettlementMethod.Mixed => SettlementBaseSalary > 0 ? $"业绩 {SettlementRate}%+¥{SettlementOrderRate}/件+¥{SettlementBaseSalary}" : $"业绩 {SettlementRate}%+¥{SettlementOrderRate}/件",
        _ => ""
    };

    /// <summary>
    /// Each branch is rounded to two decimals with Math.Round. RevenuePercent: revenue 12000, rate
    /// 5, base 200 gives 12000*5/100+200 = 800. PerOrder: 30 items at rate 2 gives 60. Mixed: 12000
    /// at 5% plus 30 items at order rate 1.5 gives 645. PerHour returns 0 when hours are zero or
    /// negative, with base salary excluded in that case. Unlisted values give 0.
    /// </summary>
    public double EstimatedSettlementAmount => SettlementMethod switch
    {
        SettlementMethod.RevenuePercent => Math.Round(TotalRevenue * SettlementRate / 100 + SettlementBaseSalary, 2),
        SettlementMethod.PerOrder => Math.Round(ItemsSold * SettlementRate + SettlementBaseSalary, 2),
        SettlementMethod.Mixed => Math.Round(TotalRevenue * SettlementRate / 100 + ItemsSold * SettlementOrderRate + SettlementBaseSalary, 2),
        SettlementMethod.PerHour => LiveDurationHours > 0
            ? Math.Round(LiveDurationHours * SettlementRate + SettlementBaseSalary, 2)
            : 0,
        SettlementMethod.BaseSalary => Math.Round(SettlementBaseSalary, 2),
        _ => 0
    };

    /// <summary>
    /// Status and action share the same settled label; they differ only while the record is still
    /// unsettled.
    /// </summary>
    public string SettlementStatusText => IsSettlementSettled ? "已结算" : "待结算";
    public string SettlementActionText => IsSettlementSettled ? "已结算" : "确认结算";
    /// <summary>
    /// Uses the custom format MM/dd HH:mm, whose separators follow the current culture; null shows
    /// "--".
    /// </summary>
    public string SettlementSettledAtText => SettlementSettledAt.HasValue
        ? SettlementSettledAt.Value.ToString("MM/dd HH:mm")
        : "--";

    // INotifyPropertyChanged 实现
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Setters pass names explicitly with nameof, because this raiser is called from inside setters
    /// on behalf of other, computed properties.
    /// </summary>
    protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        // With no subscribers the null-conditional call does nothing.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

/// <summary>
/// 主播（履历资料）
/// </summary>
public class StreamerProfile : INotifyPropertyChanged
{
    /// <summary>
    /// Each new profile gets its own GUID string until Id is assigned.
    /// </summary>
    private string _id = Guid.NewGuid().ToString();
    public string Id { get => _id; set { _id = value; OnPropertyChanged(); } }

    private string _name = "";
    public string Name { get => _name; set { _name = value; OnPropertyChanged(); } }

    private string _avatarPath = "";
    /// <summary>
    /// HasAvatar depends on the path, so it is re-announced when the path changes.
    /// </summary>
    public string AvatarPath { get => _avatarPath; set { _avatarPath = value; OnPropertyChanged(); OnPropertyChanged(nameof(HasAvatar)); } }

    /// <summary>
    /// Checks the disk on each read, so it is true only when the path is non-blank and a file
    /// exists there at that moment.
    /// </summary>
    public bool HasAvatar => !string.IsNullOrWhiteSpace(_avatarPath) && File.Exists(_avatarPath);

    private string _height = "";
    /// <summary>
    /// Height and Weight are free text; no unit or number is parsed from them.
    /// </summary>
    public string Height { get => _height; set { _height = value; OnPropertyChanged(); } }

    private string _weight = "";
    public string Weight { get => _weight; set { _weight = value; OnPropertyChanged(); } }

    // ━━ 收入方案默认值 ━━
    private double _baseSalary;
    /// <summary>
    /// Every setter that feeds MethodSummary re-announces it alongside its own name.
    /// </summary>
    public double BaseSalary { get => _baseSalary; set { _baseSalary = value; OnPropertyChanged(); OnPropertyChanged(nameof(MethodSummary)); } }

    private SettlementMethod _defaultMethod;
    public SettlementMethod DefaultMethod { get => _defaultMethod; set { _defaultMethod = value; OnPropertyChanged(); OnPropertyChanged(nameof(MethodSummary)); } }

    /// <summary>
    /// The profile default is 1.0, while a new record's snapshot rate defaults to 5.
    /// </summary>
    private double _defaultRate = 1.0;
    public double DefaultRate
    {
        get => _defaultRate;
        set { _defaultRate = value; OnPropertyChanged(); OnPropertyChanged(nameof(MethodSummary)); }
    }

    private double _defaultOrderRate;
    public double DefaultOrderRate { get => _defaultOrderRate; set { _defaultOrderRate = value; OnPropertyChanged(); OnPropertyChanged(nameof(MethodSummary)); } }

    private double _defaultHoursPerDay = 8.0;
    public double DefaultHoursPerDay { get => _defaultHoursPerDay; set { _defaultHoursPerDay = value; OnPropertyChanged(); OnPropertyChanged(nameof(MethodSummary)); } }

    private string _notes = "";
    public string Notes { get => _notes; set { _notes = value; OnPropertyChanged(); } }

    /// <summary>
    /// The RevenuePercent and PerHour summaries show only the rate. PerOrder and Mixed add the base
    /// salary only when it is above zero, and BaseSalary formats with N0, so 3000 shows whole units
    /// with the culture's group separator.
    /// </summary>
    public string MethodSummary => DefaultMethod switch
    {
        SettlementMethod.RevenuePercent => $"业绩 {DefaultRate}%",
        SettlementMethod.PerOrder => BaseSalary > 0 ? $"¥{DefaultRate}/件 + ¥{BaseSalary}" : $"¥{DefaultRate}/件",
        SettlementMethod.PerHour => $"时薪 ¥{DefaultRate}/h",
        SettlementMethod.BaseSalary => $"底薪 ¥{BaseSalary:N0}",
        SettlementMethod.Mixed => BaseSalary > 0 ? $"业绩 {DefaultRate}% + ¥{DefaultOrderRate}/件 + ¥{BaseSalary}" : $"业绩 {DefaultRate}% + ¥{DefaultOrderRate}/件",
        _ => ""
    };

    /// <summary>
    /// Returning Name lets lists and pickers that display the object itself show the streamer's
    /// name.
    /// </summary>
    public override string ToString() => Name;

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// The bare OnPropertyChanged() calls above raise the name of the property that calls them.
    /// </summary>
    public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
