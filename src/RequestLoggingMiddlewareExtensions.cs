/*
 * Wires request logging into an ASP.NET Core app. It registers three shared singleton services and
 * a database logger created once per request scope, and it adds the logging middleware.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Browser;
using QuaraNo.Cms.RequestLogging.Common;

namespace QuaraNo.Cms.RequestLogging
{
    public static class RequestLoggingMiddlewareExtensions
    {
        public static IServiceCollection AddRequestLogging(this IServiceCollection serviceCollection)
        {
            serviceCollection
                .AddSingleton<CmsRequestLoggerUniqueIdService>()
                .AddSingleton<RequestLogViewHelper>()
                .AddSingleton<CmsBrowserInfoService, BrowserInfoService>()
                .AddScoped<CmsRequestLogger, CmsRequestContextDatabaseLoggerService>();

            return serviceCollection;
        }

        public static IApplicationBuilder UseRequestLoggerMiddleware(this IApplicationBuilder app)
        {
            // Middleware runs in the order it is registered, so only requests that reach this
            // point in the pipeline pass through it.
            app.UseMiddleware<CmsRequestLoggerMiddleware>();
            return app;
        }
    }
}
