/*
 * Supplies IsNumericType, which TestDataGenerationService uses to accept numeric property types
 * during name-based inference.
 */
namespace NorriLix.Server.Common.TestDataGeneration.Services;

/// <summary>
///     Type扩展方法
///     提供类型检查的扩展方法
/// </summary>
public static class TypeExtensions
{
    /// <summary>
    ///     检查类型是否为数值类型
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns>是否为数值类型</returns>
    public static bool IsNumericType(this Type type)
    {
        // Matches exact built-in integral and floating types only; Nullable<T>, enums and char
        // return false, so callers unwrap nullables first.
        return type == typeof(int) || type == typeof(long) || type == typeof(short) ||
               type == typeof(decimal) || type == typeof(double) || type == typeof(float) ||
               type == typeof(byte) || type == typeof(sbyte) || type == typeof(uint) ||
               type == typeof(ulong) || type == typeof(ushort);
    }
}
