/*
 * Serves the request log page in the developer portal and answers the page's paged AJAX overview
 * queries. Only users with the request-logging view role can reach either action. The overview
 * action hands the pager model to RequestLogViewHelper to build the rows, then passes the rows and
 * the same pager to Autoload.
 */
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Authentication;
using QuaraNo.Cms.Controllers;
using QuaraNo.Cms.Portal;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.RequestLogging.Controllers;

[AuthorizationRequired(CmsAuthorizationRoles.RequestLoggingView)]
public class CmsRequestLoggingController : CmsRequestContextControllerBase, ICmsPortalController
{
  public readonly RequestLogViewHelper RequestLogViewHelper;

  public const string RequestLogView = "~/Views/CmsRequestLogging/RequestLog.cshtml";

  public CmsRequestLoggingController(CmsRequestContext requestContext, RequestLogViewHelper requestLogViewHelper) : base(requestContext)
  {
    RequestLogViewHelper = requestLogViewHelper;
  }

  [PortalNode(Name = "Requests", Hide = true, Order = 4, Group = CmsPageGroup.Developer, Tabgroup = "Logging")]
  [AuthorizationRequired(CmsAuthorizationRoles.RequestLoggingView)]
  public IActionResult RequestLog()
  {
    return View(RequestLogView);
  }

  /// <summary>
  /// The pager arrives as the JSON request body, so this action expects POSTed AJAX calls rather
  /// than query-string paging.
  /// </summary>
  [DisableRequestLogging]
  [AjaxRequest]
  [SessionUpdate]
  [SessionRequestValidator]
  public IActionResult RequestLogOverview([FromBody] RequestLogAutoloadModel pager)
  {
    return Autoload<RequestLogViewModel>(RequestLogViewHelper.RequestOverview(pager), pager);
  }
}
