using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using NorriLix.Example;
using NorriLix.Server.Data.Repositories;
using NorriLix.Server.DependencyInjection.Extensions;
using SqlSugar;

namespace NorriLix.Server.Tests;

/// <summary>
/// 测试数据库
/// </summary>
/// <remarks>
/// A SQLite database file made for one test, with the example's schema, and the services that the
/// example app registers on it.
/// </remarks>
internal sealed class TestDatabase : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), $"norrilix-{Guid.NewGuid():N}.db");

    public TestDatabase()
    {
        ConnectionString = $"Data Source={_path}";
        CreateTable("Product");
    }

    public string ConnectionString { get; }

    /// <summary>
    /// Creates a table with the example's Product schema under the given name.
    /// </summary>
    public void CreateTable(string name)
    {
        Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")).Replace("Product", name));
    }

    private void Execute(string sql)
    {
        using var connection = new SqliteConnection(ConnectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Registers what the example app registers: AddNorriLixServer, the repository and the service.
    /// </summary>
    public ServiceProvider CreateServices(Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection().AddLogging();
        services.AddNorriLixServer(ConnectionString, DbType.Sqlite);
        services.AddScoped<ICrudRepository<Product>, ProductRepository>();
        services.AddScoped<ProductService>();
        configure?.Invoke(services);
        return services.BuildServiceProvider();
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        File.Delete(_path);
    }
}
