/*
 * Lets a property be tagged with a request-log column by enum value, and resolves that value to
 * the matching RequestLogFields descriptor when the ORM reads Field. The constructor only stores
 * the enum, and the lookup runs again on every read of Field, so changing FieldIndex later changes
 * the result.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class RequestLogFieldAttribute : EntityFieldReferenceAttribute
    {
        public RequestLogFieldIndex FieldIndex { get; set; }

        public RequestLogFieldAttribute(RequestLogFieldIndex field)
        {
            FieldIndex = field;
        }

        /// <summary>
        /// Each listed index maps onto the static field of the same name. Any value not listed,
        /// such as an integer cast outside the enum, yields null, so callers must handle a missing
        /// field.
        /// </summary>
        public override iEntityField Field => FieldIndex switch
        {
            RequestLogFieldIndex.Id => RequestLogFields.Id,
            RequestLogFieldIndex.DateRequest => RequestLogFields.DateRequest,
            RequestLogFieldIndex.DateRequestEnd => RequestLogFields.DateRequestEnd,
            RequestLogFieldIndex.FkSession => RequestLogFields.FkSession,
            RequestLogFieldIndex.FkAccount => RequestLogFields.FkAccount,
            RequestLogFieldIndex.FkRequestHost => RequestLogFields.FkRequestHost,
            RequestLogFieldIndex.FkRequestUrl => RequestLogFields.FkRequestUrl,
            RequestLogFieldIndex.FkRequestUrlReferer => RequestLogFields.FkRequestUrlReferer,
            RequestLogFieldIndex.FkUseragent => RequestLogFields.FkUseragent,
            RequestLogFieldIndex.Statuscode => RequestLogFields.Statuscode,
            RequestLogFieldIndex.Method => RequestLogFields.Method,
            RequestLogFieldIndex.Ajax => RequestLogFields.Ajax,
            RequestLogFieldIndex.AcceptsCookies => RequestLogFields.AcceptsCookies,
            RequestLogFieldIndex.Upload => RequestLogFields.Upload,
            RequestLogFieldIndex.Ipv4 => RequestLogFields.Ipv4,
            RequestLogFieldIndex.FkDomain => RequestLogFields.FkDomain,
            RequestLogFieldIndex.BehindProxy => RequestLogFields.BehindProxy,
            _ => null,
        };
    }
}
