/*
 * Picks 男 or 女 with equal chance and encodes the choice for the target type. 男 maps to 1 as an int
 * or byte and to true as a bool, while 女 maps to 0 and false. Any other type gets the text, and
 * parameters are not read.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 性别数据生成器
    /// </summary>
    public class GenderGenerator : IDataGenerator
    {
        private readonly Random _random = new Random();
        private readonly string[] _genders = { "男", "女" };
        
        /// <summary>
        /// 生成性别数据
        /// </summary>
        public object Generate(Type targetType, Dictionary<string, object>? parameters = null)
        {
            var gender = _genders[_random.Next(_genders.Length)];
            
            // 根据目标类型返回不同格式的性别值
            if (targetType == typeof(string))
            {
                return gender;
            }
            
            if (targetType == typeof(int) || targetType == typeof(int?))
            {
                // Comparisons use the exact strings from _genders, so changing those entries also
                // changes every numeric and bool mapping below.
                return gender == "男" ? 1 : 0;
            }
            
            if (targetType == typeof(bool) || targetType == typeof(bool?))
            {
                return gender == "男";
            }
            
            if (targetType == typeof(byte) || targetType == typeof(byte?))
            {
                return gender == "男" ? (byte)1 : (byte)0;
            }
            
            // The fallback returns the string, so unlisted types such as long receive text.
            return gender;
        }
    }
}
