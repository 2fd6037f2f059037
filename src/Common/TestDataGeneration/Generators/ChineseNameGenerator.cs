/*
 * Builds random Chinese personal names from fixed surname and given-name character lists.
 * GenerateName picks a single or, one time in ten, a compound surname, then one or two given-name
 * characters from the male or female list. The dictionary overload reads "Gender" and
 * "UseDoubleName" options and passes them on, and the Type overload answers only for string
 * properties. All instances share one static Random and the read-only lists.
 */
using NorriLix.Server.Common.TestDataGeneration.Interfaces;

namespace NorriLix.Server.Common.TestDataGeneration.Generators
{
    /// <summary>
    /// 中文姓名数据生成器
    /// </summary>
    public class ChineseNameGenerator : IChineseNameGenerator, IDataGenerator<string>, IDataGenerator
    {
        /// <summary>
        /// Static, so every instance draws from the same sequence.
        /// </summary>
        private readonly static Random _random = new Random();

        // 常见单姓
        private static readonly string[] SingleSurnames = {
            "王", "李", "张", "刘", "陈", "杨", "黄", "赵", "吴", "周",
            "徐", "孙", "马", "朱", "胡", "郭", "何", "高", "林", "罗",
            "郑", "梁", "谢", "宋", "唐", "许", "韩", "冯", "邓", "曹"
        };

        // 常见复姓
        private static readonly string[] CompoundSurnames = {
            "欧阳", "司马", "上官", "诸葛", "东方", "皇甫", "慕容", "令狐"
        };

        // 男性名用字
        private static readonly string[] MaleNameChars = {
            "伟", "强", "磊", "军", "勇", "杰", "涛", "斌", "超", "明",
            "刚", "平", "辉", "鹏", "华", "飞", "鑫", "波", "宇", "浩",
            "凯", "健", "俊", "帆", "帅", "旭", "宁", "龙", "林", "峰"
        };

        // 女性名用字
        private static readonly string[] FemaleNameChars = {
            "芳", "娜", "敏", "静", "丽", "艳", "娟", "霞", "秀", "玲",
            "婷", "雪", "慧", "莹", "晶", "颖", "琳", "倩", "欣", "悦",
            "佳", "洁", "萍", "红", "梅", "兰", "燕", "琴", "云", "月"
        };

        /// <summary>
        /// 生成中文姓名
        /// </summary>
        /// <param name="gender">性别："Any"、"Male" 或 "Female"，其他值按 "Any" 处理</param>
        /// <param name="useDoubleName">是否使用双字名</param>
        /// <returns>2到4个字的中文姓名</returns>
        public string GenerateName(string gender = "Any", bool useDoubleName = true)
        {
            // One surname in ten is a compound surname, so names run from 2 to 4 characters.
            string surname = _random.Next(10) == 0
                ? CompoundSurnames[_random.Next(CompoundSurnames.Length)]
                : SingleSurnames[_random.Next(SingleSurnames.Length)];

            // "Any" (or an unknown value) picks one gender for the whole given name.
            string[] nameChars = gender switch
            {
                "Male" => MaleNameChars,
                "Female" => FemaleNameChars,
                _ => _random.Next(2) == 0 ? MaleNameChars : FemaleNameChars
            };

            // Each character is drawn independently from the same 30, so a double name repeats its
            // character one time in 30, as in 伟伟.
            string givenName = nameChars[_random.Next(nameChars.Length)];
            if (useDoubleName)
            {
                givenName += nameChars[_random.Next(nameChars.Length)];
            }

            // Lengths: 王伟 has two characters with a single surname and single name, 欧阳伟伟 has four
            // with a compound surname and double name.
            return surname + givenName;
        }

        public string Generate(Dictionary<string, object>? parameters = null)
        {
            string gender = "Any";
            bool useDoubleName = true;
            if (parameters != null)
            {
                // Gender arrives as the NameGender name: "Any", "Male" or "Female".
                if (parameters.TryGetValue("Gender", out var genderParam))
                {
                    // The switch in GenerateName matches exactly and by case, so "male" falls to
                    // the random choice like "Any"; a null value also becomes "Any".
                    gender = genderParam?.ToString() ?? "Any";
                }
                // Only a real bool counts; the string "false" leaves double names on.
                if (parameters.TryGetValue("UseDoubleName", out var doubleNameParam) && doubleNameParam is bool flag)
                {
                    useDoubleName = flag;
                }
            }

            return GenerateName(gender, useDoubleName);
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
