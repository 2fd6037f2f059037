// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlSugar;

/// <summary>
/// 数据库访问：事务与语句执行
/// </summary>
public class AdoProvider
{
    private readonly string _connectionString;
    private readonly AopProvider _aop;
    private SqliteConnection? _transactionConnection;
    private SqliteTransaction? _transaction;

    internal AdoProvider(string connectionString, AopProvider aop)
    {
        _connectionString = connectionString;
        _aop = aop;
    }

    /// <summary>
    /// 开始事务；事务的连接保留到提交或回滚
    /// </summary>
    public async Task BeginTranAsync()
    {
        if (_transaction != null)
        {
            throw new InvalidOperationException("A transaction is already open on this client.");
        }

        var connection = new SqliteConnection(_connectionString);
        await connection.OpenAsync();
        _transaction = (SqliteTransaction)await connection.BeginTransactionAsync();
        _transactionConnection = connection;
    }

    /// <summary>
    /// 提交事务
    /// </summary>
    public async Task CommitTranAsync()
    {
        await RequireTransaction().CommitAsync();
        await EndTransactionAsync();
    }

    /// <summary>
    /// 回滚事务
    /// </summary>
    public async Task RollbackTranAsync()
    {
        await RequireTransaction().RollbackAsync();
        await EndTransactionAsync();
    }

    internal Task<int> ExecuteCommandAsync(string sql, List<SugarParameter> parameters)
    {
        return RunAsync(sql, parameters, command => command.ExecuteNonQueryAsync());
    }

    internal Task<object?> GetScalarAsync(string sql, List<SugarParameter> parameters)
    {
        return RunAsync(sql, parameters, command => command.ExecuteScalarAsync());
    }

    internal Task<List<T>> QueryAsync<T>(string sql, List<SugarParameter> parameters, EntityMap map) where T : class, new()
    {
        return RunAsync(sql, parameters, async command =>
        {
            var rows = new List<T>();
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                var row = new T();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    var column = map.Find(reader.GetName(i));
                    if (column != null && !reader.IsDBNull(i))
                    {
                        column.Property.SetValue(row, ReadValue(reader, i, column.Property.PropertyType));
                    }
                }
                rows.Add(row);
            }
            return rows;
        });
    }

    private async Task<TResult> RunAsync<TResult>(string sql, List<SugarParameter> parameters, Func<SqliteCommand, Task<TResult>> run)
    {
        _aop.OnLogExecuting?.Invoke(sql, parameters.ToArray());

        // Outside a transaction every statement opens and closes its own connection.
        var connection = _transactionConnection;
        // IsAutoCloseConnection is never read here: SqlSugar keeps its connection open between
        // calls when that flag is false, while here a connection outside a transaction lasts one
        // statement whatever the flag says.
        var ownsConnection = connection == null;
        if (connection == null)
        {
            connection = new SqliteConnection(_connectionString);
            await connection.OpenAsync();
        }

        try
        {
            await using var command = connection.CreateCommand();
            command.CommandText = sql;
            command.Transaction = _transaction;
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.ParameterName, ToDbValue(parameter.Value));
            }
            return await run(command);
        }
        finally
        {
            if (ownsConnection)
            {
                await connection.DisposeAsync();
            }
        }
    }

    private SqliteTransaction RequireTransaction()
    {
        return _transaction ?? throw new InvalidOperationException("No transaction is open on this client.");
    }

    private async Task EndTransactionAsync()
    {
        await _transaction!.DisposeAsync();
        await _transactionConnection!.DisposeAsync();
        _transaction = null;
        _transactionConnection = null;
    }

    private static object ToDbValue(object? value)
    {
        return value switch
        {
            null => DBNull.Value,
            Enum e => Convert.ToInt64(e, CultureInfo.InvariantCulture),
            _ => value
        };
    }

    private static object? ReadValue(SqliteDataReader reader, int ordinal, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (target == typeof(string)) return reader.GetString(ordinal);
        if (target == typeof(bool)) return reader.GetBoolean(ordinal);
        if (target == typeof(DateTime)) return reader.GetDateTime(ordinal);
        if (target == typeof(DateTimeOffset)) return reader.GetDateTimeOffset(ordinal);
        if (target == typeof(decimal)) return reader.GetDecimal(ordinal);
        if (target == typeof(Guid)) return reader.GetGuid(ordinal);
        if (target.IsEnum) return Enum.ToObject(target, reader.GetInt64(ordinal));
        return Convert.ChangeType(reader.GetValue(ordinal), target, CultureInfo.InvariantCulture);
    }
}
