// Stand-in for the QuaraNo CMS host (the CMS is not served): builds the ASP.NET Core app, creates the
// tables and loads a module through its ICmsConfigureServices, ICmsConfigureMiddleware and ICmsConfigureMaintenance.
namespace QuaraNo.Cms;

using System.Reflection;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

public static class CmsHost
{
    const string HostTables = """
        CREATE TABLE IF NOT EXISTS cms_domain (id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, domain VARCHAR(100));
        CREATE TABLE IF NOT EXISTS cms_account (id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, account VARCHAR(100));
        """;

    public static WebApplication Build<TModule>(string[] args, Action<WebApplicationBuilder> configure = null) where TModule : new()
    {
        var builder = WebApplication.CreateBuilder(args);
        configure?.Invoke(builder);
        EntityHelper.DefaultProvider = new EntityProvider
        {
            ConnectionString = builder.Configuration.GetConnectionString("Cms") ?? "Data Source=quarano-cms.db",
            Features = { PrimaryKeyUpdateAllowed = builder.Configuration.GetValue("Cms:PrimaryKeyUpdateAllowed", true) },
        };
        CreateTables(typeof(TModule).Assembly);

        var module = new TModule();
        builder.Services.AddControllersWithViews()
            .AddApplicationPart(typeof(TModule).Assembly)
            .AddJsonOptions(options => options.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter()));
        builder.Services.AddHttpContextAccessor().AddSingleton<CmsEvents>().AddScoped<CmsRequestContext>();
        (module as ICmsConfigureServices)?.ConfigureServices(builder.Services);

        var app = builder.Build();
        (module as ICmsConfigureMiddleware)?.ConfigureMiddleware(app, app.Environment, app.Services.GetRequiredService<ILoggerFactory>());
        app.Use((context, next) =>
        {
            var session = context.Request.Cookies["cms_session"]?.Split(':');
            if (session != null && uint.TryParse(session[0], out var sessionId))
            {
                var account = session.Length > 1 && uint.TryParse(session[1], out var accountId) ? new CmsAccount(accountId) : null;
                context.RequestServices.GetService<CmsRequestLogger>()?.SetSessionDetails(new CmsSessionContainer(sessionId, account));
            }
            return next(context);
        });
        (module as ICmsConfigureMaintenance)?.ConfigureMaintenance(app.Services);

        app.MapGet("/maintenance", (CmsRequestContext requestContext, CmsEvents events) =>
        {
            events.RunMaintenance(requestContext);
            return "Maintenance run";
        });
        app.MapControllerRoute("default", "{controller}/{action}");
        return app;
    }

    // The host's own tables, then each SQL file the module ships as a resource.
    static void CreateTables(Assembly module)
    {
        using var helper = EntityHelper.Create();
        helper.Execute(HostTables);
        foreach (var name in module.GetManifestResourceNames().Where(n => n.EndsWith(".sql")))
        {
            using var reader = new StreamReader(module.GetManifestResourceStream(name));
            helper.Execute(reader.ReadToEnd());
        }
    }
}
