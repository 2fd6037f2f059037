namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 地址生成器接口
/// </summary>
public interface IAddressGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成地址
    /// </summary>
    /// <param name="includeDetail">是否包含详细地址</param>
    /// <returns>生成的地址</returns>
    string GenerateAddress(bool includeDetail = true);
}
