/*
 * Plain holder of JuroroId, JuroroName and RecommendedRetribution, with no JSON attributes on any
 * of them.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class Retribution
    {
        public int JuroroId { get; set; }

        public string JuroroName { get; set; }

        public string RecommendedRetribution { get; set; }
    }
}
