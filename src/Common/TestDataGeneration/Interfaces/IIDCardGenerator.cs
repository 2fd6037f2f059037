namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 身份证号生成器接口
/// </summary>
public interface IIDCardGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成身份证号
    /// </summary>
    /// <param name="validFormat">是否生成格式有效的身份证号</param>
    /// <returns>生成的身份证号</returns>
    string GenerateIDCard(bool validFormat = true);
}
