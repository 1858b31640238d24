/*
 * Builds attribute-routed selectors on a cloned action: one new selector per original selector,
 * all sharing the given route template. Each new selector copies that original's action
 * constraints and endpoint metadata, so HTTP method limits and similar metadata carry over to the
 * new route.
 */
using System;
using System.Collections.Generic;
using GarmeLia.Models;
using GarmeLia.Settings;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;

namespace GarmeLia.Extensions
{

    public static class ActionModelExtensions
    {
        public static void AddSelectors(this ActionModel actionModel, string route, List<SelectorModel> originalSelectors)
        {
            // If originalSelectors is empty, no selector is added and the action gets no route.
            foreach (SelectorModel originalSelector in originalSelectors)
            {
                SelectorModel selectorModel = new SelectorModel
                {
                    AttributeRouteModel = new AttributeRouteModel(new RouteAttribute(route))
                };
                // The same constraint and metadata objects are added by reference, not copied.
                foreach (IActionConstraintMetadata actionConstraint in originalSelector.ActionConstraints)
                {
                    selectorModel.ActionConstraints.Add(actionConstraint);
                }
                foreach (object metadata in originalSelector.EndpointMetadata)
                {
                    selectorModel.EndpointMetadata.Add(metadata);
                }
                actionModel.Selectors.Add(selectorModel);
                if (RouteLocalizationSettings.Debug)
                {
                    Console.WriteLine($"{actionModel.Controller.ControllerName}:{actionModel.ActionName} => Added route {route}");
                }
            }
        }
    }
}
