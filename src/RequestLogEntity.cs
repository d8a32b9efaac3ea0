/*
 * Maps one row of the request log table, one row per logged request, whose foreign keys point at
 * session, account, host, URL, referrer, domain and user-agent rows. Every property reads its
 * column through GetValue and writes it through the base indexer. All properties except Id are
 * nullable, so a row can be saved with only some values set. The request logger may insert a row
 * holding only DateRequest early to obtain its id, then fill in the rest when the request ends.
 */
namespace QuaraNo.Cms.RequestLogging
{
    using System;
    using QuaraNo.Common;
    using QuaraNo.Orm.Entities;

    public class RequestLogEntity : EntityBase
    {
        public RequestLogEntity() :
            base(RequestLogFields.Table)
        {
        }

        /// <summary>
        /// Either assigned from the in-memory id counter, cast from int, or set by the database on
        /// the first insert.
        /// </summary>
        public uint Id
        {
            get
            {
                return GetValue<uint>(RequestLogFields.Id.Field);
            }
            set
            {
                this[RequestLogFields.Id.Field] = value;
            }
        }

        /// <summary>
        /// Start of the request; DateRequestEnd is set when the log is saved, so the two together
        /// bound the request's duration.
        /// </summary>
        public DateTime? DateRequest
        {
            get
            {
                return GetValue<DateTime?>(RequestLogFields.DateRequest.Field);
            }
            set
            {
                this[RequestLogFields.DateRequest.Field] = value;
            }
        }

        public DateTime? DateRequestEnd
        {
            get
            {
                return GetValue<DateTime?>(RequestLogFields.DateRequestEnd.Field);
            }
            set
            {
                this[RequestLogFields.DateRequestEnd.Field] = value;
            }
        }

        public uint? FkSession
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkSession.Field);
            }
            set
            {
                this[RequestLogFields.FkSession.Field] = value;
            }
        }

        public uint? FkAccount
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkAccount.Field);
            }
            set
            {
                this[RequestLogFields.FkAccount.Field] = value;
            }
        }

        public uint? FkRequestHost
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkRequestHost.Field);
            }
            set
            {
                this[RequestLogFields.FkRequestHost.Field] = value;
            }
        }

        public uint? FkRequestUrl
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkRequestUrl.Field);
            }
            set
            {
                this[RequestLogFields.FkRequestUrl.Field] = value;
            }
        }

        /// <summary>
        /// Holds the id of the referrer row that the request logger stores.
        /// </summary>
        public uint? FkRequestUrlReferer
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkRequestUrlReferer.Field);
            }
            set
            {
                this[RequestLogFields.FkRequestUrlReferer.Field] = value;
            }
        }

        public uint? FkDomain
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkDomain.Field);
            }
            set
            {
                this[RequestLogFields.FkDomain.Field] = value;
            }
        }

        public uint? FkUseragent
        {
            get
            {
                return GetValue<uint?>(RequestLogFields.FkUseragent.Field);
            }
            set
            {
                this[RequestLogFields.FkUseragent.Field] = value;
            }
        }

        /// <summary>
        /// The response status code at save time; null when there is no HttpContext.
        /// </summary>
        public int? Statuscode
        {
            get
            {
                return GetValue<int?>(RequestLogFields.Statuscode.Field);
            }
            set
            {
                this[RequestLogFields.Statuscode.Field] = value;
            }
        }

        /// <summary>
        /// Converted from the request's method string by the request logger.
        /// </summary>
        public HttpMethod? Method
        {
            get
            {
                return GetValue<HttpMethod?>(RequestLogFields.Method.Field);
            }
            set
            {
                this[RequestLogFields.Method.Field] = value;
            }
        }

        public bool? AcceptsCookies
        {
            get
            {
                return GetValue<bool?>(RequestLogFields.AcceptsCookies.Field);
            }
            set
            {
                this[RequestLogFields.AcceptsCookies.Field] = value;
            }
        }

        public bool? Ajax
        {
            get
            {
                return GetValue<bool?>(RequestLogFields.Ajax.Field);
            }
            set
            {
                this[RequestLogFields.Ajax.Field] = value;
            }
        }

        public int? Upload
        {
            get
            {
                return GetValue<int?>(RequestLogFields.Upload.Field);
            }
            set
            {
                this[RequestLogFields.Upload.Field] = value;
            }
        }

        /// <summary>
        /// The client address converted to an int by ToInt32 and stored in the Ipv4 column; left
        /// unset for clients that are not on IPv4.
        /// </summary>
        public int? IPv4
        {
            get
            {
                return GetValue<int?>(RequestLogFields.Ipv4.Field);
            }
            set
            {
                this[RequestLogFields.Ipv4.Field] = value;
            }
        }

        /// <summary>
        /// Whether the remote address was found to be behind a proxy.
        /// </summary>
        public bool? BehindProxy
        {
            get
            {
                return GetValue<bool?>(RequestLogFields.BehindProxy.Field);
            }
            set
            {
                this[RequestLogFields.BehindProxy.Field] = value;
            }
        }
    }
}
