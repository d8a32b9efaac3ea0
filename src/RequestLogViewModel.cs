/*
 * Describes one row of the request log overview. Each property is bound by an attribute to a field
 * of the request log or of a related host, URL, referrer, user agent, domain or account entity.
 * The client address is stored as an integer that is kept out of serialization and exposed as text
 * through a computed property.
 */
using System.Runtime.Serialization;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging;

public class RequestLogViewModel
{
  [EntityProjector(true)]
  [RequestLogField(RequestLogFieldIndex.Id)]
  public long? Id { get; set; }
  [RequestLogField(RequestLogFieldIndex.DateRequest)]
  public DateTime? DateRequest { get; set; }
  [RequestHostField(RequestHostFieldIndex.Hostname)]
  public string? Hostname { get; set; }
  [RequestUrlField(RequestUrlFieldIndex.Url)]
  public string? Url { get; set; }
  [RequestReferrerField(RequestReferrerFieldIndex.Url)]
  public string? Referrer { get; set; }
  [RequestLogField(RequestLogFieldIndex.Statuscode)]
  public int? StatusCode { get; set; }
  [RequestLogField(RequestLogFieldIndex.Method)]
  public QuaraNo.Common.HttpMethod? Method { get; set; }
  [RequestLogField(RequestLogFieldIndex.Ajax)]
  public bool? Ajax { get; set; }
  [UseragentField(UseragentFieldIndex.Useragent)]
  public string? Useragent { get; set; }
  [UseragentField(UseragentFieldIndex.BrowserFamily)]
  public BrowserFamily? BrowserFamily { get; set; }
  [UseragentField(UseragentFieldIndex.Crawler)]
  public bool? Crawler { get; set; }
  [RequestLogField(RequestLogFieldIndex.FkDomain)]
  public uint? FkDomain { get; set; }
  [DomainField(DomainFieldIndex.Domain)]
  public string? Domain { get; set; }
  [RequestLogField(RequestLogFieldIndex.FkSession)]
  public uint? Session { get; set; }
  [RequestLogField(RequestLogFieldIndex.FkAccount)]
  public uint? FkAccount { get; set; }
  [AccountField(AccountFieldIndex.Account)]
  public string? Account { get; set; }
  /// <summary>
  /// The raw integer is left out of serialized output, and clients receive the formatted IP
  /// instead.
  /// </summary>
  [IgnoreDataMember]
  [RequestLogField(RequestLogFieldIndex.Ipv4)]
  public int? IPv4 { get; set; }
  /// <summary>
  /// A null IPv4 yields null through the null-conditional chain; otherwise GetIPv4FromInt converts
  /// the integer and the result is formatted as a string.
  /// </summary>
  public string? IP => IPv4?.GetIPv4FromInt().ToString();
}
