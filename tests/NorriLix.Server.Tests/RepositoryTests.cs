/*
 * Tests the product repository directly, as the example app registers it, against a per-test
 * database. Tests seed A to E through the repository and soft-delete E, then check queries,
 * counts, paging, batch writes and the filter and sort handling of AdvancedQueryAsync. Two tests
 * work on the SqlSugar registration itself: one registers with its own table names, one uses
 * separate DI scopes. Each test computes its expected titles and counts from the seed, so the
 * seed's prices and the deleted E are what most assertions rest on.
 */
using Microsoft.Extensions.DependencyInjection;
using NorriLix.Core.Dtos;
using NorriLix.Example;
using NorriLix.Server.Data.Repositories;
using NorriLix.Server.DependencyInjection.Extensions;
using SqlSugar;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 仓储测试
/// </summary>
/// <remarks>
/// The repository's jobs that only C# callers use, through the repository as the example app
/// registers it.
/// </remarks>
public class RepositoryTests : IDisposable
{
    /// <summary>
    /// A new instance per test means a fresh database for each test.
    /// </summary>
    private readonly TestDatabase _database = new();
    private readonly ServiceProvider _services;
    private readonly ICrudRepository<Product> _repository;

    public RepositoryTests()
    {
        _services = _database.CreateServices();
        _repository = _services.GetRequiredService<ICrudRepository<Product>>();
    }

    public void Dispose()
    {
        // The provider is disposed before the database it was built over.
        _services.Dispose();
        _database.Dispose();
    }

    [Fact]
    public async Task InsertAsync_ReturnsNewId_And_GetByIdAsync_LeavesOutSoftDeleted()
    {
        var product = await _repository.InsertAsync(new Product { Title = "Apple", Price = 1.5m, IsDeleted = true });

        Assert.True(product.Id > 0);
        // The row is still readable, so the IsDeleted set on the object did not carry into the
        // stored row.
        Assert.Equal(1.5m, (await _repository.GetByIdAsync(product.Id)).Price);

        Assert.True(await _repository.SoftDeleteAsync(product.Id));
        Assert.Null(await _repository.GetByIdAsync(product.Id));
        // Soft-deleting an id that does not exist returns false rather than throwing.
        Assert.False(await _repository.SoftDeleteAsync(999));
    }

    [Fact]
    public async Task QueryAsync_FiltersSortsPagesAndLeavesOutDeleted()
    {
        await SeedAsync();

        var page = await _repository.QueryAsync(p => p.Price > 1, p => p.Price, skip: 1, take: 2);
        // Live rows priced over 1 are B, C and D. Skipping one and taking two gives C and D.
        Assert.Equal(new[] { "C", "D" }, page.Select(p => p.Title));

        var withDeleted = await _repository.QueryAsync(p => p.Price > 1, p => p.Price, includeDeleted: true);
        // includeDeleted brings E back at the end of the price order.
        Assert.Equal(new[] { "B", "C", "D", "E" }, withDeleted.Select(p => p.Title));
    }

    [Fact]
    public async Task QueryPagedAsync_TotalCountsAllMatches()
    {
        await SeedAsync();

        var (items, total) = await _repository.QueryPagedAsync(p => p.Title != "A", p => p.Title, skip: 2, take: 2);

        // Titles other than A, with E left out as deleted, give B, C and D. After skipping two,
        // only D is on the page, and the total is all 3.
        Assert.Equal(3, total);
        Assert.Equal(new[] { "D" }, items.Select(p => p.Title));
    }

    [Fact]
    public async Task FirstOrDefault_Queryable_Any_And_Count()
    {
        await SeedAsync();
        var minimum = 2m;

        // The predicate captures a local variable, so captured values must be read when the query
        // is translated. C at price 3 is the only match.
        Assert.Equal("C", (await _repository.GetFirstOrDefaultAsync(p => p.Price > minimum && p.Title.StartsWith("C")))!.Title);
        Assert.Null(await _repository.GetFirstOrDefaultAsync(p => p.Title == "Z"));
        // GetQueryable applies no deleted filter, so soft-deleted E is counted.
        Assert.Equal(5, _repository.GetQueryable().Count());
        // Only E ends with "E", and E is deleted, so AnyAsync also looks at soft-deleted rows.
        Assert.True(await _repository.AnyAsync(p => p.Title.EndsWith("E") || p.Title.Contains("Q")));
        Assert.False(await _repository.AnyAsync(p => p.Title == "Z"));
        Assert.Equal(4, await _repository.CountAsync());
        Assert.Equal(5, await _repository.CountAsync(includeDeleted: true));
        // Only D is live and priced at least 4, since E is deleted.
        Assert.Equal(1, await _repository.CountAsync(p => !p.IsDeleted && p.Price >= 4));
    }

    [Fact]
    public async Task BatchWrites_UpdateAndDeleteOnlyTheGivenRows()
    {
        await SeedAsync();
        // The first four rows are used below in seed order: A, B, C, D.
        var all = await _repository.GetListAsync();

        foreach (var product in all.Take(2))
        {
            product.Note = "changed";
        }
        // The update writes only the two rows passed in.
        Assert.Equal(2, await _repository.UpdateBatchAsync(all.Take(2)));
        Assert.Equal(2, await _repository.CountAsync(p => p.Note == "changed"));
        // C and D keep a null note. E also has none but is deleted, so the predicate count leaves
        // it out.
        Assert.Equal(2, await _repository.CountAsync(p => p.Note == null));

        Assert.Equal(2, await _repository.SoftDeleteBatchAsync(new[] { all[0].Id, all[1].Id }));
        // With A and B soft-deleted, only C and D are live.
        Assert.Equal(2, await _repository.CountAsync());

        Assert.True(await _repository.DeleteAsync(all[2]));
        // The missing id 999 is skipped, and only D's deletion is counted.
        Assert.Equal(1, await _repository.DeleteBatchAsync(new[] { all[3].Id, 999 }));
        // A, B and E remain as soft-deleted rows; C and D are gone.
        Assert.Equal(3, await _repository.CountAsync(includeDeleted: true));
    }

    [Fact]
    public async Task AdvancedQueryAsync_GivesEachFilterItsOwnParameter_AndSkipsUnsafeFields()
    {
        await SeedAsync();

        var result = await _repository.AdvancedQueryAsync(new QueryDto
        {
            Filters =
            {
                new FilterDto { Field = "Price", Operator = FilterOperator.GreaterThan, Value = 1L },
                new FilterDto { Field = "Price", Operator = FilterOperator.LessThan, Value = 4L },
                new FilterDto { Field = "Price; DROP TABLE Product", Operator = FilterOperator.Equal, Value = 1L },
                new FilterDto { Field = "Title", Operator = FilterOperator.In, Value = new List<object> { "B", "C", "D" } }
            },
            Sorts = { new SortDto { Field = "1=1 --" }, new SortDto { Field = "Price", Direction = SortDirection.Descending } }
        });

        // The field that names no property and the sort "1=1 --" are ignored. Price over 1 and
        // under 4 with title in B, C, D leaves B and C. If the Price equals 1 filter applied,
        // nothing would match.
        Assert.Equal(2, result.TotalCount);
        // The ignored sort adds no ordering, so Price descending decides the order: C then B.
        Assert.Equal(new[] { "C", "B" }, result.Items.Select(p => p.Title));
    }

    [Fact]
    public async Task AdvancedQueryAsync_WithoutSorts_PutsNewestFirst()
    {
        await _repository.InsertAsync(new Product { Title = "Old" });
        // The delay gives the two rows different creation times, so "newest first" has a definite
        // order.
        await Task.Delay(20);
        await _repository.InsertAsync(new Product { Title = "New" });

        var result = await _repository.AdvancedQueryAsync(new QueryDto());

        // With no sorts, rows come newest first by creation time.
        Assert.Equal(new[] { "New", "Old" }, result.Items.Select(p => p.Title));
    }

    [Fact]
    public async Task AddSqlSugar_WithConnectionConfig_UsesItsTableNames()
    {
        // The custom naming maps Product to Shop_Product, so that table is created before the
        // repository writes to it.
        _database.CreateTable("Shop_Product");
        var services = new ServiceCollection();
        services.AddSqlSugar(new ConnectionConfig
        {
            ConnectionString = _database.ConnectionString,
            DbType = DbType.Sqlite,
            ConfigureExternalServices = new ConfigureExternalServices
            {
                EntityNameService = (type, entity) => entity.DbTableName = "Shop_" + type.Name
            }
        });
        // This repository is registered in a separate collection, so it uses the custom client and
        // not the test's shared provider.
        services.AddScoped<ICrudRepository<Product>, ProductRepository>();
        using var provider = services.BuildServiceProvider();
        var repository = provider.GetRequiredService<ICrudRepository<Product>>();

        await repository.InsertAsync(new Product { Title = "Apple" });

        Assert.Equal(1, await repository.CountAsync());
        // The default repository still reads the Product table and sees no row.
        Assert.Equal(0, await _repository.CountAsync());
    }

    [Fact]
    public async Task AddSqlSugar_GivesEachScopeItsOwnClient_AndDropsTheEntitySuffix()
    {
        using (var first = _services.CreateScope())
        using (var second = _services.CreateScope())
        {
            var client = first.ServiceProvider.GetRequiredService<ISqlSugarClient>();
            // The transaction is opened on the first scope's client, which that scope's repository
            // also uses.
            await client.Ado.BeginTranAsync();
            await first.ServiceProvider.GetRequiredService<ICrudRepository<Product>>().InsertAsync(new Product { Title = "Pending" });

            // Another request does not see a row that this one has not committed.
            Assert.Equal(0, await second.ServiceProvider.GetRequiredService<ICrudRepository<Product>>().CountAsync());
            // Rolling back removes Pending, so the count below sees only the row inserted after
            // it.
            await client.Ado.RollbackTranAsync();
        }

        // A class named ProductEntity maps to the Product table.
        await _services.GetRequiredService<ISqlSugarClient>().Insertable(new ProductEntity { Title = "Suffix" }).ExecuteCommandAsync();
        // One row means the rollback removed Pending and the ProductEntity row landed in Product.
        Assert.Equal(1, await _repository.CountAsync());
    }

    /// <summary>
    /// Exists only so that an entity class whose name ends in Entity can be inserted.
    /// </summary>
    public class ProductEntity : Product
    {
    }

    /// <summary>
    /// A to E priced 1 to 5; E is soft-deleted.
    /// </summary>
    private async Task SeedAsync()
    {
        await _repository.InsertBatchAsync(new[] { "A", "B", "C", "D", "E" }
            .Select((title, i) => new Product { Title = title, Price = i + 1 }));
        var e = (await _repository.GetFirstOrDefaultAsync(p => p.Title == "E"))!;
        // E is looked up by title rather than by a presumed id before it is soft-deleted.
        await _repository.SoftDeleteAsync(e.Id);
    }
}
