/*
 * Base for API requests: GetRequestContent serializes the runtime object, so each subclass's
 * JsonProperty names form the UTF-8 JSON body.
 */
using Newtonsoft.Json;
using System.Text;
using System.Net.Http;
namespace JuryApp.Core.Models
{
        public class BaseRequest
        {
                public HttpContent GetRequestContent ()
                {
                        var content = new StringContent (JsonConvert.SerializeObject (this), Encoding.UTF8, "application/json");
                        return content;
                }

        }
}
