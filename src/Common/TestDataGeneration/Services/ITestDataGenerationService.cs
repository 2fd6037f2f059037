using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NorriLix.Server.Data.Entities;

namespace NorriLix.Server.Common.TestDataGeneration.Services;

/// <summary>
/// 测试数据生成服务接口
/// </summary>
public interface ITestDataGenerationService
{
    /// <summary>
    /// 生成测试数据（同步）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">生成数量</param>
    /// <returns>生成的数据列表</returns>
    List<T> GenerateData<T>(int count = 1) where T : class, new();
    
    /// <summary>
    /// 生成单条测试数据（同步）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>生成的实体对象</returns>
    T GenerateSingleEntity<T>() where T : class, new();
    
    /// <summary>
    /// 生成测试数据（异步）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">生成数量</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>生成的数据列表</returns>
    Task<List<T>> GenerateDataAsync<T>(int count = 1, CancellationToken cancellationToken = default) where T : class, new();
    
    /// <summary>
    /// 批量生成数据（高性能）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">总生成数量</param>
    /// <param name="batchSize">批次大小</param>
    /// <param name="progressCallback">进度回调</param>
    /// <param name="cancellationToken">取消令牌</param>
    /// <returns>生成的数据列表</returns>
    Task<List<T>> GenerateDataInBatchesAsync<T>(
        int count, 
        int batchSize = 100, 
        Action<int, int>? progressCallback = null,
        CancellationToken cancellationToken = default) where T : class, new();
    
    /// <summary>
    /// 重置会话状态（清空已生成的唯一性数据）
    /// </summary>
    void ResetSession();
    
    /// <summary>
    /// 根据类型异步生成数据（用于流式生成器）
    /// </summary>
    /// <param name="entityType">实体类型</param>
    /// <param name="count">生成数量</param>
    /// <returns>生成的数据对象列表</returns>
    Task<List<object>> GenerateDataByTypeAsync(Type entityType, int count);
    
    /// <summary>
    /// 检查实体类型是否支持
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>是否支持</returns>
    bool IsEntitySupported<T>() where T : class;
    
    /// <summary>
    /// 获取实体的可生成属性信息
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>可生成的属性列表</returns>
    List<PropertyGenerationInfo> GetGeneratableProperties<T>() where T : class;
}
