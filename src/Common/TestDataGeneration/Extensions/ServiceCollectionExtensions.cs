/*
 * Registers the test-data generation components with the Microsoft dependency-injection container.
 * The core method adds six generator interfaces, the strategy manager and TestDataGenerator as
 * singletons, and the generation service as scoped. It uses TryAdd throughout, so an earlier
 * registration of the same service type is kept. The options overload applies the configuration
 * and then calls the core method. The two custom helpers append extra descriptors with a lifetime
 * the caller chooses.
 */
using NorriLix.Server.Common.TestDataGeneration.Generators;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;
using NorriLix.Server.Common.TestDataGeneration.Strategies;
using NorriLix.Server.Common.TestDataGeneration.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace NorriLix.Server.Common.TestDataGeneration.Extensions;

/// <summary>
/// 依赖注入扩展方法
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// 添加测试数据生成服务
    /// </summary>
    /// <param name="services">服务集合</param>
    /// <returns>服务集合</returns>
    public static IServiceCollection AddTestDataGeneration(this IServiceCollection services)
    {
        // 注册数据生成器（单例模式，可复用）
        services.TryAddSingleton<IChineseNameGenerator, ChineseNameGenerator>();
        // As a singleton, the one MobileNumberGenerator and its set of issued numbers live as long
        // as the container and are shared by every scope until ResetSession is called.
        services.TryAddSingleton<IMobileNumberGenerator, MobileNumberGenerator>();
        services.TryAddSingleton<IEmailGenerator, EmailGenerator>();
        services.TryAddSingleton<IAddressGenerator, AddressGenerator>();
        services.TryAddSingleton<IIDCardGenerator, IDCardGenerator>();
        services.TryAddSingleton<IBankCardGenerator, BankCardGenerator>();
        
        // 注册智能推断服务
        services.TryAddSingleton<PropertyMatchingStrategyManager>();
        services.TryAddSingleton<TestDataGenerator>();

        // 注册主要服务（作用域模式，每次请求创建新实例以确保会话隔离）
        services.TryAddScoped<ITestDataGenerationService, TestDataGenerationService>();

        return services;
    }


    /// <summary>
    /// 添加测试数据生成服务（带配置）
    /// </summary>
    /// <param name="services">服务集合</param>
    /// <param name="configureOptions">配置选项的委托</param>
    /// <returns>服务集合</returns>
    public static IServiceCollection AddTestDataGeneration(
        this IServiceCollection services,
        Action<TestDataGenerationOptions> configureOptions)
    {
        // 配置选项
        services.Configure(configureOptions);
        
        // 添加基础服务
        return services.AddTestDataGeneration();
    }

    /// <summary>
    /// 添加自定义数据生成器
    /// </summary>
    /// <typeparam name="TInterface">数据生成器接口类型</typeparam>
    /// <typeparam name="TImplementation">数据生成器实现类型</typeparam>
    /// <param name="services">服务集合</param>
    /// <param name="lifetime">服务生命周期</param>
    /// <returns>服务集合</returns>
    public static IServiceCollection AddCustomDataGenerator<TInterface, TImplementation>(
        this IServiceCollection services,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
        where TInterface : class, IDataGenerator
        where TImplementation : class, TInterface
    {
        // Unlike the TryAdd calls above, Add appends even when TInterface is already registered.
        // Resolving a single TInterface then returns the last registration, so calling this after
        // AddTestDataGeneration replaces a built-in generator such as IMobileNumberGenerator.
        var descriptor = new ServiceDescriptor(typeof(TInterface), typeof(TImplementation), lifetime);
        services.Add(descriptor);
        
        return services;
    }

    /// <summary>
    /// 添加自定义匹配策略
    /// </summary>
    /// <typeparam name="TStrategy">匹配策略类型</typeparam>
    /// <param name="services">服务集合</param>
    /// <param name="lifetime">服务生命周期</param>
    /// <returns>服务集合</returns>
    public static IServiceCollection AddCustomMatchingStrategy<TStrategy>(
        this IServiceCollection services,
        ServiceLifetime lifetime = ServiceLifetime.Singleton)
        where TStrategy : class, IPropertyMatchingStrategy
    {
        // Every strategy is registered under the same IPropertyMatchingStrategy service type.
        // Several calls therefore add several entries, and all of them are returned when the
        // container resolves IEnumerable<IPropertyMatchingStrategy>.
        var descriptor = new ServiceDescriptor(typeof(IPropertyMatchingStrategy), typeof(TStrategy), lifetime);
        services.Add(descriptor);
        
        return services;
    }
}
