/*
 * Tags an action with its culture route value and prepends a culture segment to a route template.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace GarmeLia.Helpers
{
    public static class LocalizerHelper
    {
        public const string CultureKey = "culture";

        public static void MarkModelLocalizedFor(ActionModel actionModel, string culture)
        {
            // TryAdd keeps any culture value already present.
            actionModel.RouteValues.TryAdd(CultureKey, culture);
        }

        public static string ApplyRouteCulturePrefix(string template, string culture)
        {
            // An empty template gives "/nl/", which is trimmed to "/nl".
            return $"/{culture}/{template}".TrimEnd('/');
        }
    }
}
