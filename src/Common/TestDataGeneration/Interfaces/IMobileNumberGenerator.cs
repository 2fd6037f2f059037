namespace NorriLix.Server.Common.TestDataGeneration.Interfaces;

/// <summary>
/// 手机号生成器接口
/// </summary>
public interface IMobileNumberGenerator : IDataGenerator<string>
{
    /// <summary>
    /// 生成手机号
    /// </summary>
    /// <param name="uniqueInSession">是否在会话中保持唯一性</param>
    /// <returns>生成的手机号</returns>
    string GenerateMobile(bool uniqueInSession = true);
    
    /// <summary>
    /// 重置会话（清空已生成的手机号记录）
    /// </summary>
    void ResetSession();
}
