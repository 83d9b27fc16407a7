using Google.Protobuf.Reflection;

/// <summary>
/// 请求广告类型，鉴权时使用
/// </summary>
public enum AD_TYPE
{
    /// <summary>
    /// 限制次数的请求广告
    /// </summary>
    [OriginalName("REQ")]
    Req = 0,

    /// <summary>
    /// 无限次数的拉取广告
    /// </summary>
    [OriginalName("PULL")]
    Pull = 1,

    /// <summary>
    /// 记录广告成功显示或者点击的次数
    /// </summary>
    [OriginalName("SHOW")]
    Show = 2,

    /// <summary>
    /// 记录广告完整展示时间
    /// </summary>
    [OriginalName("SHOW_TIME")]
    ShowTime = 3,

}
