// Stand-in for the maker's QuaraNo.Orm.Conditions (no registry serves it): a parameterised SQL condition.
namespace QuaraNo.Orm.Conditions;

public class Condition
{
    static long _parameterCount;

    internal string Sql { get; }
    internal IReadOnlyList<KeyValuePair<string, object>> Parameters { get; }

    internal Condition(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
    {
        Sql = sql;
        Parameters = parameters.ToList();
    }

    internal static Condition Compare(string field, string comparison, object value)
    {
        if (value is null) return new($"{field} IS {(comparison == "=" ? "" : "NOT ")}NULL", []);
        var name = "@p" + Interlocked.Increment(ref _parameterCount);
        return new($"{field} {comparison} {name}", [new(name, value)]);
    }

    public static Condition operator |(Condition left, Condition right) => new($"({left.Sql} OR {right.Sql})", left.Parameters.Concat(right.Parameters));

    public static Condition operator &(Condition left, Condition right) => new($"({left.Sql} AND {right.Sql})", left.Parameters.Concat(right.Parameters));
}
