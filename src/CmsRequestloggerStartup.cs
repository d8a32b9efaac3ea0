/*
 * Plugs request logging into the CMS host. It registers the logging services, adds the logging
 * middleware to the pipeline and hooks log cleanup onto each maintenance run.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.RequestLogging;

public class CmsRequestloggerStartup : ICmsConfigureServices, ICmsConfigureMiddleware, ICmsConfigureMaintenance
{
  public void ConfigureServices(IServiceCollection services)
  {
    services.AddRequestLogging();
  }

  public void ConfigureMiddleware(
    IApplicationBuilder app,
    IWebHostEnvironment env,
    ILoggerFactory loggerFactory)
  {
    app.UseRequestLoggerMiddleware();
  }

  public void ConfigureMaintenance(IServiceProvider serviceProvider)
  {
    var cmsEvents = serviceProvider.GetService<CmsEvents>()!;

    cmsEvents.OnMaintenanceRun += (CmsRequestContext requestContext) =>
    {
      // The null-conditional call skips cleanup when the request context resolves no
      // CmsRequestLogger.
      requestContext.GetService<CmsRequestLogger>()?.CleanupLogs(requestContext);
    };
  }
}
