/*
 * Starts a web app whose Home actions are given a URL slug per culture by AddRouteLocalization.
 * Each action reads the culture chosen by the route back from the route data. Going by the tests,
 * both flags set to true put the culture in front of each slug and print the route changes to the
 * console.
 */
using System.Collections.Generic;
using GarmeLia.Extensions;
using GarmeLia.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

List<ActionRoute> routes = new List<ActionRoute>
{
    new ActionRoute
    {
        // IsHome marks the action that also answers at the site root, as the tests expect for "/".
        Controller = "Home", Namespace = "Example", Action = "Index", IsHome = true,
        Slugs = { new SlugRoute { Culture = "en", PrimaryCulture = true, Slug = "home" }, new SlugRoute { Culture = "fr", Slug = "accueil" } }
    },
    new ActionRoute
    {
        Controller = "Home", Namespace = "Example", Action = "Product",
        Slugs = { new SlugRoute { Culture = "en", PrimaryCulture = true, Slug = "product" }, new SlugRoute { Culture = "fr", Slug = "produit" } }
    }
};

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllers();
builder.Services.AddRouteLocalization(routes, true, true);
WebApplication app = builder.Build();
app.MapControllers();
app.Run();

namespace Example
{
    public class HomeController : ControllerBase
    {
        public string Index()
        {
            return "Index, culture: " + this.RouteData.Values["culture"];
        }

        /// <summary>
        /// The tests show the listed slug plus this template's parameters replacing the template,
        /// so this action answers at /en/product/5 and /fr/produit/5.
        /// </summary>
        [HttpGet("product/{id:int}")]
        public string Product(int id)
        {
            return "Product " + id + ", culture: " + this.RouteData.Values["culture"];
        }

        public string About()
        {
            return "About, culture: " + this.RouteData.Values["culture"];
        }
    }
}
