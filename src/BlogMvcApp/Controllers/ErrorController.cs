/*
 * Renders the not-found view for requests routed here.
 */
using System.Web.Mvc;

namespace BlogMvcApp.Controllers
{
    public class ErrorController : Controller
    {
        public ActionResult NotFound()
        {
            return View();
        }
    }
}
