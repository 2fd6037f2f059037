/*
 * Assembles random email addresses from a username prefix, an optional suffix or number, and
 * either a caller-given domain or one from a fixed list. GenerateEmail does the assembly; the
 * dictionary overload reads an optional Domain key, and the type-based overload serves only string
 * properties. One static Random is shared by all instances, and nothing stops the same address
 * from coming up twice.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 邮箱地址数据生成器
    /// </summary>
    public class EmailGenerator : IEmailGenerator, IDataGenerator<string>, IDataGenerator
    {
        private readonly static Random _random = new Random();
        
        // 常见邮箱域名
        private static readonly string[] EmailDomains = {
            "qq.com", "163.com", "126.com", "sina.com", "sohu.com", "139.com",
            "gmail.com", "hotmail.com", "outlook.com", "yahoo.com", "foxmail.com",
            "aliyun.com", "yeah.net", "tom.com", "vip.sina.com", "vip.163.com"
        };
        
        // 常见用户名前缀
        private static readonly string[] UsernamePrefixes = {
            "user", "test", "demo", "admin", "guest", "member", "client", "customer",
            "zhang", "wang", "li", "liu", "chen", "yang", "zhao", "huang",
            "john", "mike", "david", "tom", "jack", "bob", "alice", "mary",
            "lisa", "susan", "nancy", "karen", "helen", "donna", "carol", "ruth"
        };
        
        // 常见用户名后缀
        private static readonly string[] UsernameSuffixes = {
            "123", "456", "789", "2023", "2024", "88", "99", "666", "888", "999",
            "01", "02", "03", "04", "05", "06", "07", "08", "09", "10",
            "_test", "_demo", "_user", "_admin", "_guest", "_member"
        };

        /// <summary>
        /// 生成邮箱地址
        /// </summary>
        /// <param name="domain">指定域名，如果为null则随机选择</param>
        /// <returns>邮箱地址</returns>
        public string GenerateEmail(string? domain = null)
        {
            // 生成用户名部分
            string username = GenerateUsername();
            
            // 确定域名
            string emailDomain;
            // An empty string counts as no domain and falls through to a random one. A non-empty
            // value is used as given, with no check of its form.
            if (!string.IsNullOrEmpty(domain))
            {
                emailDomain = domain;
            }
            else
            {
                emailDomain = EmailDomains[_random.Next(EmailDomains.Length)];
            }
            
            return $"{username}@{emailDomain}";
        }

        /// <summary>
        /// 生成用户名
        /// </summary>
        private string GenerateUsername()
        {
            string prefix = UsernamePrefixes[_random.Next(UsernamePrefixes.Length)];
            
            // 随机决定是否添加后缀（50%概率）
            if (_random.NextDouble() > 0.5)
            {
                string suffix = UsernameSuffixes[_random.Next(UsernameSuffixes.Length)];
                // Suffixes are appended directly, so "_test" gives names like user_test, while
                // "123" gives user123.
                return prefix + suffix;
            }
            
            // 否则随机添加数字（30%概率）
            if (_random.NextDouble() > 0.7)
            {
                // This branch is reached only when the suffix check failed, so overall about 15%
                // of names end in a number and about 35% are the bare prefix. Next(1, 9999) yields
                // 1 to 9998, with no zero padding.
                int num = _random.Next(1, 9999);
                return prefix + num.ToString();
            }
            
            return prefix;
        }

        public string Generate(Dictionary<string, object>? parameters = null)
        {
            string? domain = null;
            if (parameters != null && parameters.TryGetValue("Domain", out var domainParam))
            {
                // A null value leaves domain null, which GenerateEmail treats as a request for a
                // random domain.
                domain = domainParam?.ToString();
            }
            
            return GenerateEmail(domain);
        }

        // IDataGenerator interface method
        public object? Generate(Type propertyType, Dictionary<string, object?>? parameters = null)
        {
            // Non-string property types get null.
            if (propertyType == typeof(string))
            {
                return Generate(parameters);
            }
            return null;
        }
    }
}
