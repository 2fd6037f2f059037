using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Enums;

namespace NorriLix.Server.Common.TestDataGeneration.Strategies;

/// <summary>
/// 属性匹配策略接口
/// </summary>
public interface IPropertyMatchingStrategy
{
    /// <summary>
    /// 尝试匹配属性到数据生成类型
    /// </summary>
    /// <param name="property">属性信息</param>
    /// <returns>匹配的数据生成类型，如果无法匹配则返回null</returns>
    DataGeneratorType? MatchProperty(PropertyInfo property);
    
    /// <summary>
    /// 匹配优先级（数值越小优先级越高）
    /// </summary>
    int Priority { get; }
}
