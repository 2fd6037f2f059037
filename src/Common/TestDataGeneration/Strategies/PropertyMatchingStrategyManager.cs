/*
 * Turns a property into a data generator type by asking an ordered chain of matching strategies
 * and taking the first non-null answer. The chain starts with the attribute, name and type
 * strategies and adds any injected ones, kept in descending Priority order. If every strategy
 * returns null, a built-in type check decides, and any exception ends in Text. The strategy list
 * is shared state: MatchProperty reads it, while AddStrategy and RemoveStrategy change it in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using NorriLix.Server.Common.TestDataGeneration;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Services;

namespace NorriLix.Server.Common.TestDataGeneration.Strategies
{
    /// <summary>
    /// 属性匹配策略管理器
    /// 统一管理所有属性匹配策略，按优先级顺序尝试匹配
    /// </summary>
    public class PropertyMatchingStrategyManager
    {
        private readonly List<IPropertyMatchingStrategy> _strategies;
        private readonly ILogger<PropertyMatchingStrategyManager> _logger;

        /// <summary>
        /// 初始化策略管理器
        /// </summary>
        /// <param name="logger">日志记录器</param>
        /// <param name="strategies">容器中注册的自定义策略（可选）</param>
        public PropertyMatchingStrategyManager(
            ILogger<PropertyMatchingStrategyManager> logger,
            IEnumerable<IPropertyMatchingStrategy>? strategies = null)
        {
            // OrderByDescending is a stable sort, so an injected strategy whose priority equals a
            // built-in one is placed after that built-in.
            _logger = logger;

            // 按优先级排序的策略列表
            _strategies = new List<IPropertyMatchingStrategy>
            {
                new AttributeBasedMatchingStrategy(),     // 100 - 最高优先级
                new NameBasedMatchingStrategy(),          // 80  - 高优先级
                new TypeBasedMatchingStrategy(),          // 60  - 低优先级
            }
            .Concat(strategies ?? Enumerable.Empty<IPropertyMatchingStrategy>())  // 容器中注册的策略
            .OrderByDescending(s => s.Priority)  // 按优先级降序排序
            .ToList();

            _logger.LogDebug("初始化属性匹配策略管理器，策略数量: {StrategyCount}", _strategies.Count);
        }

        /// <summary>
        /// 匹配属性到生成器类型
        /// </summary>
        /// <param name="property">属性信息</param>
        /// <returns>匹配的生成器类型</returns>
        public DataGeneratorType MatchProperty(PropertyInfo property)
        {
            try
            {
                _logger.LogDebug("开始匹配属性: {PropertyName} ({PropertyType})",
                    property.Name, property.PropertyType.Name);

                // 按优先级顺序尝试所有策略
                foreach (var strategy in _strategies)
                {
                    // The first strategy that returns a value wins, and later strategies are not
                    // called. A property matched by name never reaches the type strategy.
                    var generatorType = strategy.MatchProperty(property);
                    if (generatorType.HasValue)
                    {
                        _logger.LogDebug("属性 {PropertyName} 匹配成功，策略: {StrategyType}，生成器类型: {GeneratorType}",
                            property.Name, strategy.GetType().Name, generatorType.Value);
                        return generatorType.Value;
                    }
                }

                // 所有策略都失败，使用默认生成器类型
                var defaultType = GetDefaultGeneratorType(property);
                _logger.LogDebug("属性 {PropertyName} 未匹配任何策略，使用默认生成器类型: {GeneratorType}",
                    property.Name, defaultType);

                return defaultType;
            }
            catch (Exception ex)
            {
                // An exception from any strategy is logged and turned into Text, so a failing
                // match does not stop generation for the rest of the object.
                _logger.LogError(ex, "匹配属性 {PropertyName} 时发生错误", property.Name);
                return DataGeneratorType.Text; // 最安全的默认值
            }
        }

        /// <summary>
        /// 获取默认的生成器类型
        /// </summary>
        /// <param name="property">属性信息</param>
        /// <returns>默认生成器类型</returns>
        private DataGeneratorType GetDefaultGeneratorType(PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            // Unwraps Nullable<T>, so int? is handled like int.
            var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            // 基于类型的简单匹配作为兜底
            if (underlyingType == typeof(string))
                return DataGeneratorType.Text;

            if (underlyingType == typeof(DateTime))
                return DataGeneratorType.DateTime;

            if (underlyingType == typeof(bool))
                return DataGeneratorType.Boolean;

            // 数值类型统一处理
            if (underlyingType == typeof(decimal) || underlyingType.IsNumericType())
                return DataGeneratorType.Number;

            // Any type not handled above gets Text, which matches the catch branch.
            return DataGeneratorType.Text;
        }

        /// <summary>
        /// 添加自定义策略
        /// </summary>
        /// <param name="strategy">策略实例</param>
        public void AddStrategy(IPropertyMatchingStrategy strategy)
        {
            _strategies.Add(strategy);
            // List.Sort is not stable, so strategies with equal priority can change their relative
            // order after an add.
            _strategies.Sort((s1, s2) => s2.Priority.CompareTo(s1.Priority));
            _logger.LogInformation("添加自定义策略: {StrategyType}，优先级: {Priority}",
                strategy.GetType().Name, strategy.Priority);
        }

        /// <summary>
        /// 移除策略
        /// </summary>
        /// <typeparam name="T">策略类型</typeparam>
        public void RemoveStrategy<T>() where T : IPropertyMatchingStrategy
        {
            // Removes every instance that is a T, subclasses included. Passing the interface type
            // itself empties the list; zero matches is allowed and is logged as a count of 0.
            var removedCount = _strategies.RemoveAll(s => s is T);
            _logger.LogInformation("移除策略: {StrategyType}，移除数量: {RemovedCount}",
                typeof(T).Name, removedCount);
        }

        /// <summary>
        /// 获取当前所有策略
        /// </summary>
        /// <returns>策略列表</returns>
        public List<(string StrategyName, int Priority)> GetStrategies()
        {
            // Returns a new list in the current matching order, so changing it does not affect the
            // manager.
            return _strategies.Select(s => (s.GetType().Name, s.Priority)).ToList();
        }
    }
}
