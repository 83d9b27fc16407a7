using Google.Protobuf.Reflection;

/// <summary>
/// 请求结果
/// </summary>
public enum ResultCode
{
    /// <summary>
    /// 缺省值
    /// </summary>
    [OriginalName("RESULT_CODE_DEFAULT")]
    Default = 0,

    /// <summary>
    /// 成功
    /// </summary>
    [OriginalName("OK")]
    Ok = 1,

    /// <summary>
    /// token验证失败 无法校验
    /// </summary>
    [OriginalName("TOKEN_FAIL")]
    TokenFail = 2,

    /// <summary>
    /// token验证失败 超过有效期
    /// </summary>
    [OriginalName("TOKEN_EXPIRE")]
    TokenExpire = 3,

    /// <summary>
    /// 文件过大
    /// </summary>
    [OriginalName("ICON_SIZE_OVERSIZE")]
    IconSizeOversize = 4,

    /// <summary>
    /// 失败
    /// </summary>
    [OriginalName("FAIL")]
    Fail = 9999

}
