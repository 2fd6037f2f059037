/*
 * Runs the example app in memory through WebApplicationFactory, pointed at a per-test database,
 * and drives the product API with HttpClient. Tests build JSON bodies from anonymous objects. A
 * shared SendAsync helper returns the status code with the parsed JSON envelope, which holds
 * success, code, message and data. Rows are created through the API first, so their ids count up
 * from 1 in creation order, and later requests address them by those ids. Soft delete, paging,
 * filtering, batch reporting and status codes are checked against values traced from those rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace NorriLix.Server.Tests;

/// <summary>
/// 示例应用接口测试
/// </summary>
/// <remarks>
/// The CRUD jobs over HTTP, through the example app's host on a database made for each test.
/// </remarks>
public class ExampleApiTests : IDisposable
{
    /// <summary>
    /// Created per test instance, so each test's app host works on an empty database.
    /// </summary>
    private readonly TestDatabase _database = new();
    private readonly WebApplicationFactory<Program> _factory;
    private readonly HttpClient _client;

    public ExampleApiTests()
    {
        // UseSetting overrides the app's Default connection string, pointing the hosted app at
        // this test's database.
        _factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(builder => builder.UseSetting("ConnectionStrings:Default", _database.ConnectionString));
        _client = _factory.CreateClient();
    }

    public void Dispose()
    {
        // The client and factory are disposed before the database they use.
        _client.Dispose();
        _factory.Dispose();
        _database.Dispose();
    }

    [Fact]
    public async Task Create_TakesTenantFromHeader()
    {
        var request = new HttpRequestMessage(HttpMethod.Post, "/api/Products")
        {
            Content = JsonContent.Create(new { title = "Apple", price = 12.5m })
        };
        // The tenant comes from this header; the body carries none.
        request.Headers.Add("X-Tenant-Id", "7");

        var (status, body) = await SendAsync(request);

        Assert.Equal(HttpStatusCode.OK, status);
        Assert.True((bool)body["success"]!);
        // The id is assigned by the database, so the test only checks that it is positive.
        Assert.True((long)body["data"]!["id"]! > 0);
        Assert.Equal(7, (long)body["data"]!["tenantId"]!);
        // The decimal price makes the round trip through JSON unchanged.
        Assert.Equal(12.5m, (decimal)body["data"]!["price"]!);
    }

    [Fact]
    public async Task Create_WithEmptyRequiredField_Returns400FromModelValidationFilter()
    {
        // An empty title fails model validation before the controller runs. The error still uses
        // the same envelope, with code 400.
        var (status, body) = await SendAsync(HttpMethod.Post, "/api/Products", new { title = "", price = 1 });

        Assert.Equal(HttpStatusCode.BadRequest, status);
        Assert.False((bool)body["success"]!);
        Assert.Equal(400, (int)body["code"]!);
        Assert.StartsWith("参数验证失败", (string)body["message"]!);
    }

    [Fact]
    public async Task GetById_ReturnsRecord_And404ForMissingOrSoftDeleted()
    {
        var id = await CreateAsync("Apple", 1);
        var deletedId = await CreateAsync("Pear", 2);
        // DELETE on one id soft-deletes the row; the row still counts with includeDeleted in a
        // later test.
        await SendAsync(HttpMethod.Delete, $"/api/Products/{deletedId}");

        var (status, body) = await SendAsync(HttpMethod.Get, $"/api/Products/{id}");
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("Apple", (string)body["data"]!["title"]!);

        // A missing id and a soft-deleted id give the same 404.
        Assert.Equal(HttpStatusCode.NotFound, (await SendAsync(HttpMethod.Get, "/api/Products/999")).Status);
        var (deletedStatus, deletedBody) = await SendAsync(HttpMethod.Get, $"/api/Products/{deletedId}");
        Assert.Equal(HttpStatusCode.NotFound, deletedStatus);
        Assert.Equal(404, (int)deletedBody["code"]!);
    }

    [Fact]
    public async Task PagedList_And_List_LeaveOutSoftDeleted()
    {
        foreach (var title in new[] { "A", "B", "C", "D" })
        {
            await CreateAsync(title, 1);
        }
        // The fourth row created is D, so D is the one deleted.
        await SendAsync(HttpMethod.Delete, "/api/Products/4");

        var (_, paged) = await SendAsync(HttpMethod.Get, "/api/Products?pageIndex=2&pageSize=2");
        // A, B and C are live. With page size 2, page 2 holds only C, and totalCount is all 3.
        Assert.Equal(3, (int)paged["data"]!["totalCount"]!);
        Assert.Equal(2, (int)paged["data"]!["pageIndex"]!);
        Assert.Equal(new[] { "C" }, Titles(paged["data"]!["items"]!));

        var (_, list) = await SendAsync(HttpMethod.Get, "/api/Products/list");
        // The list endpoint takes no paging and leaves out the deleted D.
        Assert.Equal(new[] { "A", "B", "C" }, Titles(list["data"]!));
    }

    [Fact]
    public async Task AdvancedQuery_AppliesFiltersSortsDeletedFlagAndPaging()
    {
        await CreateAsync("Apple", 12.5m);
        await CreateAsync("Banana", 3);
        await CreateAsync("Cherry", 30);
        await CreateAsync("Damson", 8);
        // Id 4 is Damson, so it drops out of the filtered queries below unless deleted rows are
        // asked for.
        await SendAsync(HttpMethod.Delete, "/api/Products/4");

        // Comparison and text filters, each with its own parameter.
        Assert.Equal(new[] { "Apple" }, await QueryTitlesAsync(new
        {
            filters = new object[]
            {
                new { field = "Price", @operator = 2, value = 5 },
                new { field = "Price", @operator = 4, value = 20 },
                new { field = "Title", @operator = 6, value = "pp" }
            }
        }));
        // Of the live titles, only Banana starts with "Ba".
        Assert.Equal(new[] { "Banana" }, await QueryTitlesAsync(new { filters = new[] { new { field = "Title", @operator = 8, value = "Ba" } } }));

        // In and NotIn take a JSON array.
        Assert.Equal(new[] { "Apple", "Cherry" }, await QueryTitlesAsync(new
        {
            filters = new[] { new { field = "Id", @operator = 10, value = new[] { 1, 3, 4 } } },
            sorts = new[] { new { field = "Id", direction = 0 } }
        }));
        // Damson is deleted anyway; taking out Cherry leaves Apple and Banana in id order.
        Assert.Equal(new[] { "Apple", "Banana" }, await QueryTitlesAsync(new
        {
            filters = new[] { new { field = "Title", @operator = 11, value = new[] { "Cherry", "Damson" } } },
            sorts = new[] { new { field = "Id", direction = 0 } }
        }));

        // Sorts in list order; IncludeDeleted brings back the deleted row; paging keeps the total.
        var (_, body) = await SendAsync(HttpMethod.Post, "/api/Products/advanced-query", new
        {
            includeDeleted = true,
            pageIndex = 1,
            pageSize = 3,
            sorts = new[] { new { field = "Price", direction = 1 } }
        });
        // All four rows count, Damson included. By price the order is Cherry 30, Apple 12.5,
        // Damson 8, Banana 3, so the first page of three stops before Banana.
        Assert.Equal(4, (int)body["data"]!["totalCount"]!);
        Assert.Equal(new[] { "Cherry", "Apple", "Damson" }, Titles(body["data"]!["items"]!));
    }

    [Fact]
    public async Task Update_ChangesRecord_AndMissingIdFails()
    {
        var id = await CreateAsync("Apple", 1);

        var (status, body) = await SendAsync(HttpMethod.Put, $"/api/Products/{id}", new { title = "Apple2", price = 2 });
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Equal("Apple2", (string)body["data"]!["title"]!);
        // updateTime is set only by an update, so its presence shows the update ran.
        Assert.NotNull(body["data"]!["updateTime"]);

        // The service throws for a missing id; the controller answers it as a failed update.
        var (missingStatus, missingBody) = await SendAsync(HttpMethod.Put, "/api/Products/999", new { title = "X", price = 2 });
        // The error is returned as 500 with success false, not as 404.
        Assert.Equal(HttpStatusCode.InternalServerError, missingStatus);
        Assert.False((bool)missingBody["success"]!);
    }

    [Fact]
    public async Task BatchCreate_And_BatchUpdate_ReportEachItem()
    {
        var (_, created) = await SendAsync(HttpMethod.Post, "/api/Products/batch", new
        {
            items = new[] { new { title = "A", price = 1 }, new { title = "B", price = 2 } }
        });
        // The two created rows get ids 1 and 2, which the update below relies on.
        Assert.Equal(2, (int)created["data"]!["successCount"]!);

        var (_, updated) = await SendAsync(HttpMethod.Put, "/api/Products/batch", new
        {
            items = new object[]
            {
                new { id = 2, data = new { title = "B2", price = 5 } },
                new { id = 999, data = new { title = "X", price = 1 } }
            }
        });
        // Id 999 fails at position 1 while id 2 succeeds.
        Assert.Equal(1, (int)updated["data"]!["successCount"]!);
        Assert.Equal(1, (int)updated["data"]!["errors"]!.AsArray().Single()!["index"]!);

        var (_, record) = await SendAsync(HttpMethod.Get, "/api/Products/2");
        // A fresh read confirms the batch update was stored, not only reported.
        Assert.Equal("B2", (string)record["data"]!["title"]!);
    }

    [Fact]
    public async Task Delete_SoftDeletes_AndMissingIdIs404()
    {
        var id = await CreateAsync("Apple", 1);

        Assert.Equal(HttpStatusCode.OK, (await SendAsync(HttpMethod.Delete, $"/api/Products/{id}")).Status);
        Assert.Equal(HttpStatusCode.NotFound, (await SendAsync(HttpMethod.Delete, "/api/Products/999")).Status);

        var (_, count) = await SendAsync(HttpMethod.Get, "/api/Products/count?includeDeleted=true");
        // includeDeleted still counts the soft-deleted row, so the single delete kept it in the
        // table.
        Assert.Equal(1, (int)count["data"]!);
    }

    [Fact]
    public async Task BatchDelete_SoftAndPhysical_ReportMissingIdAtItsPosition()
    {
        // A, B and C get ids 1, 2 and 3.
        foreach (var title in new[] { "A", "B", "C" })
        {
            await CreateAsync(title, 1);
        }

        // Soft-deletes A; the missing 999 is reported at position 1.
        var (_, soft) = await SendAsync(HttpMethod.Delete, "/api/Products/batch", new { ids = new[] { 1, 999 }, softDelete = true });
        Assert.Equal(1, (int)soft["data"]!["successCount"]!);
        Assert.Equal(1, (int)soft["data"]!["errors"]!.AsArray().Single()!["index"]!);

        // Physically removes B; the missing 888 is reported at position 0.
        var (_, physical) = await SendAsync(HttpMethod.Delete, "/api/Products/batch", new { ids = new[] { 888, 2 }, softDelete = false });
        Assert.Equal(1, (int)physical["data"]!["successCount"]!);
        Assert.Equal(0, (int)physical["data"]!["errors"]!.AsArray().Single()!["index"]!);

        // Counts without and with IncludeDeleted: C is live, A is soft-deleted, B is gone.
        Assert.Equal(1, (int)(await SendAsync(HttpMethod.Get, "/api/Products/count")).Body["data"]!);
        Assert.Equal(2, (int)(await SendAsync(HttpMethod.Get, "/api/Products/count?includeDeleted=true")).Body["data"]!);
    }

    [Fact]
    public async Task Head_TellsWhetherRecordExists()
    {
        var id = await CreateAsync("Apple", 1);

        // HEAD responses have no body, so these calls go to the client directly; SendAsync would
        // try to parse an empty body.
        Assert.Equal(HttpStatusCode.OK, (await _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, $"/api/Products/{id}"))).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await _client.SendAsync(new HttpRequestMessage(HttpMethod.Head, "/api/Products/999"))).StatusCode);
    }

    private async Task<long> CreateAsync(string title, decimal price)
    {
        var (_, body) = await SendAsync(HttpMethod.Post, "/api/Products", new { title, price });
        // The new id lets a test address the row later.
        return (long)body["data"]!["id"]!;
    }

    private async Task<string[]> QueryTitlesAsync(object query)
    {
        var (_, body) = await SendAsync(HttpMethod.Post, "/api/Products/advanced-query", query);
        // Goes through the advanced-query endpoint and returns the titles of the page items, in
        // response order.
        return Titles(body["data"]!["items"]!);
    }

    private static string[] Titles(JsonNode items)
    {
        // Keeps the server's order, so assertions check ordering as well as membership.
        return items.AsArray().Select(item => (string)item!["title"]!).ToArray();
    }

    private Task<(HttpStatusCode Status, JsonNode Body)> SendAsync(HttpMethod method, string path, object? body = null)
    {
        // A null body sends a request with no content, which the GET, DELETE and HEAD-less calls
        // use.
        return SendAsync(new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) });
    }

    private async Task<(HttpStatusCode Status, JsonNode Body)> SendAsync(HttpRequestMessage request)
    {
        var response = await _client.SendAsync(request);
        // Every response is parsed as JSON, so this helper suits only endpoints that reply with
        // the envelope.
        return (response.StatusCode, JsonNode.Parse(await response.Content.ReadAsStringAsync())!);
    }
}
