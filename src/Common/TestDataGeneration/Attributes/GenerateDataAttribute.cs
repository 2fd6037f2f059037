using NorriLix.Server.Common.TestDataGeneration.Enums;

namespace NorriLix.Server.Common.TestDataGeneration.Attributes;

/// <summary>
/// 数据生成特性基类
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDataAttribute : Attribute
{
    /// <summary>
    /// 数据生成器类型
    /// </summary>
    public DataGeneratorType GeneratorType { get; set; }

    /// <summary>
    /// 最小值（用于Number类型）
    /// </summary>
    public object? MinValue { get; set; }

    /// <summary>
    /// 最大值（用于Number类型）
    /// </summary>
    public object? MaxValue { get; set; }

    /// <summary>
    /// 最小长度（用于字符串类型）
    /// </summary>
    public int? MinLength { get; set; }

    /// <summary>
    /// 最大长度（用于字符串类型）
    /// </summary>
    public int? MaxLength { get; set; }

    /// <summary>
    /// 小数位数（用于Number类型）
    /// </summary>
    public int? Decimals { get; set; }

    /// <summary>
    /// 自定义正则表达式模式
    /// </summary>
    public string? Pattern { get; set; }

    /// <summary>
    /// 性别（用于FullName类型）
    /// </summary>
    public NameGender? Gender { get; set; }

    /// <summary>
    /// 是否使用双字名（用于FullName类型）
    /// </summary>
    public bool? UseDoubleName { get; set; }

    /// <summary>
    /// 域名（用于Email类型）
    /// </summary>
    public string? Domain { get; set; }

    /// <summary>
    /// 开始年份（用于DateTime类型）
    /// </summary>
    public int? StartYear { get; set; }

    /// <summary>
    /// 结束年份（用于DateTime类型）
    /// </summary>
    public int? EndYear { get; set; }

    /// <summary>
    /// 是否包含详细地址（用于Address类型）
    /// </summary>
    public bool? IncludeDetail { get; set; }

    /// <summary>
    /// 会话唯一性（用于AdministrativeDivision类型）
    /// </summary>
    public bool? UniqueInSession { get; set; }

    /// <summary>
    /// 请求格式（用于AdministrativeDivision类型）
    /// basic/detailed/full
    /// </summary>
    public string? FormatType { get; set; }

    /// <summary>
    /// 是否生成有效格式（用于IDCard类型）
    /// </summary>
    public bool? ValidFormat { get; set; }

    /// <summary>
    /// 类型（用于MedicalRecordNumber类型）
    /// 门诊：Outpatient, 住院：Inpatient
    /// </summary>
    public string? Type { get; set; }

    /// <summary>
    /// 行业（用于CompanyName类型）
    /// 科技、金融、制造业、医疗、教育、零售等
    /// </summary>
    public string? Industry { get; set; }

    /// <summary>
    /// 类别（用于Text类型的CategoryEnum）
    /// </summary>
    public string? Category { get; set; }

    /// <summary>
    /// 表达式（用于自定义逻辑）
    /// </summary>
    public string? Expression { get; set; }

    /// <summary>
    /// 银行类型（用于BankCard类型）
    /// 工商银行、建设银行、农业银行、中国银行、交通银行等
    /// </summary>
    public string? BankType { get; set; }

    /// <summary>
    /// 药品类型
    /// </summary>
    public string? DrugType { get; set; }
    
    /// <summary>
    /// 单位类型
    /// </summary>
    public string? UnitType { get; set; }
    
    /// <summary>
    /// 规格类型
    /// </summary>
    public string? SpecificationType { get; set; }
    
    /// <summary>
    /// 药品形态
    /// </summary>
    public string? FormType { get; set; }
    
    /// <summary>
    /// 地区代码（用于生成特定省份的地址）
    /// </summary>
    public string? RegionCode { get; set; }
    
    /// <summary>
    /// 证件类型（用于证件号生成器）
    /// 
    /// 支持的身份证件类型：
    /// - IDCard/Default/身份证: 身份证
    /// - Passport/Overseas/境外: 境外身份证件
    /// - OfficersCert/军人证件: 军人证件
    /// 
    /// 支持的其他证件类型：
    /// - Business License/商业许可证: 商业许可证
    /// - Grassroots/基层证件: 基层证件
    /// - Institution Codes/机构代码: 机构代码
    /// - Social Credit/统一社会信用代码: 统一社会信用代码
    /// 
    /// 不填写或填写Any时，随机生成8种证件类型
    /// </summary>
    public string? CertificateType { get; set; }
    
    /// <summary>
    /// 机构类型（用于机构代码的行业前缀）
    /// </summary>
    public string? OrganizationType { get; set; }

    /// <summary>
    /// 业务场景
    /// 门诊/住院/急诊/体检等
    /// </summary>
    public string? BusinessScenario { get; set; }

    /// <summary>
    /// 数据级别
    /// 低级数据/高级数据
    /// </summary>
    public string? DataLevel { get; set; }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="generatorType">数据生成器类型</param>
    public GenerateDataAttribute(DataGeneratorType generatorType)
    {
        // Only GeneratorType is set here; every other option stays null, meaning "not specified".
        GeneratorType = generatorType;
    }

    /// <summary>
    /// 默认构造函数
    /// </summary>
    public GenerateDataAttribute()
    {
        // None marks a property with no fixed generator type.
        GeneratorType = DataGeneratorType.None;
    }
}

/// <summary>
/// 姓名生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateNameAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 性别
    /// </summary>
    public NameGender Gender { get; set; } = NameGender.Any;
    
    /// <summary>
    /// 是否使用双字名
    /// </summary>
    public bool UseDoubleName { get; set; } = true;

    /// <summary>
    /// The Gender and UseDoubleName declared here hide the base's nullable properties; code reading
    /// through a GenerateDataAttribute reference sees the base values, which stay null.
    /// </summary>
    public GenerateNameAttribute() : base(DataGeneratorType.ChineseName)
    {
    }
}

/// <summary>
/// 手机号生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateMobileAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 是否在会话中保持唯一性
    /// </summary>
    public bool UniqueInSession { get; set; } = true;
    
    /// <summary>
    /// This non-nullable UniqueInSession hides the base's nullable one, so a read through the base
    /// type sees null rather than this default of true.
    /// </summary>
    public GenerateMobileAttribute() : base(DataGeneratorType.PhoneNumber)
    {
    }
}

/// <summary>
/// 邮箱生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateEmailAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 邮箱域名
    /// </summary>
    public string? Domain { get; set; }
    
    /// <summary>
    /// Domain here hides the base Domain; a value set on this attribute is invisible through a
    /// base-typed reference.
    /// </summary>
    public GenerateEmailAttribute() : base(DataGeneratorType.Email)
    {
    }
}

/// <summary>
/// 地址生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateAddressAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 是否包含详细地址
    /// </summary>
    public bool IncludeDetail { get; set; } = true;
    
    /// <summary>
    /// IncludeDetail hides the base's nullable property; the default true is visible only through
    /// this type.
    /// </summary>
    public GenerateAddressAttribute() : base(DataGeneratorType.Address)
    {
    }
}

/// <summary>
/// 日期生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDateAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 开始年份
    /// </summary>
    public int StartYear { get; set; } = 2000;
    
    /// <summary>
    /// 结束年份
    /// </summary>
    public int EndYear { get; set; } = DateTime.Now.Year;
    
    /// <summary>
    /// EndYear defaults to the current year at the time the attribute instance is created, not a
    /// fixed value.
    /// </summary>
    public GenerateDateAttribute() : base(DataGeneratorType.DateTime)
    {
    }
}

/// <summary>
/// 数字生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateNumberAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 最小值
    /// </summary>
    public new int MinValue { get; set; } = 0;
    
    /// <summary>
    /// 最大值
    /// </summary>
    public new int MaxValue { get; set; } = 100;
    
    /// <summary>
    /// 小数位数
    /// </summary>
    public new int Decimals { get; set; } = 0;
    
    /// <summary>
    /// The int MinValue, MaxValue and Decimals hide the base object?/int? members, which stay null
    /// unless read through this type. Defaults give 0 to 100 with no decimals.
    /// </summary>
    public GenerateNumberAttribute() : base(DataGeneratorType.Number)
    {
    }
}

/// <summary>
/// 身份证生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateIDCardAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 是否生成格式有效的身份证号
    /// </summary>
    public bool ValidFormat { get; set; } = true;
    
    /// <summary>
    /// ValidFormat hides the base's nullable property; its default true is seen only through this
    /// type.
    /// </summary>
    public GenerateIDCardAttribute() : base(DataGeneratorType.IdCard)
    {
    }
}

/// <summary>
/// 银行卡生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateBankCardAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 银行类型
    /// </summary>
    public string BankType { get; set; } = "Any";
    
    /// <summary>
    /// BankType hides the base property; "Any" is the default only through this type.
    /// </summary>
    public GenerateBankCardAttribute() : base(DataGeneratorType.BankCard)
    {
    }
}

/// <summary>
/// 公司名生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateCompanyNameAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 行业
    /// </summary>
    public string Industry { get; set; } = "Any";
    
    /// <summary>
    /// Industry hides the base property; "Any" is the default only through this type.
    /// </summary>
    public GenerateCompanyNameAttribute() : base(DataGeneratorType.CompanyName)
    {
    }
}

/// <summary>
/// 产品名生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateProductNameAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 产品类别
    /// </summary>
    public string Category { get; set; } = "Any";
    
    /// <summary>
    /// Maps to the generic Text type, so the type alone cannot tell this apart from other Text
    /// attributes; the attribute class or its Category must be checked.
    /// </summary>
    public GenerateProductNameAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 价格生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GeneratePriceAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 最小价格
    /// </summary>
    public new decimal MinValue { get; set; } = 0;
    
    /// <summary>
    /// 最大价格
    /// </summary>
    public new decimal MaxValue { get; set; } = 1000;
    
    /// <summary>
    /// 小数位数
    /// </summary>
    public new int Decimals { get; set; } = 2;
    
    /// <summary>
    /// decimal MinValue and MaxValue hide the base object? members; defaults give 0 to 1000 with 2
    /// decimals, visible only through this type.
    /// </summary>
    public GeneratePriceAttribute() : base(DataGeneratorType.Number)
    {
    }
}

/// <summary>
/// 药品名生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDrugNameAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 药品类型
    /// </summary>
    public string DrugType { get; set; } = "Any";
    
    /// <summary>
    /// Shares the Text type; DrugType hides the base property.
    /// </summary>
    public GenerateDrugNameAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 单位生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateUnitAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 单位类型
    /// </summary>
    public string UnitType { get; set; } = "Any";
    
    /// <summary>
    /// Shares the Text type; UnitType hides the base property.
    /// </summary>
    public GenerateUnitAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 药品规格生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDrugSpecificationAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 规格类型
    /// </summary>
    public string SpecificationType { get; set; } = "Any";
    
    /// <summary>
    /// Shares the Text type; SpecificationType hides the base property.
    /// </summary>
    public GenerateDrugSpecificationAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 药品形态生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDrugFormAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 形态类型
    /// </summary>
    public string FormType { get; set; } = "Any";
    
    /// <summary>
    /// Shares the Text type; FormType hides the base property.
    /// </summary>
    public GenerateDrugFormAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 文本生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateTextAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 最小长度
    /// </summary>
    public new int MinLength { get; set; } = 1;
    
    /// <summary>
    /// 最大长度
    /// </summary>
    public new int MaxLength { get; set; } = 50;
    
    /// <summary>
    /// 自定义模式
    /// </summary>
    public new string? Pattern { get; set; }
    
    /// <summary>
    /// MinLength, MaxLength and Pattern hide the base's nullable members; the defaults 1 and 50
    /// match TextGenerator's own fallbacks.
    /// </summary>
    public GenerateTextAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 布尔值生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateBooleanAttribute : GenerateDataAttribute
{
    public GenerateBooleanAttribute() : base(DataGeneratorType.Boolean)
    {
    }
}

/// <summary>
/// 网站URL生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateWebsiteAttribute : GenerateDataAttribute
{
    /// <summary>
    /// Website, city, province, zip code and department attributes all map to Text, so telling them
    /// apart needs the attribute type, not GeneratorType.
    /// </summary>
    public GenerateWebsiteAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 数量/库存生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateQuantityAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 最小数量
    /// </summary>
    public new int MinValue { get; set; } = 1;
    
    /// <summary>
    /// 最大数量
    /// </summary>
    public new int MaxValue { get; set; } = 999;
    
    /// <summary>
    /// 小数位数
    /// </summary>
    public new int Decimals { get; set; } = 0;
    
    /// <summary>
    /// Int bounds hide the base members; defaults give 1 to 999.
    /// </summary>
    public GenerateQuantityAttribute() : base(DataGeneratorType.Number)
    {
    }
}

/// <summary>
/// 城市生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateCityAttribute : GenerateDataAttribute
{
    public GenerateCityAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 省份生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateProvinceAttribute : GenerateDataAttribute
{
    public GenerateProvinceAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 邮政编码生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateZipCodeAttribute : GenerateDataAttribute
{
    public GenerateZipCodeAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 部门名称生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateDepartmentAttribute : GenerateDataAttribute
{
    public GenerateDepartmentAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 职位名称生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateJobTitleAttribute : GenerateDataAttribute
{
    /// <summary>
    /// Unlike the similar attributes above, this one maps to its own JobTitle type.
    /// </summary>
    public GenerateJobTitleAttribute() : base(DataGeneratorType.JobTitle)
    {
    }
}

/// <summary>
/// 密码哈希生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GeneratePasswordHashAttribute : GenerateDataAttribute
{
    /// <summary>
    /// Maps to Text, not HashedPassword, so the GeneratorType alone will not route it to the hash
    /// generator.
    /// </summary>
    public GeneratePasswordHashAttribute() : base(DataGeneratorType.Text)
    {
    }
}

/// <summary>
/// 自定义表达式生成特性
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class GenerateCustomAttribute : GenerateDataAttribute
{
    /// <summary>
    /// 自定义表达式
    /// </summary>
    public new string Expression { get; set; } = string.Empty;
    
    public GenerateCustomAttribute(string expression) : base(DataGeneratorType.Custom)
    {
        // Sets the hiding string Expression; the base's nullable Expression stays null.
        Expression = expression;
    }
    
    /// <summary>
    /// Leaves Expression empty; code reading through the base type sees null.
    /// </summary>
    public GenerateCustomAttribute() : base(DataGeneratorType.Custom)
    {
    }
}
