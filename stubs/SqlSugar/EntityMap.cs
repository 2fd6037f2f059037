// Replacement for the SqlSugar ORM, which the package registry does not serve: only the members
// that NorriLix.Server calls, running on SQLite through Microsoft.Data.Sqlite.

using System.Reflection;

namespace SqlSugar;

/// <summary>
/// 实体与表的映射：表名、列和主键
/// </summary>
internal sealed class EntityMap
{
    private readonly Dictionary<string, EntityColumn> _byName;

    public EntityMap(Type type, ConnectionConfig config)
    {
        var info = new EntityInfo { DbTableName = type.Name };
        config.ConfigureExternalServices?.EntityNameService?.Invoke(type, info);
        TableName = info.DbTableName ?? type.Name;

        Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
            .Select(p => new EntityColumn(p, p.GetCustomAttribute<SugarColumn>(true) ?? new SugarColumn()))
            .Where(c => !c.Attribute.IsIgnore)
            .ToList();
        // Only the first IsPrimaryKey property becomes the key, whereas SqlSugar accepts several
        // key columns.
        Key = Columns.FirstOrDefault(c => c.Attribute.IsPrimaryKey);
        _byName = Columns.ToDictionary(c => c.Property.Name, StringComparer.OrdinalIgnoreCase);
    }

    public string TableName { get; }

    public List<EntityColumn> Columns { get; }

    public EntityColumn? Key { get; }

    public EntityColumn RequireKey()
    {
        return Key ?? throw new InvalidOperationException($"{TableName} has no [SugarColumn(IsPrimaryKey = true)] property.");
    }

    public EntityColumn? Find(string name)
    {
        return _byName.GetValueOrDefault(name);
    }

    public static string Quote(string name)
    {
        return "\"" + name.Replace("\"", "\"\"") + "\"";
    }
}

/// <summary>
/// 映射到列的属性
/// </summary>
internal sealed class EntityColumn
{
    public EntityColumn(PropertyInfo property, SugarColumn attribute)
    {
        Property = property;
        Attribute = attribute;
    }

    public PropertyInfo Property { get; }

    public SugarColumn Attribute { get; }

    /// <summary>
    /// The column name is always the property name; SqlSugar would use a ColumnName set on
    /// SugarColumn.
    /// </summary>
    public string Name => EntityMap.Quote(Property.Name);
}
