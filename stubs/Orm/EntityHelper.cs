// Stand-in for the maker's QuaraNo.Orm.Entities.EntityHelper (no registry serves it): reads and writes a SQLite database.
namespace QuaraNo.Orm.Entities;

using System.Globalization;
using Microsoft.Data.Sqlite;
using QuaraNo.Orm.Conditions;

public class EntityProvider
{
    public string ConnectionString { get; set; }
    public EntityProviderFeatures Features { get; set; } = new();
}

public class EntityProviderFeatures
{
    public bool PrimaryKeyUpdateAllowed { get; set; } = true;
}

public class EntityHelper : IDisposable
{
    // Set by the host from its configuration.
    public static EntityProvider DefaultProvider { get; set; } = new();

    readonly SqliteConnection _connection;
    SqliteTransaction _transaction;

    EntityHelper(EntityProvider provider)
    {
        Provider = provider;
        _connection = new SqliteConnection(provider.ConnectionString);
        _connection.Open();
    }

    public EntityProvider Provider { get; }
    public QueryCommandTimeout CommandTimeout { get; set; } = QueryCommandTimeout.Short;

    public static EntityHelper Create() => new(DefaultProvider);

    public void Transaction() => _transaction = _connection.BeginTransaction();

    public void Commit()
    {
        _transaction.Commit();
        _transaction = null;
    }

    public T FetchEntity<T>(Condition condition) where T : EntityBase, new()
    {
        var entity = new T();
        var query = new Query().SetTable(entity.Table).AddCondition(condition).AddLimit(1);
        using var reader = Command(query.ToSelect([]), query.Condition.Parameters).ExecuteReader();
        if (!reader.Read()) return null;
        for (var i = 0; i < reader.FieldCount; i++) entity.Values[reader.GetName(i)] = reader.GetValue(i);
        entity.IsNew = false;
        return entity;
    }

    public List<T> FetchListSingleField<T>(iEntityField field, Query query) =>
        Rows(query, [field]).Select(row => ToType(row[0], typeof(T)) is T value ? value : default).ToList();

    // Inserts a new entity (reading back a generated id), or updates a stored one by its primary key.
    public void Save(EntityBase entity)
    {
        var key = EntityBase.PrimaryKeys[entity.Table];
        var fields = entity.Changed.ToList();
        var parameters = fields.Select((field, i) => new KeyValuePair<string, object>("@v" + i, entity.Values[field])).ToList();
        string sql;
        if (entity.IsNew)
        {
            sql = $"INSERT INTO {entity.Table} ({string.Join(", ", fields)}) VALUES ({string.Join(", ", parameters.Select(p => p.Key))}); SELECT last_insert_rowid()";
        }
        else
        {
            sql = $"UPDATE {entity.Table} SET {string.Join(", ", fields.Select((field, i) => $"{field} = @v{i}"))} WHERE {key} = @key";
            parameters.Add(new("@key", entity.Values[key]));
        }
        var id = Command(sql, parameters).ExecuteScalar();
        if (entity.IsNew && !entity.Values.ContainsKey(key)) entity.Values[key] = id;
        entity.IsNew = false;
        entity.Changed.Clear();
    }

    public void DeleteEntities<T>(Query query) where T : EntityBase => Command(query.ToDelete(), query.Condition?.Parameters ?? []).ExecuteNonQuery();

    public void Dispose()
    {
        _transaction?.Dispose();
        _connection.Dispose();
    }

    internal void Execute(string sql) => Command(sql, []).ExecuteNonQuery();

    internal IEnumerable<object[]> Rows(Query query, IEnumerable<iEntityField> fields)
    {
        using var reader = Command(query.ToSelect(fields), query.Condition?.Parameters ?? []).ExecuteReader();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            yield return row;
        }
    }

    SqliteCommand Command(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
    {
        var command = _connection.CreateCommand();
        command.CommandText = sql;
        command.Transaction = _transaction;
        command.CommandTimeout = (int)CommandTimeout;
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value is Enum ? System.Convert.ToInt64(value) : value ?? DBNull.Value);
        return command;
    }

    // Turns a value as SQLite gives it back into the type asked for.
    internal static object ToType(object value, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (value is null or DBNull) return null;
        if (type.IsInstanceOfType(value)) return value;
        if (type.IsEnum) return Enum.ToObject(type, value);
        if (type == typeof(DateTime)) return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
