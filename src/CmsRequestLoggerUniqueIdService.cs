/*
 * Hands out request log ids from an in-memory counter, seeded with the highest id in the table
 * when constructed.
 */
namespace QuaraNo.Cms.RequestLogging;

using System.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

public class CmsRequestLoggerUniqueIdService
{
    private int _current;

    public CmsRequestLoggerUniqueIdService()
    {
        _current = GetCurrent();
    }

    /// <summary>
    /// An empty table gives 0, so the first id handed out is 1.
    /// </summary>
    public int GetCurrent()
    {
        using var helper = EntityHelper.Create();
        var data = helper.FetchListSingleField<int>(RequestLogFields.Id, new Query()
            .SetTable(RequestLogFields.Table)
            .AddOrder(RequestLogFields.Id, OrderByDirection.Desc)
            .AddLimit(1));

        return data.FirstOrDefault();
    }

    /// <summary>
    /// Interlocked.Increment keeps ids unique across threads within this instance.
    /// </summary>
    public int Next() => Interlocked.Increment(ref _current);
}
