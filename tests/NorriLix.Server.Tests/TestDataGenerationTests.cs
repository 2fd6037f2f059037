/*
 * Exercises TestDataGenerationService through its ITestDataGenerationService interface, checking
 * the values it writes into the nested sample entities. UserEntity is filled from its attributes,
 * ProductEntity and MedicalRecordEntity by name-based inference, and CompanyEntity by a mix of
 * both, with edge cases for entities that have no properties or only read-only ones. Each test
 * gets its own service from the constructor, because xUnit builds a new class instance for every
 * test, so session state such as issued mobile numbers starts empty each time. The tests cover
 * synchronous, async and batched generation, including progress reporting and cancellation. One
 * helper reads private fields by reflection to watch the mobile generator's uniqueness record
 * directly.
 */
using System.Reflection;
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Generators;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;
using NorriLix.Server.Common.TestDataGeneration.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace NorriLix.Server.Common.TestDataGeneration.Tests;

/// <summary>
/// 测试数据生成服务测试
/// </summary>
public class TestDataGenerationTests
{
    /// <summary>
    /// Typed as the interface so tests call only its public members; IssuedMobiles still depends on
    /// the concrete TestDataGenerationService behind it.
    /// </summary>
    private readonly ITestDataGenerationService _testDataService;

    /// <summary>
    /// xUnit constructs this class anew for every test, so generated state never carries over from
    /// one test to the next.
    /// </summary>
    public TestDataGenerationTests()
    {
        // NullLogger discards all log output, so the service can be built without any logging
        // setup.
        var logger = new NullLogger<TestDataGenerationService>();
        _testDataService = new TestDataGenerationService(logger);
    }

    [Fact]
    public void GenerateSingleEntity_UserEntity_ShouldReturnValidUser()
    {
        // Act
        var user = _testDataService.GenerateSingleEntity<UserEntity>();

        // Assert
        Assert.NotNull(user);
        // NotEmpty on a string checks for at least one character; the properties start as
        // string.Empty, so each check proves the generator wrote a value.
        Assert.NotEmpty(user.Name);
        Assert.NotEmpty(user.Mobile);
        Assert.NotEmpty(user.Email);
        Assert.NotEmpty(user.Address);
        Assert.NotEmpty(user.IDCard);
        Assert.NotEmpty(user.BankCard);
        // Both bounds are inclusive and mirror the GenerateNumber settings on Age, just as the
        // Birthday year range mirrors its GenerateDate settings.
        Assert.True(user.Age >= 18 && user.Age <= 65);
        Assert.True(user.Birthday.Year >= 1980 && user.Birthday.Year <= 2000);
        Assert.Contains("@", user.Email);
        // These checks expect the mobile generator to produce exactly 11 characters and the ID
        // card generator exactly 18.
        Assert.True(user.Mobile.Length == 11);
        Assert.True(user.IDCard.Length == 18);
    }

    [Fact]
    public void GenerateData_MultipleUsers_ShouldReturnCorrectCount()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(5);

        // Assert
        Assert.NotNull(users);
        Assert.Equal(5, users.Count);
        // Assert.All runs the inner checks on every element and reports each element that fails,
        // not only the first.
        Assert.All(users, user =>
        {
            Assert.NotEmpty(user.Name);
            Assert.NotEmpty(user.Mobile);
            Assert.NotEmpty(user.Email);
        });
    }

    [Fact]
    public void GenerateData_ProductEntity_ShouldUseIntelligentInference()
    {
        // Act
        var product = _testDataService.GenerateSingleEntity<ProductEntity>();

        // Assert
        Assert.NotNull(product);
        Assert.NotEmpty(product.ProductName); // 应该根据属性名推断为产品名
        // Price must be strictly positive, while Quantity may be zero.
        Assert.True(product.Price > 0); // 应该根据属性名推断为价格
        Assert.True(product.Quantity >= 0); // 应该根据属性名推断为数量
        Assert.NotEmpty(product.Description); // 应该根据属性名推断为描述
        // The comparison uses local time at the moment of assertion, so an inferred date must not
        // lie in the future.
        Assert.True(product.CreateTime <= DateTime.Now); // 应该根据属性名推断为日期
    }

    [Fact]
    public void GenerateData_CompanyEntity_ShouldUseMixedConfiguration()
    {
        // Act
        var company = _testDataService.GenerateSingleEntity<CompanyEntity>();

        // Assert
        Assert.NotNull(company);
        // Every string property must be non-empty, whether an attribute or inference filled it.
        Assert.NotEmpty(company.CompanyName);
        Assert.NotEmpty(company.Address);
        Assert.NotEmpty(company.Website);
        Assert.NotEmpty(company.ContactPhone);
        Assert.NotEmpty(company.ContactEmail);
        Assert.True(company.EstablishedDate.Year >= 2000 && company.EstablishedDate.Year <= 2020);
        Assert.Contains("@", company.ContactEmail);
        // Expects the same 11-character length that is asserted for UserEntity's annotated Mobile.
        Assert.True(company.ContactPhone.Length == 11);
    }

    [Fact]
    public void GenerateData_MedicalRecord_ShouldGenerateMedicalTerms()
    {
        // Act
        var record = _testDataService.GenerateSingleEntity<MedicalRecordEntity>();

        // Assert
        Assert.NotNull(record);
        // Disease, MedicalTerm, DrugName and Symptom only have to be non-empty; their content is
        // not checked.
        Assert.NotEmpty(record.PatientName);
        Assert.NotEmpty(record.Disease); // 应该应用医学术语配置
        Assert.NotEmpty(record.MedicalTerm);
        Assert.NotEmpty(record.DrugName);
        Assert.NotEmpty(record.Symptom);
        Assert.True(record.DiagnosisDate <= DateTime.Now);
    }

    [Fact]
    public void GenerateData_MultipleMobiles_ShouldBeUnique()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(10);
        // If any of the ten mobiles repeated, Distinct would yield fewer than ten, so an equal
        // count proves they all differ.
        var mobiles = users.Select(u => u.Mobile).ToList();

        // Assert
        Assert.Equal(10, mobiles.Distinct().Count()); // 验证手机号唯一性
    }

    /// <summary>
    /// GenerateData issues mobiles through the MobileNumberGenerator inside the service's
    /// TestDataGenerator, which records every number it issues to keep them unique. The reset must
    /// clear that record, so that numbers issued before it may be issued again.
    /// </summary>
    [Fact]
    public void ResetSession_ShouldClearUniqueConstraints()
    {
        // Arrange
        _testDataService.GenerateData<UserEntity>(3);
        // The helper returns the generator's live set, not a copy, so reading it after
        // ResetSession shows whether the reset emptied this same set; a reset that swapped in a
        // new set would leave this one at 3 and the test would fail.
        var issuedMobiles = IssuedMobiles();
        // Each of the three users takes one mobile, and the fresh service from the constructor
        // means nothing was recorded earlier.
        Assert.Equal(3, issuedMobiles.Count);

        // Act
        _testDataService.ResetSession();

        // Assert
        Assert.Empty(issuedMobiles);
    }

    /// <summary>
    /// The record of issued numbers held by the mobile generator that GenerateData uses.
    /// </summary>
    private HashSet<string> IssuedMobiles()
    {
        // Fields are looked up by their exact private names; if one is renamed, GetField returns
        // null and the null-forgiving operator lets a NullReferenceException surface at GetValue.
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        var generator = typeof(TestDataGenerationService).GetField("_generator", flags)!.GetValue(_testDataService);
        // Walks from the service to its TestDataGenerator and then to that generator's table; the
        // cast throws InvalidCastException if the field's type changes.
        var generators = (Dictionary<DataGeneratorType, IDataGenerator>)typeof(TestDataGenerator)
            .GetField("_generators", flags)!.GetValue(generator)!;
        // Assumes the PhoneNumber entry is a MobileNumberGenerator; otherwise GetValue throws,
        // because the target is not of the field's declaring type.
        return (HashSet<string>)typeof(MobileNumberGenerator)
            .GetField("_generatedNumbers", flags)!.GetValue(generators[DataGeneratorType.PhoneNumber])!;
    }

    [Fact]
    public async Task GenerateDataAsync_ShouldReturnValidData()
    {
        // Act
        var users = await _testDataService.GenerateDataAsync<UserEntity>(5);

        // Assert
        Assert.NotNull(users);
        Assert.Equal(5, users.Count);
        Assert.All(users, user => Assert.NotEmpty(user.Name));
    }

    [Fact]
    public async Task GenerateDataInBatchesAsync_ShouldReturnCorrectCount()
    {
        // Arrange
        var progressCallbacks = new List<(int Processed, int Total)>();

        // Act
        var users = await _testDataService.GenerateDataInBatchesAsync<UserEntity>(
            count: 25,
            batchSize: 10,
            progressCallback: (processed, total) => progressCallbacks.Add((processed, total))
        );

        // Assert
        Assert.NotNull(users);
        Assert.Equal(25, users.Count);
        // Twenty-five items at 10 per batch need three batches; the >= comparison still passes if
        // more reports arrive.
        Assert.True(progressCallbacks.Count >= 3); // 至少3个回调：10, 20, 25
        // The final report must show every item processed out of the full total.
        Assert.Equal(25, progressCallbacks.Last().Processed);
        Assert.Equal(25, progressCallbacks.Last().Total);
    }

    [Fact]
    public async Task GenerateDataInBatchesAsync_WithCancellation_ShouldThrowOperationCanceledException()
    {
        // Arrange
        using var cts = new CancellationTokenSource();
        // The 1000 items, 100 batches of 10, must still be in progress when the token fires after
        // 50 ms; if generation finished sooner, no exception would be thrown and the test would
        // fail.
        cts.CancelAfter(TimeSpan.FromMilliseconds(50));

        // Act & Assert
        // A cancelled Task.Delay throws TaskCanceledException, a subclass, which is accepted too.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
            _testDataService.GenerateDataInBatchesAsync<UserEntity>(
                count: 1000,
                batchSize: 10,
                cancellationToken: cts.Token
            )
        );
    }

    [Fact]
    public void IsEntitySupported_ValidEntity_ShouldReturnTrue()
    {
        // Act & Assert
        Assert.True(_testDataService.IsEntitySupported<UserEntity>());
        Assert.True(_testDataService.IsEntitySupported<ProductEntity>());
        Assert.True(_testDataService.IsEntitySupported<CompanyEntity>());
    }

    [Fact]
    public void GetGeneratableProperties_UserEntity_ShouldReturnCorrectInfo()
    {
        // Act
        var properties = _testDataService.GetGeneratableProperties<UserEntity>();

        // Assert
        Assert.NotEmpty(properties);

        // 验证特定属性
        var nameProperty = properties.FirstOrDefault(p => p.PropertyName == "Name");
        // The property is null-checked first, so the member accesses after it end in a clear
        // assertion failure rather than a NullReferenceException.
        Assert.NotNull(nameProperty);
        Assert.True(nameProperty.HasCustomAttribute);
        // GeneratorType is reported as text; "PhoneNumber" here matches the DataGeneratorType key
        // that IssuedMobiles reads.
        Assert.Equal("ChineseName", nameProperty.GeneratorType);

        var mobileProperty = properties.FirstOrDefault(p => p.PropertyName == "Mobile");
        Assert.NotNull(mobileProperty);
        Assert.True(mobileProperty.HasCustomAttribute);
        Assert.Equal("PhoneNumber", mobileProperty.GeneratorType);
    }

    [Fact]
    public void GetGeneratableProperties_ProductEntity_ShouldUseIntelligentInference()
    {
        // Act
        var properties = _testDataService.GetGeneratableProperties<ProductEntity>();

        // Assert
        Assert.NotEmpty(properties);

        // ProductName 应该通过智能推断
        var nameProperty = properties.FirstOrDefault(p => p.PropertyName == "ProductName");
        Assert.NotNull(nameProperty);
        // ProductEntity has no attributes, so each property should report no custom attribute and
        // still be marked for inference.
        Assert.False(nameProperty.HasCustomAttribute);
        Assert.True(nameProperty.SupportsIntelligentInference);

        // Price 应该通过智能推断
        var priceProperty = properties.FirstOrDefault(p => p.PropertyName == "Price");
        Assert.NotNull(priceProperty);
        Assert.False(priceProperty.HasCustomAttribute);
        Assert.True(priceProperty.SupportsIntelligentInference);
    }

    [Fact]
    public void GenerateData_ChineseNames_ShouldBeValidChineseCharacters()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(10);

        // Assert
        Assert.All(users, user =>
        {
            Assert.NotEmpty(user.Name);
            // A name needs 2 to 4 characters and at least one character in 0x4E00–0x9FFF; Any
            // passes as soon as one character qualifies.
            Assert.True(user.Name.Length >= 2 && user.Name.Length <= 4);
            Assert.True(user.Name.Any(c => c >= 0x4e00 && c <= 0x9fff)); // 中文字符范围
        });
    }

    [Fact]
    public void GenerateData_Emails_ShouldHaveValidFormat()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(10);

        // Assert
        Assert.All(users, user =>
        {
            Assert.NotEmpty(user.Email);
            Assert.Contains("@", user.Email);
            Assert.Contains(".", user.Email);
            // Together these checks require an @, a dot and no spaces, but they do not check where
            // the @ and the dot sit relative to each other.
            Assert.DoesNotContain(" ", user.Email);
        });
    }

    [Fact]
    public void GenerateData_IDCards_ShouldHaveValidFormat()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(10);

        // Assert
        Assert.All(users, user =>
        {
            Assert.NotEmpty(user.IDCard);
            // The 18-character length is asserted before position 17 is indexed, so a short value
            // fails here instead of with an IndexOutOfRangeException.
            Assert.Equal(18, user.IDCard.Length);
            Assert.True(user.IDCard.Take(17).All(char.IsDigit)); // 前17位为数字
            Assert.True(char.IsDigit(user.IDCard[17]) || user.IDCard[17] == 'X'); // 第18位为数字或X
        });
    }

    [Fact]
    public void GenerateData_BankCards_ShouldHaveValidFormat()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(10);

        // Assert
        Assert.All(users, user =>
        {
            Assert.NotEmpty(user.BankCard);
            // Any length from 16 to 19 inclusive is accepted, as long as every character is a
            // digit.
            Assert.True(user.BankCard.Length >= 16 && user.BankCard.Length <= 19);
            Assert.True(user.BankCard.All(char.IsDigit)); // 应该全部为数字
        });
    }

    [Fact]
    public void GenerateData_LargeDataSet_ShouldCompleteInReasonableTime()
    {
        // Arrange
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        // Act
        var users = _testDataService.GenerateData<UserEntity>(1000);
        stopwatch.Stop();

        // Assert
        Assert.Equal(1000, users.Count);
        // Only the GenerateData call is timed, and whether it stays under the 5-second bound
        // depends on the speed of the machine running the tests.
        Assert.True(stopwatch.ElapsedMilliseconds < 5000); // 应该在5秒内完成
    }

    [Fact]
    public void GenerateData_ZeroCount_ShouldReturnEmptyList()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(0);

        // Assert
        Assert.NotNull(users);
        // Zero and negative counts are both expected to return an empty, non-null list rather than
        // throw.
        Assert.Empty(users);
    }

    [Fact]
    public void GenerateData_NegativeCount_ShouldReturnEmptyList()
    {
        // Act
        var users = _testDataService.GenerateData<UserEntity>(-1);

        // Assert
        Assert.NotNull(users);
        Assert.Empty(users);
    }

    /// <summary>
    /// With no properties to fill, the only requirement is that an instance is created.
    /// </summary>
    [Fact]
    public void GenerateData_EmptyEntity_ShouldReturnValidInstance()
    {
        // Act
        var emptyEntity = _testDataService.GenerateSingleEntity<EmptyEntity>();

        // Assert
        Assert.NotNull(emptyEntity);
    }

    /// <summary>
    /// Both properties of ReadOnlyEntity are getter-only with initializers, so none can be written,
    /// and IsEntitySupported is expected to report false.
    /// </summary>
    [Fact]
    public void IsEntitySupported_ReadOnlyEntity_ShouldReturnFalse()
    {
        // Act
        var supported = _testDataService.IsEntitySupported<ReadOnlyEntity>();

        // Assert
        Assert.False(supported); // 没有可写属性
    }

    #region 测试数据模型

    /// <summary>
    /// 用户实体（用于测试）
    /// </summary>
    public class UserEntity
    {
        /// <summary>
        /// Id, CreateTime and IsActive have no attribute and no test asserts them, so any value the
        /// service gives them passes.
        /// </summary>
        public long Id { get; set; }

        [GenerateName(Gender = NameGender.Any, UseDoubleName = true)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The mobile uniqueness test and the ResetSession test both depend on UniqueInSession
        /// being set here.
        /// </summary>
        [GenerateMobile(UniqueInSession = true)]
        public string Mobile { get; set; } = string.Empty;

        [GenerateEmail]
        public string Email { get; set; } = string.Empty;

        [GenerateAddress(IncludeDetail = true)]
        public string Address { get; set; } = string.Empty;

        /// <summary>
        /// Tests assert that the Birthday year falls within these bounds, with both ends included.
        /// </summary>
        [GenerateDate(StartYear = 1980, EndYear = 2000)]
        public DateTime Birthday { get; set; }

        [GenerateNumber(MinValue = 18, MaxValue = 65)]
        public int Age { get; set; }

        /// <summary>
        /// With this setting, the ID card tests expect 17 digits followed by a digit or X.
        /// </summary>
        [GenerateIDCard(ValidFormat = true)]
        public string IDCard { get; set; } = string.Empty;

        [GenerateBankCard(BankType = "Any")]
        public string BankCard { get; set; } = string.Empty;

        public DateTime CreateTime { get; set; }

        public bool IsActive { get; set; }
    }

    /// <summary>
    /// 产品实体（用于测试）
    /// </summary>
    public class ProductEntity
    {
        public long Id { get; set; }

        public string ProductName { get; set; } = string.Empty;
        public decimal Price { get; set; }
        public int Quantity { get; set; }
        public string Description { get; set; } = string.Empty;
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// No test asserts this nullable DateTime, so a null result is accepted as well.
        /// </summary>
        public DateTime? UpdateTime { get; set; }
        public bool IsDeleted { get; set; }
    }

    /// <summary>
    /// 公司实体（用于测试）
    /// </summary>
    public class CompanyEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// Only this property and EstablishedDate carry attributes; the remaining strings depend on
        /// inference.
        /// </summary>
        [GenerateCompanyName(Industry = "Technology")]
        public string CompanyName { get; set; } = string.Empty;

        public string Address { get; set; } = string.Empty;
        public string Website { get; set; } = string.Empty;
        public string ContactPhone { get; set; } = string.Empty;
        public string ContactEmail { get; set; } = string.Empty;

        [GenerateDate(StartYear = 2000, EndYear = 2020)]
        public DateTime EstablishedDate { get; set; }

        public bool IsActive { get; set; }
    }

    /// <summary>
    /// 医疗记录实体（用于测试）
    /// </summary>
    public class MedicalRecordEntity
    {
        public long Id { get; set; }

        /// <summary>
        /// None of this entity's properties has an attribute, so every value comes from name
        /// inference.
        /// </summary>
        public string PatientName { get; set; } = string.Empty;
        public string Disease { get; set; } = string.Empty;
        public string MedicalTerm { get; set; } = string.Empty;
        public string DrugName { get; set; } = string.Empty;
        public string Symptom { get; set; } = string.Empty;
        public DateTime DiagnosisDate { get; set; }
        public bool IsRecovered { get; set; }
    }

    /// <summary>
    /// 空实体（用于测试）
    /// </summary>
    public class EmptyEntity
    {
        // 没有属性的空实体
    }

    /// <summary>
    /// 只读实体（用于测试）
    /// </summary>
    public class ReadOnlyEntity
    {
        /// <summary>
        /// Getter-only auto-properties have no setter, so PropertyInfo.CanWrite is false for both.
        /// </summary>
        public string ReadOnlyProperty { get; } = "ReadOnly";
        public int AnotherReadOnlyProperty { get; } = 42;
    }

    #endregion
}
