using Google.Protobuf.Reflection;

/// <summary>
/// 系统或平台分类
/// </summary>
public enum PlatformType
{
    /// <summary>
    /// 缺省值
    /// </summary>
    [OriginalName("PLATFORM_TYPE_DEFAULT")]
    Default = 0,

    /// <summary>
    /// The numeric values are what gets sent; keep them fixed when adding members.
    /// </summary>
    [OriginalName("ANDROID")]
    Android = 1,

    [OriginalName("IOS")]
    Ios = 2,

}
