/*
 * Maps one row of the request-URL table. It exposes id, URL text and creation time as typed
 * properties, which read and write the entity's values keyed by the matching RequestUrlFields
 * descriptor.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    public class RequestUrlEntity : EntityBase
    {
        public RequestUrlEntity() : base(RequestUrlFields.Table)
        {
        }

        public uint Id
        {
            get => GetValue<uint>(RequestUrlFields.Id.Field);
            set => this[RequestUrlFields.Id.Field] = value;
        }

        public string Url
        {
            get => GetValue<string>(RequestUrlFields.Url.Field);
            set => this[RequestUrlFields.Url.Field] = value;
        }

        public DateTime? DateCreated
        {
            get => GetValue<DateTime?>(RequestUrlFields.DateCreated.Field);
            set => this[RequestUrlFields.DateCreated.Field] = value;
        }

    }
}
