/*
 * Runs the request-log overview query for a list screen. RequestOverview joins the log to its user
 * agent, URLs, host, domain and account, narrows the rows by the model's filter, and passes the
 * query and the shared entity helper to one of two virtual builders picked by the grouping. Each
 * builder adds projection, ordering and paging, then returns merged view models.
 */
using System.Collections.Generic;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging
{
    public class RequestLogViewHelper
    {
        public List<RequestLogViewModel> RequestOverview(RequestLogAutoloadModel model)
        {
            using var entityHelper = EntityHelper.Create();
            
            // Left joins keep log rows that have no user agent, URL, referrer, host, domain or
            // account row; the joined columns for those rows come back null.
            var query = new QuaraNo.Orm.Query()
                .SetTable(RequestLogFields.Table)
                .AddJoin(RequestLogFields.Relation.UserAgent, QuaraNo.Orm.JoinType.Left)
                .AddJoin(RequestLogFields.Relation.Url, QuaraNo.Orm.JoinType.Left)
                .AddJoin(RequestLogFields.Relation.Referer, QuaraNo.Orm.JoinType.Left)
                .AddJoin(RequestLogFields.Relation.Host, QuaraNo.Orm.JoinType.Left)
                .AddJoin(RequestLogFields.Relation.Domain, QuaraNo.Orm.JoinType.Left)
                .AddJoin(RequestLogFields.Relation.Account, QuaraNo.Orm.JoinType.Left);

            if (model.Filter != null)
            {
                // A null ShowCrawlers counts as false, so crawlers are hidden unless they are
                // asked for. The null test keeps rows with no known user agent. With no filter at
                // all, crawlers stay in.
                if (!(model.Filter.ShowCrawlers ?? false))
                {
                    query.AddCondition(UseragentFields.Crawler == false | UseragentFields.Crawler == null);
                }

                if (model.Filter.StatusCode != null)
                {
                    query.AddCondition(RequestLogFields.Statuscode == (int)model.Filter.StatusCode);
                }

                if (model.Filter.DateRequest != null)
                {
                    // Truncating to midnight and using a half-open range selects the whole
                    // calendar day. A filter time of 15:30 matches from 00:00 up to, but not
                    // including, 00:00 the next day.
                    var date = model.Filter.DateRequest.Value.Date;
                    query.AddCondition(RequestLogFields.DateRequest >= date & RequestLogFields.DateRequest < date.AddDays(1));
                }

            }

            // A null grouping falls back to Default, and every value other than Visitors gives the
            // plain list.
            switch (model.Grouping ?? RequestLogGrouping.Default)
            {
                case RequestLogGrouping.Visitors:
                    return RequestOverviewVisited(entityHelper, model, query);
                default:
                    return RequestOverviewList(entityHelper, model, query);
            }
        }

        protected virtual List<RequestLogViewModel> RequestOverviewVisited(EntityHelper entityHelper, RequestLogAutoloadModel model, Query query)
        {
            var entityProjector = new EntityProjector<RequestLogViewModel>()
                    .Add(m => m.DateRequest, RequestLogFields.DateRequest.Conversion(FieldConversion.Date))
                    .Add(m => m.Useragent, UseragentFields.Useragent)
                    .Add(m => m.IPv4, RequestLogFields.Ipv4)
                ;

            // Crawlers are excluded here whatever ShowCrawlers says. Rows are grouped and sorted
            // newest first by the date part of the request time, along with the projector's own
            // grouping.
            query
                .AddCondition(UseragentFields.Crawler == null | UseragentFields.Crawler == 0)
                .AddGroup(RequestLogFields.DateRequest.Conversion(FieldConversion.Date))
                .AddGroupingAndFields(entityProjector)
                .AddOrder(RequestLogFields.DateRequest.Conversion(FieldConversion.Date), QuaraNo.Orm.OrderByDirection.Desc)
                .UsePager(model)
                .AddField(entityProjector.Fields());

            return entityProjector
                    .Merge(entityHelper, query);
        }

        protected virtual List<RequestLogViewModel> RequestOverviewList(EntityHelper entityHelper, RequestLogAutoloadModel model, Query query)
        {
            var entityProjector = EntityProjector<RequestLogViewModel>.CreateFromModel();

            return entityProjector
                    .Merge(entityHelper, query
                    .AddGroupingAndFields(entityProjector)
                    .AddOrder(RequestLogFields.DateRequest, QuaraNo.Orm.OrderByDirection.Desc)
                    .AddOrder(RequestLogFields.Id, QuaraNo.Orm.OrderByDirection.Desc)
                    .UsePager(model));
        }
    }
}
