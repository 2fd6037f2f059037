namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 邮箱生成器接口
/// </summary>
public interface IEmailGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成邮箱地址
    /// </summary>
    /// <param name="domain">指定域名（可选）</param>
    /// <returns>生成的邮箱地址</returns>
    string GenerateEmail(string? domain = null);
}
