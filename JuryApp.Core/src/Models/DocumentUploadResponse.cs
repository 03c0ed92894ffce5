/*
 * Reply to a document upload. Its "Data" object gives the case id, read from JSON "id", and the
 * uploaded documents, read from "documents_uploaded".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    public class DocumentUploadResponse : BaseResponse
    {
        [JsonProperty("Data")]
        public DocumentUploadDetail Data { get; set; }
    }

    public class DocumentUploadDetail
    {
        [JsonProperty("id")]
        public int CaseId { get; set; }

        [JsonProperty("documents_uploaded")]
        public List<Document> DocumentList { get; set; }
    }
}
