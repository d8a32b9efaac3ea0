/*
 * Maps one row of the request blacklist table: an IPv4 address stored as a string, with creation
 * and modification dates. Each property reads its column through GetValue and writes it through
 * the base indexer.
 */
namespace QuaraNo.Cms.RequestLogging;

using QuaraNo.Orm.Entities;

public class RequestBlacklistEntity : EntityBase
{
    public RequestBlacklistEntity() :
        base(RequestBlacklistFields.Table)
    {
    }

    public uint Id
    {
        get
        {
            return GetValue<uint>(RequestBlacklistFields.Id.Field);
        }
        set
        {
            this[RequestBlacklistFields.Id.Field] = value;
        }
    }

    /// <summary>
    /// Stored as text, unlike the integer IPv4 column of the request log.
    /// </summary>
    public string Ipv4
    {
        get
        {
            return GetValue<string>(RequestBlacklistFields.Ipv4.Field);
        }
        set
        {
            this[RequestBlacklistFields.Ipv4.Field] = value;
        }
    }

    public DateTime? DateCreated
    {
        get
        {
            return GetValue<DateTime?>(RequestBlacklistFields.DateCreated.Field);
        }
        set
        {
            this[RequestBlacklistFields.DateCreated.Field] = value;
        }
    }

    public DateTime? DateModified
    {
        get
        {
            return GetValue<DateTime?>(RequestBlacklistFields.DateModified.Field);
        }
        set
        {
            this[RequestBlacklistFields.DateModified.Field] = value;
        }
    }
}
