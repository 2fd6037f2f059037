/*
 * Tests ProductService directly from C#, without HTTP. Each test builds a fresh database and a
 * service provider over it, seeds rows through the repository, then checks query, count, write and
 * batch results against values traced from the seed. One test pulls the private
 * BuildQueryExpression out by reflection and runs its predicate in memory. Write tests put a user
 * on the IHttpContextAccessor before calling the service, and read rows back through the
 * repository.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using NorriLix.Core.Dtos;
using NorriLix.Example;
using NorriLix.Server.Data.Dtos.Batch;
using NorriLix.Server.Data.Repositories;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// CRUD服务测试
/// </summary>
/// <remarks>
/// The service's jobs that only C# callers use, and the rules its HTTP jobs rest on.
/// </remarks>
public class CrudServiceTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so every test gets its own database
    /// and provider.
    /// </summary>
    private readonly TestDatabase _database = new();
    private readonly ServiceProvider _services;
    private readonly ProductService _service;
    private readonly ICrudRepository<Product> _repository;

    public CrudServiceTests()
    {
        // The service and the repository come from this one provider, so both work on this test's
        // database.
        _services = _database.CreateServices();
        _service = _services.GetRequiredService<ProductService>();
        _repository = _services.GetRequiredService<ICrudRepository<Product>>();
    }

    public void Dispose()
    {
        // Teardown runs in reverse of construction: the provider built on the database goes first.
        _services.Dispose();
        _database.Dispose();
    }

    [Fact]
    public async Task QueryMethods_ApplyFiltersFromBuildQueryExpression()
    {
        // The seed is A to E priced 1 to 5, with E soft-deleted. Price >= 2 and Title in B, C, D,
        // E match B, C, D (E is left out as deleted). Sorted by price, the first page of two is B,
        // C.
        await SeedAsync();
        var query = new QueryDto
        {
            PageSize = 2,
            Filters =
            {
                new FilterDto { Field = "Price", Operator = FilterOperator.Ge, Value = 2m },
                new FilterDto { Field = "Title", Operator = FilterOperator.In, Value = new List<string> { "B", "C", "D", "E" } }
            },
            Sorts = { new SortDto { Field = "Price" } }
        };

        Assert.Equal(new[] { "B", "C" }, (await _service.QueryAsync(query)).Select(p => p.Title));
        Assert.Equal(new[] { "B", "C" }, (await _service.QueryListAsync(query)).Select(p => p.Title));

        // TotalCount is the 3 matches, not the 2 rows on the page.
        var paged = await _service.QueryPagedAsync(query);
        Assert.Equal(3, paged.TotalCount);
        // Page 2 of size 2 holds only the third match, D. It reuses the same filter and sort
        // lists.
        var pagedList = await _service.QueryPagedListAsync(new QueryDto { PageIndex = 2, PageSize = 2, Filters = query.Filters, Sorts = query.Sorts });
        Assert.Equal(new[] { "D" }, pagedList.Items.Select(p => p.Title));
        Assert.Equal(3, pagedList.TotalCount);

        Assert.Equal(3, await _service.QueryCountAsync(query));
        // CountAsync counts every match, not one page.
        Assert.Equal(3, await _service.CountAsync(query));
        // With includeDeleted, B (title) and C, D, E (price) match and A does not, giving 4.
        Assert.Equal(4, await _service.CountAsync(p => p.Title.Contains("B") || p.Price > 1, includeDeleted: true));

        // The filters bind to the predicate's own parameter, so the predicate also runs in memory.
        var predicate = (Expression<Func<Product, bool>>)typeof(ProductService)
            .GetMethod("BuildQueryExpression", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(_service, new object[] { query })!;
        // Title B with price 2 passes both filters; A fails the In filter even at the same price.
        Assert.True(predicate.Compile()(new Product { Title = "B", Price = 2 }));
        Assert.False(predicate.Compile()(new Product { Title = "A", Price = 2 }));
    }

    [Fact]
    public async Task BuildQueryExpression_HandlesTextOperators_AndIncludeDeleted()
    {
        await SeedAsync();

        var startsWith = new QueryDto { Filters = { new FilterDto { Field = "Title", Operator = FilterOperator.StartsWith, Value = "E" } } };
        // Only E starts with "E", and E is soft-deleted, so the count is 0 until IncludeDeleted is
        // set.
        Assert.Equal(0, await _service.QueryCountAsync(startsWith));
        startsWith.IncludeDeleted = true;
        Assert.Equal(1, await _service.QueryCountAsync(startsWith));

        var contains = new QueryDto { Filters = { new FilterDto { Field = "Note", Operator = FilterOperator.Contains, Value = "%" } } };
        // Only A's note contains a percent sign. Every note would match if "%" acted as a
        // wildcard, so it is matched as plain text.
        Assert.Equal(new[] { "A" }, (await _service.QueryAsync(contains)).Select(p => p.Title));

        var unsupported = new QueryDto { Filters = { new FilterDto { Field = "Title", Operator = FilterOperator.NotIn, Value = new List<string>() } } };
        // NotIn goes through the service's expression builder, which throws for it.
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => _service.QueryAsync(unsupported));
    }

    [Fact]
    public async Task CreateAndUpdate_StampAuditAndTenantFromCurrentUser()
    {
        var user = new ClaimsPrincipal(new ClaimsIdentity(new[]
        {
            new Claim(ClaimTypes.NameIdentifier, "42"),
            new Claim(ClaimTypes.Name, "alice"),
            new Claim("TenantId", "9")
        }));
        // The service reads the current user from this accessor, so the user must be set before
        // any write.
        _services.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = user };

        var created = await _service.CreateAsync(new ProductCreateDto { Title = "Apple", Price = 1 });
        await _service.UpdateAsync(created.Id, new ProductUpdateDto { Title = "Apple2", Price = 2 });

        var stored = await _repository.GetByIdAsync(created.Id);
        // TenantId 9 comes from the "TenantId" claim. CreateAsync sets no tenant.
        Assert.Equal(9, created.TenantId);
        Assert.Equal((42L, "alice"), (stored.CreatedBy, stored.CreatedByName));
        // The same user made both changes, so the update fields match the create fields.
        Assert.Equal((42L, "alice"), (stored.UpdatedBy, stored.UpdatedByName));
        Assert.Equal("Apple2", stored.Title);
        Assert.NotNull(stored.UpdateTime);
    }

    [Fact]
    public async Task Update_OfMissingId_Throws()
    {
        // Nothing is seeded, so id 999 does not exist.
        await Assert.ThrowsAsync<InvalidOperationException>(() => _service.UpdateAsync(999, new ProductUpdateDto { Title = "X" }));
    }

    [Fact]
    public async Task BatchErrors_CarryTheItemsPosition()
    {
        var created = await _service.CreateBatchAsync(new BatchCreateDto<ProductCreateDto>
        {
            Items = { new() { Title = "A" }, new() { Title = null! }, new() { Title = "C" } }
        });
        // Error indexes are zero-based positions in the input. The null title at position 1 fails
        // while A and C are stored.
        Assert.Equal((2, 1), (created.SuccessCount, created.FailureCount));
        Assert.Equal(1, created.Errors.Single().Index);

        var updated = await _service.UpdateBatchAsync(new BatchUpdateDto<ProductUpdateDto>
        {
            Items = { new() { Id = 999, Data = new() { Title = "X" } }, new() { Id = 1, Data = new() { Title = "A2" } } }
        });
        // The missing id 999 sits at position 0. The failure does not stop id 1 from being
        // updated.
        Assert.Equal(0, updated.Errors.Single().Index);
        Assert.Equal("A2", (await _service.GetByIdAsync(1)).Title);

        var deleted = await _service.DeleteBatchAsync(new BatchDeleteDto { Ids = { 1, 2, 999 }, SoftDelete = false });
        // A physical delete of ids 1, 2 and 999 fails only at position 2. TotalCount counts every
        // id given, failures included.
        Assert.Equal(2, deleted.Errors.Single().Index);
        Assert.Equal(3, deleted.TotalCount);
    }

    /// <summary>
    /// A to E priced 1 to 5; A has a note with a percent sign; E is soft-deleted.
    /// </summary>
    private async Task SeedAsync()
    {
        await _repository.InsertBatchAsync(new[] { "A", "B", "C", "D", "E" }
            .Select((title, i) => new Product { Title = title, Price = i + 1, Note = title == "A" ? "50% off" : "full price" }));
        // This relies on E getting id 5 as the fifth insert into a fresh table.
        await _repository.SoftDeleteAsync(5);
    }
}
