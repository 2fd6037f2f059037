namespace NorriLix.Server.Common.TestDataGeneration.Enums;

/// <summary>
/// 姓名性别枚举
/// </summary>
public enum NameGender
{
    /// <summary>
    /// 任意性别
    /// </summary>
    Any = 0,

    /// <summary>
    /// 男性
    /// </summary>
    Male = 1,

    /// <summary>
    /// 女性
    /// </summary>
    Female = 2
}
