namespace NorriLix.Server.Common.TestDataGeneration.Enums;

/// <summary>
/// 数据生成器类型枚举
/// </summary>
public enum DataGeneratorType
{
    /// <summary>
    /// 无特定类型
    /// </summary>
    None,

    /// <summary>
    /// 姓名（根据属性名智能判断中英文）
    /// </summary>
    FullName,

    /// <summary>
    /// 中文姓名
    /// </summary>
    ChineseName,

    /// <summary>
    /// 英文姓名
    /// </summary>
    EnglishName,

    /// <summary>
    /// 性别
    /// </summary>
    Gender,

    /// <summary>
    /// 出生日期（通用）
    /// </summary>
    DateOfBirth,

    /// <summary>
    /// 出生日期
    /// </summary>
    BirthDate,

    /// <summary>
    /// 身份证号
    /// </summary>
    ChineseIdNumber,

    /// <summary>
    /// 身份证
    /// </summary>
    IdCard,

    /// <summary>
    /// 手机号
    /// </summary>
    MobilePhone,

    /// <summary>
    /// 手机号
    /// </summary>
    PhoneNumber,

    /// <summary>
    /// 座机号
    /// </summary>
    Telephone,

    /// <summary>
    /// 邮箱地址
    /// </summary>
    Email,

    /// <summary>
    /// 完整地址
    /// </summary>
    FullAddress,

    /// <summary>
    /// 地址
    /// </summary>
    Address,

    /// <summary>
    /// 邮政编码
    /// </summary>
    PostalCode,

    /// <summary>
    /// 系统UID
    /// </summary>
    SystemUid,

    /// <summary>
    /// 分类枚举
    /// </summary>
    CategoryEnum,

    /// <summary>
    /// 来源枚举
    /// </summary>
    SourceEnum,

    /// <summary>
    /// 行业枚举
    /// </summary>
    IndustryEnum,

    /// <summary>
    /// 公司名称
    /// </summary>
    CompanyName,

    /// <summary>
    /// 职位
    /// </summary>
    JobTitle,

    /// <summary>
    /// 销售阶段枚举
    /// </summary>
    SalesStageEnum,

    /// <summary>
    /// 货币金额
    /// </summary>
    CurrencyAmount,

    /// <summary>
    /// 自由文本
    /// </summary>
    FreeText,

    /// <summary>
    /// 标签数组
    /// </summary>
    TagArray,

    /// <summary>
    /// 客户级别
    /// </summary>
    CustomerLevel,

    /// <summary>
    /// 销售金额
    /// </summary>
    SalesAmount,

    /// <summary>
    /// 潜在客户来源
    /// </summary>
    LeadSource,

    /// <summary>
    /// 机会阶段
    /// </summary>
    OpportunityStage,

    /// <summary>
    /// 病历号
    /// </summary>
    MedicalRecordNumber,

    /// <summary>
    /// 保险类型枚举
    /// </summary>
    InsuranceEnum,

    /// <summary>
    /// 保险号
    /// </summary>
    InsuranceNumber,

    /// <summary>
    /// 病史文本
    /// </summary>
    MedicalHistoryText,

    /// <summary>
    /// 医学术语
    /// </summary>
    MedicalTerm,

    /// <summary>
    /// 医嘱文本
    /// </summary>
    MedicalOrderText,

    /// <summary>
    /// 药品名称
    /// </summary>
    DrugName,

    /// <summary>
    /// 药品规格
    /// </summary>
    DrugSpec,

    /// <summary>
    /// 计量单位
    /// </summary>
    MeasurementUnit,

    /// <summary>
    /// 给药途径枚举
    /// </summary>
    AdministrationEnum,

    /// <summary>
    /// 频次枚举
    /// </summary>
    FrequencyEnum,

    /// <summary>
    /// 医疗科室
    /// </summary>
    MedicalDepartment,

    /// <summary>
    /// 人员姓名
    /// </summary>
    StaffName,

    /// <summary>
    /// 床位代码
    /// </summary>
    BedCode,

    /// <summary>
    /// 费用类型枚举
    /// </summary>
    FeeTypeEnum,

    /// <summary>
    /// 治疗方案
    /// </summary>
    TreatmentPlan,

    /// <summary>
    /// 患者ID
    /// </summary>
    PatientId,

    /// <summary>
    /// 诊断代码
    /// </summary>
    DiagnosisCode,

    /// <summary>
    /// 医生姓名
    /// </summary>
    DoctorName,

    /// <summary>
    /// 科室名称
    /// </summary>
    DepartmentName,
    /// <summary>
    /// 信用卡号
    /// </summary>
    CreditCardNumber,

    /// <summary>
    /// 社保号
    /// </summary>
    SocialSecurityNumber,

    /// <summary>
    /// 护照号
    /// </summary>
    PassportNumber,

    /// <summary>
    /// 加密数据
    /// </summary>
    EncryptedData,

    /// <summary>
    /// 哈希密码
    /// </summary>
    HashedPassword,

    /// <summary>
    /// 银行卡号
    /// </summary>
    BankCardNumber,

    /// <summary>
    /// 银行卡
    /// </summary>
    BankCard,

    /// <summary>
    /// 加密音频文本
    /// </summary>
    EncryptedAudioText,

    /// <summary>
    /// 文件引用
    /// </summary>
    FileReference,

    /// <summary>
    /// 产品名称
    /// </summary>
    ProductName,


    /// <summary>
    /// 日期时间
    /// </summary>
    DateTime,

    /// <summary>
    /// 数字
    /// </summary>
    Number,

    /// <summary>
    /// 文本
    /// </summary>
    Text,

    /// <summary>
    /// 布尔值
    /// </summary>
    Boolean,

    /// <summary>
    /// 自定义表达式
    /// </summary>
    Custom
}
