/*
 * Builds random mainland Chinese addresses from a fixed province, city and district table,
 * optionally followed by a street and house number. GenerateAddress does the work; the dictionary
 * overload reads an "IncludeDetail" option for it, and the Type overload answers only for string
 * properties. All instances share one static Random and the read-only tables, so the class holds
 * no per-instance state.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 地址数据生成器
    /// </summary>
    public class AddressGenerator : IAddressGenerator, IDataGenerator<string>, IDataGenerator
    {
        /// <summary>
        /// Static, so every instance draws from the same sequence.
        /// </summary>
        private readonly static Random _random = new Random();

        // 省份 -> 城市 -> 区县
        private static readonly (string Province, (string City, string[] Districts)[] Cities)[] Regions = {
            ("北京市", new[] { ("北京市", new[] { "东城区", "西城区", "朝阳区", "海淀区", "丰台区" }) }),
            ("上海市", new[] { ("上海市", new[] { "黄浦区", "徐汇区", "长宁区", "静安区", "浦东新区" }) }),
            ("广东省", new[] {
                ("广州市", new[] { "天河区", "越秀区", "海珠区", "白云区" }),
                ("深圳市", new[] { "福田区", "罗湖区", "南山区", "宝安区" }) }),
            ("浙江省", new[] {
                ("杭州市", new[] { "上城区", "拱墅区", "西湖区", "滨江区" }),
                ("宁波市", new[] { "海曙区", "江北区", "鄞州区" }) }),
            ("江苏省", new[] {
                ("南京市", new[] { "玄武区", "秦淮区", "鼓楼区", "建邺区" }),
                ("苏州市", new[] { "姑苏区", "虎丘区", "吴中区" }) }),
            ("四川省", new[] { ("成都市", new[] { "锦江区", "青羊区", "金牛区", "武侯区" }) }),
            ("湖北省", new[] { ("武汉市", new[] { "江岸区", "江汉区", "武昌区", "洪山区" }) }),
            ("陕西省", new[] { ("西安市", new[] { "新城区", "碑林区", "莲湖区", "雁塔区" }) })
        };

        // 街道名称
        private static readonly string[] Streets = {
            "人民路", "解放路", "中山路", "建设路", "和平路", "新华路",
            "文化路", "长江路", "黄河路", "朝阳路", "光明路", "胜利路"
        };

        /// <summary>
        /// 生成地址
        /// </summary>
        /// <param name="includeDetail">是否包含街道和门牌号</param>
        /// <returns>省市区地址，可带街道和门牌号</returns>
        public string GenerateAddress(bool includeDetail = true)
        {
            // Each level is picked uniformly among its siblings, so districts are not equally
            // likely: 朝阳区 comes up with 1/8 × 1 × 1/5 = 1/40, 天河区 with 1/8 × 1/2 × 1/4 = 1/64.
            var region = Regions[_random.Next(Regions.Length)];
            var city = region.Cities[_random.Next(region.Cities.Length)];
            var district = city.Districts[_random.Next(city.Districts.Length)];

            // A municipality is its own city, so its name is written once: 北京市朝阳区.
            var address = region.Province == city.City
                ? region.Province + district
                : region.Province + city.City + district;

            if (includeDetail)
            {
                // The upper bound of Next is exclusive, so house numbers run from 1 to 999, giving
                // for example 广东省广州市天河区人民路58号.
                address += $"{Streets[_random.Next(Streets.Length)]}{_random.Next(1, 1000)}号";
            }

            return address;
        }

        public string Generate(Dictionary<string, object>? parameters = null)
        {
            bool includeDetail = true;
            // Only a real bool counts; a missing key, a null value or the string "false" leaves
            // the detail on.
            if (parameters != null && parameters.TryGetValue("IncludeDetail", out var includeDetailParam) && includeDetailParam is bool flag)
            {
                includeDetail = flag;
            }
            return GenerateAddress(includeDetail);
        }

        // IDataGenerator interface method
        public object? Generate(Type propertyType, Dictionary<string, object>? parameters = null)
        {
            // Any other property type gets null, meaning this generator offers no value for it.
            if (propertyType == typeof(string))
            {
                return Generate(parameters);
            }
            return null;
        }
    }
}
