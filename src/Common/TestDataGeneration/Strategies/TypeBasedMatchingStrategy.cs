/*
 * Chooses a generator type from the property's CLR type alone: string, DateTime, bool, decimal and
 * other numeric types map to Text, DateTime, Boolean and Number, and any other type returns null.
 */
using System;
using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Services;

namespace NorriLix.Server.Common.TestDataGeneration.Strategies
{
    /// <summary>
    /// 基于类型的属性匹配策略
    /// 根据属性的CLR类型进行匹配，作为兜底策略
    /// </summary>
    public class TypeBasedMatchingStrategy : IPropertyMatchingStrategy
    {
        /// <summary>
        /// 策略优先级（最低优先级）
        /// </summary>
        public int Priority => 60;

        /// <summary>
        /// 根据属性类型匹配数据生成器类型
        /// </summary>
        /// <param name="property">属性信息</param>
        /// <returns>匹配的生成器类型，未匹配返回null</returns>
        public DataGeneratorType? MatchProperty(PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            // Nullable wrappers are unwrapped first, so DateTime? and int? match like DateTime and
            // int.
            var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            // 完全按CLR类型匹配
            if (underlyingType == typeof(string))
                return DataGeneratorType.Text;

            if (underlyingType == typeof(DateTime))
                return DataGeneratorType.DateTime;

            if (underlyingType == typeof(bool))
                return DataGeneratorType.Boolean;

            // decimal is checked on its own before the general numeric check.
            if (underlyingType == typeof(decimal))
                return DataGeneratorType.Number;

            // 数值类型统一处理
            if (underlyingType.IsNumericType())
                return DataGeneratorType.Number;

            // Enums, Guids, classes and collections end here, which leaves the manager's fallback
            // to pick Text.
            return null;
        }
    }
}
