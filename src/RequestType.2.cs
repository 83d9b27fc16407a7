using Google.Protobuf.Reflection;

/// <summary>
/// 请求类型分类
/// </summary>
public enum RequestType
{
    /// <summary>
    /// 缺省值
    /// </summary>
    [OriginalName("REQUEST_TYPE_DEFAULT")]
    Default = 0,

    /// <summary>
    /// 登陆
    /// </summary>
    [OriginalName("LOGIN")]
    Login = 1,

    /// <summary>
    /// 确认google商店支付结果有效性
    /// </summary>
    [OriginalName("GOOGLE_PURCHASES_PRODUCTS_ACKNOWLEDGE")]
    GooglePurchasesProductsAcknowledge = 2,

    /// <summary>
    /// 获取google商店某个商品InAppPurchase
    /// </summary>
    [OriginalName("GOOGLE_PURCHASES_PRODUCTS_GET")]
    GooglePurchasesProductsGet = 3,

    /// <summary>
    /// 向苹果验证账号是否存在
    /// </summary>
    [OriginalName("APPLE_VERIFY")]
    AppleVerify = 4,

    /// <summary>
    /// 设置账号信息
    /// </summary>
    [OriginalName("SET_ACCOUNT_INFO")]
    SetAccountInfo = 5,

    /// <summary>
    /// 设置头像
    /// </summary>
    [OriginalName("SET_ICON")]
    SetIcon = 6,

    /// <summary>
    /// 获取头像
    /// </summary>
    [OriginalName("GET_ICON")]
    GetIcon = 7,

    /// <summary>
    /// 获取最新版本信息
    /// </summary>
    [OriginalName("VERSION_GET")]
    VersionGet = 8,

    /// <summary>
    /// 显示最新版本信息
    /// </summary>
    [OriginalName("VERSION_SHOW")]
    VersionShow = 9,

    /// <summary>
    /// 根据渠道获取商品列表
    /// </summary>
    [OriginalName("GET_STORE_LIST")]
    GetStoreList = 10,

    /// <summary>
    /// 获取广告状态
    /// </summary>
    [OriginalName("AD_STATE")]
    AdState = 1000
}
