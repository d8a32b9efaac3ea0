/*
 * Lets a property be tagged with a request-referrer column by enum value. Field resolves that
 * value to the matching RequestReferrerFields descriptor on each read and yields null for any
 * value not listed.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class RequestReferrerFieldAttribute : EntityFieldReferenceAttribute
    {
        public RequestReferrerFieldIndex FieldIndex { get; set; }

        public RequestReferrerFieldAttribute(RequestReferrerFieldIndex field)
        {
            FieldIndex = field;
        }

        public override iEntityField Field => FieldIndex switch
        {
            RequestReferrerFieldIndex.Id => RequestReferrerFields.Id,
            RequestReferrerFieldIndex.Url => RequestReferrerFields.Url,
            RequestReferrerFieldIndex.DateCreated => RequestReferrerFields.DateCreated,
            _ => null,
        };
    }
}
