// Stand-in for the maker's QuaraNo.Orm (no registry serves it): builds SQLite queries.
namespace QuaraNo.Orm;

using QuaraNo.Orm.Conditions;
using QuaraNo.Orm.Entities;

public enum JoinType { Left }

public enum OrderByDirection { Asc, Desc }

public enum QueryCommandTimeout { Short = 30, Medium = 120 }

public class Query
{
    string _table;
    int? _limit;
    int _offset;
    readonly List<string> _joins = new(), _groups = new(), _orders = new();
    internal readonly List<iEntityField> Fields = new();
    internal Condition Condition { get; private set; }

    public Query SetTable(string table) { _table = table; return this; }

    public Query AddCondition(Condition condition) { Condition = Condition is null ? condition : Condition & condition; return this; }

    public Query AddJoin(EntityRelation relation, JoinType type)
    {
        _joins.Add($" {type.ToString().ToUpperInvariant()} JOIN {relation.To.Table} ON {relation.From.Sql} = {relation.To.Sql}");
        return this;
    }

    public Query AddOrder(iEntityField field, OrderByDirection direction) { _orders.Add($"{field.Sql} {direction.ToString().ToUpperInvariant()}"); return this; }

    public Query AddGroup(iEntityField field) { if (!_groups.Contains(field.Sql)) _groups.Add(field.Sql); return this; }

    public Query AddField(IEnumerable<iEntityField> fields)
    {
        foreach (var field in fields.Where(f => !Fields.Any(known => known.Sql == f.Sql))) Fields.Add(field);
        return this;
    }

    // Selects the projector's fields, grouped by its key fields, or by all of them where it has none.
    public Query AddGroupingAndFields<T>(EntityProjector<T> projector) where T : new()
    {
        AddField(projector.Fields());
        foreach (var field in projector.KeyFields()) AddGroup(field);
        return this;
    }

    public Query AddLimit(int limit, int offset = 0) { _limit = limit; _offset = offset; return this; }

    string Where => Condition is null ? "" : " WHERE " + Condition.Sql;

    internal string ToSelect(IEnumerable<iEntityField> fields) =>
        $"SELECT {(fields.Any() ? string.Join(", ", fields.Select(f => f.Sql)) : "*")} FROM {_table}{string.Concat(_joins)}{Where}"
        + (_groups.Count > 0 ? " GROUP BY " + string.Join(", ", _groups) : "")
        + (_orders.Count > 0 ? " ORDER BY " + string.Join(", ", _orders) : "")
        + (_limit is null ? "" : $" LIMIT {_limit} OFFSET {_offset}");

    internal string ToDelete() => $"DELETE FROM {_table}{Where}";
}
