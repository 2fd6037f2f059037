/*
 * Tests the bulk insert service against a SQLite database made by TestDatabase, taking the service
 * and the Product repository from one DI scope. xUnit builds a new instance of the class for each
 * test, so every test gets its own database, scope and provider, and Dispose releases them in
 * reverse order of creation. Each test checks the count a bulk method returns and then the row
 * count in the Product table, including failing calls where a product with a null Title is
 * expected to be rejected by SQLite.
 */
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using NorriLix.Example;
using NorriLix.Server.Data.Repositories;
using NorriLix.Server.Services;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 批量插入服务测试
/// </summary>
/// <remarks>
/// BulkInsertService as AddNorriLixServer registers it.
/// </remarks>
public class BulkInsertServiceTests : IDisposable
{
    private readonly TestDatabase _database = new();
    private readonly ServiceProvider _services;
    private readonly IServiceScope _scope;
    private readonly IBulkInsertService _bulk;
    private readonly ICrudRepository<Product> _repository;

    public BulkInsertServiceTests()
    {
        _services = _database.CreateServices();
        _scope = _services.CreateScope();
        _bulk = _scope.ServiceProvider.GetRequiredService<IBulkInsertService>();
        _repository = _scope.ServiceProvider.GetRequiredService<ICrudRepository<Product>>();
    }

    public void Dispose()
    {
        _scope.Dispose();
        _services.Dispose();
        _database.Dispose();
    }

    [Fact]
    public async Task BulkInsertAsync_And_BulkInsertFastAsync_InsertEveryBatch()
    {
        // Five rows with batchSize 2 go in three batches (2, 2, 1), and the result is the total of
        // 5; an empty list gives 0.
        Assert.Equal(5, await _bulk.BulkInsertAsync(Products(5), batchSize: 2));
        Assert.Equal(3, await _bulk.BulkInsertFastAsync(Products(3), batchSize: 2));
        Assert.Equal(0, await _bulk.BulkInsertAsync(new List<Product>()));

        // 5 + 3 + 0 rows from the three calls above give 8.
        Assert.Equal(8, await _repository.CountAsync());
    }

    [Fact]
    public async Task BulkInsertFastAsync_WrapsAFailingBatch()
    {
        var products = Products(3);
        // With batchSize 2 the third product lands alone in the second batch, so the first batch
        // of two is written before the failure.
        products[2].Title = null!;

        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => _bulk.BulkInsertFastAsync(products, batchSize: 2));

        Assert.IsType<SqliteException>(error.InnerException);
        // The two rows of the first batch stay, so this method does not roll back earlier batches;
        // the SQLite error only reaches the caller wrapped in an InvalidOperationException.
        Assert.Equal(2, await _repository.CountAsync());
    }

    [Fact]
    public async Task BulkInsertToTableAsync_WritesToTheNamedTable()
    {
        _database.CreateTable("ProductArchive");

        Assert.Equal(3, await _bulk.BulkInsertToTableAsync(Products(3), "ProductArchive", batchSize: 2));

        // The repository counts only the Product table, so 0 there shows the three rows went to
        // ProductArchive.
        Assert.Equal(0, await _repository.CountAsync());
    }

    [Fact]
    public async Task BulkInsertOrUpdateAsync_UpdatesKnownKeysAndInsertsTheRest()
    {
        // InsertAsync returns the stored entity with its Id set, so the later call finds this key
        // in the table and updates the row instead of inserting it.
        var existing = await _repository.InsertAsync(new Product { Title = "Old" });
        existing.Title = "Renamed";

        var affected = await _bulk.BulkInsertOrUpdateAsync(new List<Product> { existing, new() { Title = "New" } });

        // One update plus one insert give 2, and the table then holds the renamed row and the new
        // one.
        Assert.Equal(2, affected);
        Assert.Equal("Renamed", (await _repository.GetByIdAsync(existing.Id)).Title);
        Assert.Equal(2, await _repository.CountAsync());
    }

    [Fact]
    public async Task BulkInsertWithTransactionAsync_CommitsOrRollsBackAllBatches()
    {
        Assert.Equal(3, await _bulk.BulkInsertWithTransactionAsync(Products(3), batchSize: 2));

        var failing = Products(3);
        failing[2].Title = null!;
        // This call lets the SqliteException through unwrapped, unlike BulkInsertFastAsync.
        await Assert.ThrowsAsync<SqliteException>(() => _bulk.BulkInsertWithTransactionAsync(failing, batchSize: 2));

        // The first batch of the failed call was rolled back with the second.
        Assert.Equal(3, await _repository.CountAsync());
    }

    private static List<Product> Products(int count)
    {
        // Titles run P1..Pn and prices 1..n, so every row passes the null check.
        return Enumerable.Range(1, count).Select(i => new Product { Title = $"P{i}", Price = i }).ToList();
    }
}
