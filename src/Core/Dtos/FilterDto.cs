using System.Text.Json.Serialization;

namespace NorriLix.Core.Dtos;

/// <summary>
/// 过滤条件
/// </summary>
public class FilterDto
{
    /// <summary>
    /// 字段名
    /// </summary>
    public string Field { get; set; } = string.Empty;

    /// <summary>
    /// 操作符
    /// </summary>
    public FilterOperator Operator { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    [JsonConverter(typeof(PlainValueJsonConverter))]
    public object? Value { get; set; }
}
