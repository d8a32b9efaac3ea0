/*
 * Numbers the fields of the request-logging entities so attributes can name a field by enum value.
 * Each enum is tied to its entity's field class by EnumEntityFieldReference.
 */
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.RequestLogging;

[EnumEntityFieldReference(typeof(RequestHostFields))]
public enum RequestHostFieldIndex
{
  Id = 1,
  Hostname = 2,
  DateCreated = 3,
}

[EnumEntityFieldReference(typeof(RequestLogFields))]
public enum RequestLogFieldIndex
{
  /// <summary>
  /// These numbers are what RequestLogViewModel attributes refer to, so renumbering changes which
  /// field a property reads.
  /// </summary>
  Id = 1,
  DateRequest = 2,
  DateRequestEnd = 3,
  FkSession = 4,
  FkAccount = 5,
  FkRequestHost = 6,
  FkRequestUrl = 7,
  FkRequestUrlReferer = 8,
  FkUseragent = 9,
  Statuscode = 10,
  Method = 11,
  Ajax = 12,
  AcceptsCookies = 13,
  Upload = 14,
  Ipv4 = 15,
  FkDomain = 16,
  BehindProxy = 17,
}

[EnumEntityFieldReference(typeof(RequestReferrerFields))]
public enum RequestReferrerFieldIndex
{
  Id = 1,
  Url = 2,
  DateCreated = 3,
}

[EnumEntityFieldReference(typeof(RequestUrlFields))]
public enum RequestUrlFieldIndex
{
  Id = 1,
  Url = 2,
  DateCreated = 3,
}

[EnumEntityFieldReference(typeof(UseragentFields))]
public enum UseragentFieldIndex
{
  Id = 1,
  Useragent = 2,
  BrowserFamily = 3,
  Version = 4,
  Crawler = 5,
  Validated = 6,
  IsMobile = 7,
  DateCreated = 8,
  DateModified = 9,
}

/// <summary>
/// Unlike the enums above, this one has no entity reference attribute and its values start at zero.
/// </summary>
public enum RequestLogGrouping
{
  Default,
  Visitors,
}
