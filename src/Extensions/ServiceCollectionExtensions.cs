/*
 * Registers route localization: stores the prefix and debug flags in static settings, then
 * registers an options configurer that adds the culture route convention to MvcOptions.
 */
using System.Collections.Generic;
using GarmeLia.Models;
using GarmeLia.Options;
using GarmeLia.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace GarmeLia.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddRouteLocalization(this IServiceCollection serviceCollection, List<ActionRoute> actionRoutes, bool addCultureAsRoutePrefix, bool debug)
        {
            // These are static, so the last call sets them for the whole process.
            RouteLocalizationSettings.Debug = debug;
            RouteLocalizationSettings.AddCultureAsRoutePrefix = addCultureAsRoutePrefix;
            serviceCollection.ConfigureOptions(new ConfigureCultureRouting(actionRoutes));
            return serviceCollection;
        }
    }
}
