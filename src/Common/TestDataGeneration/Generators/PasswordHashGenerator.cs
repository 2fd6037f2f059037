/*
 * Returns the ShaHashing SHA-256 result of one of 30 fixed common passwords, picked at random, for
 * string properties, and null for any other type.
 */
using System;
using NorriLix.Core.Encryption.SHA;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators;

/// <summary>
/// 密码哈希生成器
/// 生成常用测试密码的SHA256哈希值
/// </summary>
public class PasswordHashGenerator : IDataGenerator
{
    private static readonly Random _random = new();
    
    // 常用测试密码列表
    private static readonly string[] CommonPasswords = new[]
    {
        "123456", "password", "123456789", "12345678", "12345", "qwerty",
        "abc123", "password123", "admin", "letmein", "welcome", "monkey",
        "1234567890", "dragon", "master", "hello", "freedom", "whatever",
        "qazwsx", "trustno1", "jordan", "harley", "robert", "matthew",
        "daniel", "andrew", "martin", "samuel", "david", "james"
    };

    /// <summary>
    /// 生成特定密码的哈希值
    /// </summary>
    public string GenerateHash(string password)
    {
        // The same input always gives the same digest, so a stored value from Generate can be
        // matched by hashing each entry of CommonPasswords.
        return ShaHashing.ComputeSha256(password);
    }
    
    // 实现IDataGenerator接口
    public object? Generate(Type propertyType, Dictionary<string, object>? parameters = null)
    {
        // Non-string targets get null rather than a converted value.
        if (propertyType != typeof(string))
        {
            return null;
        }

        // 随机选择一个常用密码，返回SHA256哈希值（64个十六进制字符）
        return ShaHashing.ComputeSha256(CommonPasswords[_random.Next(CommonPasswords.Length)]);
    }
}
