/*
 * Response envelope whose "Data" array deserializes into the case's list of Document.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class CaseDocumentListResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public List<Document> Data { get; set; }
    }
}
