/*
 * Wraps a TestDataGenerator with logging and adds async, batched and reflection-driven ways to
 * call it, plus a read-only report of how each writable property of an entity would be filled.
 * Every generating call flows through GenerateData or GenerateSingleEntity into the shared
 * _generator. Any state that generator keeps, such as numbers already issued within a session, is
 * therefore shared by all calls on one service instance until ResetSession clears it. The async
 * variants run GenerateData on the thread pool, and the batched variant splits the total into
 * chunks. GetGeneratableProperties reports either attribute settings or a name-based guess and
 * never generates values itself.
 */
using System.Linq;
using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Generators;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;
using Microsoft.Extensions.Logging;

namespace NorriLix.Server.Common.TestDataGeneration.Services;

/// <summary>
///     测试数据生成服务
///     实现 ITestDataGenerationService 接口，为测试数据生成提供统一的服务接口
///     包含异步支持、错误处理和详细的日志记录
/// </summary>
public class TestDataGenerationService : ITestDataGenerationService
{
    /// <summary>
    /// Produces every entity this service returns; its session state persists across calls until
    /// ResetSession.
    /// </summary>
    private readonly TestDataGenerator _generator;
    private readonly ILogger<TestDataGenerationService> _logger;
    /// <summary>
    /// Per-type generator instances built once per service. In this class the map is read only by
    /// ResetSession, which resets any entry that implements IMobileNumberGenerator.
    /// </summary>
    private readonly Dictionary<DataGeneratorType, IDataGenerator> _generators;
    
    /// <summary>
    /// Each service instance builds its own TestDataGenerator and generator set, so two service
    /// instances do not share session state.
    /// </summary>
    public TestDataGenerationService(ILogger<TestDataGenerationService> logger)
    {
        _logger = logger;
        _generator = new TestDataGenerator();
        
        // 初始化生成器字典
        _generators = new Dictionary<DataGeneratorType, IDataGenerator>
        {
            { DataGeneratorType.ChineseName, new ChineseNameGenerator() },
            { DataGeneratorType.PhoneNumber, new MobileNumberGenerator() },
            { DataGeneratorType.Email, new EmailGenerator() },
            { DataGeneratorType.Address, new AddressGenerator() },
            { DataGeneratorType.IdCard, new IDCardGenerator() },
            { DataGeneratorType.BankCard, new BankCardGenerator() },
            { DataGeneratorType.Text, new TextGenerator() },
            { DataGeneratorType.Gender, new GenderGenerator() },
            { DataGeneratorType.BirthDate, new BirthDateGenerator() }
        };
    }

    /// <summary>
    ///     为指定实体类型生成测试数据
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">生成数量，默认为1条</param>
    /// <returns>生成的实体数据列表</returns>
    public List<T> GenerateData<T>(int count = 1) where T : class, new()
    {
        // Failures are logged with the entity name and rethrown with a bare throw, so the caller
        // still sees the original exception and stack trace.
        try
        {
            _logger.LogInformation("开始生成 {EntityType} 类型的测试数据，数量: {Count}", typeof(T).Name, count);
            
            var result = _generator.GenerateData<T>(count);
            
            // Logs the count actually returned by the generator, so it can be compared with the
            // requested count logged at the start.
            _logger.LogInformation("成功生成 {EntityType} 类型的测试数据，实际生成数量: {ActualCount}", typeof(T).Name, result.Count);
            
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "生成 {EntityType} 类型的测试数据时发生错误", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    ///     生成单个测试数据实体（便捷方法）
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>生成的单个实体</returns>
    public T GenerateSingleEntity<T>() where T : class, new()
    {
        // Same log-and-rethrow pattern as GenerateData, with debug-level logging on the success
        // path.
        try
        {
            _logger.LogDebug("生成单个 {EntityType} 实体", typeof(T).Name);
            
            var result = _generator.GenerateSingleEntity<T>();
            
            _logger.LogDebug("成功生成单个 {EntityType} 实体", typeof(T).Name);
            
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "生成单个 {EntityType} 实体时发生错误", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    ///     异步生成测试数据
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">生成数量</param>
    /// <param name="cancellationToken">取消令牌，用于支持异步操作的取消功能</param>
    /// <returns>生成的实体数据列表</returns>
    public async Task<List<T>> GenerateDataAsync<T>(int count = 1, CancellationToken cancellationToken = default) where T : class, new()
    {
        // Runs the synchronous GenerateData on the thread pool. The token is checked only before
        // generation starts: an already cancelled token stops the task from starting, but once
        // GenerateData is running it completes regardless.
        return await Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            return GenerateData<T>(count);
        }, cancellationToken);
    }

    /// <summary>
    ///     异步批量生成测试数据
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <param name="count">总生成数量</param>
    /// <param name="batchSize">批次大小，默认为100条</param>
    /// <param name="progressCallback">进度回调委托，用于报告生成进度</param>
    /// <param name="cancellationToken">取消令牌，用于支持异步操作的取消功能</param>
    /// <returns>生成的实体数据列表</returns>
    public async Task<List<T>> GenerateDataInBatchesAsync<T>(int count, int batchSize = 100, Action<int, int>? progressCallback = null, CancellationToken cancellationToken = default) where T : class, new()
    {
        // Produces count entities in chunks of batchSize, awaiting each chunk on the thread pool
        // and reporting progress after every chunk. Example: count 250 and batchSize 100 give
        // Ceiling(2.5) = 3 batches of 100, 100 and 50, and the callback receives (100,250),
        // (200,250) and (250,250). A count of 0 yields zero batches and an empty list.
        try
        {
            _logger.LogInformation("开始批量生成 {EntityType} 类型的测试数据，总数量: {Count}，批次大小: {BatchSize}", typeof(T).Name, count, batchSize);
            
            var result = new List<T>();
            var totalBatches = (int)Math.Ceiling((double)count / batchSize);
            var processedCount = 0;
            var batchIndex = 0;
            
            while (batchIndex < totalBatches)
            {
                // Cancellation is checked before each batch, when its generation task is started
                // and during the pause. When it throws, entities from batches already finished are
                // discarded.
                cancellationToken.ThrowIfCancellationRequested();
                
                // Clamps the last batch to the remainder, so the total never exceeds count.
                var currentBatchSize = Math.Min(batchSize, count - processedCount);
                _logger.LogDebug("生成第 {BatchIndex}/{TotalBatches} 批数据，当前批次大小: {CurrentBatchSize}", 
                    batchIndex + 1, totalBatches, currentBatchSize);
                
                // 异步生成当前批次的数据
                var batchData = await Task.Run(() => GenerateData<T>(currentBatchSize), cancellationToken);
                
                result.AddRange(batchData);
                // Advances by the requested batch size rather than batchData.Count, so the
                // progress callback reports what was asked for.
                processedCount += currentBatchSize;
                
                // 报告进度
                progressCallback?.Invoke(processedCount, count);
                
                // 添加小延迟以避免过度占用系统资源
                if (batchIndex < totalBatches - 1)
                {
                    // The 10 ms pause is skipped after the last batch, so completion is not
                    // delayed.
                    await Task.Delay(10, cancellationToken);
                }
                
                batchIndex++;
            }
            
            _logger.LogInformation("成功批量生成 {EntityType} 类型的测试数据，实际生成数量: {ActualCount}", typeof(T).Name, result.Count);
            
            return result;
        }
        catch (OperationCanceledException)
        {
            // This catch must stay above catch (Exception); otherwise cancellation would be logged
            // as an error instead of a warning.
            _logger.LogWarning("批量生成 {EntityType} 类型的测试数据被取消", typeof(T).Name);
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "批量生成 {EntityType} 类型的测试数据时发生错误", typeof(T).Name);
            throw;
        }
    }

    /// <summary>
    ///     重置会话状态
    ///     清空手机号生成器的已使用号码缓存，确保下次生成不会有重复
    /// </summary>
    /// <remarks>
    ///     此方法会重置手机号生成器的防重复缓存
    ///     建议在开始新的测试会话或需要确保数据唯一性时调用
    ///     适用于测试场景下需要独立数据生成环境的情况
    /// </remarks>
    public void ResetSession()
    {
        try
        {
            _logger.LogInformation("重置测试数据生成会话");
            
            // 重置手机号生成器的会话状态：GenerateData 的号码来自 _generator 内的生成器
            _generator.ResetSession();
            // Besides the shared generator, any IMobileNumberGenerator in the per-type map is
            // reset too; other generator types are left untouched.
            foreach (var generator in _generators.Values)
            {
                if (generator is IMobileNumberGenerator mobileGenerator)
                {
                    mobileGenerator.ResetSession();
                }
            }
            
            _logger.LogInformation("成功重置测试数据生成会话");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "重置测试数据生成会话时发生错误");
            throw;
        }
    }

    /// <summary>
    ///     根据类型和数量生成测试数据
    /// </summary>
    /// <param name="entityType">实体类型</param>
    /// <param name="count">生成数量</param>
    /// <returns>生成的实体数据列表</returns>
    public async Task<List<object>> GenerateDataByTypeAsync(Type entityType, int count)
    {
        // Arguments are checked before any reflection. Unlike the generic methods, this method
        // rejects a count of zero or less with ArgumentException.
        if (entityType == null)
            throw new ArgumentNullException(nameof(entityType));
        
        if (count <= 0)
            throw new ArgumentException("生成数量必须大于0", nameof(count));
        
        // 使用反射调用泛型方法
        var method = typeof(TestDataGenerationService).GetMethod(nameof(GenerateDataAsync), 
            new[] { typeof(int), typeof(CancellationToken) })?.MakeGenericMethod(entityType);
        
        // GetMethod picks the GenerateDataAsync overload taking (int, CancellationToken), and
        // MakeGenericMethod closes it over entityType. A type that breaks the class and new()
        // constraints makes MakeGenericMethod throw ArgumentException before this null check is
        // reached.
        if (method == null)
            throw new InvalidOperationException($"无法为类型 {entityType.Name} 创建生成方法");
        
        // 执行泛型方法并转换为object列表
        var task = (Task)method.Invoke(this, new object[] { count, CancellationToken.None })!;
        // Awaiting the untyped Task passes any generation exception or cancellation on to the
        // caller.
        await task;
        
        // The task is a Task<List<T>> for a T known only at runtime, so Result is read by
        // reflection and the list is treated as a non-generic IList before its items are copied
        // into a List<object>. If either step yields null, an empty list is returned.
        var result = task.GetType().GetProperty("Result")?.GetValue(task);
        var list = result as System.Collections.IList;
        
        return list?.Cast<object>().ToList() ?? new List<object>();
    }

    /// <summary>
    ///     验证实体类型是否支持测试数据生成
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>是否支持</returns>
    public bool IsEntitySupported<T>() where T : class
    {
        // An entity counts as supported when it has at least one public instance property with a
        // setter, inherited ones included. Any reflection failure is logged and reported as
        // unsupported rather than thrown.
        try
        {
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite)
                .ToArray();
            
            var isSupported = properties.Length > 0;
            
            _logger.LogDebug("实体类型 {EntityType} 支持状态: {IsSupported}，可写属性数量: {PropertyCount}",
                typeof(T).Name, isSupported, properties.Length);
            
            return isSupported;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "验证实体类型 {EntityType} 支持状态时发生错误", typeof(T).Name);
            return false;
        }
    }

    /// <summary>
    ///     获取实体类型的可生成属性信息
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>属性生成信息列表</returns>
    public List<PropertyGenerationInfo> GetGeneratableProperties<T>() where T : class
    {
        // Describes, without generating values, how each writable public property would be filled.
        // An explicit GenerateDataAttribute takes precedence. Otherwise the property must pass
        // SupportsIntelligentInference to get a guessed generator, and any other property is
        // reported as Default. Errors yield an empty list instead of an exception.
        try
        {
            _logger.LogDebug("获取实体类型 {EntityType} 的可生成属性信息", typeof(T).Name);
            
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite)
                .ToArray();
            
            var result = new List<PropertyGenerationInfo>();
            
            foreach (var property in properties)
            {
                var propertyInfo = new PropertyGenerationInfo
                {
                    PropertyName = property.Name,
                    PropertyTypeName = property.PropertyType.Name
                };
                
                // 检查是否有自定义特性
                var attribute = property.GetCustomAttribute<GenerateDataAttribute>();
                if (attribute != null)
                {
                    propertyInfo.HasCustomAttribute = true;
                    // Stores the enum name, the same string form that InferGeneratorType returns.
                    propertyInfo.GeneratorType = attribute.GeneratorType.ToString();
                    propertyInfo.AttributeParameters = ExtractAttributeParameters(attribute);
                }
                else
                {
                    // 检查是否支持智能推断
                    propertyInfo.SupportsIntelligentInference = SupportsIntelligentInference(property);
                    if (propertyInfo.SupportsIntelligentInference)
                    {
                        // Even a qualifying property can come back as Default here, because
                        // InferGeneratorType applies its own type check for age.
                        propertyInfo.GeneratorType = InferGeneratorType(property);
                    }
                    else
                    {
                        // 使用默认值
                        propertyInfo.GeneratorType = "Default";
                    }
                }
                
                result.Add(propertyInfo);
            }
            
            _logger.LogDebug("成功获取实体类型 {EntityType} 的可生成属性信息，属性数量: {PropertyCount}",
                typeof(T).Name, result.Count);
            
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "获取实体类型 {EntityType} 的可生成属性信息时发生错误", typeof(T).Name);
            return new List<PropertyGenerationInfo>();
        }
    }

    /// <summary>
    ///     提取特性参数
    /// </summary>
    /// <param name="attribute">生成数据特性</param>
    /// <returns>参数字典</returns>
    private Dictionary<string, object> ExtractAttributeParameters(GenerateDataAttribute attribute)
    {
        // Base parameters are written first, and the type-specific cases below then assign through
        // the indexer. A key such as MinValue set by both is therefore replaced by the subclass
        // value instead of causing a duplicate-key error.
        var parameters = new Dictionary<string, object>();
        
        // 基础参数
        ExtractBaseAttributeParameters(attribute, parameters);
        
        // 特定特性的参数
        switch (attribute)
        {
            // Only the first matching case runs; an attribute matching none keeps just its base
            // parameters.
            case GenerateNameAttribute nameAttr:
                parameters["Gender"] = nameAttr.Gender.ToString();
                parameters["UseDoubleName"] = nameAttr.UseDoubleName;
                break;
                
            case GenerateMobileAttribute mobileAttr:
                parameters["UniqueInSession"] = mobileAttr.UniqueInSession;
                break;
                
            case GenerateEmailAttribute emailAttr:
                if (!string.IsNullOrEmpty(emailAttr.Domain))
                    parameters["Domain"] = emailAttr.Domain;
                break;
                
            case GenerateAddressAttribute addressAttr:
                parameters["IncludeDetail"] = addressAttr.IncludeDetail;
                break;
                
            case GenerateDateAttribute dateAttr:
                parameters["StartYear"] = dateAttr.StartYear;
                parameters["EndYear"] = dateAttr.EndYear;
                break;
                
            case GenerateNumberAttribute numberAttr:
                parameters["MinValue"] = numberAttr.MinValue;
                parameters["MaxValue"] = numberAttr.MaxValue;
                parameters["Decimals"] = numberAttr.Decimals;
                break;
                
            case GenerateIDCardAttribute idCardAttr:
                parameters["ValidFormat"] = idCardAttr.ValidFormat;
                break;
                
            case GenerateBankCardAttribute bankCardAttr:
                parameters["BankType"] = bankCardAttr.BankType;
                break;
                
            case GenerateCompanyNameAttribute companyAttr:
                parameters["Industry"] = companyAttr.Industry;
                break;
                
            case GenerateProductNameAttribute productAttr:
                parameters["Category"] = productAttr.Category;
                break;
                
            case GeneratePriceAttribute priceAttr:
                parameters["MinValue"] = priceAttr.MinValue;
                parameters["MaxValue"] = priceAttr.MaxValue;
                parameters["Decimals"] = priceAttr.Decimals;
                break;
                
            case GenerateDrugNameAttribute drugNameAttr:
                parameters["DrugType"] = drugNameAttr.DrugType;
                break;
                
            case GenerateUnitAttribute unitAttr:
                parameters["UnitType"] = unitAttr.UnitType;
                break;
                
            case GenerateDrugSpecificationAttribute specAttr:
                parameters["SpecificationType"] = specAttr.SpecificationType;
                break;
                
            case GenerateDrugFormAttribute formAttr:
                parameters["FormType"] = formAttr.FormType;
                break;
                
            case GenerateTextAttribute textAttr:
                parameters["MinLength"] = textAttr.MinLength;
                parameters["MaxLength"] = textAttr.MaxLength;
                if (!string.IsNullOrEmpty(textAttr.Pattern))
                    parameters["Pattern"] = textAttr.Pattern;
                break;
                
            case GenerateQuantityAttribute quantityAttr:
                parameters["MinValue"] = quantityAttr.MinValue;
                parameters["MaxValue"] = quantityAttr.MaxValue;
                parameters["Decimals"] = quantityAttr.Decimals;
                break;
                
            case GenerateCustomAttribute customAttr:
                if (!string.IsNullOrEmpty(customAttr.Expression))
                    parameters["Expression"] = customAttr.Expression;
                break;
        }
        
        return parameters;
    }
    
    /// <summary>
    ///     提取基础特性参数
    /// </summary>
    /// <param name="attribute">生成数据特性</param>
    /// <param name="parameters">参数字典</param>
    private void ExtractBaseAttributeParameters(GenerateDataAttribute attribute, Dictionary<string, object> parameters)
    {
        // Copies only values that are set: null objects, nullable values without a value, and null
        // or empty strings are left out, so the dictionary holds only the settings that carry a
        // value.
        if (attribute.MinValue != null)
            parameters["MinValue"] = attribute.MinValue;
        
        if (attribute.MaxValue != null)
            parameters["MaxValue"] = attribute.MaxValue;
        
        if (attribute.MinLength.HasValue)
            parameters["MinLength"] = attribute.MinLength.Value;
        
        if (attribute.MaxLength.HasValue)
            parameters["MaxLength"] = attribute.MaxLength.Value;
        
        if (attribute.Decimals.HasValue)
            parameters["Decimals"] = attribute.Decimals.Value;
        
        if (!string.IsNullOrEmpty(attribute.Pattern))
            parameters["Pattern"] = attribute.Pattern;
        
        // Gender is stored as its enum name string, the same form used in the
        // GenerateNameAttribute case.
        if (attribute.Gender.HasValue)
            parameters["Gender"] = attribute.Gender.Value.ToString();
        
        if (attribute.UseDoubleName.HasValue)
            parameters["UseDoubleName"] = attribute.UseDoubleName.Value;
        
        if (!string.IsNullOrEmpty(attribute.Domain))
            parameters["Domain"] = attribute.Domain;
        
        if (attribute.StartYear.HasValue)
            parameters["StartYear"] = attribute.StartYear.Value;
        
        if (attribute.EndYear.HasValue)
            parameters["EndYear"] = attribute.EndYear.Value;
        
        if (attribute.IncludeDetail.HasValue)
            parameters["IncludeDetail"] = attribute.IncludeDetail.Value;
        
        if (attribute.UniqueInSession.HasValue)
            parameters["UniqueInSession"] = attribute.UniqueInSession.Value;
        
        if (attribute.ValidFormat.HasValue)
            parameters["ValidFormat"] = attribute.ValidFormat.Value;
        
        if (!string.IsNullOrEmpty(attribute.Type))
            parameters["Type"] = attribute.Type;
        
        if (!string.IsNullOrEmpty(attribute.Industry))
            parameters["Industry"] = attribute.Industry;
        
        if (!string.IsNullOrEmpty(attribute.Category))
            parameters["Category"] = attribute.Category;
        
        if (!string.IsNullOrEmpty(attribute.Expression))
            parameters["Expression"] = attribute.Expression;
    }

    /// <summary>
    ///     检查属性是否支持智能推断
    /// </summary>
    /// <param name="property">属性信息</param>
    /// <returns>是否支持智能推断</returns>
    private bool SupportsIntelligentInference(PropertyInfo property)
    {
        // A property qualifies only when its lowercased name contains one of the keywords and its
        // type, with Nullable<T> unwrapped, is string, DateTime or numeric. Example: CreateTime of
        // type DateTime? unwraps to DateTime and contains createtime, so it qualifies; a bool
        // IsNamed contains name but fails the type test.
        var propertyName = property.Name.ToLower();
        var propertyType = property.PropertyType;
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
        
        // 检查属性名称是否包含可推断的关键词
        var inferencePatterns = new[] { "name", "mobile", "phone", "email", "address", "idcard", "bankcard", "createtime", "updatetime", "price", "age" };
        var hasInferencePattern = inferencePatterns.Any(pattern => propertyName.Contains(pattern));
        
        // 检查属性类型是否支持
        var supportedTypes = new[] { typeof(string), typeof(DateTime), typeof(int), typeof(decimal), typeof(double), typeof(float) };
        // IsNumericType already covers int, decimal, double and float, so string and DateTime are
        // what the explicit list adds.
        var hasSupportedType = supportedTypes.Contains(underlyingType) || 
                              underlyingType.IsNumericType();
        
        return hasInferencePattern && hasSupportedType;
    }
    
    /// <summary>
    ///     推断属性的生成器类型
    /// </summary>
    /// <param name="property">属性信息</param>
    /// <returns>生成器类型名称</returns>
    private string InferGeneratorType(PropertyInfo property)
    {
        // Checks run in a fixed order and the first match wins, so EmailAddress maps to Email and
        // ContactNamePhone maps to ChineseName. The time check is broader than the createtime and
        // updatetime keywords that gate inference, so it covers both.
        var propertyName = property.Name.ToLower();
        
        if (propertyName.Contains("name"))
            return DataGeneratorType.ChineseName.ToString();
        if (propertyName.Contains("mobile") || propertyName.Contains("phone"))
            return DataGeneratorType.PhoneNumber.ToString();
        if (propertyName.Contains("email"))
            return DataGeneratorType.Email.ToString();
        if (propertyName.Contains("address"))
            return DataGeneratorType.Address.ToString();
        if (propertyName.Contains("idcard"))
            return DataGeneratorType.IdCard.ToString();
        if (propertyName.Contains("bankcard"))
            return DataGeneratorType.BankCard.ToString();
        if (propertyName.Contains("time"))
            return DataGeneratorType.DateTime.ToString();
        if (propertyName.Contains("price"))
            return DataGeneratorType.Number.ToString();
        // "age" is also matched within longer words, e.g. "Page"; a string such as "Message" is not
        // reported as a number.
        if (propertyName.Contains("age") && property.PropertyType != typeof(string))
            return DataGeneratorType.Number.ToString();
            
        // Uses the same Default string that GetGeneratableProperties reports for properties that
        // fail inference altogether.
        return "Default";
    }
}
