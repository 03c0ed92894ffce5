/*
 * Common envelope for API replies, holding a Message and an Error code, where only Error 0 counts
 * as success.
 */
using Newtonsoft.Json;

namespace JuryApp.Core.Models
{
        public class BaseResponse
        {
                public string Message
                { get; set; }
            
                /// <summary>
                /// Defaults to 1, so a reply that has no Error field reads as a failure.
                /// </summary>
                public int Error
                { get; set; } = 1;
            
                [JsonIgnore]
                public bool IsSuccess
                {
                        get
                        {
                                return Error == 0;
                        }
                }
            
                public BaseResponse ()
                {
                }
        }
      
}
