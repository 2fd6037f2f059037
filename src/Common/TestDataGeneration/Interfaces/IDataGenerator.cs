using System;
using System.Collections.Generic;

namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 数据生成器基础接口
/// </summary>
public interface IDataGenerator
{
    /// <summary>
    /// 生成随机数据（非泛型版本，用于运行时类型）
    /// </summary>
    /// <param name="propertyType">目标属性类型</param>
    /// <param name="parameters">生成参数</param>
    /// <returns>生成的随机数据</returns>
    object? Generate(Type propertyType, Dictionary<string, object>? parameters = null);
}

/// <summary>
/// 数据生成器泛型接口
/// </summary>
/// <typeparam name="T">生成的数据类型</typeparam>
public interface IDataGenerator<T> : IDataGenerator
{
    /// <summary>
    /// 生成随机数据（泛型版本）
    /// </summary>
    /// <param name="parameters">生成参数</param>
    /// <returns>生成的随机数据</returns>
    new T Generate(Dictionary<string, object>? parameters = null);
}
