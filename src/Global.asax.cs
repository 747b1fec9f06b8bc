/*
 * At startup, skips .axd handler requests and routes URLs as controller/action/id, defaulting to
 * Products/Index. It then swaps MVC's form value provider for UnvalidatedFormValueProviderFactory.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace GalaxyBackEnd
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Products", action = "Index", id = UrlParameter.Optional }
            );
            var factories = ValueProviderFactories.Factories;
            // Single throws unless exactly one form factory is registered. Reusing its index keeps
            // the order in which providers are asked.
            factories[factories.IndexOf(factories.OfType<FormValueProviderFactory>().Single())] = new UnvalidatedFormValueProviderFactory();
        }
    }
}
