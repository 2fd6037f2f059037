namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 中文姓名生成器接口
/// </summary>
public interface IChineseNameGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成中文姓名
    /// </summary>
    /// <param name="gender">性别（可选）</param>
    /// <param name="useDoubleName">是否使用双字名</param>
    /// <returns>生成的中文姓名</returns>
    string GenerateName(string gender = "Any", bool useDoubleName = true);
}
