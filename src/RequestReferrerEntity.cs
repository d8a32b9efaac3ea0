/*
 * Maps one row of the request-referrer table. It exposes id, URL text and creation time as typed
 * properties, which read and write the entity's values keyed by the matching RequestReferrerFields
 * descriptor.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    public class RequestReferrerEntity : EntityBase
    {
        public RequestReferrerEntity() : base(RequestReferrerFields.Table)
        {
        }

        public uint Id
        {
            get => GetValue<uint>(RequestReferrerFields.Id.Field);
            set => this[RequestReferrerFields.Id.Field] = value;
        }

        public string Url
        {
            get => GetValue<string>(RequestReferrerFields.Url.Field);
            set => this[RequestReferrerFields.Url.Field] = value;
        }

        public DateTime? DateCreated
        {
            get => GetValue<DateTime?>(RequestReferrerFields.DateCreated.Field);
            set => this[RequestReferrerFields.DateCreated.Field] = value;
        }

    }
}
