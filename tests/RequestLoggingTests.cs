using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.RequestLogging.Tests;

public class RequestLoggingTests
{
    static string Text(JsonElement item, string name) => item.GetProperty(name).ToString();

    [Fact]
    public async Task RequestLogPageIsServedAndItsRequestSaved()
    {
        await using var cms = await TestCms.Start();
        cms.Scalar("INSERT INTO cms_domain (domain) VALUES ('localhost')");

        var response = await cms.Get("/CmsRequestLogging/RequestLog?tab=1", cookie: "cms_accept_cookies=1", referrer: "http://example.org/from");

        Assert.Contains("RequestLogOverview", await response.Content.ReadAsStringAsync());
        Assert.Equal(1, cms.Scalar("""
            SELECT COUNT(*) FROM cms_request_log l
            JOIN cms_request_host h ON h.id = l.fk_request_host AND h.hostname = 'localhost'
            JOIN cms_request_url u ON u.id = l.fk_request_url AND u.url = '/CmsRequestLogging/RequestLog?tab=1'
            JOIN cms_request_referrer r ON r.id = l.fk_request_url_referer AND r.url = 'http://example.org/from'
            JOIN cms_useragent a ON a.id = l.fk_useragent
            WHERE l.statuscode = 200 AND l.method = 1 AND l.behind_proxy = 1 AND l.accepts_cookies = 1 AND l.fk_domain = 1
              AND l.ipv4 IS NOT NULL AND l.date_request IS NOT NULL AND l.date_request_end IS NOT NULL
            """));
    }

    [Fact]
    public async Task HostUrlReferrerAndUseragentAreStoredOnce()
    {
        await using var cms = await TestCms.Start();

        await cms.Get("/page", referrer: "http://example.org/from");
        await cms.Get("/page", referrer: "http://example.org/from");

        Assert.Equal(2, cms.Scalar("SELECT COUNT(DISTINCT id) FROM cms_request_log"));
        Assert.Equal(4, cms.Scalar("""
            SELECT (SELECT COUNT(*) FROM cms_request_host) + (SELECT COUNT(*) FROM cms_request_url)
                 + (SELECT COUNT(*) FROM cms_request_referrer) + (SELECT COUNT(*) FROM cms_useragent)
            """));
    }

    [Fact]
    public async Task UseragentIsClassified()
    {
        await using var cms = await TestCms.Start();

        await cms.Get("/bot", TestCms.Googlebot);
        await cms.Get("/browser");
        await cms.Get("/none", useragent: null);

        Assert.Equal(1, cms.Scalar("SELECT crawler FROM cms_useragent WHERE useragent LIKE '%Googlebot%'"));
        Assert.Equal(1, cms.Scalar($"SELECT COUNT(*) FROM cms_useragent WHERE useragent LIKE '%Chrome/120%' AND crawler = 0 AND ebrowser = {(int)BrowserFamily.Chrome} AND version = 120"));
        Assert.Equal(2, cms.Scalar("SELECT COUNT(*) FROM cms_useragent"));
        Assert.Equal(1, cms.Scalar("SELECT COUNT(*) FROM cms_request_log WHERE fk_useragent IS NULL"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task ReferenceIdIsTheIdTheRowIsSavedUnder(bool primaryKeyUpdateAllowed)
    {
        await using var cms = await TestCms.Start(
            new() { ["Cms:PrimaryKeyUpdateAllowed"] = primaryKeyUpdateAllowed.ToString() },
            app => app.MapGet("/reference", (CmsRequestLogger logger) => logger.GetReferenceId()));
        cms.Scalar("INSERT INTO cms_request_log (id) VALUES (41)");

        var response = await cms.Get("/reference");

        Assert.Equal("42", await response.Content.ReadAsStringAsync());
        Assert.Equal(2, cms.Scalar("SELECT COUNT(*) FROM cms_request_log"));
        Assert.Equal(1, cms.Scalar("SELECT COUNT(*) FROM cms_request_log l JOIN cms_request_url u ON u.id = l.fk_request_url WHERE l.id = 42 AND u.url = '/reference' AND l.statuscode = 200"));
    }

    [Fact]
    public async Task SessionDetailsAreSaved()
    {
        await using var cms = await TestCms.Start();

        await cms.Get("/page", cookie: "cms_session=7:3");

        Assert.Equal(1, cms.Scalar("SELECT COUNT(*) FROM cms_request_log WHERE fk_session = 7 AND fk_account = 3"));
    }

    [Fact]
    public async Task OverviewRequestIsNotSaved()
    {
        await using var cms = await TestCms.Start();

        await cms.Overview(new { });
        await cms.Get("/after");

        Assert.Equal(1, cms.Scalar("SELECT COUNT(*) FROM cms_request_log"));
        Assert.Equal(0, cms.Scalar("SELECT COUNT(*) FROM cms_request_url WHERE url LIKE '%RequestLogOverview%'"));
    }

    [Theory]
    [InlineData("30", 1)]
    [InlineData("0", 2)]
    public async Task MaintenanceRunDeletesLogsOlderThanTheDays(string days, long oldRowsLeft)
    {
        await using var cms = await TestCms.Start(new() { ["Cms:Maintenance:DaysCleanupRequestLog"] = days });
        cms.Scalar($"INSERT INTO cms_request_log (date_request) VALUES ('{DateTime.Now.AddDays(-31):yyyy-MM-dd HH:mm:ss}'), ('{DateTime.Now.AddDays(-29):yyyy-MM-dd HH:mm:ss}')");

        await cms.Get("/maintenance");

        Assert.Equal(oldRowsLeft, cms.Scalar($"SELECT COUNT(*) FROM cms_request_log WHERE date_request < '{DateTime.Now.AddDays(-1):yyyy-MM-dd}'"));
        Assert.Equal(1, cms.Scalar("SELECT COUNT(*) FROM cms_request_log WHERE date_request_end IS NOT NULL"));
    }

    [Fact]
    public async Task OverviewListsNewestFirstWithTheJoinedDetails()
    {
        await using var cms = await TestCms.Start();
        cms.Scalar("INSERT INTO cms_domain (domain) VALUES ('localhost')");
        cms.Scalar("INSERT INTO cms_account (account) VALUES ('editor')");

        await cms.Get("/first");
        await cms.Get("/CmsRequestLogging/RequestLog", cookie: "cms_session=5:1", referrer: "http://example.org/from");
        var items = await cms.Overview(new { filter = new { } });

        Assert.Equal(["/CmsRequestLogging/RequestLog", "/first"], items.Select(item => Text(item, "url")));
        Assert.Equal(
            ["localhost", "http://example.org/from", TestCms.Chrome, "Chrome", "200", "Get", "localhost", "editor", "127.0.0.2"],
            new[] { "hostname", "referrer", "useragent", "browserFamily", "statusCode", "method", "domain", "account", "ip" }.Select(name => Text(items[0], name)));
    }

    [Fact]
    public async Task OverviewFiltersAndPages()
    {
        await using var cms = await TestCms.Start();

        await cms.Get("/CmsRequestLogging/RequestLog");
        await cms.Get("/missing");
        await cms.Get("/bot", TestCms.Googlebot);

        Assert.Equal(2, (await cms.Overview(new { filter = new { } })).Count);
        Assert.Equal(3, (await cms.Overview(new { filter = new { showCrawlers = true } })).Count);
        Assert.Equal("/missing", Text(Assert.Single(await cms.Overview(new { filter = new { statusCode = 404 } })), "url"));
        Assert.Empty(await cms.Overview(new { filter = new { dateRequest = DateTime.Today.AddDays(-1) } }));
        Assert.Equal(2, (await cms.Overview(new { filter = new { dateRequest = DateTime.Today } })).Count);
        Assert.Equal("/CmsRequestLogging/RequestLog", Text(Assert.Single(await cms.Overview(new { filter = new { }, page = 2, pageSize = 1 })), "url"));
    }

    [Fact]
    public async Task VisitorsGroupingFoldsRepeatedVisitsAndLeavesOutCrawlers()
    {
        await using var cms = await TestCms.Start();

        await cms.Get("/a");
        await cms.Get("/b");
        await cms.Get("/c", ip: "127.0.0.3");
        await cms.Get("/d", TestCms.Googlebot);
        var items = await cms.Overview(new { filter = new { showCrawlers = true }, grouping = "Visitors" });

        Assert.Equal(["127.0.0.2", "127.0.0.3"], items.Select(item => Text(item, "ip")).Order());
    }
}
