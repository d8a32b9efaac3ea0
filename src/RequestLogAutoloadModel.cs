/*
 * Carries the request-log list options: an optional grouping choice plus a filter by day, status
 * code and whether crawlers are shown.
 */
using System;

namespace QuaraNo.Cms.RequestLogging
{
    public class RequestLogAutoloadModel : AutoloadModel<RequestLogAutoloadModel.RequestLogFilter>
    {
        public RequestLogGrouping? Grouping { get; set; }

        public class RequestLogFilter
        {
            public DateTime? DateRequest { get; set; }
            public QuaraNo.Common.HttpStatusCodes? StatusCode { get; set; }
            public bool? ShowCrawlers { get; set; }
        }

    }
}
