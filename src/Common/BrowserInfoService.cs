/*
 * Parses a user-agent string with UAParser's default parser into a CmsBrowserInfo holding crawler
 * status, browser family and major version.
 */
namespace QuaraNo.Cms.RequestLogging.Common;

using QuaraNo.Cms.Browser;
using QuaraNo.Cms.Common;
using UAParser;

public class BrowserInfoService : CmsBrowserInfoService
{
    private readonly Parser _parser = Parser.GetDefault();

    public CmsBrowserInfo GetBrowserInfo(string useragent)
    {
        if (string.IsNullOrEmpty(useragent))
        {
            return null;
        }

        var info = _parser.Parse(useragent);
        // Spaces are removed before the case-insensitive enum match, so "Chrome Mobile" is matched
        // as "ChromeMobile". An unmatched family becomes Other, and a non-numeric major version
        // leaves Version null.
        return new CmsBrowserInfo()
        {
            IsCrawler = info.Device.IsSpider,
            Family = Enum.TryParse(info.UA.Family.Replace(" ", ""), true, out BrowserFamily family) ? family : BrowserFamily.Other,
            Version = int.TryParse(info.UA.Major, out var version) ? version : null,
        };
    }
}
