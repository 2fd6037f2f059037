/*
 * Produces eleven-digit mobile numbers from a fixed three-digit prefix table plus an eight-digit
 * random suffix, and can keep them distinct within a session. GenerateMobile records each number
 * in an instance set when uniqueness is requested, and ResetSession empties that set. Both
 * Generate overloads pass through to GenerateMobile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators;

/// <summary>
/// 手机号生成器
/// 支持唯一性约束
/// </summary>
public class MobileNumberGenerator : IMobileNumberGenerator
{
    private static readonly Random _random = new();
    private readonly HashSet<string> _generatedNumbers = [];

    // 手机号前缀
    private static readonly string[] MobilePrefixes =
    [
        "134", "135", "136", "137", "138", "139", "147", "150", "151", "152",
        "157", "158", "159", "178", "182", "183", "184", "187", "188", "198",
        "130", "131", "132", "145", "155", "156", "166", "171", "175", "176",
        "185", "186", "196", "133", "149", "153", "173", "177", "180", "181",
        "189", "191", "193", "199"
    ];

    public string GenerateMobile(bool uniqueInSession = true)
    {
        string mobile;
        int attempts = 0;
        const int maxAttempts = 1000;

        do
        {
            // 随机选择前缀
            string prefix = MobilePrefixes[_random.Next(MobilePrefixes.Length)];

            // 生成后8位数字
            string suffix = _random.Next(10000000, 99999999).ToString();

            // For example, prefix 138 with suffix 12345678 gives 13812345678. The suffix range
            // starts at 10000000, so the suffix always has eight digits.
            mobile = $"{prefix}{suffix}";
            attempts++;

            if (attempts >= maxAttempts)
            {
                // 防止无限循环，如果找不到唯一的号码，清空记录并接受重复
                ResetSession();
                // After 1000 tries the set is cleared and the last candidate is taken, so it
                // becomes the only entry of the new session.
                break;
            }
        }
        while (uniqueInSession && _generatedNumbers.Contains(mobile));

        // 如果需要会话唯一性，记录已生成的号码
        if (uniqueInSession)
        {
            _generatedNumbers.Add(mobile);
        }

        return mobile;
    }

    public void ResetSession()
    {
        _generatedNumbers.Clear();
    }

    // 实现IDataGenerator<string>接口
    public string Generate(Dictionary<string, object>? parameters = null)
    {
        var uniqueInSession = true;

        if (parameters != null && parameters.TryGetValue("UniqueInSession", out var uniqueValue))
        {
            // A value that is not a bool, such as the string "false", counts as true.
            uniqueInSession = uniqueValue is bool b ? b : true;
        }

        return GenerateMobile(uniqueInSession);
    }

    // 实现IDataGenerator接口
    public object? Generate(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // 手机号生成器只处理字符串类型
        if (propertyType == typeof(string))
        {
            return Generate(parameters);
        }
        return null;
    }
}
