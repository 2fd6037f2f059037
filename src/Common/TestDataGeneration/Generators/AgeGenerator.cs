/*
 * Produces a random adult age from 18 to 80 inclusive and converts it to the numeric or string
 * type the caller asks for. The parameters dictionary is accepted but never read. Any type not
 * listed falls back to a boxed int.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 年龄数据生成器
    /// </summary>
    public class AgeGenerator : IDataGenerator
    {
        private readonly Random _random = new Random();
        
        /// <summary>
        /// 生成年龄数据
        /// </summary>
        public object Generate(Type targetType, Dictionary<string, object>? parameters = null)
        {
            // 生成18-80之间的随机年龄
            var age = _random.Next(18, 81); // 限制在成年人年龄范围
            
            // 根据目标类型返回不同格式的年龄值
            if (targetType == typeof(int) || targetType == typeof(int?))
            {
                // Nullable targets get the same boxed int, which unboxes into int? as well as int.
                return age;
            }
            
            if (targetType == typeof(string))
            {
                return age.ToString();
            }
            
            if (targetType == typeof(byte) || targetType == typeof(byte?))
            {
                // The age is at most 80, so the 255 clamp never changes it; 42, for example,
                // simply becomes (byte)42.
                return (byte)Math.Min(age, 255);
            }
            
            if (targetType == typeof(short) || targetType == typeof(short?))
            {
                return (short)age;
            }
            
            if (targetType == typeof(long) || targetType == typeof(long?))
            {
                return (long)age;
            }
            
            if (targetType == typeof(decimal) || targetType == typeof(decimal?))
            {
                return (decimal)age;
            }
            
            if (targetType == typeof(double) || targetType == typeof(double?))
            {
                return (double)age;
            }
            
            if (targetType == typeof(float) || targetType == typeof(float?))
            {
                return (float)age;
            }
            
            // Any other target type, such as bool or DateTime, still receives a boxed int, so the
            // caller must be able to accept that.
            return age;
        }
    }
}
