// Stand-in for the QuaraNo CMS host's own types (the CMS is not served): the parts a module is handed.
namespace QuaraNo.Cms
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc.Filters;
    using Microsoft.Extensions.DependencyInjection;
    using QuaraNo.Cms.Entities;
    using QuaraNo.Orm;
    using QuaraNo.Orm.Entities;

    public interface CmsRequestLogger
    {
        CmsRequestLoggerModel RequestLog { get; }
        void SetSessionDetails(ISessionContainer session);
        void SetDisableRequestLogging(bool value);
        long GetReferenceId();
        void CleanupLogs(CmsRequestContext requestContext);
    }

    public interface CmsRequestLoggerModel
    {
        DateTime? DateRequest { get; set; }
        QuaraNo.Common.HttpMethod? Method { get; set; }
        string Hostname { get; set; }
        string Url { get; set; }
        string Referrer { get; set; }
        uint? FkDomain { get; set; }
        uint? FkSession { get; set; }
        uint? FkAccount { get; set; }
        int? Upload { get; set; }
        int? IPv4 { get; set; }
        bool? Proxy { get; set; }
        bool? AcceptsCookies { get; set; }
    }

    public record CmsDomain(uint Id);

    public record CmsAccount(uint Id);

    public interface ISessionContainer
    {
        bool HasSession();
        uint? SessionId { get; }
        CmsAccount Account { get; }
    }

    // The session the host reads from the "cms_session" cookie ("sessionId" or "sessionId:accountId").
    public record CmsSessionContainer(uint? SessionId, CmsAccount Account) : ISessionContainer
    {
        public bool HasSession() => SessionId != null;
    }

    public class CmsRequestContext(IServiceProvider services, IHttpContextAccessor httpContextAccessor)
    {
        HttpRequest Request => httpContextAccessor.HttpContext?.Request;

        public T GetService<T>() => services.GetService<T>();

        // The cms_domain row of the request's host name.
        public CmsDomain Domain
        {
            get
            {
                if (Request is null) return null;
                using var helper = EntityHelper.Create();
                var ids = helper.FetchListSingleField<uint>(DomainFields.Id, new Query()
                    .SetTable(DomainFields.Table)
                    .AddCondition(DomainFields.Domain == Request.Host.Host)
                    .AddLimit(1));
                return ids.Count > 0 ? new CmsDomain(ids[0]) : null;
            }
        }

        public bool HasAcceptCookie() => Request?.Cookies["cms_accept_cookies"] == "1";
    }

    public class AutoloadModel<TFilter>
    {
        public TFilter Filter { get; set; }
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 25;
    }

    public static class AutoloadModelExtensions
    {
        public static Query UsePager<TFilter>(this Query query, AutoloadModel<TFilter> model) =>
            query.AddLimit(model.PageSize, (model.Page - 1) * model.PageSize);
    }

    // Nothing of the request is saved by the request logger.
    public class DisableRequestLoggingAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context) =>
            context.HttpContext.RequestServices.GetService<CmsRequestLogger>()?.SetDisableRequestLogging(true);
    }
}

namespace QuaraNo.Cms.Common
{
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;

    public interface ICmsConfigureServices
    {
        void ConfigureServices(IServiceCollection services);
    }

    public interface ICmsConfigureMiddleware
    {
        void ConfigureMiddleware(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory);
    }

    public interface ICmsConfigureMaintenance
    {
        void ConfigureMaintenance(IServiceProvider serviceProvider);
    }

    public class CmsEvents
    {
        public event Action<CmsRequestContext> OnMaintenanceRun;

        public void RunMaintenance(CmsRequestContext requestContext) => OnMaintenanceRun?.Invoke(requestContext);
    }

    public enum BrowserFamily { Other, Chrome, ChromeMobile, Firefox, FirefoxMobile, Safari, MobileSafari, Edge, Opera, IE }
}

namespace QuaraNo.Cms.Browser
{
    using QuaraNo.Cms.Common;

    public class CmsBrowserInfo
    {
        public bool IsCrawler { get; set; }
        public BrowserFamily? Family { get; set; }
        public int? Version { get; set; }
    }

    public interface CmsBrowserInfoService
    {
        CmsBrowserInfo GetBrowserInfo(string useragent);
    }
}

namespace QuaraNo.Cms.Requests
{
    using System.Net;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Http.Extensions;

    public static class HttpRequestExtensions
    {
        // The first X-Forwarded-For address where a proxy sent one, else the connection's.
        public static (IPAddress address, bool behindProxy) RemoteIPAddres(this HttpRequest request) =>
            IPAddress.TryParse(request.Headers["X-Forwarded-For"].FirstOrDefault()?.Split(',')[0].Trim(), out var forwarded)
                ? (forwarded, true)
                : (request.HttpContext.Connection.RemoteIpAddress, false);

        public static string GetHostname(this HttpRequest request) => request.Host.Host;

        public static System.Uri Uri(this HttpRequest request) => new(request.GetDisplayUrl());

        public static System.Uri Referer(this HttpRequest request) =>
            System.Uri.TryCreate(request.Headers.Referer, UriKind.Absolute, out var referer) ? referer : null;

        public static string UserAgent(this HttpRequest request) => request.Headers.UserAgent.FirstOrDefault();
    }
}

namespace QuaraNo.Cms.Maintenance
{
    using Microsoft.Extensions.Configuration;

    public class CmsMaintenanceSettings
    {
        public int DaysCleanupRequestLog { get; set; }
    }

    public static class MaintenanceExtensions
    {
        public static CmsMaintenanceSettings MaintenanceSettings(this CmsRequestContext requestContext) =>
            requestContext.GetService<IConfiguration>().GetSection("Cms:Maintenance").Get<CmsMaintenanceSettings>() ?? new();
    }
}
