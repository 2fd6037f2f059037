// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

namespace SqlSugar;

/// <summary>
/// SQL参数
/// </summary>
public class SugarParameter
{
    /// <summary>
    /// 初始化SQL参数
    /// </summary>
    public SugarParameter(string parameterName, object? value)
    {
        ParameterName = parameterName;
        Value = value;
    }

    /// <summary>
    /// 参数名（带@）
    /// </summary>
    public string ParameterName { get; }

    /// <summary>
    /// 参数值
    /// </summary>
    public object? Value { get; }
}
