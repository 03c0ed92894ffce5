using JuryApp.Core.Helpers;
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
	/// <summary>
	/// A file attached to a case, either received from the server or being uploaded.
	/// </summary>
	public class Document:BaseModel
    {

        #region PublicPropertie

        /// <summary>
        /// Gets or sets the case document identifier.
        /// </summary>
        /// <value>The case document identifier.</value>
        [JsonProperty("id")]
        public int? DocumentID { get; set; }

        /// <summary>
        /// Gets the document path.
        /// </summary>
        /// <value>The document path.</value>
        [JsonProperty("doc_path")]
        public string DocumentPath { get; set; }
        /// <summary>
        /// Gets the name of the document.
        /// </summary>
        /// <value>The name of the document.</value>
        [JsonProperty("doc_name")]
        public string DocumentName { get; set; }
        /// <summary>
        /// The raw bytes of a picked file. It has no JSON name, so it serializes under its property
        /// name.
        /// </summary>
        public byte[] DocumentDataArray { get; set; }
        /// <summary>
        /// Gets the file size.
        /// </summary>
        /// <value>The file size.</value>
        [JsonProperty("file_size")]
        public string FileSize { get; set; }
        #endregion PublicPropertie
    }
}
