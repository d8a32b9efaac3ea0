/*
 * Records each HTTP request as a row in a request log table, linked to host, URL, referrer and
 * user-agent rows that are stored once each and reused. The RequestLog model gathers facts about
 * the request while it runs. SetSessionDetails adds the session and account, and Dispose calls
 * Save once to write everything in a single transaction. The log row's id comes either from an
 * in-memory counter or from an early insert, depending on whether the database provider allows
 * primary key updates. CleanupLogs deletes rows older than a configured number of days.
 */
namespace QuaraNo.Cms.RequestLogging;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Browser;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Maintenance;
using QuaraNo.Cms.Requests;
using QuaraNo.Common;
using QuaraNo.Common.Convert;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

public class CmsRequestContextDatabaseLoggerService : CmsRequestLogger, IDisposable
{
    public readonly IServiceProvider ServiceProvider;
    public readonly CmsRequestContext RequestContext;
    public readonly CmsBrowserInfoService BrowserInfoService;
    public readonly ILogger Logger;
    public HttpContext Context => HttpContextAccessor?.HttpContext;
    public readonly IHttpContextAccessor HttpContextAccessor;
    public readonly CmsRequestLoggerUniqueIdService UniqueIdService;

    /// <summary>
    /// Evaluated once per instance on first use; a provider with no Features counts as not allowing
    /// primary key updates.
    /// </summary>
    private System.Lazy<bool> _primaryKeyUpdateAllowed = new(() =>
     {
         using EntityHelper helper = EntityHelper.Create();
         return helper.Provider.Features?.PrimaryKeyUpdateAllowed ?? false;
     });

    /// <summary>
    /// When true, Save returns null and writes nothing, so the request leaves no completed log row.
    /// </summary>
    bool _DisableRequestLogging = false;

    public CmsRequestContextDatabaseLoggerService(CmsRequestLoggerUniqueIdService uniqueIdService, IHttpContextAccessor httpContextAccessor, CmsRequestContext requestContext, IServiceProvider serviceProvider, CmsBrowserInfoService browserInfoService, ILogger<CmsRequestLogger> logger)
    {
        UniqueIdService = uniqueIdService;
        HttpContextAccessor = httpContextAccessor;
        BrowserInfoService = browserInfoService;
        ServiceProvider = serviceProvider;
        RequestContext = requestContext;
        Logger = logger;
        // Builds the model at construction, so domain and cookie consent are captured from the
        // request context as they stand at that moment.
        _requestLoggerModel = RequestLog;
    }

    /// <summary>
    /// Copies ids only when a session exists; FkAccount stays null for a session with no account.
    /// </summary>
    public virtual void SetSessionDetails(ISessionContainer session)
    {
        if (session != null && session.HasSession())
        {
            if (RequestLog != null)
            {
                RequestLog.FkSession = session.SessionId;
                RequestLog.FkAccount = session.Account?.Id;
            }
        }
    }

    public virtual void SetDisableRequestLogging(bool value)
    {
        _DisableRequestLogging = value;
    }
    /// <summary>
    /// Reading the property is enough: it creates the model if needed and refreshes its request
    /// fields.
    /// </summary>
    public virtual void Set()
    {
        _ = RequestLog;
    }

    protected virtual CmsRequestLoggerModel _requestLoggerModel { get; set; }
    public virtual CmsRequestLoggerModel RequestLog
    {
        // The model is created once, but hostname, URL, referrer, method, proxy flag and IPv4 are
        // overwritten on every read, so the latest read wins; without an HttpContext the model is
        // returned unchanged.
        get
        {
            var request = Context?.Request;
            if (_requestLoggerModel == null)
            {
                _requestLoggerModel = new RequestLoggerModel()
                {
                    FkDomain = RequestContext.Domain?.Id,
                    AcceptsCookies = RequestContext.HasAcceptCookie()
                };
            }

            if (request != null)
            {
                var remoteAddress = request.RemoteIPAddres();
                _requestLoggerModel.Hostname = request.GetHostname();
                _requestLoggerModel.Url = request.Uri()?.PathAndQuery;
                _requestLoggerModel.Referrer = request.Referer()?.ToString();
                _requestLoggerModel.Method = request.Method.To<HttpMethod?>();

                _requestLoggerModel.Proxy = remoteAddress.behindProxy;
                switch (remoteAddress.address?.AddressFamily)
                {
                    // Only IPv4 addresses are stored, as an int; other address families leave IPv4
                    // as it was.
                    case System.Net.Sockets.AddressFamily.InterNetwork:
                        {
                            _requestLoggerModel.IPv4 = remoteAddress.address.ToInt32();
                        }
                        break;
                    case System.Net.Sockets.AddressFamily:
                        {
                            Logger.LogDebug($"Unhandled IP address: {remoteAddress.address.AddressFamily}");
                        }
                        break;
                }
            }

            return _requestLoggerModel;
        }
    }

    /// <summary>
    /// Reading the id forces RequestLogEntity into existence, which may insert a row.
    /// </summary>
    public long GetReferenceId() => RequestLogEntity.Id;
    public RequestLogEntity RequestLogEntity
    {
        get
        {
            // The lock makes concurrent first reads produce one entity, so a request never gets
            // two ids or two inserted rows.
            lock (this)
            {
                // With key updates allowed, the id is taken from the counter and nothing is
                // written until Save; for example, a counter at 41 gives id 42.
                if (_primaryKeyUpdateAllowed.Value)
                {
                    return _RequestLogEntity ??= new RequestLogEntity()
                    {
                        Id = (uint)UniqueIdService.Next()
                    };
                }
                else
                {
                    // Otherwise a row holding only DateRequest is inserted now so the database
                    // assigns the id; Save later fills in and saves this same entity.
                    return _RequestLogEntity ??= ((Func<RequestLogEntity>)(() =>
                    {
                        using EntityHelper helper = EntityHelper.Create();
                        var entity = new RequestLogEntity()
                        {
                            DateRequest = DateTime.Now
                        };

                        entity.Save(helper);

                        return entity;
                    })).Invoke();
                }
            }
        }
    }

    RequestLogEntity _RequestLogEntity;
    int _isDisposed = 0;

    protected virtual RequestLogEntity Save()
    {
        if (_DisableRequestLogging)
        {
            return null;
        }

        // Read before the transaction opens, so in the early-insert path that first row is written
        // outside the transaction.
        RequestLogEntity entity = RequestLogEntity;
        using EntityHelper helper = EntityHelper.Create();
        helper.Transaction();

        var request = RequestLog;
        // Lookup and insert use the same Slim().Max form of the hostname, so a row stored here is
        // found again by the next request for that host.
        var entityHostname = helper.FetchEntity<RequestHostEntity>(RequestHostFields.Hostname == request.Hostname.Slim().Max(RequestHostFields.Hostname));
        if(entityHostname == null)
        {
            entityHostname = new RequestHostEntity();
            entityHostname.Hostname = request.Hostname.Slim().Max(RequestHostFields.Hostname);
            entityHostname.DateCreated = DateTime.Now;

        }

        // A newly created row is dirty and gets saved; an existing host row is not rewritten.
        if (entityHostname.IsDirty)
        {
            entityHostname.Save(helper);
        }

        // An empty or missing URL gives no row and a null FkRequestUrl.
        RequestUrlEntity entityUrl = !string.IsNullOrEmpty(request.Url?.Slim().Max(RequestUrlFields.Url)) ? (helper.FetchEntity<RequestUrlEntity>(RequestUrlFields.Url == request.Url.Slim().Max(RequestUrlFields.Url))) ?? (new RequestUrlEntity()
        {
            Url = request.Url.Slim().Max(RequestUrlFields.Url),
            DateCreated = DateTime.Now
        }) : null;

        if (entityUrl != null && entityUrl.IsDirty)
        {
            entityUrl.Save(helper);
        }


        RequestReferrerEntity entityReferer = !string.IsNullOrEmpty(request.Referrer?.Slim().Max(RequestReferrerFields.Url)) ? (helper.FetchEntity<RequestReferrerEntity>(RequestReferrerFields.Url == request.Referrer.Slim().Max(RequestReferrerFields.Url))) ?? (new RequestReferrerEntity()
        {
            Url = request.Referrer.Slim().Max(RequestReferrerFields.Url),
            DateCreated = DateTime.Now
        }) : null;

        if (entityReferer != null && entityReferer.IsDirty)
        {
            entityReferer.Save(helper);
        }

        // A null user agent gives no user-agent row; the browser info is used only when a new row
        // is created.
        var useragent = Context?.Request?.UserAgent().Slim().Max(UseragentFields.Useragent);
        var useragentInfo = BrowserInfoService.GetBrowserInfo(useragent);
        var entityUseragent = useragent != null ? (helper.FetchEntity<UseragentEntity>(UseragentFields.Useragent == useragent)) ?? (new UseragentEntity()
        {
            Useragent = useragent,
            Crawler = useragentInfo?.IsCrawler,
            Validated = null,
            BrowserFamily = useragentInfo?.Family,
            Version = useragentInfo?.Version,
            DateCreated = DateTime.Now,
        }) : null;

        if (entityUseragent != null && entityUseragent.IsDirty)
        {
            entityUseragent.Save(helper);
        }

        // The lookup rows were saved above, so their ids are set before being copied here as
        // foreign keys.
        entity.FkRequestHost = entityHostname?.Id;
        entity.FkRequestUrl = entityUrl?.Id;
        entity.FkRequestUrlReferer = entityReferer?.Id;
        entity.FkDomain = request.FkDomain;
        entity.FkUseragent = entityUseragent?.Id;

        entity.AcceptsCookies = request.AcceptsCookies;
        entity.Method = request.Method;
        entity.Statuscode = Context?.Response?.StatusCode;
        entity.Upload = request.Upload;
        entity.BehindProxy = request.Proxy;
        // Falls back to now when the model carries no start time.
        entity.DateRequest = request.DateRequest ?? DateTime.Now;
        entity.IPv4 = request.IPv4;

        // The end time is the moment of saving, which is normally disposal.
        entity.DateRequestEnd = DateTime.Now;
        entity.FkSession = request.FkSession;
        entity.FkAccount = request.FkAccount;

        if (entity.IsDirty) helper.Save(entity);

        helper.Commit();

        return entity;
    }

    public void Dispose()
    {
        // Interlocked.Exchange lets only the first call through, so a double or racing dispose
        // saves once.
        if (Interlocked.Exchange(ref _isDisposed, 1) != 0)
        {
            // _isDisposed was already 1
            return;
        }

        Save();
    }

    public virtual void CleanupLogs(CmsRequestContext requestContext)
    {
        var days = requestContext.MaintenanceSettings().DaysCleanupRequestLog;
        // Zero or a negative number of days turns cleanup off.
        if (days <= 0) return;

        using var helper = EntityHelper.Create();
        helper.CommandTimeout = QuaraNo.Orm.QueryCommandTimeout.Medium;
        // The cutoff is midnight: with 30 days, rows whose DateRequest falls before midnight 30
        // days before today are deleted.
        helper.DeleteEntities<RequestLogEntity>(new Query()
            .SetTable(RequestLogFields.Table)
            .AddCondition(RequestLogFields.DateRequest < DateTime.Now.Date.AddDays(-1 * days)));
    }
}
