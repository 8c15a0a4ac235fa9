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
            // Inserted at index 0 so it is asked before the default form provider.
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
            // Other requests get null and fall through to the default providers.
            if (!request.ContentType.StartsWith("multipart/"))
                return null;
            // The unvalidated copy, keyed by UTF-8 names, serves lookups that skip request
            // validation.
            return new NameValueCollectionValueProvider(new Utf8NamesForm(request.Form), Utf8Names(request.Unvalidated.Form), CultureInfo.CurrentCulture);
        }

        static NameValueCollection Utf8Names(NameValueCollection form)
        {
            var names = new NameValueCollection();
            foreach (string name in form)
            {
                // Code page 28591 is Latin-1, which maps each char back to one byte, so the UTF-8
                // bytes come back: "Ä°" (C4 B0) becomes "İ".
                var utf8Name = Encoding.UTF8.GetString(Encoding.GetEncoding(28591).GetBytes(name));
                // Every value of a repeated field is kept.
                foreach (var value in form.GetValues(name))
                    names.Add(utf8Name, value);
            }
            return names;
        }

        // The validated form under the same UTF-8 names: a value is read from the form, and so validated, only when it is asked for.
        class Utf8NamesForm : NameValueCollection
        {
            readonly NameValueCollection form;
            public Utf8NamesForm(NameValueCollection form) { this.form = form; }
            public override string Get(string name) { return form.Get(Latin1Name(name)); }
            public override string[] GetValues(string name) { return form.GetValues(Latin1Name(name)); }
            /// <summary>
            /// Inverse of Utf8Names, so a UTF-8 name finds its Latin-1 key in the original form.
            /// </summary>
            static string Latin1Name(string name) { return Encoding.GetEncoding(28591).GetString(Encoding.UTF8.GetBytes(name)); }
        }
    }
}
