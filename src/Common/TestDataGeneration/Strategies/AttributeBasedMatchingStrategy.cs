/*
 * Looks up a GenerateDataAttribute on a property by reflection and returns the generator type it
 * names, or null when the property has none.
 */
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using System.Reflection;

namespace NorriLix.Server.Common.TestDataGeneration.Strategies;

/// <summary>
/// 基于属性的匹配策略
/// 优先级最高（100），检查属性是否使用了GenerateDataAttribute等特性
/// </summary>
public class AttributeBasedMatchingStrategy : IPropertyMatchingStrategy
{
    /// <summary>
    /// 策略优先级（最高）
    /// </summary>
    public int Priority => 100;

    /// <summary>
    /// 匹配属性，检查是否有GenerateDataAttribute
    /// </summary>
    /// <param name="property">属性信息</param>
    /// <returns>生成器类型，如果没有匹配则返回null</returns>
    public DataGeneratorType? MatchProperty(PropertyInfo property)
    {
        // GetCustomAttribute<T> throws AmbiguousMatchException if more than one matching attribute
        // is applied to the property.
        var generateDataAttribute = property.GetCustomAttribute<GenerateDataAttribute>();
        // The null-conditional operator turns a property without the attribute into a null result
        // instead of an exception.
        return generateDataAttribute?.GeneratorType;
    }
}
