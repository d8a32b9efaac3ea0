/*
 * Maps one row of the user-agent table as typed properties, each reading and writing the entity's
 * values keyed by the matching UseragentFields descriptor. Besides the raw agent string, it holds
 * the browser family and version, the crawler, validated and mobile flags, and the creation and
 * modification times.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    public class UseragentEntity : EntityBase
    {
        public UseragentEntity() : base(UseragentFields.Table)
        {
        }

        public uint Id
        {
            get => GetValue<uint>(UseragentFields.Id.Field);
            set => this[UseragentFields.Id.Field] = value;
        }

        public string Useragent
        {
            get => GetValue<string>(UseragentFields.Useragent.Field);
            set => this[UseragentFields.Useragent.Field] = value;
        }

        /// <summary>
        /// BrowserFamily uses the nullable enum from QuaraNo.Cms.Common, so a row with no family
        /// stored reads back as null.
        /// </summary>
        public BrowserFamily? BrowserFamily
        {
            get => GetValue<BrowserFamily?>(UseragentFields.BrowserFamily.Field);
            set => this[UseragentFields.BrowserFamily.Field] = value;
        }

        public int? Version
        {
            get => GetValue<int?>(UseragentFields.Version.Field);
            set => this[UseragentFields.Version.Field] = value;
        }

        /// <summary>
        /// Crawler is nullable, and the overview queries treat null like false. An agent with no
        /// crawler flag set therefore still appears when crawlers are hidden.
        /// </summary>
        public bool? Crawler
        {
            get => GetValue<bool?>(UseragentFields.Crawler.Field);
            set => this[UseragentFields.Crawler.Field] = value;
        }

        public bool? Validated
        {
            get => GetValue<bool?>(UseragentFields.Validated.Field);
            set => this[UseragentFields.Validated.Field] = value;
        }

        public bool? IsMobile
        {
            get => GetValue<bool?>(UseragentFields.IsMobile.Field);
            set => this[UseragentFields.IsMobile.Field] = value;
        }

        public DateTime? DateCreated
        {
            get => GetValue<DateTime?>(UseragentFields.DateCreated.Field);
            set => this[UseragentFields.DateCreated.Field] = value;
        }

        public DateTime? DateModified
        {
            get => GetValue<DateTime?>(UseragentFields.DateModified.Field);
            set => this[UseragentFields.DateModified.Field] = value;
        }

    }
}
