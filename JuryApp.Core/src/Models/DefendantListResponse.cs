/*
 * Paged response whose "Data" array deserializes into Defendant objects, with the overall count
 * read from "Total".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class DefendantListResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<Defendant> Data { get; set; }

        [JsonProperty("Total")]
        public int Total { get; set; }
    }
}
