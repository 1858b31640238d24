/*
 * Plain data for the route table: one entry per controller action, with per-culture slugs that the
 * convention turns into separate localized routes.
 */
using System.Collections.Generic;

namespace GarmeLia.Models
{
    public class ActionRoute
    {
        public string Controller { get; set; }
        public string Namespace { get; set; }
        public string Action { get; set; }
        public bool IsHome { get; set; }
        public List<SlugRoute> Slugs { get; set; } = new List<SlugRoute>();
    }

    public class SlugRoute
    {
        public string Culture { get; set; }
        public bool PrimaryCulture { get; set; }
        public string Slug { get; set; }
    }
}
