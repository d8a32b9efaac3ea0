/*
 * Middleware that resolves CmsRequestLogger from the request's service provider and then passes
 * the request on to the next delegate.
 */
namespace QuaraNo.Cms.RequestLogging;

using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

public class CmsRequestLoggerMiddleware
{
    public readonly RequestDelegate _next;

    public CmsRequestLoggerMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        CmsRequestLogger logger = context.RequestServices.GetService<CmsRequestLogger>();

        await _next(context);
    }
}
