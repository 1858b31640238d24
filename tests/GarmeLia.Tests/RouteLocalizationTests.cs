/*
 * Hosts the localized routes on an in-memory test server and checks, through HTTP requests, which
 * URLs reach which action and which culture that action sees. Each test builds its own app through
 * StartAsync, choosing the culture-prefix and debug flags, and disposes of it with await using.
 * Two ShopController classes share a name: only the one in GarmeLia.Tests.Localized matches the
 * routes' namespace, and its Submit action has no slug entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GarmeLia.Extensions;
using GarmeLia.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GarmeLia.Tests
{
    // RouteLocalizationSettings and Console.Out are static: these tests stay in one class so they never run in parallel.
    public class RouteLocalizationTests
    {
        private static async Task<WebApplication> StartAsync(bool addCultureAsRoutePrefix, bool debug)
        {
            List<ActionRoute> routes = new List<ActionRoute>
            {
                new ActionRoute
                {
                    Controller = "Shop", Namespace = "GarmeLia.Tests.Localized", Action = "Index", IsHome = true,
                    Slugs = { new SlugRoute { Culture = "en", PrimaryCulture = true, Slug = "welcome" }, new SlugRoute { Culture = "fr", Slug = "accueil" } }
                },
                new ActionRoute
                {
                    Controller = "Shop", Namespace = "GarmeLia.Tests.Localized", Action = "Product",
                    Slugs = { new SlugRoute { Culture = "en", PrimaryCulture = true, Slug = "product" }, new SlugRoute { Culture = "fr", Slug = "produit" } }
                }
            };
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.WebHost.UseTestServer();
            // The host assembly is the test runner, so AddApplicationPart is what lets MVC find
            // the controllers declared in this test assembly.
            builder.Services.AddControllers().AddApplicationPart(typeof(RouteLocalizationTests).Assembly);
            builder.Services.AddRouteLocalization(routes, addCultureAsRoutePrefix, debug);
            WebApplication app = builder.Build();
            app.MapControllers();
            // StartAsync returns once the server is listening, so the test can go on to send
            // requests.
            await app.StartAsync();
            return app;
        }

        private static async Task<string> GetAsync(WebApplication app, string url, HttpStatusCode expected = HttpStatusCode.OK)
        {
            HttpResponseMessage response = await app.GetTestClient().GetAsync(url);
            // The status is checked before the body is read, so tests that expect 404 or 405 pass
            // that code and ignore the text.
            Assert.Equal(expected, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task ListedActionAnswersAtEachCultureSlugAndHomeAtRoot()
        {
            await using WebApplication app = await StartAsync(true, false);
            Assert.Equal("Index en", await GetAsync(app, "/en/welcome"));
            Assert.Equal("Index fr", await GetAsync(app, "/fr/accueil"));
            // Only reaching Index is checked, not which culture the bare root resolves to.
            Assert.StartsWith("Index", await GetAsync(app, "/"));
        }

        [Fact]
        public async Task OriginalTemplateParametersAreCarriedWithTheirConstraints()
        {
            await using WebApplication app = await StartAsync(true, false);
            Assert.Equal("Product 5 en", await GetAsync(app, "/en/product/5"));
            // "abc" fails the int constraint carried over from the template, and /x/5 fails
            // because the original attribute route is gone.
            await GetAsync(app, "/en/product/abc", HttpStatusCode.NotFound);
            await GetAsync(app, "/x/5", HttpStatusCode.NotFound);
        }

        [Fact]
        public async Task UnlistedActionAnswersAtControllerActionWithItsParametersAndHttpMethod()
        {
            await using WebApplication app = await StartAsync(true, false);
            // Submit has no slug entry, yet it answers at /shop/submit/3 with its id and keeps its
            // POST-only method, so the GET below gets 405.
            HttpResponseMessage post = await app.GetTestClient().PostAsync("/shop/submit/3", null);
            Assert.Equal("Submit 3", await post.Content.ReadAsStringAsync());
            await GetAsync(app, "/shop/submit/3", HttpStatusCode.MethodNotAllowed);
        }

        [Fact]
        public async Task ControllerOutsideTheRouteNamespaceKeepsItsOwnRoute()
        {
            await using WebApplication app = await StartAsync(true, false);
            // This controller has the same name but lies outside the routes' namespace, so its own
            // attribute route is left as declared.
            Assert.Equal("Other", await GetAsync(app, "/other/shop"));
        }

        [Fact]
        public async Task DebugWritesRemovedAndAddedRoutesToTheConsole()
        {
            // The finally block puts the original writer back even if startup or the request
            // throws, so later tests don't write into this StringWriter.
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                await using WebApplication app = await StartAsync(true, true);
                await GetAsync(app, "/en/welcome");
            }
            finally
            {
                Console.SetOut(original);
            }
            Assert.Contains("Shop:Product => Removed selector for action", output.ToString());
            // The added route joins the fr prefix, the fr slug and the {id:int} part of the
            // removed x/{id:int} template.
            Assert.Contains("Shop:Product => Added route /fr/produit/{id:int}", output.ToString());
        }

        [Fact]
        public async Task WithoutCulturePrefixTheSlugAloneAnswersWithItsCulture()
        {
            await using WebApplication app = await StartAsync(false, false);
            Assert.Equal("Index fr", await GetAsync(app, "/accueil"));
            // Without a prefix the slug alone carries the culture, and the prefixed form gets no
            // route.
            await GetAsync(app, "/fr/accueil", HttpStatusCode.NotFound);
        }
    }
}

namespace GarmeLia.Tests.Localized
{
    public class ShopController : ControllerBase
    {
        public string Index()
        {
            return "Index " + this.RouteData.Values["culture"];
        }

        /// <summary>
        /// The x/ part is dropped in favour of the slugs, and only {id:int} is kept.
        /// </summary>
        [HttpGet("x/{id:int}")]
        public string Product(int id)
        {
            return "Product " + id + " " + this.RouteData.Values["culture"];
        }

        [HttpPost("submit/{id:int}")]
        public string Submit(int id)
        {
            return "Submit " + id;
        }
    }
}

namespace GarmeLia.Tests.Other
{
    public class ShopController : ControllerBase
    {
        [HttpGet("other/shop")]
        public string Index()
        {
            return "Other";
        }
    }
}
