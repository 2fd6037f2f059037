/*
 * Builds random bank card numbers from a fixed table of card patterns, where each pattern gives a
 * six-digit prefix and a total length of 16 or 19. It fills the middle with random digits and
 * appends a Luhn check digit, so the result passes ValidateLuhn. Callers can use GenerateBankCard
 * directly, the dictionary overload that reads a BankType key, or the type-based overload, which
 * serves only string properties. One static Random is shared by all instances.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 银行卡号数据生成器
    /// </summary>
    public class BankCardGenerator : IBankCardGenerator, IDataGenerator<string>, IDataGenerator
    {
        private static readonly Random _random = new Random();
        
        // 常见银行卡号前缀
        private static readonly Dictionary<string, BankCardInfo[]> BankCardPrefixes = new Dictionary<string, BankCardInfo[]>
        {
            { "ICBC", new[] { // 工商银行
                new BankCardInfo { Prefix = "622202", Length = 19, Name = "工商银行借记卡" },
                new BankCardInfo { Prefix = "622208", Length = 19, Name = "工商银行借记卡" },
                new BankCardInfo { Prefix = "955880", Length = 16, Name = "工商银行信用卡" },
                new BankCardInfo { Prefix = "427020", Length = 16, Name = "工商银行信用卡" }
            }},
            { "ABC", new[] { // 农业银行
                new BankCardInfo { Prefix = "622848", Length = 19, Name = "农业银行借记卡" },
                new BankCardInfo { Prefix = "622845", Length = 19, Name = "农业银行借记卡" },
                new BankCardInfo { Prefix = "404117", Length = 16, Name = "农业银行信用卡" },
                new BankCardInfo { Prefix = "404119", Length = 16, Name = "农业银行信用卡" }
            }},
            { "BOC", new[] { // 中国银行
                new BankCardInfo { Prefix = "621660", Length = 19, Name = "中国银行借记卡" },
                new BankCardInfo { Prefix = "621661", Length = 19, Name = "中国银行借记卡" },
                new BankCardInfo { Prefix = "456351", Length = 16, Name = "中国银行信用卡" },
                new BankCardInfo { Prefix = "601382", Length = 16, Name = "中国银行信用卡" }
            }},
            { "CCB", new[] { // 建设银行
                new BankCardInfo { Prefix = "621700", Length = 19, Name = "建设银行借记卡" },
                new BankCardInfo { Prefix = "622700", Length = 19, Name = "建设银行借记卡" },
                new BankCardInfo { Prefix = "436742", Length = 16, Name = "建设银行信用卡" },
                new BankCardInfo { Prefix = "533833", Length = 16, Name = "建设银行信用卡" }
            }},
            { "COMM", new[] { // 交通银行
                new BankCardInfo { Prefix = "622260", Length = 19, Name = "交通银行借记卡" },
                new BankCardInfo { Prefix = "622261", Length = 19, Name = "交通银行借记卡" },
                new BankCardInfo { Prefix = "521899", Length = 16, Name = "交通银行信用卡" },
                new BankCardInfo { Prefix = "458441", Length = 16, Name = "交通银行信用卡" }
            }},
            { "CMB", new[] { // 招商银行
                new BankCardInfo { Prefix = "621483", Length = 19, Name = "招商银行借记卡" },
                new BankCardInfo { Prefix = "621485", Length = 19, Name = "招商银行借记卡" },
                new BankCardInfo { Prefix = "545947", Length = 16, Name = "招商银行信用卡" },
                new BankCardInfo { Prefix = "356885", Length = 16, Name = "招商银行信用卡" }
            }},
            { "SPDB", new[] { // 浦发银行
                new BankCardInfo { Prefix = "621998", Length = 19, Name = "浦发银行借记卡" },
                new BankCardInfo { Prefix = "622516", Length = 19, Name = "浦发银行借记卡" },
                new BankCardInfo { Prefix = "456418", Length = 16, Name = "浦发银行信用卡" },
                new BankCardInfo { Prefix = "498451", Length = 16, Name = "浦发银行信用卡" }
            }},
            { "CIB", new[] { // 兴业银行
                new BankCardInfo { Prefix = "622909", Length = 19, Name = "兴业银行借记卡" },
                new BankCardInfo { Prefix = "622908", Length = 19, Name = "兴业银行借记卡" },
                new BankCardInfo { Prefix = "451289", Length = 16, Name = "兴业银行信用卡" },
                new BankCardInfo { Prefix = "527414", Length = 16, Name = "兴业银行信用卡" }
            }}
        };

        /// <summary>
        /// Holds one card pattern; GenerateBankCard reads only Prefix and Length, and Name is just
        /// carried along.
        /// </summary>
        private class BankCardInfo
        {
            public string Prefix { get; set; } = string.Empty;
            public int Length { get; set; }
            public string Name { get; set; } = string.Empty;
        }

        /// <summary>
        /// 生成银行卡号
        /// </summary>
        /// <param name="bankType">银行类型，为"Any"或未知类型时随机选择</param>
        /// <returns>16-19位银行卡号</returns>
        public string GenerateBankCard(string bankType = "Any")
        {
            // 确定使用的银行
            BankCardInfo bankInfo;
            // A known key picks one of that bank's four patterns, while "Any" or an unknown key
            // goes to the else branch. A null bankType makes ContainsKey throw
            // ArgumentNullException, which is why the dictionary overload turns null into "Any"
            // first.
            if (bankType != "Any" && BankCardPrefixes.ContainsKey(bankType))
            {
                var prefixes = BankCardPrefixes[bankType];
                bankInfo = prefixes[_random.Next(prefixes.Length)];
            }
            else
            {
                // 随机选择银行
                var allBanks = BankCardPrefixes.Values.SelectMany(x => x).ToArray();
                // The flattened array is rebuilt on every call and holds 32 patterns (eight banks
                // of four), so each pattern has a 1 in 32 chance.
                bankInfo = allBanks[_random.Next(allBanks.Length)];
            }

            // 生成银行卡号
            var cardNumber = bankInfo.Prefix;
            // A 19-digit pattern with a 6-digit prefix gets 12 random digits and a 16-digit one
            // gets 9, which leaves exactly one position for the check digit.
            var remainingLength = bankInfo.Length - bankInfo.Prefix.Length - 1; // -1 为校验位

            // 生成中间部分
            for (int i = 0; i < remainingLength; i++)
            {
                cardNumber += _random.Next(0, 10).ToString();
            }

            // 计算校验位
            var checkDigit = CalculateLuhnCheckDigit(cardNumber);
            // The check digit is computed over the prefix plus the random digits and appended
            // last, which brings the total length to Length.
            cardNumber += checkDigit.ToString();

            return cardNumber;
        }

        /// <summary>
        /// 计算Luhn校验位
        /// </summary>
        private int CalculateLuhnCheckDigit(string cardNumber)
        {
            // The outer % 10 in the return turns a sum that is already divisible by 10 into check
            // digit 0 rather than 10.
            int sum = 0;
            // Doubling starts at the rightmost payload digit because that digit becomes second
            // from the right once the check digit is appended. For payload "12": 2*2=4, plus 1,
            // gives 5, so the check digit is 5 and the card is "125".
            bool alternate = true;

            // 从右到左遍历（不包括校验位）
            for (int i = cardNumber.Length - 1; i >= 0; i--)
            {
                int digit = int.Parse(cardNumber[i].ToString());
                
                if (alternate)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        // Adds the two digits of a doubled value, so 7 doubled to 14 counts as
                        // 1+4=5.
                        digit = (digit / 10) + (digit % 10);
                    }
                }
                
                sum += digit;
                alternate = !alternate;
            }

            // 计算需要的校验位使总和能被10整除
            return (10 - (sum % 10)) % 10;
        }

        /// <summary>
        /// 验证银行卡号是否符合Luhn算法
        /// </summary>
        public bool ValidateLuhn(string cardNumber)
        {
            // Null, empty, and lengths outside 13 to 19 are rejected before any digit is read, so
            // a 12-digit number fails even with a correct checksum.
            if (string.IsNullOrEmpty(cardNumber) || cardNumber.Length < 13 || cardNumber.Length > 19)
                return false;

            int sum = 0;
            // Here the rightmost digit is the check digit itself and is not doubled: "125" sums 5
            // + (2*2) + 1 = 10 and passes.
            bool alternate = false;

            // 从右到左遍历
            for (int i = cardNumber.Length - 1; i >= 0; i--)
            {
                // Any character that is not 0-9, including spaces or dashes, makes the whole
                // number invalid.
                if (!char.IsAsciiDigit(cardNumber[i]))
                    return false;

                int digit = int.Parse(cardNumber[i].ToString());
                
                if (alternate)
                {
                    digit *= 2;
                    if (digit > 9)
                    {
                        digit = (digit / 10) + (digit % 10);
                    }
                }
                
                sum += digit;
                alternate = !alternate;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// Reads an optional BankType entry; a missing key or a null value means "Any", and any
        /// other object is converted with ToString.
        /// </summary>
        public string Generate(Dictionary<string, object>? parameters = null)
        {
            string? bankType = "Any";
            if (parameters != null && parameters.TryGetValue("BankType", out var bankTypeParam))
            {
                bankType = bankTypeParam?.ToString() ?? "Any";
            }
            return GenerateBankCard(bankType);
        }

        // IDataGenerator interface method
        public object? Generate(Type propertyType, Dictionary<string, object?>? parameters = null)
        {
            // Only string properties are filled; every other type gets null, which the caller has
            // to handle.
            if (propertyType == typeof(string))
            {
                return Generate(parameters);
            }
            return null;
        }
    }
}
