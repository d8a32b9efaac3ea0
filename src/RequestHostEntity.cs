/*
 * Maps one row of the request host table, which holds each distinct hostname once so that request
 * log rows can point at it by id.
 */
namespace QuaraNo.Cms.RequestLogging
{
    using System;
    using QuaraNo.Orm.Entities;

    public class RequestHostEntity : EntityBase
    {
        public RequestHostEntity() :
            base(RequestHostFields.Table)
        {
        }

        public uint Id
        {
            get
            {
                return GetValue<uint>(RequestHostFields.Id.Field);
            }
            set
            {
                this[RequestHostFields.Id.Field] = value;
            }
        }

        /// <summary>
        /// The request logger stores and looks up the Slim().Max form of the hostname, so that same
        /// form must be used to find an existing row.
        /// </summary>
        public string Hostname
        {
            get
            {
                return GetValue<string>(RequestHostFields.Hostname.Field);
            }
            set
            {
                this[RequestHostFields.Hostname.Field] = value;
            }
        }

        public DateTime? DateCreated
        {
            get
            {
                return GetValue<DateTime?>(RequestHostFields.DateCreated.Field);
            }
            set
            {
                this[RequestHostFields.DateCreated.Field] = value;
            }
        }
    }
}
