/*
 * Request body sending a plaintiff id, a defendant id and integer private and public flags, each
 * serialized under the JSON name in its attribute.
 */
using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class JurorRandomSelectRequest : BaseRequest
    {
        #region PublicPropertie

        [JsonProperty("plaintiffId")]
        public int PlaintiffId { get; set; }

        [JsonProperty("defendantId")]
        public int DefendantId { get; set; }

        [JsonProperty("private")]
        public int PrivateCase { get; set; }

        [JsonProperty("public")]
        public int PublicCase { get; set; }

        #endregion PublicPropertie

    }
}
