/*
 * Pins down the rules by which TestDataGenerator fills entity properties and
 * TestDataGenerationService reports and produces them: attribute before name before type, name
 * keywords tried in a fixed order, attribute ranges carried into each property's own numeric type,
 * domain attributes drawing from their own lists, and date windows spanning whole years. Each test
 * generates entities of a small nested class built to trigger one rule, then checks values by
 * range or pattern, or reads the parameters the service reports for each property. The last test
 * covers the service's run-time-type async path and its argument checks.
 */
using Microsoft.Extensions.Logging.Abstractions;
using NorriLix.Server.Common.TestDataGeneration;
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Services;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 测试数据生成规则测试
/// </summary>
/// <remarks>
/// The rules that TestDataGenerator and TestDataGenerationService rest on.
/// </remarks>
public class TestDataGeneratorRuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own generator and service.
    /// </summary>
    private readonly TestDataGenerator _generator = new();
    private readonly TestDataGenerationService _service = new(NullLogger<TestDataGenerationService>.Instance);

    [Fact]
    public void GenerateSingleEntity_TakesAttributeThenNameThenTypeDefault()
    {
        var entity = _generator.GenerateSingleEntity<OrderEntity>();

        // The attribute wins over the name, which would give a Chinese name.
        Assert.EndsWith("@corp.cn", entity.ContactName);
        // CustomerName has no attribute, so its name yields a Chinese name of two to four
        // characters.
        Assert.InRange(entity.CustomerName.Length, 2, 4);
        // Remark matches no keyword and falls to the string default, TestData_ followed by four
        // digits.
        Assert.Matches(@"^TestData_\d{4}$", entity.Remark);
        Assert.InRange(entity.Quantity, 1, 999);
        Assert.NotEqual(Guid.Empty, entity.Code);
        // Open is both the initializer and the first declared member, so this holds whether the
        // generator leaves the enum alone or picks its first value.
        Assert.Equal(OrderState.Open, entity.State);
    }

    [Fact]
    public void NameInference_FirstMatchingKeywordWins()
    {
        var entity = _generator.GenerateSingleEntity<InferenceEntity>();

        // "name" is checked before "email", and "phone" before "email".
        Assert.DoesNotContain("@", entity.EmailName);
        Assert.Matches(@"^1\d{10}$", entity.PhoneEmail);
        // "age" inside a longer word takes the age rule for int properties.
        Assert.InRange(entity.Stage, 18, 79);
        // The upper bound is midnight at the start of the last day of the current year, so a value
        // later on that day would fail.
        Assert.InRange(entity.UpdateTime, new DateTime(2000, 1, 1), new DateTime(DateTime.Now.Year, 12, 31));
        // A string whose name holds "age" is neither given nor reported as a number.
        Assert.Matches(@"^TestData_\d{4}$", entity.Message);
        Assert.Equal("Default", _service.GetGeneratableProperties<InferenceEntity>().Single(p => p.PropertyName == "Message").GeneratorType);
    }

    [Fact]
    public void NumberAttribute_GivesEachIntegerTypeItsOwnType()
    {
        // Each property takes its range from an attribute; in-range values show that range reached
        // short, long, decimal and double alike.
        var entity = _generator.GenerateSingleEntity<NumberEntity>();

        Assert.InRange(entity.Small, (short)5, (short)6);
        Assert.InRange(entity.Large, 5L, 6L);
        Assert.InRange(entity.Count, 1, 999);
        Assert.InRange(entity.Amount, 0m, 1000m);
        // Rounding to two places must leave Amount unchanged, so a price carries at most two
        // decimals.
        Assert.Equal(entity.Amount, Math.Round(entity.Amount, 2));
        // Zero decimals still give the property's own floating type.
        Assert.InRange(entity.Whole, 1m, 3m);
        // Ratio is nullable, and reading Value also requires the generator to have set it.
        Assert.InRange(entity.Ratio!.Value, 1d, 3d);
    }

    [Fact]
    public void DomainAttributes_UseTheirOwnListsAndTypes()
    {
        // Fifty entities give each list many draws, so a value from a wrong list would likely show
        // up.
        var entities = _generator.GenerateData<DomainEntity>(50);

        Assert.All(entities, e =>
        {
            Assert.Contains(e.Drug, new[] { "维生素C", "维生素D", "维生素B1", "维生素B12", "叶酸" });
            Assert.Contains(e.Unit, new[] { "克", "千克", "毫克", "微克", "吨" });
        });
    }

    [Fact]
    public void AttributeParameters_TypeSpecificValuesOverBaseOnes()
    {
        // The parameters are held as objects, so each Assert.Equal also fixes the stored type: a 5
        // kept as long or double would not equal the int 5, and Gender must be stored as the
        // string Female.
        var properties = _service.GetGeneratableProperties<NumberEntity>().ToDictionary(p => p.PropertyName);

        // The base attribute's own values are used where no type-specific attribute is present.
        Assert.Equal(5, properties["Small"].AttributeParameters["MinValue"]);
        // GenerateQuantity's defaults are written even though none is set on the property.
        Assert.Equal(1, properties["Count"].AttributeParameters["MinValue"]);
        Assert.Equal(999, properties["Count"].AttributeParameters["MaxValue"]);
        Assert.Equal(2, properties["Amount"].AttributeParameters["Decimals"]);

        var name = _service.GetGeneratableProperties<DateEntity>().Single(p => p.PropertyName == "Name");
        Assert.Equal("Female", name.AttributeParameters["Gender"]);
        Assert.Equal(false, name.AttributeParameters["UseDoubleName"]);
    }

    [Fact]
    public void DateWindow_RunsFromFirstDayOfStartYearToLastDayOfEndYear()
    {
        // With equal start and end years, 300 dates must all fall inside that single year; the
        // upper bound is midnight on its last day.
        var dates = _generator.GenerateData<DateEntity>(300).Select(e => e.Day).ToList();

        Assert.All(dates, d => Assert.InRange(d, new DateTime(2020, 1, 1), new DateTime(2020, 12, 31)));
        // A start year after the end year must throw exactly ArgumentOutOfRangeException, as
        // Assert.Throws does not accept derived types.
        Assert.Throws<ArgumentOutOfRangeException>(() => _generator.GenerateSingleEntity<ReversedDateEntity>());
    }

    [Fact]
    public async Task GenerateDataByTypeAsync_GivesEntitiesOfTheType_AndRejectsBadArguments()
    {
        // The type is given at run time, and the items come back as objects whose runtime type
        // must be OrderEntity.
        var items = await _service.GenerateDataByTypeAsync(typeof(OrderEntity), 3);

        Assert.Equal(3, items.Count);
        Assert.All(items, item => Assert.IsType<OrderEntity>(item));
        await Assert.ThrowsAsync<ArgumentNullException>(() => _service.GenerateDataByTypeAsync(null!, 1));
        // A count of zero must throw exactly ArgumentException, not a subclass, since ThrowsAsync
        // checks the exact type.
        await Assert.ThrowsAsync<ArgumentException>(() => _service.GenerateDataByTypeAsync(typeof(OrderEntity), 0));
    }

    public enum OrderState
    {
        Open = 1,
        Closed
    }

    public class OrderEntity
    {
        /// <summary>
        /// An email attribute on a property whose name would suggest a person's name tests that the
        /// attribute wins.
        /// </summary>
        [GenerateEmail(Domain = "corp.cn")]
        public string ContactName { get; set; } = string.Empty;

        public string CustomerName { get; set; } = string.Empty;

        public string Remark { get; set; } = string.Empty;

        public int Quantity { get; set; }

        public Guid Code { get; set; }

        public OrderState State { get; set; } = OrderState.Open;
    }

    public class InferenceEntity
    {
        /// <summary>
        /// Each name holds two keywords, so the generated value shows which keyword the name rule
        /// tries first.
        /// </summary>
        public string EmailName { get; set; } = string.Empty;

        public string PhoneEmail { get; set; } = string.Empty;

        public int Stage { get; set; }

        public DateTime UpdateTime { get; set; }

        public string Message { get; set; } = string.Empty;
    }

    public class NumberEntity
    {
        /// <summary>
        /// Small uses the base GenerateData attribute with an explicit type, and the service must
        /// report its range from that base attribute.
        /// </summary>
        [GenerateData(DataGeneratorType.Number, MinValue = 5, MaxValue = 6)]
        public short Small { get; set; }

        [GenerateNumber(MinValue = 5, MaxValue = 6)]
        public long Large { get; set; }

        [GenerateQuantity]
        public int Count { get; set; }

        [GeneratePrice]
        public decimal Amount { get; set; }

        [GenerateNumber(MinValue = 1, MaxValue = 3)]
        public decimal Whole { get; set; }

        /// <summary>
        /// A nullable double makes the range reach the underlying type through Nullable.
        /// </summary>
        [GenerateNumber(MinValue = 1, MaxValue = 3)]
        public double? Ratio { get; set; }
    }

    public class DomainEntity
    {
        [GenerateDrugName(DrugType = "vitamin")]
        public string Drug { get; set; } = string.Empty;

        [GenerateUnit(UnitType = "weight")]
        public string Unit { get; set; } = string.Empty;
    }

    public class DateEntity
    {
        [GenerateName(Gender = NameGender.Female, UseDoubleName = false)]
        public string Name { get; set; } = string.Empty;

        [GenerateDate(StartYear = 2020, EndYear = 2020)]
        public DateTime Day { get; set; }
    }

    public class ReversedDateEntity
    {
        /// <summary>
        /// The start year lies after the end year, so generating this entity must fail with a range
        /// error.
        /// </summary>
        [GenerateDate(StartYear = 2022, EndYear = 2020)]
        public DateTime Day { get; set; }
    }
}
