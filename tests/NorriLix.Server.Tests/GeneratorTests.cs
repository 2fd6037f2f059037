/*
 * Tests each data generator on its own, with no database or host. Each test makes a generator,
 * draws many samples, and checks them against patterns, ranges and check digits. The generators
 * are reached through their typed methods, through Generate with an options dictionary, and
 * through Generate with a target type. Two private helpers recompute the ID card check code and
 * the Luhn sum independently, so generated numbers are checked by a separate calculation.
 */
using System.Globalization;
using NorriLix.Server.Common.TestDataGeneration.Generators;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 数据生成器测试
/// </summary>
/// <remarks>
/// Each generator on its own.
/// </remarks>
public class GeneratorTests
{
    [Fact]
    public void ChineseNameGenerator_HonoursGenderAndDoubleName()
    {
        var generator = new ChineseNameGenerator();
        // 300 draws per case make it likely that both surname lengths and every branch show up.
        var male = Enumerable.Range(0, 300).Select(_ => generator.GenerateName("Male", useDoubleName: false)).ToList();
        // The options dictionary reaches the same choices as the named parameters of GenerateName.
        var female = Enumerable.Range(0, 300).Select(_ => generator.Generate(new() { ["Gender"] = "Female", ["UseDoubleName"] = false })).ToList();
        var doubled = Enumerable.Range(0, 300).Select(_ => generator.GenerateName()).ToList();

        // Surnames have one or two characters, given names one or two.
        Assert.All(male.Concat(female), name => Assert.InRange(name.Length, 2, 3));
        // With no arguments GenerateName gives a two-character given name, so the length is 3 or
        // 4.
        Assert.All(doubled, name => Assert.InRange(name.Length, 3, 4));
        // The range checked is the CJK Unified Ideographs block.
        Assert.All(doubled, name => Assert.All(name, c => Assert.InRange(c, '\u4e00', '\u9fff')));
        // Male and female given names come from separate sets of characters.
        Assert.Empty(male.Select(n => n[^1]).Intersect(female.Select(n => n[^1])));
        // Asked for an int, the name generator returns null.
        Assert.Null(generator.Generate(typeof(int)));
    }

    [Fact]
    public void AddressGenerator_AddsStreetAndNumberOnlyWithDetail()
    {
        var generator = new AddressGenerator();

        var detailed = generator.GenerateAddress();
        var plain = generator.Generate(new() { ["IncludeDetail"] = false });

        // The detailed form is a province or city, then a district, a road and a number of up to
        // three digits.
        Assert.Matches(@"^\p{IsCJKUnifiedIdeographs}+(省|市)\p{IsCJKUnifiedIdeographs}*区\p{IsCJKUnifiedIdeographs}+路\d{1,3}号$", detailed);
        // Without detail, the address stops at the district.
        Assert.Matches(@"^\p{IsCJKUnifiedIdeographs}+区$", plain);
        Assert.Null(generator.Generate(typeof(long)));
    }

    [Fact]
    public void MobileNumberGenerator_IssuesElevenDigitNumbersUniqueInSession()
    {
        var generator = new MobileNumberGenerator();

        var numbers = Enumerable.Range(0, 2000).Select(_ => generator.GenerateMobile()).ToList();

        Assert.All(numbers, n => Assert.Matches(@"^1\d{10}$", n));
        // 2000 draws from one generator instance have no repeats, so the instance remembers what
        // it has issued.
        Assert.Equal(numbers.Count, numbers.Distinct().Count());
    }

    [Fact]
    public void EmailGenerator_UsesGivenOrRandomDomain()
    {
        var generator = new EmailGenerator();

        // A given domain is used as is, after the @.
        Assert.Matches(@"^[a-z0-9_]+@corp\.cn$", generator.GenerateEmail("corp.cn"));
        // With no domain, the address ends in .com or .net.
        Assert.Matches(@"^[a-z0-9_]+@[a-z0-9.]+\.(com|net)$", generator.Generate());
    }

    [Fact]
    public void IDCardGenerator_ValidNumbersHaveAreaRealBirthDateAndCheckCode()
    {
        var generator = new IDCardGenerator();
        // The first two digits must be one of these region codes.
        var provinces = new[] { "11", "12", "13", "14", "21", "22", "23", "31", "32", "33", "34", "35", "36", "37", "41", "42", "43", "44", "46", "50", "51", "52", "53", "61", "62", "63" };

        foreach (var id in Enumerable.Range(0, 200).Select(_ => generator.GenerateIDCard()))
        {
            Assert.Matches(@"^\d{17}[\dX]$", id);
            Assert.Contains(id[..2], provinces);
            // Digits 7 to 14 hold the birth date. ParseExact throws on an impossible date such as
            // the 30th of February, so a real date is checked here.
            var birth = DateTime.ParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
            // Birth years give ages from 18 to 80.
            Assert.InRange(birth.Year, DateTime.Now.Year - 80, DateTime.Now.Year - 18);
            // The last character must equal the check code recomputed from the first 17 digits.
            Assert.Equal(ExpectedCheckCode(id), id[17]);
        }

        var invalid = generator.Generate(new() { ["ValidFormat"] = false });
        // With ValidFormat false only the shape is checked; the check code may be wrong.
        Assert.Matches(@"^\d{17}[\dX]$", invalid);
    }

    [Fact]
    public void BankCardGenerator_UsesBankPrefixAndLuhnCheckDigit()
    {
        var generator = new BankCardGenerator();
        var icbcPrefixes = new[] { "622202", "622208", "955880", "427020" };

        foreach (var card in Enumerable.Range(0, 100).Select(_ => generator.GenerateBankCard("ICBC")))
        {
            Assert.Contains(card[..6], icbcPrefixes);
            // Cards starting with 6222 are 19 digits long; the other prefixes are 16 digits long.
            Assert.Equal(card.StartsWith("6222") ? 19 : 16, card.Length);
            Assert.True(PassesLuhn(card));
        }

        // An unknown bank falls back to any bank, still with a valid check digit.
        var other = generator.Generate(new() { ["BankType"] = "XYZ" });
        // The fallback length is anywhere from 16 to 19 digits.
        Assert.InRange(other.Length, 16, 19);
        Assert.True(generator.ValidateLuhn(other));
    }

    [Fact]
    public void BankCardGenerator_ValidateLuhn()
    {
        var generator = new BankCardGenerator();

        // Worked Luhn example: from the right, the seven doubled 1s give 14 and the doubled 4
        // gives 8. The eight undoubled 1s add 8, for a total of 30, a multiple of 10.
        Assert.True(generator.ValidateLuhn("4111111111111111"));
        // Raising the last digit by one makes the total 31, so the check fails.
        Assert.False(generator.ValidateLuhn("4111111111111112"));
        Assert.False(generator.ValidateLuhn("411111111111"));
        // A non-digit character makes the number invalid.
        Assert.False(generator.ValidateLuhn("41111111111a1111"));
    }

    [Fact]
    public void TextGenerator_FillsPatternOrKeepsWithinMaxLength()
    {
        var generator = new TextGenerator();

        // The pattern wins over MaxLength. {random} becomes four digits, although the result is
        // longer than 2.
        Assert.Matches(@"^SKU-\d{4}$", generator.Generate(new() { ["Pattern"] = "SKU-{random}", ["MaxLength"] = 2 }));
        Assert.All(Enumerable.Range(0, 50), _ =>
            Assert.InRange(generator.Generate(new() { ["MinLength"] = 1, ["MaxLength"] = 3 }).Length, 1, 3));
        Assert.Null(generator.Generate(typeof(int)));
    }

    [Fact]
    public void GenderGenerator_MapsToTargetType()
    {
        var generator = new GenderGenerator();

        // The target type picks the form. A string gives one of the two characters, and an int
        // gives 0 or 1.
        Assert.Contains((string)generator.Generate(typeof(string)), new[] { "男", "女" });
        // Nullable int is handled like int.
        Assert.InRange((int)generator.Generate(typeof(int?)), 0, 1);
        Assert.IsType<bool>(generator.Generate(typeof(bool)));
        Assert.IsType<byte>(generator.Generate(typeof(byte)));
    }

    [Fact]
    public void BirthDateGenerator_GivesAdultBirthDatesInTargetType()
    {
        var generator = new BirthDateGenerator();
        var now = DateTime.Now;

        var date = (DateTime)generator.Generate(typeof(DateTime));
        // The bounds are a year wider than 18 to 80 on each side, which allows for a birthday that
        // has not yet come this year.
        Assert.InRange(date, now.AddYears(-81), now.AddYears(-17));
        Assert.Matches(@"^\d{4}-\d{2}-\d{2}$", (string)generator.Generate(typeof(string)));
        // DateOnly? yields a DateOnly value.
        Assert.IsType<DateOnly>(generator.Generate(typeof(DateOnly?)));
        // A long target gives a long, of a form not checked here.
        Assert.IsType<long>(generator.Generate(typeof(long)));
    }

    [Fact]
    public void AgeGenerator_ReturnsEachTargetType()
    {
        var generator = new AgeGenerator();

        foreach (var type in new[] { typeof(int), typeof(byte), typeof(short), typeof(long), typeof(decimal), typeof(double), typeof(float) })
        {
            var age = generator.Generate(type);
            Assert.IsType(type, age);
            // Every numeric type converts back to an age in the range 18 to 80.
            Assert.InRange(Convert.ToInt32(age), 18, 80);
        }
        Assert.InRange(int.Parse((string)generator.Generate(typeof(string))), 18, 80);
        // An unsupported target such as Guid falls back to an int.
        Assert.IsType<int>(generator.Generate(typeof(Guid)));
    }

    [Fact]
    public void PasswordHashGenerator_GivesSha256Hex()
    {
        var generator = new PasswordHashGenerator();

        // A fixed input must give this fixed lowercase hex digest.
        Assert.Equal("8d969eef6ecad3c29a3a629280e686cf0c3f5d5a86aff3ca12020c923adc6c92", generator.GenerateHash("123456"));
        // Generated without input, the value is still 64 lowercase hex characters.
        Assert.Matches("^[0-9a-f]{64}$", (string)generator.Generate(typeof(string))!);
        Assert.Null(generator.Generate(typeof(int)));
    }

    /// <summary>
    /// GB 11643 check code: weighted sum of the first 17 digits, mod 11.
    /// </summary>
    private static char ExpectedCheckCode(string id)
    {
        // One weight for each of the first 17 digits; the 18th character is the check code itself.
        int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
        var sum = id.Take(17).Select((c, i) => (c - '0') * weights[i]).Sum();
        // The weighted sum mod 11 gives a position from 0 to 10 in this 11-character string. Its
        // 'X' is why the ID pattern allows X as the last character.
        return "10X98765432"[sum % 11];
    }

    private static bool PassesLuhn(string number)
    {
        // Counting from the right, every second digit is doubled. A doubled digit above 9 drops by
        // 9, which equals the sum of its two digits. The number passes when the total is a
        // multiple of 10.
        var sum = number.Reverse()
            .Select((c, i) => i % 2 == 1 ? (c - '0') * 2 : c - '0')
            .Sum(d => d > 9 ? d - 9 : d);
        return sum % 10 == 0;
    }
}
