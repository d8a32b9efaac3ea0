// Stand-in for the QuaraNo CMS host's controller base and markers (the CMS is not served).
// Sign-in, the portal and sessions are not rebuilt: their attributes are plain markers.
namespace QuaraNo.Cms.Controllers
{
    using Microsoft.AspNetCore.Mvc;

    public abstract class CmsRequestContextControllerBase : Controller
    {
        protected CmsRequestContextControllerBase(CmsRequestContext requestContext)
        {
        }

        // Answers the items and the paging they were asked with as JSON.
        protected IActionResult Autoload<T>(List<T> items, object pager) => Json(new { items, pager });
    }

    public class AjaxRequestAttribute : Attribute
    {
    }
}

namespace QuaraNo.Cms.Authentication
{
    public enum CmsAuthorizationRoles { RequestLoggingView }

    public class AuthorizationRequiredAttribute(CmsAuthorizationRoles role) : Attribute
    {
        public CmsAuthorizationRoles Role { get; } = role;
    }
}

namespace QuaraNo.Cms.Portal
{
    public interface ICmsPortalController
    {
    }

    public enum CmsPageGroup { Developer }

    public class PortalNodeAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Hide { get; set; }
        public int Order { get; set; }
        public CmsPageGroup Group { get; set; }
        public string Tabgroup { get; set; }
    }
}

namespace QuaraNo.Cms.Session
{
    public class SessionUpdateAttribute : Attribute
    {
    }

    public class SessionRequestValidatorAttribute : Attribute
    {
    }
}
