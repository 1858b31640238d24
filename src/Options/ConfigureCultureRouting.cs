/*
 * Adds a CultureRouteConvention over the stored route list to MvcOptions whenever the options are
 * configured, hooking the convention into MVC's application model building.
 */
using System.Collections.Generic;
using GarmeLia.Conventions;
using GarmeLia.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace GarmeLia.Options
{
    public class ConfigureCultureRouting : IConfigureOptions<MvcOptions>
    {
        private List<ActionRoute> routes;

        public ConfigureCultureRouting(List<ActionRoute> routes)
        {
            this.routes = routes;
        }

        public void Configure(MvcOptions options)
        {
            options.Conventions.Add(new CultureRouteConvention(this.routes));
        }
    }
}
