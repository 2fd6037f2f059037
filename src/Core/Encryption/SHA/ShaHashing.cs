/*
 * Gives a fixed digest for text: nothing such as a salt is mixed in, so equal strings always hash
 * alike.
 */
using System.Security.Cryptography;
using System.Text;

namespace NorriLix.Core.Encryption.SHA;

/// <summary>
/// SHA哈希
/// </summary>
public static class ShaHashing
{
    /// <summary>
    /// 计算SHA256哈希（UTF-8编码，64个小写十六进制字符）
    /// </summary>
    public static string ComputeSha256(string text)
    {
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
