using System.Collections.Generic;

namespace NorriLix.Server.Common.TestDataGeneration.Services
{
    /// <summary>
    /// 属性生成信息 - 用于匹配统计分析
    /// </summary>
    public class PropertyGenerationInfo
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        public string PropertyName { get; set; } = string.Empty;

        /// <summary>
        /// 属性类型名称
        /// </summary>
        public string PropertyTypeName { get; set; } = string.Empty;

        /// <summary>
        /// 生成器类型
        /// </summary>
        public string GeneratorType { get; set; } = string.Empty;

        /// <summary>
        /// 特性参数信息
        /// </summary>
        public Dictionary<string, object?> AttributeParameters { get; set; } = new();

        /// <summary>
        /// 是否为自定义特性匹配
        /// </summary>
        public bool HasCustomAttribute { get; set; }

        /// <summary>
        /// 是否为智能推断匹配
        /// </summary>
        public bool SupportsIntelligentInference { get; set; }
    }
}
