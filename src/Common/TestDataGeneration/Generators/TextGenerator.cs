/*
 * Builds random Chinese text from a 32-entry word list, or fills in a caller-supplied pattern
 * instead. The dictionary-based Generate reads MinLength, MaxLength and Pattern. It then calls
 * GenerateByPattern when the pattern is non-empty and GenerateRandomText otherwise. The type-based
 * overload does this only for string targets and returns null for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators;

/// <summary>
/// 文本生成器
/// 生成随机文本数据，支持自定义模式
/// </summary>
public class TextGenerator : IDataGenerator
{
    private static readonly Random _random = new();
    
    // 常用词汇库
    private static readonly string[] Words = 
    {
        "测试", "数据", "示例", "样本", "内容", "信息", "文本", "描述",
        "系统", "平台", "应用", "服务", "管理", "配置", "设置", "选项",
        "用户", "客户", "产品", "项目", "任务", "流程", "业务", "功能",
        "模块", "组件", "接口", "方法", "参数", "结果", "状态", "类型"
    };

    public string Generate(Dictionary<string, object>? parameters = null)
    {
        // 获取参数
        var minLength = 1;
        var maxLength = 50;
        string? pattern = null;

        if (parameters != null)
        {
            if (parameters.TryGetValue("MinLength", out var minLengthObj))
                minLength = Convert.ToInt32(minLengthObj);
            
            if (parameters.TryGetValue("MaxLength", out var maxLengthObj))
                maxLength = Convert.ToInt32(maxLengthObj);
                
            if (parameters.TryGetValue("Pattern", out var patternObj))
                pattern = patternObj?.ToString();
        }

        // 如果有自定义模式，按模式生成
        if (!string.IsNullOrEmpty(pattern))
        {
            return GenerateByPattern(pattern);
        }

        // 生成随机文本
        return GenerateRandomText(minLength, maxLength);
    }

    /// <summary>
    /// 实现IDataGenerator接口
    /// </summary>
    public object? Generate(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        if (propertyType == typeof(string))
        {
            return Generate(parameters);
        }
        return null;
    }

    /// <summary>
    /// Every {random} is replaced by the same number from 1000 to 9998, for example "ORD-{random}"
    /// becomes "ORD-4821". The length bounds are not applied on this path.
    /// </summary>
    private string GenerateByPattern(string pattern)
    {
        // 简单的模式替换，支持{random}等占位符
        return pattern.Replace("{random}", _random.Next(1000, 9999).ToString());
    }

    private string GenerateRandomText(int minLength, int maxLength)
    {
        // 根据长度范围确定词汇数量
        var wordCount = _random.Next(2, 6); // 2-5个词
        
        // Ordering by a random key shuffles the list, so the chosen words are all distinct. Each
        // word is two characters long, which gives 4 to 10 characters before any adjustment.
        var selectedWords = Words.OrderBy(x => _random.Next()).Take(wordCount);
        var result = string.Join("", selectedWords);
        
        // 调整到合适长度
        if (result.Length < minLength)
        {
            // Three digits are appended a single time, for example minLength 12 with a
            // 10-character result gives 13 characters.
            result += _random.Next(100, 999).ToString();
        }
        
        if (result.Length > maxLength)
        {
            result = result.Substring(0, maxLength);
        }
        
        return result;
    }
}
