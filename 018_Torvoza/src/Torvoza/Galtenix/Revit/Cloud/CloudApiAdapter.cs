using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Torvoza.Galtenix.Revit.Cloud
{
    /// <summary>
    /// Wraps the cloud REST calls; GenerateToken must succeed before any other call, since every
    /// request sends AuthToken as a bearer token.
    /// </summary>
    public class CloudApiAdapter
    {
        #region Properties
        public string AuthToken { get; private set; }
        #endregion

        #region Fields
        private readonly RestClient restClient;
        #endregion

        public CloudApiAdapter()
        {
            this.restClient = new RestClient(CloudApiUrls.BaseUrl());
            this.AuthToken = null;
        }

        #region API methods
        /// <summary>
        /// Generates a new authentication bearer token to identify at the api and sets it as member.
        /// </summary>
        /// <exception cref="TokenFetchingException">The authentication fails.</exception>
        public void GenerateToken()
        {
            // Uses the client-credentials grant, sending the form fields added below.
            var request = new RestRequest
            {
                Resource = CloudApiUrls.AuthenticationUrl(),
                Method = Method.POST,
                Parameters =
                {
                    new Parameter("Content-Type", "application/x-www-form-urlencoded", ParameterType.Cookie)
                }
            };

            request.AddParameter("client_id", "YOUR_CLIENT_ID");
            request.AddParameter("client_secret", "YOUR_CLIENT_SECRET");
            request.AddParameter("grant_type", "client_credentials");

            var response = this.restClient.Execute(request);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new TokenFetchingException();
            }

            // Only a 200 response reaches here; its access_token replaces any earlier token.
            this.AuthToken = (string) JObject.Parse(response.Content)["access_token"];
        }

        /// <summary>
        /// Verifies if a bucket exists and creates a new one if not.
        /// </summary>
        /// <param name="bucketKey">The name of the bucket.</param>
        /// <exception cref="GetBucketException"/>
        /// <exception cref="CreateBucketException"/>
        public void VerifyBucket(string bucketKey)
        {
            var request = new RestRequest
            {
                Resource = CloudApiUrls.GetBucketUrl(bucketKey),
                Method = Method.GET,
                Parameters =
                {
                    this.CreateAuthorizationHeader()
                }
            };

            var response = this.restClient.Execute(request);

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    // A 200 whose bucketKey differs from the requested key is treated as a
                    // failure.
                    if ((string) JObject.Parse(response.Content)["bucketKey"] != bucketKey)
                    {
                        throw new GetBucketException();
                    }
                    break;
                // Only a 404 leads to creating the bucket; every other status throws.
                case HttpStatusCode.NotFound:
                    this.CreateBucket(bucketKey);
                    break;
                default:
                    throw new GetBucketException();
            }
        }

        /// <summary>
        /// Creates a new temporary bucket.
        /// </summary>
        /// <param name="bucketKey">The name of the bucket.</param>
        /// <exception cref="CreateBucketException"></exception>
        public void CreateBucket(string bucketKey)
        {
            var bodyContent = new JObject(
                    new JProperty("bucketKey", bucketKey),
                    new JProperty("policyKey", "transient")
                ).ToString();

            var request = new RestRequest
            {
                Resource = CloudApiUrls.CreateBucketUrl(),
                Method = Method.POST,
                Parameters =
                {
                    this.CreateAuthorizationHeader(),
                    new Parameter("application/json", bodyContent, ParameterType.RequestBody)
                }
            };

            var response = this.restClient.Execute(request);

            if (response.StatusCode.IsFailure())
            {
                throw new CreateBucketException();
            }
        }

        /// <summary>
        /// Uploads a new RVT-file.
        /// </summary>
        /// <param name="bucketKey">The name of the bucket.</param>
        /// <param name="fileToUpload">The path the file.</param>
        /// <param name="fileName">The desired filename on api.</param>
        /// <returns>The objectId of the new file</returns>
        /// <exception cref="UploadException"/>
        public string UploadFile(string bucketKey, string fileToUpload, string fileName)
        {
            byte[] bytes;
            long length;

            // FileShare.ReadWrite lets the file be read while Revit still holds it open.
            using (var stream = new FileStream(fileToUpload, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = new BinaryReader(stream))
                {
                    length = stream.Length;
                    // Convert.ToInt32 throws for files over 2 GB, and the whole file is held in
                    // memory.
                    bytes = reader.ReadBytes(Convert.ToInt32(length));
                }
            }

            var request = new RestRequest
            {
                Resource = CloudApiUrls.UploadFileUrl(bucketKey, fileName),
                Method = Method.PUT,
                Parameters =
                {
                    this.CreateAuthorizationHeader(),
                    new Parameter("Content-Length", length, ParameterType.Cookie),
                    new Parameter("application/stream", bytes, ParameterType.RequestBody)
                }
            };

            var response = this.restClient.Execute(request);

            if (response.StatusCode.IsFailure())
            {
                throw new UploadException();
            }

            // The returned objectId is the URN later passed to SetReferences and Register.
            return (string) JObject.Parse(response.Content)["objectId"];
        }

        /// <summary>
        /// Adds dependencies and metadata to the uploaded models. </summary>
        /// <param name="masterLinkName">Path of the link on the master model.</param>
        /// <param name="urn">Urn of the master model.</param>
        /// <param name="dependencies">List of the linked models with information.</param>
        /// <exception cref="SetReferenceException" />
        public void SetReferences(string masterLinkName, string urn, System.Collections.Generic.IList<LinkedFile> dependencies)
        {
            // create body content
            var bodyContent = new JObject()
            {
                new JProperty("master", urn)
            };

            // create json object for each link and save them into a JArray, because
            // the api expects a JArray as root different whether there are one or more links
            var jArrayOtherFiles = new JArray();
            // An empty dependency list still sends an empty dependencies array.
            foreach (var linkedFile in dependencies)
            {
                var jObjectLinkedFile = new JObject(
                        new JProperty("file", linkedFile.Urn),
                        new JProperty("metadata",
                            new JObject(
                                new JProperty("childPath", linkedFile.LinkName),
                                new JProperty("parentPath", masterLinkName))
                            )
                    );

                jArrayOtherFiles.Add(jObjectLinkedFile);
            }

            // add JArray to bodyContent
            bodyContent.Add(new JProperty("dependencies", jArrayOtherFiles));

            var request = new RestRequest
            {
                Resource = CloudApiUrls.SetReferenceUrl(),
                Method = Method.POST,
                Parameters =
                {
                    this.CreateAuthorizationHeader(),
                    new Parameter("application/json", bodyContent.ToString(), ParameterType.RequestBody)
                }
            };

            var response = this.restClient.Execute(request);

            if (response.StatusCode.IsFailure())
            {
                throw new SetReferenceException();
            }
        }

        /// <summary>
        /// Registers a URN to the server for translating purpose.
        /// </summary>
        /// <param name="urn">The URN of the model.</param>
        /// <exception cref="RegisterException"></exception>
        /// <returns>The response message</returns>
        public string Register(string urn)
        {
            // The service expects the URN base64-encoded, e.g. "abc" becomes "YWJj".
            var base64Data = Convert.ToBase64String(Encoding.UTF8.GetBytes(urn));

            var bodyContent = new JObject(new JProperty("urn", base64Data));

            var request = new RestRequest
            {
                Resource = CloudApiUrls.RegisterUrl(),
                Method = Method.POST,
                Parameters =
                {
                    this.CreateAuthorizationHeader(),
                    new Parameter("application/json", bodyContent.ToString(), ParameterType.RequestBody)
                }
            };

            var response = this.restClient.Execute(request);

            if (response.StatusCode.IsFailure())
            {
                throw new RegisterException();
            }

            return response.Content;
        }
        #endregion

        #region Private methods
        private Parameter CreateAuthorizationHeader() => new Parameter("Authorization", string.Format("Bearer {0}", this.AuthToken), ParameterType.HttpHeader);
        #endregion
    }

    internal static class StatusCodeExtension
    {
        #region Public methods
        /// <summary>
        /// Counts 200 to 300 as success, so for example 201 and 204 pass, and 1xx and 3xx other
        /// than 300 fail.
        /// </summary>
        public static bool IsFailure(this HttpStatusCode statusCode) => (int) statusCode < 200 || (int) statusCode > 300;
        #endregion
    }
}
