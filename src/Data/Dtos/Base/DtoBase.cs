namespace NorriLix.Server.Data.Dtos.Base;

/// <summary>
/// 数据传输对象基类
/// </summary>
public abstract class DtoBase
{
}
