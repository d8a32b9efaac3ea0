// Stand-in for the maker's QuaraNo.Orm.Entities.EntityProjector (no registry serves it): fills models from query rows.
namespace QuaraNo.Orm.Entities;

using System.Linq.Expressions;
using System.Reflection;

public class EntityProjector<T> where T : new()
{
    readonly List<(PropertyInfo Property, iEntityField Field, bool Key)> _map = new();

    public EntityProjector<T> Add<TValue>(Expression<Func<T, TValue>> property, iEntityField field)
    {
        _map.Add(((PropertyInfo)((MemberExpression)property.Body).Member, field, false));
        return this;
    }

    // Maps each property that names its field with an EntityFieldReferenceAttribute.
    public static EntityProjector<T> CreateFromModel()
    {
        var projector = new EntityProjector<T>();
        foreach (var property in typeof(T).GetProperties())
        {
            if (property.GetCustomAttribute<EntityFieldReferenceAttribute>() is { } reference)
                projector._map.Add((property, reference.Field, property.GetCustomAttribute<EntityProjectorAttribute>()?.Key ?? false));
        }
        return projector;
    }

    public IEnumerable<iEntityField> Fields() => _map.Select(m => m.Field);

    internal IEnumerable<iEntityField> KeyFields() => _map.Any(m => m.Key) ? _map.Where(m => m.Key).Select(m => m.Field) : Fields();

    public List<T> Merge(EntityHelper helper, Query query)
    {
        var columns = _map.Select(m => (m.Property, Index: query.Fields.FindIndex(f => f.Sql == m.Field.Sql))).ToList();
        return helper.Rows(query, query.Fields).Select(row =>
        {
            var item = new T();
            foreach (var (property, index) in columns) property.SetValue(item, EntityHelper.ToType(row[index], property.PropertyType));
            return item;
        }).ToList();
    }
}
