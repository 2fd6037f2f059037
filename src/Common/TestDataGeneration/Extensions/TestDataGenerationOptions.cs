namespace NorriLix.Server.Common.TestDataGeneration.Extensions;

/// <summary>
/// 测试数据生成全局配置选项
/// </summary>
public class TestDataGenerationOptions
{
    /// <summary>
    /// 批量生成默认批次大小
    /// </summary>
    public int DefaultBatchSize { get; set; } = 100;
    
    /// <summary>
    /// 最大生成数量限制
    /// </summary>
    public int MaxGenerationCount { get; set; } = 10000;
    
    /// <summary>
    /// 是否启用唯一性约束
    /// </summary>
    public bool EnableUniquenessConstraints { get; set; } = true;
    
    /// <summary>
    /// 是否启用智能模式推断
    /// </summary>
    public bool EnableIntelligentInference { get; set; } = true;
    
    /// <summary>
    /// 自定义数据源配置
    /// </summary>
    public Dictionary<string, object> CustomDataSources { get; set; } = new();
    
    /// <summary>
    /// 缓存配置
    /// </summary>
    public CacheOptions Cache { get; set; } = new();
    
    /// <summary>
    /// 是否启用性能监控
    /// </summary>
    public bool EnablePerformanceMonitoring { get; set; } = false;
}

/// <summary>
/// 缓存配置选项
/// </summary>
public class CacheOptions
{
    /// <summary>
    /// 是否启用缓存
    /// </summary>
    public bool Enabled { get; set; } = true;
    
    /// <summary>
    /// 缓存过期时间（分钟）
    /// </summary>
    public int ExpirationMinutes { get; set; } = 60;
    
    /// <summary>
    /// 最大缓存条目数
    /// </summary>
    public int MaxItems { get; set; } = 1000;
}
