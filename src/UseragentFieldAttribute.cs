/*
 * Lets a property be tagged with a user-agent column by enum value, resolving that value to the
 * matching UseragentFields descriptor when Field is read.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class UseragentFieldAttribute : EntityFieldReferenceAttribute
    {
        public UseragentFieldIndex FieldIndex { get; set; }

        public UseragentFieldAttribute(UseragentFieldIndex field)
        {
            FieldIndex = field;
        }

        /// <summary>
        /// The mapping runs again from the current FieldIndex on every read. Any index outside the
        /// nine listed cases yields null.
        /// </summary>
        public override iEntityField Field => FieldIndex switch
        {
            UseragentFieldIndex.Id => UseragentFields.Id,
            UseragentFieldIndex.Useragent => UseragentFields.Useragent,
            UseragentFieldIndex.BrowserFamily => UseragentFields.BrowserFamily,
            UseragentFieldIndex.Version => UseragentFields.Version,
            UseragentFieldIndex.Crawler => UseragentFields.Crawler,
            UseragentFieldIndex.Validated => UseragentFields.Validated,
            UseragentFieldIndex.IsMobile => UseragentFields.IsMobile,
            UseragentFieldIndex.DateCreated => UseragentFields.DateCreated,
            UseragentFieldIndex.DateModified => UseragentFields.DateModified,
            _ => null,
        };
    }
}
