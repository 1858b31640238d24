/*
 * Rewrites MVC action routes at startup from a route table. Each listed action gets one clone per
 * culture slug. Other actions on a matched controller get a lowercase "/controller/action" route
 * instead. For each action, its original selectors are captured and the parameter placeholders are
 * lifted from its first template. The action is then cloned with new selectors built by
 * AddSelectors, and the original is removed. Slug clones carry a culture route value, and a
 * primary-culture home action also gets a "/" route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarmeLia.Extensions;
using GarmeLia.Helpers;
using GarmeLia.Models;
using GarmeLia.Settings;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using System.Text.RegularExpressions;

namespace GarmeLia.Conventions
{
    public partial class CultureRouteConvention : IApplicationModelConvention
    {
        private List<ActionRoute> translatedRoutes;

        public CultureRouteConvention(List<ActionRoute> translatedRoutes)
        {
            this.translatedRoutes = translatedRoutes;
        }

        [GeneratedRegex("(?<=\\{)[^}]*(?=\\})")]
        private static partial Regex RouteParameterRegex();

        public void Apply(ApplicationModel application)
        {
            foreach (ControllerModel controller in application.Controllers)
            {
                string controllerName = controller.ControllerName;
                string controllerNamespace = controller.ControllerType.Namespace ?? "";
                // Controller names match case-insensitively. The namespace check is a
                // case-sensitive substring test, so an entry matches when its Namespace appears
                // anywhere in the controller's namespace.
                List<ActionRoute> routesForController = (from r in translatedRoutes where r.Controller.Equals(controllerName, StringComparison.OrdinalIgnoreCase) && controllerNamespace.Contains(r.Namespace) select r).ToList();
                if (routesForController.Count <= 0)
                {
                    continue;
                }
                // Iterates a copy because clones are added to controller.Actions, and the original
                // removed from it, inside this loop.
                List<ActionModel> actionModels = controller.Actions.ToList();
                SelectorModel baseSelector = controller.Selectors[0];
                // Clears the controller's selectors so no controller-level template combines with
                // the absolute action routes added below.
                controller.Selectors.Clear();
                if (RouteLocalizationSettings.Debug)
                {
                    Console.WriteLine(controller.ControllerName + " => Removed selector for controller");
                }
                foreach (ActionModel am in actionModels)
                {
                    string actionName = am.ActionName;
                    ActionRoute actionRoute = routesForController.FirstOrDefault((ActionRoute r) => r.Action.Equals(actionName, StringComparison.OrdinalIgnoreCase));
                    string missingSegments = string.Empty;
                    List<SelectorModel> originalSelectors = am.Selectors.ToList();
                    string origRouteTemplate = originalSelectors.FirstOrDefault()?.AttributeRouteModel?.Template;
                    if (!string.IsNullOrWhiteSpace(origRouteTemplate))
                    {
                        // Collects every {...} token from the first original template and keeps
                        // any constraints, e.g. "items/{id:int}/{name?}" gives
                        // "/{id:int}/{name?}".
                        MatchCollection matches = RouteParameterRegex().Matches(origRouteTemplate);
                        for (int j = 0; j < matches.Count; j++)
                        {
                            missingSegments = missingSegments + "/{" + matches[j].Value + "}";
                        }
                    }
                    // Cleared before cloning so the clones made from am start without the old
                    // selectors.
                    am.Selectors.Clear();
                    if (RouteLocalizationSettings.Debug)
                    {
                        Console.WriteLine(controller.ControllerName + ":" + actionName + " => Removed selector for action");
                    }
                    if (actionRoute == null)
                    {
                        // Fallback for actions with no route entry, e.g. controller "Shop", action
                        // "Details" and "/{id}" give "/shop/details/{id}".
                        string origPath = "/" + controllerName.ToLower() + "/" + actionName.ToLower() + missingSegments;
                        ActionModel actionModel = new ActionModel(am);
                        actionModel.AddSelectors(origPath, originalSelectors);
                        controller.Actions.Add(actionModel);
                    }
                    else
                    {
                        // Primary-culture slugs come first because the OrderBy key false sorts
                        // before true.
                        foreach (SlugRoute slug in actionRoute.Slugs.OrderBy((SlugRoute s) => !s.PrimaryCulture))
                        {
                            ActionModel actionModelClone = new ActionModel(am);
                            string routeTemplate = slug.Slug + missingSegments;
                            // The extra home clone is routed at "/" and gets no culture route
                            // value.
                            if (slug.PrimaryCulture && actionRoute.IsHome)
                            {
                                ActionModel homeActionModel = new ActionModel(am);
                                homeActionModel.AddSelectors("/", originalSelectors);
                                controller.Actions.Add(homeActionModel);
                            }
                            // E.g. slug "producten", culture "nl" and segments "/{id}" give
                            // "/nl/producten/{id}" with the prefix, or "/producten/{id}" without
                            // it.
                            string newRouteTemplate = RouteLocalizationSettings.AddCultureAsRoutePrefix ? LocalizerHelper.ApplyRouteCulturePrefix(routeTemplate, slug.Culture) : "/" + routeTemplate;
                            actionModelClone.AddSelectors(newRouteTemplate, originalSelectors);
                            LocalizerHelper.MarkModelLocalizedFor(actionModelClone, slug.Culture);
                            controller.Actions.Add(actionModelClone);
                        }
                    }
                    // Removes the original so only the rerouted clones remain.
                    controller.Actions.Remove(am);
                }
            }
        }
    }
}
