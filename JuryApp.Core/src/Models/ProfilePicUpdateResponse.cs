/*
 * Reply to a profile picture upload: besides the status fields, it returns a nested
 * ProfileUpdateData with the image value under "profile_image" and the file name under "fileName".
 */
using Newtonsoft.Json;
using System.Net.Http;
namespace JuryApp.Core.Models
{
        public class ProfilePicUpdateResponse : BaseResponse
        {
                [JsonProperty ("Data")]
                public ProfileUpdateData Data
                { get; set; }
            
                public class ProfileUpdateData
                {
                    
                        [JsonProperty ("profile_image")]
                        public string ProfileImage
                        { get; set; }
                    
                        [JsonProperty ("fileName")]
                        public string FileName
                        { get; set; }
                }
        }
}
