/*
 * Chooses a data generator type for a property by looking only at its name, and returns null when
 * the name fits nothing so that lower-priority strategies can decide. The constructor builds two
 * tables once per instance: a case-insensitive dictionary of exact names and a list of regular
 * expressions. MatchProperty checks the exact table first and only then walks the patterns, so an
 * exact entry always wins over any pattern the same name might also fit. The property's CLR type
 * is never looked at here, so a string property named "Price" still yields Number. After
 * construction both tables are only read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Enums;

namespace NorriLix.Server.Common.TestDataGeneration.Strategies
{
    /// <summary>
    /// 基于名称的属性匹配策略
    /// 根据属性名称模式匹配数据生成器类型
    /// </summary>
    public class NameBasedMatchingStrategy : IPropertyMatchingStrategy
    {
        /// <summary>
        /// 策略优先级 - 80（高优先级，在特性匹配之后）
        /// </summary>
        public int Priority => 80;

        // 属性名称模式映射
        private readonly Dictionary<string, DataGeneratorType> _namePatterns;

        // 正则表达式模式映射
        private readonly Dictionary<Regex, DataGeneratorType> _regexPatterns;

        /// <summary>
        /// 初始化基于名称的匹配策略
        /// </summary>
        public NameBasedMatchingStrategy()
        {
            // 精确名称匹配 - 8个类别，76个模式
            _namePatterns = new Dictionary<string, DataGeneratorType>(StringComparer.OrdinalIgnoreCase)
            {
                // 人员类（6个模式）
                ["Name"] = DataGeneratorType.ChineseName,
                ["UserName"] = DataGeneratorType.ChineseName,
                ["FullName"] = DataGeneratorType.ChineseName,
                ["RealName"] = DataGeneratorType.ChineseName,
                ["CustomerName"] = DataGeneratorType.ChineseName,
                ["ContactName"] = DataGeneratorType.ChineseName,

                // 联系类（15个模式）
                ["Mobile"] = DataGeneratorType.PhoneNumber,
                ["Phone"] = DataGeneratorType.PhoneNumber,
                ["PhoneNumber"] = DataGeneratorType.PhoneNumber,
                ["MobileNumber"] = DataGeneratorType.PhoneNumber,
                ["ContactPhone"] = DataGeneratorType.PhoneNumber,
                ["Tel"] = DataGeneratorType.PhoneNumber,
                ["Email"] = DataGeneratorType.Email,
                ["EmailAddress"] = DataGeneratorType.Email,
                ["Mail"] = DataGeneratorType.Email,
                ["ContactEmail"] = DataGeneratorType.Email,
                ["Address"] = DataGeneratorType.Address,
                ["HomeAddress"] = DataGeneratorType.Address,
                ["WorkAddress"] = DataGeneratorType.Address,
                ["ContactAddress"] = DataGeneratorType.Address,
                ["DeliveryAddress"] = DataGeneratorType.Address,

                // 证件类（8个模式）
                ["IDCard"] = DataGeneratorType.IdCard,
                ["IdCard"] = DataGeneratorType.IdCard,
                ["IdentityCard"] = DataGeneratorType.IdCard,
                ["IdNumber"] = DataGeneratorType.IdCard,
                ["BankCard"] = DataGeneratorType.BankCard,
                ["CardNumber"] = DataGeneratorType.BankCard,
                ["BankCardNumber"] = DataGeneratorType.BankCard,
                ["AccountNumber"] = DataGeneratorType.BankCard,

                // 组织类（8个模式）
                ["CompanyName"] = DataGeneratorType.CompanyName,
                ["Company"] = DataGeneratorType.CompanyName,
                ["Corporation"] = DataGeneratorType.CompanyName,
                ["Organization"] = DataGeneratorType.CompanyName,
                ["ProductName"] = DataGeneratorType.Text,
                ["Product"] = DataGeneratorType.Text,
                ["ItemName"] = DataGeneratorType.Text,
                ["GoodsName"] = DataGeneratorType.Text,

                // 金额类（10个模式）
                ["Price"] = DataGeneratorType.Number,
                ["Amount"] = DataGeneratorType.Number,
                ["Cost"] = DataGeneratorType.Number,
                ["Fee"] = DataGeneratorType.Number,
                ["Money"] = DataGeneratorType.Number,
                ["Quantity"] = DataGeneratorType.Number,
                ["Count"] = DataGeneratorType.Number,
                ["Number"] = DataGeneratorType.Number,
                ["Stock"] = DataGeneratorType.Number,
                ["Inventory"] = DataGeneratorType.Number,

                // 地址类（8个模式）
                ["City"] = DataGeneratorType.Address,
                ["CityName"] = DataGeneratorType.Address,
                ["Province"] = DataGeneratorType.Address,
                ["ProvinceName"] = DataGeneratorType.Address,
                ["State"] = DataGeneratorType.Address,
                ["ZipCode"] = DataGeneratorType.Text,
                ["PostalCode"] = DataGeneratorType.Text,
                ["Zip"] = DataGeneratorType.Text,

                // 网络与职位类（11个模式）
                ["Website"] = DataGeneratorType.Text,
                ["Url"] = DataGeneratorType.Text,
                ["WebUrl"] = DataGeneratorType.Text,
                ["HomePage"] = DataGeneratorType.Text,
                ["Department"] = DataGeneratorType.Text,
                ["DepartmentName"] = DataGeneratorType.Text,
                ["Dept"] = DataGeneratorType.Text,
                ["JobTitle"] = DataGeneratorType.JobTitle,
                ["Position"] = DataGeneratorType.JobTitle,
                ["Title"] = DataGeneratorType.JobTitle,
                ["Role"] = DataGeneratorType.JobTitle,

                // 医疗类（10个模式）
                ["MedicalTerm"] = DataGeneratorType.Text,
                ["Symptom"] = DataGeneratorType.Text,
                ["Diagnosis"] = DataGeneratorType.Text,
                ["Disease"] = DataGeneratorType.Text,
                ["DiseaseName"] = DataGeneratorType.Text,
                ["Illness"] = DataGeneratorType.Text,
                ["Drug"] = DataGeneratorType.Text,
                ["DrugName"] = DataGeneratorType.Text,
                ["Medicine"] = DataGeneratorType.Text,
                ["Medication"] = DataGeneratorType.Text
            };

            // 正则表达式模式匹配 - 提高匹配精度和灵活性
            _regexPatterns = new Dictionary<Regex, DataGeneratorType>
            {
                // 时间日期类
                {new Regex(@".*Time$", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                {new Regex(@".*Date$", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                // Create, Update and Modified alone or with At/On name a time; "CreateBy" names a user.
                {new Regex(@"^Created?(At|On)?$", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                {new Regex(@"^Updated?(At|On)?$", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                {new Regex(@"^Modified(At|On)?$", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                {new Regex(@".*Birthday.*", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},
                {new Regex(@".*Birth.*", RegexOptions.IgnoreCase), DataGeneratorType.DateTime},

                // 数字金额类
                // Case-sensitive, so "Age" must start a word: "UserAge" matches, "Message" does not.
                {new Regex(@"Age(?![a-z])"), DataGeneratorType.Number},

                // 文本描述类
                {new Regex(@".*Description.*", RegexOptions.IgnoreCase), DataGeneratorType.Text},
                {new Regex(@".*Remark.*", RegexOptions.IgnoreCase), DataGeneratorType.Text},
                {new Regex(@".*Note.*", RegexOptions.IgnoreCase), DataGeneratorType.Text},
                {new Regex(@".*Comment.*", RegexOptions.IgnoreCase), DataGeneratorType.Text},
                {new Regex(@".*Content.*", RegexOptions.IgnoreCase), DataGeneratorType.Text},

                // 布尔类
                {new Regex(@"^Is.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@"^Has.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@"^Can.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@"^Should.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@".*Enabled.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@".*Active.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean},
                {new Regex(@".*Valid.*", RegexOptions.IgnoreCase), DataGeneratorType.Boolean}
            };
        }

        /// <summary>
        /// 匹配属性名称
        /// </summary>
        /// <param name="property">属性信息</param>
        /// <returns>匹配的生成器类型，未匹配返回null</returns>
        public DataGeneratorType? MatchProperty(PropertyInfo property)
        {
            // The name is used whole, with no trimming or splitting into words. "OrderName" is not
            // an exact key and fits none of the patterns, so it gets null, while "Name" by itself
            // is an exact hit and gives ChineseName.
            var propertyName = property.Name;

            // 1. 精确名称匹配（O(1)哈希查找）
            if (_namePatterns.TryGetValue(propertyName, out var generatorType))
            {
                // The lookup ignores case because the dictionary was built with
                // StringComparer.OrdinalIgnoreCase, so "email" and "EMAIL" both give Email. The
                // table was filled with indexer assignments, so keys that differ only in case,
                // such as "IDCard" and "IdCard", become a single entry. The later assignment
                // replaces the earlier one instead of throwing. A name such as "CreateDate" is not
                // a key, so it goes on to the patterns.
                return generatorType;
            }

            // 2. 正则表达式匹配（按顺序匹配，优先匹配更精确的模式）
            foreach (var (regex, type) in _regexPatterns)
            {
                // Patterns are tried one after another and the first that matches wins. A name can
                // fit several patterns, e.g. "BirthDate" fits both ".*Date$" and ".*Birth.*".
                // Overlapping patterns must therefore map to the same type, or the result depends
                // on which entry is reached first. Matching ignores case, so "isDeleted" counts as
                // "^Is.*".
                if (regex.IsMatch(propertyName))
                {
                    // Unless a pattern is anchored, IsMatch searches anywhere in the name, so the
                    // ".*" around entries such as ".*Note.*" does not change which names match;
                    // "FootNotes" fits. The anchored time patterns accept "Create", "Created",
                    // "CreatedAt" and "CreateOn" but not "CreatedBy". "CreatedTime" still becomes
                    // DateTime through ".*Time$". The case-sensitive age pattern accepts
                    // "AgeGroup", because the next letter is upper case, but rejects "Agent".
                    return type;
                }
            }

            // Null means this strategy makes no choice. The manager then asks the next strategy by
            // priority, so an unmatched string property still reaches the type-based strategy and
            // becomes Text.
            return null;
        }
    }
}
