/*
 * Hosts the example web API on SQLite. It registers the library's services against the "Default"
 * connection string, the product repository and service, and controllers with an exception filter
 * and a validation filter. After the app is built it runs schema.sql on that database, then
 * requests pass the logging middleware, then the tenant middleware, and then reach the
 * controllers, in that order.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using NorriLix.Example;
using NorriLix.Server.Data.Repositories;
using NorriLix.Server.DependencyInjection.Extensions;
using NorriLix.Server.WebApi.Filters;
using NorriLix.Server.WebApi.Middleware;
using SqlSugar;

var builder = WebApplication.CreateBuilder(args);
var connectionString = builder.Configuration.GetConnectionString("Default")!;

builder.Services.AddNorriLixServer(connectionString, DbType.Sqlite);
// ProductService asks for ICrudRepository<Product>, so the repository is registered under that
// interface rather than as its own type.
builder.Services.AddScoped<ICrudRepository<Product>, ProductRepository>();
builder.Services.AddScoped<ProductService>();
builder.Services.AddControllers(options =>
{
    options.Filters.Add<GlobalExceptionFilter>();
    options.Filters.Add<ModelValidationFilter>();
});
// The library's ModelValidationFilter, not the framework's built-in filter, answers an invalid model.
builder.Services.Configure<ApiBehaviorOptions>(options => options.SuppressModelStateInvalidFilter = true);

var app = builder.Build();

// Creates the table from the schema file shipped beside the app.
using (var connection = new SqliteConnection(connectionString))
{
    connection.Open();
    using var command = connection.CreateCommand();
    // The whole file runs as one command on every start, so schema.sql must sit in the content
    // root and must succeed when the tables already exist.
    command.CommandText = File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "schema.sql"));
    command.ExecuteNonQuery();
}

app.UseMiddleware<RequestLoggingMiddleware>();
app.UseMiddleware<TenantMiddleware>();
app.MapControllers();

app.Run();

/// <summary>
/// 程序入口（供测试宿主引用）
/// </summary>
public partial class Program;
