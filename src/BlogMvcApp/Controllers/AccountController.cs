/*
 * Logs users in with forms authentication: a POST checks the name and password against forms
 * authentication, then sets a cookie and redirects, or shows the form again with an error message.
 */
using System.Web.Mvc;
using System.Web.Security;

namespace BlogMvcApp.Controllers
{
    public class AccountController : Controller
    {
        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Login(string userName, string password, string returnUrl)
        {
            if (FormsAuthentication.Authenticate(userName, password))
            {
                FormsAuthentication.SetAuthCookie(userName, false);
                // A null or off-site returnUrl goes to the site root instead.
                return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "~/");
            }
            ViewData["message"] = "Kullanıcı adı veya şifre hatalı.";
            return View();
        }
    }
}
