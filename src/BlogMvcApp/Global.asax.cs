using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Web.Mvc;
using System.Web.Routing;

namespace BlogMvcApp
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            ValueProviderFactories.Factories.Insert(0, new Utf8FormNamesValueProviderFactory());
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Blog", action = "Index", id = UrlParameter.Optional });
        }
    }

    // Mono reads the field names of a multipart form as Latin-1, so "İcerik" would not bind: read them again as UTF-8.
    public class Utf8FormNamesValueProviderFactory : ValueProviderFactory
    {
        public override IValueProvider GetValueProvider(ControllerContext controllerContext)
        {
            var request = controllerContext.HttpContext.Request;
            if (!request.ContentType.StartsWith("multipart/"))
                return null;
            return new NameValueCollectionValueProvider(Utf8Names(request.Form), Utf8Names(request.Unvalidated.Form), CultureInfo.CurrentCulture);
        }

        static NameValueCollection Utf8Names(NameValueCollection form)
        {
            var names = new NameValueCollection();
            foreach (string name in form)
            {
                var utf8Name = Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(name));
                foreach (var value in form.GetValues(name))
                    names.Add(utf8Name, value);
            }
            return names;
        }
    }
}
