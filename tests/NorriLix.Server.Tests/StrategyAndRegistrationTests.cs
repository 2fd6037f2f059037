/*
 * Exercises the property matching strategy manager and the AddTestDataGeneration registrations.
 * The manager asks its strategies from highest to lowest priority, and a strategy that returns
 * null leaves the property to the ones below it; the manager's own type default covers what none
 * of them claims. The first two tests build a manager directly with a null logger, add or remove
 * strategies, and check both the matched generator type and the ordered strategy list. The
 * registration tests build real service providers and check that each generator resolves and gives
 * values of the expected shape, that options and a custom generator take effect, and that a custom
 * strategy joins the manager's list.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using NorriLix.Server.Common.TestDataGeneration;
using NorriLix.Server.Common.TestDataGeneration.Attributes;
using NorriLix.Server.Common.TestDataGeneration.Enums;
using NorriLix.Server.Common.TestDataGeneration.Extensions;
using NorriLix.Server.Common.TestDataGeneration.Interfaces;
using NorriLix.Server.Common.TestDataGeneration.Services;
using NorriLix.Server.Common.TestDataGeneration.Strategies;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 匹配策略与注册测试
/// </summary>
/// <remarks>
/// PropertyMatchingStrategyManager and the AddTestDataGeneration registrations.
/// </remarks>
public class StrategyAndRegistrationTests
{
    /// <summary>
    /// Looks up a MatchEntity property by name; a misspelt name yields null, so every caller passes
    /// nameof to keep the names tied to the class.
    /// </summary>
    private static PropertyInfo Property(string name) => typeof(MatchEntity).GetProperty(name)!;

    [Fact]
    public void MatchProperty_TriesAttributeThenNameThenTypeThenDefault()
    {
        // A fresh manager holds only the built-in strategies, so each expectation below follows
        // the default order.
        var manager = new PropertyMatchingStrategyManager(NullLogger<PropertyMatchingStrategyManager>.Instance);

        // Email carries GenerateBankCard, so the attribute strategy answers before the name can
        // suggest email.
        Assert.Equal(DataGeneratorType.BankCard, manager.MatchProperty(Property(nameof(MatchEntity.Email))));
        // With no attribute, the name strategy picks email out of ContactEmail.
        Assert.Equal(DataGeneratorType.Email, manager.MatchProperty(Property(nameof(MatchEntity.ContactEmail))));
        // IsOpen and Weight are expected to fall through to their types: bool gives Boolean and
        // double gives Number.
        Assert.Equal(DataGeneratorType.Boolean, manager.MatchProperty(Property(nameof(MatchEntity.IsOpen))));
        Assert.Equal(DataGeneratorType.Number, manager.MatchProperty(Property(nameof(MatchEntity.Weight))));
        // A Guid has no generator type of its own here and ends as Text.
        Assert.Equal(DataGeneratorType.Text, manager.MatchProperty(Property(nameof(MatchEntity.Code))));
        // "age" inside a word and a Create prefix naming a user leave a string property as text.
        Assert.Equal(DataGeneratorType.Text, manager.MatchProperty(Property(nameof(MatchEntity.Message))));
        Assert.Equal(DataGeneratorType.Text, manager.MatchProperty(Property(nameof(MatchEntity.CreateBy))));

        // With the type strategy removed, the manager's own default still types the property.
        manager.RemoveStrategy<TypeBasedMatchingStrategy>();
        Assert.Equal(DataGeneratorType.Number, manager.MatchProperty(Property(nameof(MatchEntity.Weight))));
    }

    [Fact]
    public void AddStrategy_RemoveStrategy_GetStrategies_KeepPriorityOrder()
    {
        var manager = new PropertyMatchingStrategyManager(NullLogger<PropertyMatchingStrategyManager>.Instance);

        // After this call the list must read 100, 90, 80, 60, so an added strategy is slotted by
        // priority rather than appended at the end.
        manager.AddStrategy(new WeightIsGenderStrategy());

        Assert.Equal(new[] { 100, 90, 80, 60 }, manager.GetStrategies().Select(s => s.Priority));
        // Weight now resolves to Gender because the strategy at 90 answers before the name and
        // type strategies can say Number.
        Assert.Equal(DataGeneratorType.Gender, manager.MatchProperty(Property(nameof(MatchEntity.Weight))));

        // Removal is by type; afterwards Weight must go back to the built-in Number answer.
        manager.RemoveStrategy<WeightIsGenderStrategy>();
        Assert.DoesNotContain(manager.GetStrategies(), s => s.StrategyName == nameof(WeightIsGenderStrategy));
        Assert.Equal(DataGeneratorType.Number, manager.MatchProperty(Property(nameof(MatchEntity.Weight))));
    }

    [Fact]
    public void AddTestDataGeneration_ResolvesWorkingServices_WithAndWithoutOptions()
    {
        // One provider takes the defaults and the other an options callback, so one loop checks
        // both registration paths.
        using var plain = new ServiceCollection().AddLogging().AddTestDataGeneration().BuildServiceProvider();
        using var configured = new ServiceCollection().AddLogging()
            .AddTestDataGeneration(options => options.DefaultBatchSize = 7).BuildServiceProvider();

        foreach (var provider in new[] { plain, configured })
        {
            using var scope = provider.CreateScope();
            // The data service is resolved through a scope while the generators come from the root
            // provider; asking for one entity must give exactly one.
            Assert.Single(scope.ServiceProvider.GetRequiredService<ITestDataGenerationService>().GenerateData<MatchEntity>(1));
            Assert.InRange(provider.GetRequiredService<IChineseNameGenerator>().GenerateName().Length, 2, 4);
            Assert.Matches(@"^1\d{10}$", provider.GetRequiredService<IMobileNumberGenerator>().GenerateMobile());
            Assert.Contains("@", provider.GetRequiredService<IEmailGenerator>().GenerateEmail());
            Assert.NotEmpty(provider.GetRequiredService<IAddressGenerator>().GenerateAddress());
            // The ID card and bank card are checked by length only, not by any check digit.
            Assert.Equal(18, provider.GetRequiredService<IIDCardGenerator>().GenerateIDCard().Length);
            Assert.InRange(provider.GetRequiredService<IBankCardGenerator>().GenerateBankCard().Length, 16, 19);
            Assert.NotNull(provider.GetRequiredService<TestDataGenerator>().GenerateSingleEntity<MatchEntity>());
            // Three built-in strategies are expected, matching the 100, 80 and 60 priorities in
            // the ordering test.
            Assert.Equal(3, provider.GetRequiredService<PropertyMatchingStrategyManager>().GetStrategies().Count);
        }
        // Only the configured provider sees the callback's value of 7.
        Assert.Equal(7, configured.GetRequiredService<IOptions<TestDataGenerationOptions>>().Value.DefaultBatchSize);
    }

    [Fact]
    public void AddCustomDataGenerator_ReplacesTheResolvedGenerator()
    {
        // The custom registration comes after AddTestDataGeneration, and the container resolves
        // the last registration of a service, so FixedEmailGenerator is returned.
        using var provider = new ServiceCollection().AddLogging().AddTestDataGeneration()
            .AddCustomDataGenerator<IEmailGenerator, FixedEmailGenerator>().BuildServiceProvider();

        Assert.Equal("fixed@corp.cn", provider.GetRequiredService<IEmailGenerator>().GenerateEmail());
    }

    [Fact]
    public void AddCustomMatchingStrategy_TakesPartInMatchProperty()
    {
        using var provider = new ServiceCollection().AddLogging().AddTestDataGeneration()
            .AddCustomMatchingStrategy<WeightIsGenderStrategy>().BuildServiceProvider();
        var manager = provider.GetRequiredService<PropertyMatchingStrategyManager>();

        Assert.Equal(DataGeneratorType.Gender, manager.MatchProperty(Property(nameof(MatchEntity.Weight))));
        // Index 1 is the second-highest priority: the custom 90 comes after the attribute strategy
        // at 100 and ahead of name and type.
        Assert.Equal(nameof(WeightIsGenderStrategy), manager.GetStrategies()[1].StrategyName);
    }

    public class MatchEntity
    {
        /// <summary>
        /// A bank-card attribute on a property named Email sets the attribute rule against the name
        /// rule.
        /// </summary>
        [GenerateBankCard]
        public string Email { get; set; } = string.Empty;

        public string ContactEmail { get; set; } = string.Empty;

        public bool IsOpen { get; set; }

        public double Weight { get; set; }

        public Guid Code { get; set; }

        public string Message { get; set; } = string.Empty;

        public string CreateBy { get; set; } = string.Empty;
    }

    /// <summary>
    /// A strategy between the attribute (100) and name (80) strategies that claims Weight.
    /// </summary>
    public class WeightIsGenderStrategy : IPropertyMatchingStrategy
    {
        public int Priority => 90;

        public DataGeneratorType? MatchProperty(PropertyInfo property)
        {
            // Returning null for every other property leaves it to lower-priority strategies.
            return property.Name == nameof(MatchEntity.Weight) ? DataGeneratorType.Gender : null;
        }
    }

    public class FixedEmailGenerator : IEmailGenerator
    {
        public string GenerateEmail(string? domain = null) => "fixed@" + (domain ?? "corp.cn");

        /// <summary>
        /// Both untyped Generate overloads ignore their parameters and the requested type, giving
        /// the default-domain address.
        /// </summary>
        public string Generate(Dictionary<string, object>? parameters = null) => GenerateEmail();

        public object? Generate(Type propertyType, Dictionary<string, object>? parameters = null) => GenerateEmail();
    }
}
