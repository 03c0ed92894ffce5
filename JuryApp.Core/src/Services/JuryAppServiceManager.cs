/*
 * Wraps the app's REST calls behind one lazily created HttpClient. The protected Get*Response
 * helpers pass a verb and an auth flag to CallRestApi, and the multipart helpers build form
 * content for images or documents. Each call checks connectivity, rewrites the client's default
 * headers and sends to a URL made from a configured base plus the service name. It returns the
 * reply body as a string, and offline or failed calls mostly return a serialized BaseResponse with
 * Error = 1 instead of throwing. When an authenticated reply carries an Unauthorized ErrorCode,
 * GetRefreshToken stores new tokens in Settings and the request is resent once.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using JuryApp.Core.Common;
using JuryApp.Core.Models;
using JuryApp.Core.Helpers;
using JuryApp.Core.ResourceFiles;
using Xamarin.Forms;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JuryApp.Core.Services
{
    public class JuryAppServiceManager
    {

        /// <summary>
        /// Shared by CallRestApi, GetRefreshToken and the image upload, so its
        /// DefaultRequestHeaders are shared state that each request rewrites before sending.
        /// </summary>
        HttpClient _baseClient;
        HttpClient BaseClient
        {
            get
            {
                // The two-minute timeout applies to every request on the shared client, token
                // refresh included.
                return _baseClient ?? (_baseClient = new HttpClient
                {
                    Timeout = TimeSpan.FromMinutes(2.0)

                });
            }
        }

		protected async Task<string> GetPostAsyncResponse(string serviceName, BaseRequest httpContent)
		{
			return await CallRestApi(serviceName, HttpMethod.Post, false, httpContent);
		}

		protected async Task<string> GetAuthPostAsyncResponse(string serviceName, BaseRequest httpContent)
		{
			return await CallRestApi(serviceName, HttpMethod.Post, true, httpContent);
		}

		protected async Task<string> GetGetAsyncResponse(string serviceName)
		{
			return await CallRestApi(serviceName, HttpMethod.Get, false);
		}
		protected async Task<string> GetAuthGetAsyncResponse(string serviceName)
		{
			return await CallRestApi(serviceName, HttpMethod.Get, true);
		}
		protected async Task<string> GetDeleteAsyncResponse(string serviceName)
		{
			return await CallRestApi(serviceName, HttpMethod.Delete, false);
		}
		protected async Task<string> GetAuthDeleteAsyncResponse(string serviceName)
		{
			return await CallRestApi(serviceName, HttpMethod.Delete, true);
		}

		protected async Task<string> GetAuthPutAsyncResponse(string serviceName, BaseRequest httpContent)
		{
			return await CallRestApi(serviceName, HttpMethod.Put, true, httpContent);
		}

		protected async Task<string> GetPutAsyncResponse(string serviceName, BaseRequest httpContent)
		{
			return await CallRestApi(serviceName, HttpMethod.Put, true, httpContent);
		}

		/// <summary>
		/// Uses a separate client with a one-minute timeout and a 2,000,000-byte response buffer.
		/// Any failure, such as a malformed url or a larger body, returns null rather than
		/// throwing.
		/// </summary>
		protected async Task<byte[]> GetImageByteArray(string url)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromMinutes(1.0);
                    client.MaxResponseContentBufferSize = 2000000;
                    return await client.GetByteArrayAsync(new Uri(url));
                }
            }
            catch (Exception e)
            {
                return null;
            }
        }

		/// <summary>
		/// requireTokenRefresh starts true and the retry passes false, so a request is refreshed
		/// and resent at most once. Apart from the offline and exception fallbacks, the result is
		/// the raw server body, because the status code is never checked.
		/// </summary>
		private async Task<string> CallRestApi(string serviceName, HttpMethod method, bool authRequired = true, BaseRequest httpContent = null, bool requireTokenRefresh = true)
        {
            var responseData = String.Empty;
            try
            {
                if (IsConnected())
                {
                    // Headers are reset on every call because GetRefreshToken may have left the
                    // refresh token as the shared client's bearer.
                    SetRequestHeaders(authRequired);

                    var url = GetServiceUrl(serviceName);

                    HttpResponseMessage response = null;

                    if(method == HttpMethod.Post)
                    {
                        // httpContent is dereferenced for POST and PUT, so a null request turns
                        // into the generic error JSON through the catch below.
                        response = await BaseClient.PostAsync(url, httpContent.GetRequestContent());
                    }
                    else if(method == HttpMethod.Get)
                    {
                        response = await BaseClient.GetAsync(url);
                    }
                    else if (method == HttpMethod.Put)
                    {
                        response = await BaseClient.PutAsync(url, httpContent.GetRequestContent());
                    }
					else if (method == HttpMethod.Delete)
					{
						response = await BaseClient.DeleteAsync(url);
					}
					else
					{
						// This is caught below, so an unsupported verb also comes back as the
						// generic error JSON, not as an exception.
						throw new InvalidOperationException("Unsupported HTTP method");
					}

                    responseData = await response.Content.ReadAsStringAsync();
                }
                else
                {
                    //No internet connection
                    responseData = JsonConvert.SerializeObject(GetInternetConnectivityErrorResponse());
                }
            }
            catch (Exception e)
            {				
				var errorResponse = new BaseResponse { Message = AppResources.SomethingWentWrong, Error = 1 };
				responseData = JsonConvert.SerializeObject(errorResponse);
            }
            // Runs on whatever responseData ended up holding, including the fallback JSON built
            // above.
            if (authRequired && IsUnauthorizedAccessError(responseData) && requireTokenRefresh)
            {
                if (await GetRefreshToken())
                {
                    // Passes requireTokenRefresh as false, so a second Unauthorized reply is
                    // returned as is instead of triggering another refresh.
                    return await CallRestApi(serviceName, method, authRequired, httpContent, false);
                }
                else
                {
                    // Calls to useritemcount/get fail quietly. Every other service broadcasts
                    // SessionExpired and shows an alert before the unauthorized body is returned.
                    if (serviceName != "useritemcount/get")
                    {
                        MessagingCenter.Send(EventArgs.Empty, "SessionExpired");
						await Application.Current.MainPage.DisplayAlert(AppResources.AppTitle, AppResources.SessionExpired, AppResources.OkButton);
					}
				}
            }
            return responseData;
        }

        /// <summary>
        /// Posts the stored refresh token and the device id, with the refresh token as the bearer.
        /// Both stored tokens are overwritten from the reply even when Data is absent. True means
        /// the reply's Error is 0, and a null or unparsable reply ends in the catch and returns
        /// false.
        /// </summary>
        public async Task<bool> GetRefreshToken()
        {
            try
            {
                // This replaces the shared client's headers. The CallRestApi retry then calls
                // SetRequestHeaders again when it starts over.
                SetRefreshTokenHeader();

                var url = GetServiceUrl("token/refresh");
                var req = new RefreshTokenRequest { RefreshToken = Settings.RefreshToken, DeviceID = JuryAppUtils.DeviceId };
                
                var response = await BaseClient.PostAsync(url, req.GetRequestContent());
				
                var responseString = await response.Content.ReadAsStringAsync();
                
                var result = JsonConvert.DeserializeObject<LoginResponse>(responseString);

                Settings.AccessToken = result.Data?.AccessToken;
                Settings.RefreshToken = result.Data?.RefreshToken;

                return 0 == result?.Error;
            }
            catch(Exception e)
            {
                Logger.Error(e);

            }
            return false;
        }

		protected async Task<string> GetAuthMultipartUpload(byte[] image, string fileName, string serviceName, bool authRequired = true, bool requireTokenRefresh = true)
		{
			return await DoMutlipartImageUpload(image, fileName, serviceName, authRequired, requireTokenRefresh);	
		}

		/// <summary>
		/// Sends the bytes as a single form part named image. An exception leaves responseData
		/// null, so the caller gets null and the unauthorized check finds no ErrorCode and skips
		/// the refresh.
		/// </summary>
		private async Task<string> DoMutlipartImageUpload(byte[] image, string fileName, string serviceName, bool authRequired = true, bool requireTokenRefresh = true)
		{
			string responseData = null;
			try
			{
				if (IsConnected())
				{
					SetRequestHeaders(authRequired);

					using (var content = new MultipartFormDataContent())
					{
					   
						var imageContent = new ByteArrayContent(image, 0, image.Length);

						var url = GetServiceUrl(serviceName);

						content.Add(imageContent, "image", fileName);
						
						using (var message = await BaseClient.PostAsync(url, content))
						{
							responseData = await message.Content.ReadAsStringAsync();
						}
					}
				}
				else
				{
					//No internet connection
					responseData = JsonConvert.SerializeObject(GetInternetConnectivityErrorResponse());
				}
			}
			catch (Exception e)
			{	
			   //Handled by return
			}

			if (authRequired && IsUnauthorizedAccessError(responseData) && requireTokenRefresh)
			{
				if (await GetRefreshToken())
				{
					// Retried once, as in CallRestApi, but a failed refresh returns the
					// unauthorized body without the session-expired alert.
					return await DoMutlipartImageUpload(image, fileName, serviceName, authRequired, false);
				}
			}
			return responseData;
		}

        private void SetRequestHeaders(bool authRequired)
        {
            SetRequestHeaders(BaseClient, authRequired);
        }

        /// <summary>
        /// Clearing first keeps headers from an earlier call off this one. Authorization is added
        /// only when auth is wanted and a non-blank access token is stored; otherwise the request
        /// goes without it.
        /// </summary>
        private void SetRequestHeaders(HttpClient baseClient, bool authRequired)
        {
            baseClient.DefaultRequestHeaders.Clear();
            baseClient.DefaultRequestHeaders.Add("api-key", "123");
            baseClient.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
            baseClient.DefaultRequestHeaders.Add("Connection", "close");
            if (authRequired && !string.IsNullOrWhiteSpace(Settings.AccessToken))
            {
                baseClient.DefaultRequestHeaders.Add("Authorization", string.Format("Bearer {0}", Settings.AccessToken));
            }

            baseClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Sets the same headers as SetRequestHeaders except Connection, and uses the refresh token
        /// in place of the access token.
        /// </summary>
        private void SetRefreshTokenHeader()
        {
            BaseClient.DefaultRequestHeaders.Clear();
            BaseClient.DefaultRequestHeaders.Add("api-key", "123");
            BaseClient.DefaultRequestHeaders.Add("Cache-Control", "no-cache");
            if (!string.IsNullOrWhiteSpace(Settings.RefreshToken))
            {
                BaseClient.DefaultRequestHeaders.Add("Authorization", string.Format("Bearer {0}", Settings.RefreshToken));
            }

            BaseClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Any exception from the connectivity plugin counts as offline, so callers answer with the
        /// no-connection response.
        /// </summary>
        private bool IsConnected()
        {
            try
            {
                return CrossConnectivity.Current.IsConnected;
                
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true as soon as any reported connection type is WiFi, and false when the plugin
        /// instance is null.
        /// </summary>
        private bool IsWifiConnected()
        {
            if (CrossConnectivity.Current != null)
            {
                foreach (var type in CrossConnectivity.Current.ConnectionTypes)
                {
                    if (type == ConnectionType.WiFi)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private string GetServiceUrl(string serviceName)
        {
            // The base and the name are joined as they are, with no separator added. A base ending
            // in "/" plus "token/refresh" gives base + "token/refresh", while a base without the
            // slash would run the two together.
            return string.Format("{0}{1}", Environment.GetEnvironmentVariable("JURYAPP_API_URL") ?? "https://api.juryservice.example/", serviceName);
        }

        private BaseResponse GetInternetConnectivityErrorResponse()
        {
            return new BaseResponse { Message = AppResources.NoNetConnection, Error = 1 };
        }

        /// <summary>
        /// Returns a top-level property as text. It gives null for a null body, an empty object, a
        /// missing property or unparsable text, because parse errors are swallowed.
        /// </summary>
        private string GetJsonProperty(string response, string propertyName)
        {
            string property = null;
            try
            {
                if(response != null)
                {
                    JToken parsedContent = JToken.Parse(response);
                    if (parsedContent != null && parsedContent.HasValues)
                    {
                        property = parsedContent[propertyName]?.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                //Ignored for now.
            }

            return property;
        }

        private bool IsUnauthorizedAccessError(string responseData)
        {
            // Compares as text, so the Unauthorized code matches whether the server sends
            // ErrorCode as a JSON number or a string.
            return ((int)HttpResponseCode.Unauthorized).ToString().Equals(GetJsonProperty(responseData, "ErrorCode"));
        }

		protected async Task<string> GetAuthMultipartUpload(string serviceName, DocumentUploadRequest documentData, bool authRequired = true, bool requireTokenRefresh = true)
		{
			return await DoMutlipartDocUpload(serviceName, documentData, authRequired, requireTokenRefresh);
		}

		/// <summary>
		/// Uses its own client with a ten-minute timeout and a 200,000,000-byte buffer, leaving the
		/// shared client's settings as they are. The id and purpose go in as text fields under keys
		/// supplied by the request, and each document becomes a "docs[]" part named by its
		/// DocumentName.
		/// </summary>
		private async Task<String> DoMutlipartDocUpload(string serviceName, DocumentUploadRequest documentData, bool authRequired = true, bool requireTokenRefresh = true)
		{
			string responseData;
			try
			{
				if (IsConnected())
				{
					var newHttpClient = new HttpClient
					{
						Timeout = TimeSpan.FromMinutes(10.0),
						MaxResponseContentBufferSize = 200000000
					};

					SetRequestHeaders(newHttpClient, authRequired);

					using (var content = new MultipartFormDataContent())
					{
						content.Add(new StringContent(documentData.Id.ToString()), documentData.IdTypeRequestKey);
						content.Add(new StringContent(documentData.PurposeType), documentData.PurposeTypeRequestKey);

						foreach (var doc in documentData.DocumentList)
						{

							var imageContent = new ByteArrayContent(doc.DocumentDataArray, 0, doc.DocumentDataArray.Length);
							content.Add(imageContent, "docs[]", doc.DocumentName);
						}

						var url = GetServiceUrl(serviceName);

						using (var message = await newHttpClient.PostAsync(url, content))
						{
							responseData = await message.Content.ReadAsStringAsync();
						}
					}
				}
				else
				{
					//No internet connection
					responseData = JsonConvert.SerializeObject(GetInternetConnectivityErrorResponse());
				}
			}
			catch (Exception e)
			{
				// Unlike CallRestApi, the caller receives the exception's own message in the error
				// JSON.
				var errorResponce = new BaseResponse { Message = e.Message, Error = 1 };
				responseData = JsonConvert.SerializeObject(errorResponce);
			}

			if (authRequired && IsUnauthorizedAccessError(responseData) && requireTokenRefresh)
			{
				if (await GetRefreshToken())
				{
					return await DoMutlipartDocUpload(serviceName, documentData, authRequired, false);
				}
			}
			return responseData;
		}
    }
}
