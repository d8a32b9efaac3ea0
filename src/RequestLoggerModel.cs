/*
 * Holds the values that describe one logged request: host, URL and referrer text, optional keys to
 * domain, session and account, and flags for proxy and cookie support.
 */
using System;

namespace QuaraNo.Cms.RequestLogging
{
    public class RequestLoggerModel : CmsRequestLoggerModel
    {
        public DateTime? DateRequest { get; set; }
        public QuaraNo.Common.HttpMethod? Method { get; set; }
        public string Hostname { get; set; }
        public string Url { get; set; }
        public string Referrer { get; set; }
        public uint? FkDomain { get; set; }
        public uint? FkSession { get; set; }
        public uint? FkAccount { get; set; }
        public int? Upload { get; set; }
        public int? IPv4 { get; set; }
        public bool? Proxy { get; set; }
        public bool? AcceptsCookies { get; set; }
    }
}
