namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 银行卡号生成器接口
/// </summary>
public interface IBankCardGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成银行卡号
    /// </summary>
    /// <param name="bankType">银行类型（可选）</param>
    /// <returns>生成的银行卡号</returns>
    string GenerateBankCard(string bankType = "Any");
}
