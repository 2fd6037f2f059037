/*
 * Builds instances of a class through reflection and fills each writable public property with
 * random test data. For each property, a GenerateDataAttribute on it wins, then rules keyed on the
 * lower-cased property name, then a default chosen by the property's type. On the attribute path,
 * the attribute's settings are first flattened into a string-keyed parameter dictionary. The value
 * then comes from a registered IDataGenerator, or else from a fixed word list chosen by the
 * attribute's class, or else from a switch on its GeneratorType. All instances share one static
 * Random, and the phone-number generator keeps per-session state that only ResetSession clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Generators;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration;

/// <summary>
/// 基于实体类的测试数据生成器
/// </summary>
public class TestDataGenerator
{
    /// <summary>
    /// Maps each generator type to one generator instance. It is filled once in the constructor and
    /// is only read afterwards. Both the attribute path and the property-name path look generators
    /// up here with TryGetValue.
    /// </summary>
    private readonly Dictionary<DataGeneratorType, IDataGenerator> _generators;
    
    /// <summary>
    /// 随机数生成器
    /// </summary>
    private static readonly Random _random = new();

    /// <summary>
    /// 初始化 <see cref="TestDataGenerator"/> 的新实例。
    /// </summary>
    public TestDataGenerator()
    {
        // Only these nine types have a registered generator. An attribute whose GeneratorType is
        // not a key here goes on to the domain-list switch and the GeneratorType switch in
        // GenerateValueByAttribute.
        _generators = new Dictionary<DataGeneratorType, IDataGenerator>
        {
            [DataGeneratorType.ChineseName] = new ChineseNameGenerator(),
            [DataGeneratorType.PhoneNumber] = new MobileNumberGenerator(),
            [DataGeneratorType.Email] = new EmailGenerator(),
            [DataGeneratorType.Address] = new AddressGenerator(),
            [DataGeneratorType.IdCard] = new IDCardGenerator(),
            [DataGeneratorType.CompanyName] = new TextGenerator(),
            [DataGeneratorType.BankCard] = new BankCardGenerator(),
            [DataGeneratorType.Gender] = new GenderGenerator(),
            [DataGeneratorType.BirthDate] = new BirthDateGenerator()
        };
    }

    /// <summary>
    /// 重置会话（清空手机号生成器已生成号码的记录）
    /// </summary>
    public void ResetSession()
    {
        (_generators[DataGeneratorType.PhoneNumber] as IMobileNumberGenerator)?.ResetSession();
    }

    /// <summary>
    /// 生成测试数据。
    /// </summary>
    /// <typeparam name="T">要生成数据的类型。</typeparam>
    /// <param name="count">要生成的数据条数，默认为1。</param>
    /// <returns>生成的数据列表。</returns>
    public List<T> GenerateData<T>(int count = 1) where T : class, new()
    {
        // A count of zero or less skips the loop and returns an empty list.
        var result = new List<T>();
        for (var i = 0; i < count; i++)
        {
            // Entities are built one after another with the same generator instances, so any
            // record the phone generator keeps carries across entities and across calls until
            // ResetSession is called.
            var entity = GenerateSingleEntity<T>();
            result.Add(entity);
        }
        return result;
    }

    /// <summary>
    /// 生成单个实体的测试数据。
    /// </summary>
    /// <typeparam name="T">实体类型</typeparam>
    /// <returns>生成的实体实例</returns>
    public T GenerateSingleEntity<T>() where T : class, new()
    {
        // The new() constraint guarantees a parameterless constructor. Any value it or a property
        // initializer sets survives wherever generation yields null.
        var entity = new T();
        var type = typeof(T);
        // Includes inherited public instance properties, but only those that have a set accessor;
        // read-only properties are never touched.
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite)
            .ToArray();

        foreach (var property in properties)
        {
            // Each property is handled on its own, so the order of properties does not affect the
            // values, apart from the shared Random sequence.
            var value = GeneratePropertyValue(property);
            // Null means no rule produced a value, for example for an enum, a nested class or a
            // collection. The property then keeps whatever the constructor gave it.
            if (value != null)
            {
                // SetValue throws if the boxed value cannot be assigned to the property, so each
                // generator must return the exact property type or its underlying type.
                property.SetValue(entity, value);
            }
        }

        return entity;
    }

    /// <summary>
    /// 生成属性值
    /// </summary>
    private object? GeneratePropertyValue(PropertyInfo property)
    {
        // The generic lookup also matches subclasses, which is how the specialised
        // Generate*Attribute classes are found. If more than one matching attribute is applied,
        // the call throws an AmbiguousMatchException.
        var attribute = property.GetCustomAttribute<GenerateDataAttribute>();

        // 如果有特性标记，优先使用
        if (attribute != null)
        {
            // Once an attribute is present, its result is final: the name rules and the type
            // default are not tried, even when the attribute path returns null.
            return GenerateValueByAttribute(property, attribute);
        }

        // 根据属性名推断生成规则
        var generatedByName = GenerateValueByPropertyName(property);
        // The name rules return null when no rule matches the name and type, and only then does
        // the type default apply.
        if (generatedByName != null)
        {
            return generatedByName;
        }

        // 根据数据类型生成默认值
        return GenerateDefaultValue(property.PropertyType);
    }

    /// <summary>
    /// 根据特性生成值
    /// </summary>
    private object? GenerateValueByAttribute(PropertyInfo property, GenerateDataAttribute attribute)
    {
        // Parameters are built before any lookup so that a registered generator, the domain lists
        // and the fallback switch all see the same settings.
        var parameters = ExtractAttributeParameters(attribute);

        // A registered generator takes precedence over the attribute's class. An attribute whose
        // GeneratorType is in the table never reaches the domain lists below, whatever subclass it
        // is.
        if (_generators.TryGetValue(attribute.GeneratorType, out var generator))
        {
            // The declared property type is passed, including any Nullable wrapper. The name path
            // instead passes the unwrapped type.
            return generator.Generate(property.PropertyType, parameters);
        }

        // Domain attributes share the Text or JobTitle type, so they are told apart by their class
        // and get values from their own lists, chosen by the extracted parameters.
        var domainValue = attribute switch
        {
            GenerateProductNameAttribute => GenerateProductNameValue(property.PropertyType, parameters),
            GenerateDrugNameAttribute => GenerateDrugNameValue(property.PropertyType, parameters),
            GenerateUnitAttribute => GenerateUnitValue(property.PropertyType, parameters),
            GenerateDrugSpecificationAttribute => GenerateDrugSpecificationValue(property.PropertyType, parameters),
            GenerateDrugFormAttribute => GenerateDrugFormValue(property.PropertyType, parameters),
            GenerateWebsiteAttribute => GenerateWebsiteValue(property.PropertyType),
            GenerateCityAttribute => GenerateCityValue(property.PropertyType),
            GenerateProvinceAttribute => GenerateProvinceValue(property.PropertyType),
            GenerateZipCodeAttribute => GenerateZipCodeValue(property.PropertyType),
            GenerateDepartmentAttribute => GenerateDepartmentValue(property.PropertyType),
            GenerateJobTitleAttribute => GenerateJobTitleValue(property.PropertyType),
            _ => null
        };
        // Null here means the attribute is none of the listed domain classes, so handling falls to
        // its GeneratorType.
        if (domainValue != null)
        {
            return domainValue;
        }

        // Price and quantity markers take the Number path with their range and decimals; other
        // types that are not listed fall through to the type default.
        return attribute.GeneratorType switch
        {
            DataGeneratorType.DateTime => GenerateDateValue(property.PropertyType, parameters),
            DataGeneratorType.Number => GenerateNumberValue(property.PropertyType, parameters),
            DataGeneratorType.Text => GenerateTextValue(property.PropertyType, parameters),
            DataGeneratorType.Boolean => GenerateBooleanValue(property.PropertyType),
            _ => GenerateDefaultValue(property.PropertyType)
        };
    }

    /// <summary>
    /// 从特性中提取参数
    /// </summary>
    private static Dictionary<string, object> ExtractAttributeParameters(GenerateDataAttribute attribute)
    {
        // A fresh dictionary is built on each call. Its keys are plain case-sensitive strings that
        // the generators and the helper methods below look up by name.
        var parameters = new Dictionary<string, object>();

        // 基础参数（所有生成器都支持）
        ExtractBaseAttributeParameters(attribute, parameters);

        // 特定类型的参数
        switch (attribute)
        {
            // The first case whose type matches runs, and only that case. Its assignments follow
            // the base extraction, so they overwrite any key already set there with the subclass's
            // own property values.
            case GenerateNameAttribute nameAttr:
                parameters["Gender"] = nameAttr.Gender.ToString();
                parameters["UseDoubleName"] = nameAttr.UseDoubleName;
                break;

            // Stored unconditionally, so the subclass value replaces a UniqueInSession taken from
            // the base attribute.
            case GenerateMobileAttribute mobileAttr:
                parameters["UniqueInSession"] = mobileAttr.UniqueInSession;
                break;

            // An empty Domain on the subclass leaves any base Domain in place rather than clearing
            // it.
            case GenerateEmailAttribute emailAttr:
                if (!string.IsNullOrEmpty(emailAttr.Domain))
                    parameters["Domain"] = emailAttr.Domain;
                break;

            // Stored whatever its value, so the address generator always receives an explicit
            // IncludeDetail.
            case GenerateAddressAttribute addressAttr:
                parameters["IncludeDetail"] = addressAttr.IncludeDetail;
                break;

            // Both years are always present for this attribute, so GenerateDateValue uses them
            // instead of its default range from 2000 to the current year.
            case GenerateDateAttribute dateAttr:
                parameters["StartYear"] = dateAttr.StartYear;
                parameters["EndYear"] = dateAttr.EndYear;
                break;

            // These keys are the ones GenerateNumberValue reads. MinValue and MaxValue pass
            // through Convert.ToInt32 there, so fractional bounds are rounded.
            case GenerateNumberAttribute numberAttr:
                parameters["MinValue"] = numberAttr.MinValue;
                parameters["MaxValue"] = numberAttr.MaxValue;
                parameters["Decimals"] = numberAttr.Decimals;
                break;

            // Stored as given. The meaning of ValidFormat is left to the ID card generator.
            case GenerateIDCardAttribute idCardAttr:
                parameters["ValidFormat"] = idCardAttr.ValidFormat;
                break;

            // BankType is forwarded as given for the registered bank card generator to read.
            case GenerateBankCardAttribute bankCardAttr:
                parameters["BankType"] = bankCardAttr.BankType;
                break;

            // The Industry value is handed to whichever generator serves CompanyName in the table.
            case GenerateCompanyNameAttribute companyAttr:
                parameters["Industry"] = companyAttr.Industry;
                break;

            // Category is collected here, but GenerateProductNameValue picks its words without
            // looking at it.
            case GenerateProductNameAttribute productAttr:
                parameters["Category"] = productAttr.Category;
                break;

            // Uses the same three keys as the number attribute, so a price attribute that takes
            // the Number path gets its range and decimals from here.
            case GeneratePriceAttribute priceAttr:
                parameters["MinValue"] = priceAttr.MinValue;
                parameters["MaxValue"] = priceAttr.MaxValue;
                parameters["Decimals"] = priceAttr.Decimals;
                break;

            // GenerateDrugNameValue reads this key to choose its list; a value it does not
            // recognise selects the mixed list.
            case GenerateDrugNameAttribute drugNameAttr:
                parameters["DrugType"] = drugNameAttr.DrugType;
                break;

            // GenerateUnitValue reads this key; the labels it accepts are listed in that method's
            // switch.
            case GenerateUnitAttribute unitAttr:
                parameters["UnitType"] = unitAttr.UnitType;
                break;

            // Read by GenerateDrugSpecificationValue to choose one of its specification lists.
            case GenerateDrugSpecificationAttribute specAttr:
                parameters["SpecificationType"] = specAttr.SpecificationType;
                break;

            // Read by GenerateDrugFormValue; an absent or unmatched value gives the mixed list.
            case GenerateDrugFormAttribute formAttr:
                parameters["FormType"] = formAttr.FormType;
                break;

            // Lengths are always stored; Pattern is copied only when non-empty, so an empty
            // Pattern leaves any base value.
            case GenerateTextAttribute textAttr:
                parameters["MinLength"] = textAttr.MinLength;
                parameters["MaxLength"] = textAttr.MaxLength;
                if (!string.IsNullOrEmpty(textAttr.Pattern))
                    parameters["Pattern"] = textAttr.Pattern;
                break;

            // Same keys as number and price, so quantity attributes feed the same range and
            // decimals handling.
            case GenerateQuantityAttribute quantityAttr:
                parameters["MinValue"] = quantityAttr.MinValue;
                parameters["MaxValue"] = quantityAttr.MaxValue;
                parameters["Decimals"] = quantityAttr.Decimals;
                break;

            // An empty Expression leaves whatever the base extraction put under that key.
            case GenerateCustomAttribute customAttr:
                if (!string.IsNullOrEmpty(customAttr.Expression))
                    parameters["Expression"] = customAttr.Expression;
                break;
        }

        // Keys appear only for settings that were given, so consumers fall back to their own
        // defaults for missing keys.
        return parameters;
    }

    /// <summary>
    /// 提取基础特性参数
    /// </summary>
    private static void ExtractBaseAttributeParameters(GenerateDataAttribute attribute, Dictionary<string, object> parameters)
    {
        // 数值范围参数
        if (attribute.MinValue != null)
            parameters["MinValue"] = attribute.MinValue;
        // Range values are stored boxed as they are. Each consumer converts them to the type it
        // needs, either int or decimal.
        if (attribute.MaxValue != null)
            parameters["MaxValue"] = attribute.MaxValue;

        // 长度限制参数
        if (attribute.MinLength.HasValue)
            parameters["MinLength"] = attribute.MinLength.Value;
        // Nullable settings are added only when HasValue and strings only when non-empty, so an
        // unset attribute field adds no key at all.
        if (attribute.MaxLength.HasValue)
            parameters["MaxLength"] = attribute.MaxLength.Value;

        // 小数位数参数
        if (attribute.Decimals.HasValue)
            parameters["Decimals"] = attribute.Decimals.Value;

        // 正则表达式参数
        if (!string.IsNullOrEmpty(attribute.Pattern))
            parameters["Pattern"] = attribute.Pattern;

        // 性别参数
        if (attribute.Gender.HasValue)
            parameters["Gender"] = attribute.Gender.Value.ToString();

        // 是否使用双姓名
        if (attribute.UseDoubleName.HasValue)
            parameters["UseDoubleName"] = attribute.UseDoubleName.Value;

        // 域名参数
        if (!string.IsNullOrEmpty(attribute.Domain))
            parameters["Domain"] = attribute.Domain;

        // 开始年份
        if (attribute.StartYear.HasValue)
            parameters["StartYear"] = attribute.StartYear.Value;

        // 结束年份
        if (attribute.EndYear.HasValue)
            parameters["EndYear"] = attribute.EndYear.Value;

        // 是否包含详细地址
        if (attribute.IncludeDetail.HasValue)
            parameters["IncludeDetail"] = attribute.IncludeDetail.Value;

        // 是否唯一于会话
        if (attribute.UniqueInSession.HasValue)
            parameters["UniqueInSession"] = attribute.UniqueInSession.Value;

        // 是否生成有效格式
        if (attribute.ValidFormat.HasValue)
            parameters["ValidFormat"] = attribute.ValidFormat.Value;

        // 类型
        if (!string.IsNullOrEmpty(attribute.Type))
            parameters["Type"] = attribute.Type;

        // 行业
        if (!string.IsNullOrEmpty(attribute.Industry))
            parameters["Industry"] = attribute.Industry;

        // 类别
        if (!string.IsNullOrEmpty(attribute.Category))
            parameters["Category"] = attribute.Category;

        // 表达式
        if (!string.IsNullOrEmpty(attribute.Expression))
            parameters["Expression"] = attribute.Expression;
    }

    /// <summary>
    /// 根据属性名生成值
    /// </summary>
    private object? GenerateValueByPropertyName(PropertyInfo property)
    {
        // Lower-casing makes every rule below a case-insensitive substring test. "UserName",
        // "NickName" and "FileName" all contain "name" and all get a Chinese name.
        var name = property.Name.ToLower();
        // The rules run in order and the first match returns. For example, "EmailAddress" contains
        // both "email" and "address", but the email rule comes first, so it gets an email.
        var propertyType = property.PropertyType;
        // Unwrapping Nullable lets int? Age or DateTime? CreateTime match the same rules as their
        // non-nullable forms.
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // 中文名字
        if (name.Contains("name") && underlyingType == typeof(string))
        {
            // Null parameters make the generator use its own defaults. If the type were ever
            // missing from the table, null would hand the property to the type default.
            return _generators.TryGetValue(DataGeneratorType.ChineseName, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 手机号
        if ((name.Contains("mobile") || name.Contains("phone")) && underlyingType == typeof(string))
        {
            // Both "MobileNo" and "PhoneNumber" match here. Numbers come from the same phone
            // generator instance that ResetSession clears.
            return _generators.TryGetValue(DataGeneratorType.PhoneNumber, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 邮箱
        if (name.Contains("email") && underlyingType == typeof(string))
        {
            // The generator is called with no Domain, so its own default domain applies.
            return _generators.TryGetValue(DataGeneratorType.Email, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 地址
        if (name.Contains("address") && underlyingType == typeof(string))
        {
            // Any string property whose name contains "address" ends here, unless an earlier rule
            // matched first.
            return _generators.TryGetValue(DataGeneratorType.Address, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 身份证号
        if (name.Contains("idcard") && underlyingType == typeof(string))
        {
            // Matches on the joined "idcard", so a name such as "IdNumber" falls through to the
            // type default.
            return _generators.TryGetValue(DataGeneratorType.IdCard, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 银行卡号
        if (name.Contains("bankcard") && underlyingType == typeof(string))
        {
            // Like the ID card rule, this needs the joined form, so "BankCardNo" matches but
            // "CardNo" does not.
            return _generators.TryGetValue(DataGeneratorType.BankCard, out var generator)
                ? generator.Generate(underlyingType, null)
                : null;
        }

        // 密码哈希
        if (name.Contains("passwordhash") && underlyingType == typeof(string))
        {
            // The value is the same keyword text that Text attributes get.
            return GenerateTextValue(underlyingType);
        }

        // 日期时间字段
        if ((name.Contains("create") || name.Contains("update")) &&
            name.Contains("time") && underlyingType == typeof(DateTime))
        {
            // The name must contain both "create" or "update" and "time". "CreatedAt" fails this
            // test and gets the type default, a date within the last year. Called without
            // parameters, this gives a date from 2000 to the current year.
            return GenerateDateValue(underlyingType);
        }

        // 价格/金额
        if (name.Contains("price") && (underlyingType == typeof(decimal) || 
            underlyingType == typeof(double) || underlyingType == typeof(float)))
        {
            // Only floating types qualify. An int "Price" falls through to the default of 1 to
            // 999. With no parameters the price range is 0 to 1000 with two decimals.
            return GeneratePriceValue(underlyingType);
        }

        // 年龄
        if (name.Contains("age") && (underlyingType == typeof(int) || underlyingType == typeof(short)))
        {
            // Random.Next excludes its upper bound, so ages run from 18 to 79. The substring also
            // matches names like "PageSize" or "ImageCount", which then get the same range.
            return underlyingType == typeof(short)
                ? (object)(short)_random.Next(18, 80)
                : _random.Next(18, 80);
        }

        // Null tells GeneratePropertyValue to use the type default.
        return null;
    }

    /// <summary>
    /// 根据数据类型生成默认值
    /// </summary>
    private static object? GenerateDefaultValue(Type propertyType)
    {
        // Nullable types are unwrapped, so int? receives a boxed int, which SetValue accepts.
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // Upper bounds of Random.Next are exclusive: strings end in 1000 to 9998, and int and long
        // run from 1 to 999. Decimal, double and float fall in [0, 1000). DateTime goes back 0 to
        // 364 days from now and keeps the current time of day. Enums, byte, DateTimeOffset and
        // class types return null and stay unchanged.
        return underlyingType switch
        {
            _ when underlyingType == typeof(string) => $"TestData_{_random.Next(1000, 9999)}",
            _ when underlyingType == typeof(int) => _random.Next(1, 1000),
            _ when underlyingType == typeof(long) => (long)_random.Next(1, 1000),
            _ when underlyingType == typeof(decimal) => (decimal)(_random.NextDouble() * 1000),
            _ when underlyingType == typeof(double) => _random.NextDouble() * 1000,
            _ when underlyingType == typeof(float) => (float)(_random.NextDouble() * 1000),
            _ when underlyingType == typeof(bool) => _random.NextDouble() > 0.5,
            _ when underlyingType == typeof(DateTime) => DateTime.Now.AddDays(-_random.Next(0, 365)),
            _ when underlyingType == typeof(Guid) => Guid.NewGuid(),
            _ => null
        };
    }

    /// <summary>
    /// 生成日期时间值
    /// </summary>
    private static object GenerateDateValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // The defaults cover 1 January 2000 up to the end of the current year.
        var minYear = 2000;
        var maxYear = DateTime.Now.Year;

        // 从参数中获取年份范围
        if (parameters != null)
        {
            // Convert.ToInt32 accepts any boxed number or numeric string and throws on anything
            // else.
            if (parameters.TryGetValue("StartYear", out var startYearObj))
                minYear = Convert.ToInt32(startYearObj);
            if (parameters.TryGetValue("EndYear", out var endYearObj))
                maxYear = Convert.ToInt32(endYearObj);
        }

        // The DateTime constructor throws if a year is outside 1 to 9999.
        var startDate = new DateTime(minYear, 1, 1);
        var endDate = new DateTime(maxYear, 12, 31);
        // Both bounds are inclusive years: StartYear 2020 and EndYear 2021 give 1 Jan 2020 to 31
        // Dec 2021, a span of 730 days, and the added 1 lets 31 Dec of the end year be drawn. If
        // EndYear is more than one below StartYear, range + 1 goes negative and Random.Next throws;
        // one below gives 1 Jan of StartYear.
        var range = (endDate - startDate).Days;
        return startDate.AddDays(_random.Next(range + 1));
    }

    /// <summary>
    /// 生成数字值
    /// </summary>
    private static object GenerateNumberValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // 从参数中获取范围设置
        var minValue = 0;
        // The defaults give whole numbers from 0 to 100 inclusive.
        var maxValue = 100;
        // Zero decimals sends every type to the integer branch.
        var decimals = 0;

        if (parameters != null)
        {
            // Convert.ToInt32 rounds a fractional bound to the nearest even integer at midpoint,
            // for example 2.5 becomes 2, and throws if the value is outside the int range.
            if (parameters.TryGetValue("MinValue", out var minObj))
                minValue = Convert.ToInt32(minObj);
            if (parameters.TryGetValue("MaxValue", out var maxObj))
                maxValue = Convert.ToInt32(maxObj);
            if (parameters.TryGetValue("Decimals", out var decimalsObj))
                decimals = Convert.ToInt32(decimalsObj);
        }

        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // Only decimal, double and float return from this branch. An int property whose attribute
        // asks for decimals falls through and gets a whole number.
        if (decimals > 0)
        {
            // The value lies in [min, max), but rounding can lift it to max. For example, min 10,
            // max 20 and NextDouble 0.4567 give 14.567, which rounds to 14.57 with two decimals.
            var floatValue = _random.NextDouble() * (maxValue - minValue) + minValue;
            // Math.Round on a double accepts at most 15 digits and throws above that.
            floatValue = Math.Round(floatValue, decimals);

            if (underlyingType == typeof(decimal))
                return (decimal)floatValue;
            if (underlyingType == typeof(double))
                return floatValue;
            if (underlyingType == typeof(float))
                return (float)floatValue;
        }

        // Adding 1 in long arithmetic makes maxValue inclusive, even when it is int.MaxValue. If
        // maxValue is below minValue, NextInt64 throws.
        var randomInt = (int)_random.NextInt64(minValue, (long)maxValue + 1);
        // Decimal, double and float with zero decimals get the whole number in their own type.
        // Other types receive a boxed int.
        return underlyingType switch
        {
            _ when underlyingType == typeof(int) => (object)randomInt,
            _ when underlyingType == typeof(long) => (long)randomInt,
            _ when underlyingType == typeof(short) => (short)randomInt,
            _ when underlyingType == typeof(decimal) => (decimal)randomInt,
            _ when underlyingType == typeof(double) => (double)randomInt,
            _ when underlyingType == typeof(float) => (float)randomInt,
            _ => randomInt
        };
    }

    /// <summary>
    /// 生成文本值
    /// </summary>
    private static object? GenerateTextValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // Eight fixed keywords are available. Random.Next(2, 6) takes two to five of them.
        var keywords = new[] { "测试", "数据", "示例", "样本", "内容", "信息", "文本", "描述" };
        var length = _random.Next(2, 6);
        // OrderBy computes each random key once, which shuffles the keywords, and Take then gives
        // distinct words with no repeats. A number from 100 to 998 is appended, giving a result
        // like 数据示例437.
        return string.Join("", keywords.OrderBy(x => _random.Next()).Take(length)) + _random.Next(100, 999);
    }

    /// <summary>
    /// 生成布尔值
    /// </summary>
    private static object GenerateBooleanValue(Type propertyType)
    {
        // NextDouble lies in [0, 1), so true and false each come up about half the time.
        return _random.NextDouble() > 0.5;
    }

    /// <summary>
    /// 生成价格值
    /// </summary>
    private static object GeneratePriceValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // The defaults give 0 to 1000 with two decimals. Any parameters are converted with
        // Convert.ToDecimal.
        decimal minValue = 0;
        decimal maxValue = 1000;
        var decimals = 2;

        if (parameters != null)
        {
            if (parameters.TryGetValue("MinValue", out var minObj))
                minValue = Convert.ToDecimal(minObj);
            if (parameters.TryGetValue("MaxValue", out var maxObj))
                maxValue = Convert.ToDecimal(maxObj);
            if (parameters.TryGetValue("Decimals", out var decimalsObj))
                decimals = Convert.ToInt32(decimalsObj);
        }

        // The random fraction is scaled in double, then cast to decimal and shifted by min. For
        // example, NextDouble 0.12345 over 0 to 1000 gives 123.45.
        var price = (decimal)(_random.NextDouble() * (double)(maxValue - minValue)) + minValue;
        // Math.Round on a decimal rounds midpoints to even by default, and decimals must be from 0
        // to 28.
        price = Math.Round(price, decimals);

        // Nullable is unwrapped so that double? and float? get the matching boxed type.
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // Types not listed receive the decimal itself.
        return underlyingType switch
        {
            _ when underlyingType == typeof(decimal) => price,
            _ when underlyingType == typeof(double) => (double)price,
            _ when underlyingType == typeof(float) => (float)price,
            _ => price
        };
    }

    /// <summary>
    /// 生成数量值
    /// </summary>
    private static object GenerateQuantityValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // The exclusive upper bound gives quantities from 1 to 99.
        return _random.Next(1, 100);
    }

    /// <summary>
    /// 生成城市值
    /// </summary>
    private static object GenerateCityValue(Type propertyType)
    {
        // Each of the ten names is equally likely.
        var cities = new[] { "北京", "上海", "广州", "深圳", "杭州", "南京", "武汉", "成都", "西安", "重庆" };
        return cities[_random.Next(cities.Length)];
    }

    /// <summary>
    /// 生成省份值
    /// </summary>
    private static object GenerateProvinceValue(Type propertyType)
    {
        // Each of the ten province labels is equally likely.
        var provinces = new[] { "北京市", "上海市", "广东省", "江苏省", "浙江省", "山东省", "河南省", "湖北省", "湖南省", "四川省" };
        return provinces[_random.Next(provinces.Length)];
    }

    /// <summary>
    /// 生成邮政编码值
    /// </summary>
    private static object GenerateZipCodeValue(Type propertyType)
    {
        // The result is always a six-digit string from 100000 to 999998, returned as text rather
        // than a number.
        return _random.Next(100000, 999999).ToString();
    }

    /// <summary>
    /// 生成网址值
    /// </summary>
    private static object GenerateWebsiteValue(Type propertyType)
    {
        var domains = new[] { "example.com", "test.com", "demo.com", "sample.org", "website.net" };
        // The subdomain runs from www1 to www98.
        var subdomain = $"www{_random.Next(1, 99)}";
        // Only the https scheme is produced, combined with one of five listed domains.
        return $"https://{subdomain}.{domains[_random.Next(domains.Length)]}";
    }

    /// <summary>
    /// 生成部门值
    /// </summary>
    private static object GenerateDepartmentValue(Type propertyType)
    {
        // Each of the eight departments is equally likely.
        var departments = new[] { "技术部", "销售部", "市场部", "人事部", "财务部", "运营部", "客服部", "产品部" };
        return departments[_random.Next(departments.Length)];
    }

    /// <summary>
    /// 生成职位值
    /// </summary>
    private static object GenerateJobTitleValue(Type propertyType)
    {
        // Each of the eight job titles is equally likely.
        var jobs = new[] { "软件工程师", "产品经理", "销售经理", "市场专员", "人事专员", "财务分析师", "运营专员", "客服代表" };
        return jobs[_random.Next(jobs.Length)];
    }

    /// <summary>
    /// 生成公司名称值
    /// </summary>
    private static object GenerateCompanyNameValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // One of eight names is joined to one of four suffixes with no separator, giving 32
        // possible results.
        var companies = new[] { "华为", "腾讯", "阿里巴巴", "百度", "京东", "美团", "滴滴", "字节跳动" };
        var suffixes = new[] { "科技有限公司", "网络技术有限公司", "信息技术有限公司", "软件有限公司" };
        return companies[_random.Next(companies.Length)] + suffixes[_random.Next(suffixes.Length)];
    }

    /// <summary>
    /// 生成产品名称值
    /// </summary>
    private static object GenerateProductNameValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // The result is an adjective, a product word, a space and a number from 1000 to 9998.
        var adjectives = new[] { "智能", "高效", "便携", "专业", "经典", "时尚", "创新", "优质" };
        var products = new[] { "手机", "电脑", "平板", "耳机", "音响", "相机", "手表", "键盘" };
        return adjectives[_random.Next(adjectives.Length)] + products[_random.Next(products.Length)] + " " + _random.Next(1000, 9999);
    }

    /// <summary>
    /// 生成医学术语值
    /// </summary>
    private static object GenerateMedicalTermValue(Type propertyType)
    {
        // Each of the eight terms is equally likely.
        var terms = new[] { "血压", "心率", "体温", "血糖", "胆固醇", "血红蛋白", "白细胞", "血小板" };
        return terms[_random.Next(terms.Length)];
    }

    /// <summary>
    /// 生成疾病名称值
    /// </summary>
    private static object GenerateDiseaseNameValue(Type propertyType)
    {
        // Each of the eight names is equally likely.
        var diseases = new[] { "感冒", "发烧", "咳嗽", "头痛", "胃痛", "腹泻", "失眠", "疲劳" };
        return diseases[_random.Next(diseases.Length)];
    }

    /// <summary>
    /// 生成药品名称值
    /// </summary>
    private static object GenerateDrugNameValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // A missing key yields "Any". The null-conditional steps also turn null parameters or a
        // stored null into "Any".
        var drugType = parameters?.GetValueOrDefault("DrugType", "Any")?.ToString() ?? "Any";
        
        // Lower-casing lets English labels match in any case, while the Chinese labels must match
        // exactly. "Any" and any unknown label select the mixed list.
        string[] drugs = drugType.ToLower() switch
        {
            "antibiotic" or "抗生素" => new[] { "阿莫西林", "头孢克肟", "左氧氟沙星", "阿奇霉素", "克拉霉素" },
            "painkiller" or "止痛药" => new[] { "阿司匹林", "布洛芬", "对乙酰氨基酚", "双氯芬酸钠", "塞来昔布" },
            "vitamin" or "维生素" => new[] { "维生素C", "维生素D", "维生素B1", "维生素B12", "叶酸" },
            "gastric" or "胃药" => new[] { "奥美拉唑", "雷贝拉唑", "兰索拉唑", "多潘立酮", "铝碳酸镁" },
            _ => new[] { "阿司匹林", "布洛芬", "对乙酰氨基酚", "阿莫西林", "头孢克肟", "奥美拉唑", "氯雷他定", "维生素C" }
        };
        
        // Each drug in the chosen list is equally likely.
        return drugs[_random.Next(drugs.Length)];
    }

    /// <summary>
    /// 生成单位值
    /// </summary>
    private static object GenerateUnitValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // Same fallback chain as the drug name: a missing, null or unknown UnitType gives the
        // general count units.
        var unitType = parameters?.GetValueOrDefault("UnitType", "Any")?.ToString() ?? "Any";
        
        // Each arm accepts an English or a Chinese label, in either order. Only the English label
        // is affected by lower-casing.
        string[] units = unitType.ToLower() switch
        {
            "weight" or "重量" => new[] { "克", "千克", "毫克", "微克", "吨" },
            "volume" or "体积" => new[] { "毫升", "升", "立方米", "立方厘米" },
            "length" or "长度" => new[] { "米", "厘米", "毫米", "千米", "英寸" },
            "时间" or "time" => new[] { "秒", "分钟", "小时", "天", "周", "月", "年" },
            "医疗" or "medical" => new[] { "片", "粒", "支", "瓶", "盒", "袋", "包" },
            "温度" or "temperature" => new[] { "摄氏度", "华氏度", "开尔文" },
            _ => new[] { "个", "件", "台", "套", "批", "组", "副", "对" }
        };
        
        // Each unit in the chosen list is equally likely.
        return units[_random.Next(units.Length)];
    }

    /// <summary>
    /// 生成药品规格值
    /// </summary>
    private static object GenerateDrugSpecificationValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // A missing or unknown SpecificationType gives a mixed list drawn from several dosage
        // forms.
        var specificationType = parameters?.GetValueOrDefault("SpecificationType", "Any")?.ToString() ?? "Any";
        
        string[] specifications = specificationType.ToLower() switch
        {
            "tablet" or "片剂" => new[] { "25mg*30片", "50mg*20片", "100mg*10片", "500mg*12片", "0.25g*24片" },
            "capsule" or "胶囊" => new[] { "250mg*12粒", "500mg*6粒", "100mg*20粒", "75mg*14粒" },
            "injection" or "注射剂" => new[] { "2ml:100mg*5支", "5ml:250mg*2支", "10ml:500mg*1支" },
            "syrup" or "糖浆" => new[] { "100ml/瓶", "200ml/瓶", "120ml/瓶", "60ml/瓶" },
            "ointment" or "软膏" => new[] { "15g/支", "20g/支", "30g/支", "10g/支" },
            _ => new[] { "25mg*30片", "100ml/瓶", "15g/支", "2ml:100mg*5支", "250mg*12粒" }
        };
        
        // Each specification in the chosen list is equally likely.
        return specifications[_random.Next(specifications.Length)];
    }

    /// <summary>
    /// 生成药品剂型值
    /// </summary>
    private static object GenerateDrugFormValue(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // A missing or unknown FormType gives the mixed list of seven forms.
        var formType = parameters?.GetValueOrDefault("FormType", "Any")?.ToString() ?? "Any";
        
        string[] forms = formType.ToLower() switch
        {
            "oral" or "口服" => new[] { "片剂", "胶囊", "颗粒剂", "糖浆", "口服液" },
            "注射" or "injection" => new[] { "注射液", "粉针剂", "冻干粉针剂" },
            "外用" or "external" => new[] { "软膏", "乳膏", "凝胶", "贴剂", "喷雾剂" },
            "吸入" or "inhalation" => new[] { "气雾剂", "干粉吸入剂", "溶液吸入剂" },
            _ => new[] { "片剂", "胶囊", "注射液", "软膏", "糖浆", "颗粒剂", "贴剂" }
        };
        
        // Each form in the chosen list is equally likely.
        return forms[_random.Next(forms.Length)];
    }
}
