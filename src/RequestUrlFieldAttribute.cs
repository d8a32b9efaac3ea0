/*
 * Lets a property be tagged with a request-URL column by enum value. Field resolves it to the
 * matching RequestUrlFields descriptor on each read and yields null for unlisted values.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class RequestUrlFieldAttribute : EntityFieldReferenceAttribute
    {
        public RequestUrlFieldIndex FieldIndex { get; set; }

        public RequestUrlFieldAttribute(RequestUrlFieldIndex field)
        {
            FieldIndex = field;
        }

        public override iEntityField Field => FieldIndex switch
        {
            RequestUrlFieldIndex.Id => RequestUrlFields.Id,
            RequestUrlFieldIndex.Url => RequestUrlFields.Url,
            RequestUrlFieldIndex.DateCreated => RequestUrlFields.DateCreated,
            _ => null,
        };
    }
}
