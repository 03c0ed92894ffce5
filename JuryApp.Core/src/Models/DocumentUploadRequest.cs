using System.Collections.Generic;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
    /// <summary>
    /// Carries no JsonProperty names; the request keys are given by IdTypeRequestKey and the fixed
    /// PurposeTypeRequestKey.
    /// </summary>
    public class DocumentUploadRequest : BaseRequest
    {
        /// <summary>
        /// Case id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Key for Case id
        /// </summary>
        public string IdTypeRequestKey { get; set; }

        /// <summary>
        /// Purpose of upload.
        /// </summary>
        public string PurposeType { get; set; }

        public string PurposeTypeRequestKey
        {
            // Fixed key under which PurposeType is sent.
            get { return "type"; }
        }

        /// <summary>
        /// List of document to be uploaded
        /// </summary>
        public List<Document> DocumentList { get; set; }
    }
}
