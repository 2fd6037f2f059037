namespace NorriLix.Core.Dtos;

/// <summary>
/// 过滤操作符
/// </summary>
/// <remarks>
/// The short names Eq, Ne, Gt, Ge, Lt and Le stand on the same values as the six long comparison
/// names.
/// </remarks>
public enum FilterOperator
{
    /// <summary>
    /// 等于
    /// </summary>
    Equal,

    /// <summary>
    /// 不等于
    /// </summary>
    NotEqual,

    /// <summary>
    /// 大于
    /// </summary>
    GreaterThan,

    /// <summary>
    /// 大于等于
    /// </summary>
    GreaterThanOrEqual,

    /// <summary>
    /// 小于
    /// </summary>
    LessThan,

    /// <summary>
    /// 小于等于
    /// </summary>
    LessThanOrEqual,

    /// <summary>
    /// 包含
    /// </summary>
    Contains,

    /// <summary>
    /// 不包含
    /// </summary>
    NotContains,

    /// <summary>
    /// 以…开头
    /// </summary>
    StartsWith,

    /// <summary>
    /// 以…结尾
    /// </summary>
    EndsWith,

    /// <summary>
    /// 在列表中
    /// </summary>
    In,

    /// <summary>
    /// 不在列表中
    /// </summary>
    NotIn,

    /// <summary>
    /// 等于（简写）
    /// </summary>
    Eq = Equal,

    /// <summary>
    /// 不等于（简写）
    /// </summary>
    Ne = NotEqual,

    /// <summary>
    /// 大于（简写）
    /// </summary>
    Gt = GreaterThan,

    /// <summary>
    /// 大于等于（简写）
    /// </summary>
    Ge = GreaterThanOrEqual,

    /// <summary>
    /// 小于（简写）
    /// </summary>
    Lt = LessThan,

    /// <summary>
    /// 小于等于（简写）
    /// </summary>
    Le = LessThanOrEqual
}
