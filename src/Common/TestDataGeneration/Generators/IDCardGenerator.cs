/*
 * Generates 18-character identity numbers from four parts: an area code from a fixed list, an
 * eight-digit birth date for ages 18 to 80, a three-digit sequence, and a check character computed
 * from a weighted sum of the first 17 digits. With validFormat false it instead emits 18 random
 * characters, the last of which may be X, without computing any check. The dictionary overload
 * reads a ValidFormat flag, and the type-based overload serves only string properties. One static
 * Random is shared by all instances.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 身份证号数据生成器
    /// </summary>
    public class IDCardGenerator : IIDCardGenerator, IDataGenerator<string>, IDataGenerator
    {
        private static readonly Random _random = new Random();
        
        // 常用省市区代码（身份证前6位）
        private static readonly string[] AreaCodes = 
        {
            // 北京
            "110101", "110102", "110105", "110106", "110107", "110108", "110109",
            // 天津
            "120101", "120102", "120103", "120104", "120105", "120106", "120110",
            // 上海
            "310101", "310104", "310105", "310106", "310107", "310109", "310110",
            // 重庆
            "500101", "500102", "500103", "500104", "500105", "500106", "500107",
            // 河北
            "130101", "130102", "130104", "130105", "130107", "130108", "130109",
            // 山西
            "140101", "140105", "140106", "140107", "140108", "140109", "140110",
            // 辽宁
            "210101", "210102", "210103", "210104", "210105", "210106", "210111",
            // 吉林
            "220101", "220102", "220103", "220104", "220105", "220106", "220112",
            // 黑龙江
            "230101", "230102", "230103", "230104", "230108", "230109", "230110",
            // 江苏
            "320101", "320102", "320104", "320105", "320106", "320111", "320113",
            // 浙江
            "330101", "330102", "330103", "330104", "330105", "330106", "330108",
            // 安徽
            "340101", "340102", "340103", "340104", "340111", "340121", "340122",
            // 福建
            "350101", "350102", "350103", "350104", "350105", "350111", "350121",
            // 江西
            "360101", "360102", "360103", "360104", "360105", "360111", "360121",
            // 山东
            "370101", "370102", "370103", "370104", "370105", "370112", "370113",
            // 河南
            "410101", "410102", "410103", "410104", "410105", "410106", "410108",
            // 湖北
            "420101", "420102", "420103", "420104", "420105", "420106", "420107",
            // 湖南
            "430101", "430102", "430103", "430104", "430105", "430111", "430112",
            // 广东
            "440101", "440103", "440104", "440105", "440106", "440111", "440112",
            // 海南
            "460101", "460105", "460106", "460107", "460108", "460109", "460110",
            // 四川
            "510101", "510104", "510105", "510106", "510107", "510108", "510112",
            // 贵州
            "520101", "520102", "520103", "520111", "520112", "520113", "520115",
            // 云南
            "530101", "530102", "530103", "530111", "530112", "530113", "530114",
            // 陕西
            "610101", "610102", "610103", "610104", "610111", "610112", "610113",
            // 甘肃
            "620101", "620102", "620103", "620104", "620105", "620111", "620121",
            // 青海
            "630101", "630102", "630103", "630104", "630105", "630121", "630123"
        };

        // 身份证加权因子
        private static readonly int[] Weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        
        // 身份证校验码
        private static readonly char[] CheckCodes = { '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2' };

        /// <summary>
        /// 生成身份证号
        /// </summary>
        /// <param name="validFormat">是否生成格式正确的身份证号</param>
        /// <returns>18位身份证号</returns>
        public string GenerateIDCard(bool validFormat = true)
        {
            if (!validFormat)
            {
                // 生成格式错误的身份证号（用于测试）
                string invalidId = "";
                for (int i = 0; i < 18; i++)
                {
                    // Only the final position can become X, with a 10% chance; positions 0 to 16
                    // are always digits.
                    if (i == 17 && _random.NextDouble() < 0.1)
                    {
                        invalidId += "X";
                    }
                    else
                    {
                        invalidId += _random.Next(0, 10).ToString();
                    }
                }
                // The last character is not derived from the others, so the result usually fails
                // the check-code test but can still match by chance.
                return invalidId;
            }

            // 生成格式正确的身份证号
            // 1. 地区码（前6位）
            var areaCode = AreaCodes[_random.Next(AreaCodes.Length)];
            
            // 2. 出生日期码（7-14位）
            var birthDate = GenerateBirthDate();
            
            // 3. 顺序码（15-17位）
            var sequenceCode = _random.Next(100, 999).ToString();
            
            // 4. 前17位
            var first17 = areaCode + birthDate + sequenceCode;
            
            // 5. 计算校验码（第18位）
            var checkCode = CalculateCheckCode(first17);
            
            // The layout is 6 area digits + 8 date digits + 3 sequence digits + 1 check character
            // = 18. Next(100, 999) yields 100 to 998, so the sequence is always three digits
            // without padding.
            return first17 + checkCode;
        }

        /// <summary>
        /// 生成出生日期码（8位：YYYYMMDD）
        /// </summary>
        private string GenerateBirthDate()
        {
            // Only the year of the local clock is used, so the age range is counted in whole
            // calendar years, not to the day.
            var currentYear = DateTime.Now.Year;
            
            // 年份范围：18-80岁
            int minYear = currentYear - 80;
            int maxYear = currentYear - 18;
            // Random.Next excludes its upper bound, hence maxYear + 1; with current year Y, the
            // year falls between Y-80 and Y-18 inclusive.
            var year = _random.Next(minYear, maxYear + 1);
            
            // 月份：01-12
            var month = _random.Next(1, 13);
            
            // 日期：根据月份确定合理的日期范围
            var daysInMonth = DateTime.DaysInMonth(year, month);
            // DaysInMonth accounts for leap years, so day 29 of February appears only in leap
            // years; the +1 makes the month's last day reachable.
            var day = _random.Next(1, daysInMonth + 1);
            
            // D4 and D2 pad with zeros, so month 3 and day 7 become 03 and 07 and the code always
            // has eight digits.
            return $"{year:D4}{month:D2}{day:D2}";
        }

        /// <summary>
        /// 计算身份证校验码
        /// </summary>
        private char CalculateCheckCode(string first17)
        {
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                // Each of the 17 characters must be an ASCII digit, or int.Parse throws. The
                // valid-format path only ever builds digits here.
                sum += int.Parse(first17[i].ToString()) * Weights[i];
            }
            
            // The remainder, 0 to 10, indexes the 11-entry CheckCodes array; for example, a sum of
            // 123 gives 123 % 11 = 2, which selects X.
            var mod = sum % 11;
            return CheckCodes[mod];
        }

        public string Generate(Dictionary<string, object>? parameters = null)
        {
            bool validFormat = true;
            if (parameters != null && parameters.TryGetValue("ValidFormat", out var validFormatParam))
            {
                // Only a boxed bool is honoured; a string such as "false" or a null value leaves
                // validFormat true.
                validFormat = validFormatParam is bool flag ? flag : true;
            }
            return GenerateIDCard(validFormat);
        }

        // IDataGenerator interface method
        public object? Generate(Type propertyType, Dictionary<string, object?>? parameters = null)
        {
            // Other property types get null.
            if (propertyType == typeof(string))
            {
                return Generate(parameters);
            }
            return null;
        }
    }
}
