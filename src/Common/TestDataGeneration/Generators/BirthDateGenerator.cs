/*
 * Produces a random birth date for someone about 18 to 80 years old, counted back from the local
 * current time. It returns the date as DateTime, DateOnly, a yyyy-MM-dd string or a tick count,
 * depending on the target type. Other types get the DateTime, and parameters are not read.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 出生日期生成器（根据年龄生成）
    /// </summary>
    public class BirthDateGenerator : IDataGenerator
    {
        private readonly Random _random = new Random();
        
        /// <summary>
        /// 生成出生日期数据
        /// </summary>
        public object Generate(Type targetType, Dictionary<string, object>? parameters = null)
        {
            // 生成18-80岁的年龄
            var age = _random.Next(18, 81);
            
            // 生成出生日期（以当前日期减去年龄为基准，向前随机偏移不足一年，年龄保持不变）
            var birthDate = DateTime.Now.AddYears(-age).AddDays(-_random.Next(0, 365));
            
            // 根据目标类型返回不同格式
            if (targetType == typeof(DateTime) || targetType == typeof(DateTime?))
            {
                return birthDate;
            }
            
            if (targetType == typeof(DateOnly) || targetType == typeof(DateOnly?))
            {
                // FromDateTime drops the time-of-day part that DateTime.Now carried into
                // birthDate.
                return DateOnly.FromDateTime(birthDate);
            }
            
            if (targetType == typeof(string))
            {
                // The pattern zero-pads month and day, so the text is always ten characters.
                return birthDate.ToString("yyyy-MM-dd");
            }
            
            if (targetType == typeof(long) || targetType == typeof(long?))
            {
                // Ticks keep the time of day taken from DateTime.Now, so two calls rarely give
                // equal values even when the calendar day is the same.
                return birthDate.Ticks;
            }
            
            return birthDate;
        }
    }
}
