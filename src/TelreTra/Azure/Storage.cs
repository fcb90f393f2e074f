/*
 * Calls the Azure Blob Storage REST API for one account, whose name, base64 key, endpoint, blob
 * type and scheme must be set through the properties before any call. Each operation builds a URI
 * from the endpoint, container and blob name, gets a signed HttpWebRequest from NewRequest, and
 * judges the reply by its status code, its headers or its parsed body. NewRequest adds the
 * x-ms-date and x-ms-version headers and an Authorization header, which
 * GetSharedKeyAuthorizationHeader_v2 computes as an HMAC-SHA256 over a string-to-sign holding that
 * same date. Blob bodies are UTF-8 on the wire but UTF-16 bytes going into and out of this class.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace TelreTra.Azure
{
	internal class Storage
	{
		public async Task<bool> CreateBlobAsync(string containerName, string blobName, byte[] blobContent)
		{
			try
			{
				// Slashes in the blob name become %2F so the name fills a single path segment, and
				// NewRequest turns them back into slashes for the signed resource; blob "a/b.txt"
				// in container "docs" is signed as /account/docs/a/b.txt.
				var uri = new Uri(string.Format(@"{0}/{1}/{2}", blobEndPoint, containerName, blobName.Replace("/", "%2F")));

				HttpWebRequest request = NewRequest(uri, HttpMethod.Put, containerName, blobName);

				request.Method = "PUT";
				request.ContentType = "text/plain; charset=utf-8";

				// The input is taken as UTF-16 and re-encoded as UTF-8 to match the declared
				// charset; "é", bytes E9 00, is sent as C3 A9, and the body length is that of the
				// converted bytes.
				byte[] newcontent = ASCIIEncoding.Convert(Encoding.Unicode, Encoding.UTF8, blobContent);

				// ContentLength has to be set before the request stream is requested, because
				// HttpWebRequest rejects the change once the request has started.
				request.ContentLength = newcontent.Length;

				var resultStream = await request.GetRequestStreamAsync();

				resultStream.Write(newcontent, 0, newcontent.Length);

				var httpWebResponse = (HttpWebResponse) await request.GetResponseAsync();

				var statusCode = (int) httpWebResponse.StatusCode;

				httpWebResponse.Close();

				// Error statuses make GetResponseAsync throw WebException, which lands in the
				// catch, so this comparison only separates 201 Created from other success codes.
				return statusCode == 201;
			}
			catch (Exception ex)
			{
				return (false);

			}
		}

		public async Task<bool> DeleteBlobAsync(string containerName, string blobName)
		{
			try
			{
				var uri = new Uri(string.Format(@"{0}/{1}/{2}", blobEndPoint, containerName, blobName.Replace("/", "%2F")));

				var request = NewRequest(uri, HttpMethod.Delete, containerName, blobName);

				var httpWebResponse = (HttpWebResponse) await request.GetResponseAsync();

				var statusCode = (int) httpWebResponse.StatusCode;

				httpWebResponse.Close();

				return statusCode == 202;
			}
			catch (Exception ex)
			{
				return (false);
			}
		}

		public async Task<Blob> GetBlobAsync(string containerName, string blobName)
		{
			try
			{
				var blob = new Blob();

				var uri = new Uri(string.Format(@"{0}/{1}/{2}", blobEndPoint, containerName, blobName.Replace("/", "%2F")));

				var request = NewRequest(uri, HttpMethod.Get, containerName, blobName);

				blob.Url = uri.ToString();
				var httpWebResponse = (HttpWebResponse) await request.GetResponseAsync();

				using (var readStream = new StreamReader(httpWebResponse.GetResponseStream()))
				{
					var readString = readStream.ReadToEnd();

					// An empty body leaves Content null rather than an empty array.
					if (!readString.isNull() && readString!="")
					{
						// The text read as UTF-8 is turned into UTF-16 bytes, the same form
						// CreateBlobAsync takes; "A" arrives as 41 and is stored as 41 00.
						blob.Content = ASCIIEncoding.Convert(Encoding.UTF8, Encoding.Unicode, Encoding.UTF8.GetBytes(readString));
					}
				}

				return blob;
			}
			catch (Exception exception)
			{
				// default(Blob) is null, so every failure, including a WebException for a missing
				// blob, reaches the caller as null.
				return default(Blob);
			}
		}

		public async Task<Blob> GetBlobPropertiesAsync(string containerName, string blobName)
		{
			try
			{
				var blob = new Blob();
				blob.Properties = new BlobProperties();

				var uri = new Uri(string.Format(@"{0}/{1}/{2}", blobEndPoint, containerName, blobName.Replace("/", "%2F")));

				var request = NewRequest(uri, HttpMethod.Head, containerName, blobName);

				blob.Url = uri.ToString();

				var httpWebResponse = (HttpWebResponse) await request.GetResponseAsync();

				blob.Properties.LastModified = httpWebResponse.Headers["Last-Modified"];
				blob.Properties.Etag = httpWebResponse.Headers["ETag"];
				// int.Parse throws on a missing header or on a length beyond int range, and the
				// whole method then returns null.
				blob.Properties.ContentLength = int.Parse(httpWebResponse.Headers["Content-Length"]);
				blob.Properties.ContentMD5 = httpWebResponse.Headers["Content-MD5"];
				// LeaseStatus is filled from the x-ms-lease-state header.
				blob.Properties.LeaseStatus = httpWebResponse.Headers["x-ms-lease-state"];

				return blob;
			}
			catch (Exception)
			{
				return default(Blob);
			}
		}

		public async Task<EnumerationResults> ListBlobsAsync(string prefix, string containerName)
		{
			try
			{
				// Only this URI carries a query, and that is how NewRequest tells a listing from a
				// single-blob request; a null prefix throws before any request is built.
				var uri = new Uri(string.Format(@"{0}/{1}?restype=container&comp=list&prefix={2}", blobEndPoint, containerName, prefix.Replace("/", "%2F")));

				// The prefix is passed where a blob name goes; NewRequest signs it as the list's
				// prefix parameter.
				var request = NewRequest(uri, HttpMethod.Get, containerName, prefix);

				var response = await request.GetResponseAsync();

				EnumerationResults results;

				using (var serializationReader = new StreamReader(response.GetResponseStream()))
				{
					var xmlReader = System.Xml.XmlReader.Create(serializationReader);
					var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof (EnumerationResults));
					// The as cast gives null if the result is not an EnumerationResults, while XML
					// that does not fit the type makes Deserialize throw
					// InvalidOperationException.
					results = xmlSerializer.Deserialize(xmlReader) as EnumerationResults;
				}

				return results;
			}
			catch (Exception ex)
			{
				// Unlike the other operations, this one rethrows its failures, and
				// AzureViewModel.ListBlobNamesAsync turns them into null.
				throw;
			}
		}

		/// <summary>
		/// Read and follow Authentication for the REST API
		/// https://msdn.microsoft.com/en-us/library/azure/dd179428.aspx
		/// </summary>
		private string account = "";

		private string blobType = "";
		private string blobEndPoint = "";

		/// <summary>
		/// This is the key in base64 form; it is decoded only when a signature is computed, so a
		/// malformed value first fails there with FormatException.
		/// </summary>
		private string key = "";

		private string sharedKeyAuthorizationScheme = ""; // the authorization scheme.

		public string Account
		{
			get { return account; }
			set { account = value; }
		}

		public string BlobType
		{
			get { return blobType; }
			set { blobType = value; }
		}

		public string BlobEndPoint
		{
			get { return blobEndPoint; }
			set { blobEndPoint = value; }
		}

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public string SharedKeyAuthorizationScheme
		{
			get { return sharedKeyAuthorizationScheme; }
			set { sharedKeyAuthorizationScheme = value; }
		}

		/// <summary>
		/// Builds the request with its method, date, version and Authorization headers; only GET,
		/// HEAD, DELETE and PUT compute a signature, and any other method gets the Authorization
		/// header with an empty value.
		/// </summary>
		private HttpWebRequest NewRequest(Uri uri, HttpMethod method, string containerName, string blobName, string x_ms_date_future = null)
		{
			// x_ms_date_future: Optional. Specifies the UTC time in RFC 1123 format.
			// All of your storage requests must include an x-ms-date or Date header, which is part of the signature string.
			// If both headers are present, the value specified for x-ms-date is used as the date portion of the string.
			// If this header is not specified, the current UTC time is used.

			var headerDate = (string.IsNullOrWhiteSpace(x_ms_date_future)) ? DateTime.UtcNow.ToString("R", CultureInfo.InvariantCulture) : x_ms_date_future;

			// Construct the HTTP request
			if (!string.IsNullOrWhiteSpace(uri.PathAndQuery) &&
				!string.IsNullOrWhiteSpace(account) &&
				!string.IsNullOrWhiteSpace(key))
			{
				HttpWebRequest request = (HttpWebRequest) WebRequest.Create(uri);
				request.Method = method.ToString();

				// The same date string goes into this header and into the string-to-sign, and the
				// two must agree for the signature to be accepted.
				request.Headers.Add("x-ms-date", headerDate);
				request.Headers.Add("x-ms-version", "2012-02-12");

				var auth_header = string.Empty;

				if (method == HttpMethod.Get || method == HttpMethod.Head)
				{
					// Construct the canonicalized resource

					var isList = !string.IsNullOrEmpty(uri.Query);
					// Listings are signed against /account/container with the query parameters
					// appended; a single blob is signed against its full path, with %2F turned
					// back into slashes.
					var resource = isList ? string.Format(@"/{0}/{1}", account, containerName) : string.Format(@"/{0}/{1}/{2}", account, containerName, blobName).Replace("%2F", "/");

					// A list of the container is signed with its query parameters, sorted by name; a
					// single blob with none.
					auth_header = GetSharedKeyAuthorizationHeader_v2(
						method.ToString(),
						resource,
						isList ? "\ncomp:list\nprefix:" + blobName + "\nrestype:container" : "",
						0,
						"",
						headerDate, "");
				}
				else if (method == HttpMethod.Delete)
				{
					// Construct the canonicalized resource

					var resource = string.Format(@"/{0}/{1}/{2}", account, containerName, blobName).Replace("%2F", "/");

					auth_header = GetSharedKeyAuthorizationHeader_v2(
						"DELETE",
						resource,
						"",
						0,
						"",
						headerDate, "");
				}
				else if (method == HttpMethod.Put)
				{
					// Add additional request headers

					request.Headers.Add("x-ms-blob-type", blobType);
					request.Headers.Add("x-ms-blob-content-type", "text/plain; charset=utf-8");

					// Construct the canonicalized resource

					var resource = string.Format(@"/{0}/{1}/{2}", account, containerName, blobName).Replace("%2F", "/");

					// Get the authorization token

					var formContentType = "application/x-www-form-urlencoded";

					auth_header = GetSharedKeyAuthorizationHeader_v2(method.ToString(), resource, "", 1018, "", headerDate, formContentType);
				}

				request.Headers.Add("Authorization", auth_header);

				return request;
			}
			else
			{
				// The callers' catch blocks turn this into false or null, except ListBlobsAsync,
				// which rethrows it.
				throw new UnauthorizedAccessException();
			}
		}

		/// <summary>
		/// The string-to-sign follows the field order fixed by the Shared Key scheme: the verb,
		/// empty Content-Encoding and Content-Language lines, the length (empty when 0), an empty
		/// Content-MD5 line, the content type and further empty lines, then the x-ms-date and
		/// x-ms-version headers, and last the resource with its canonical query.
		/// </summary>
		private string GetSharedKeyAuthorizationHeader_v2(string method, string resource, string canonicalizedQuery, int content_length, string content_type, string headerDate, string formContentType)
		{
			// Get the authorization token
			// https://msdn.microsoft.com/en-us/library/azure/dd179428.aspx

			var authorizationToken = new StringBuilder();

			var encoding = Encoding.UTF8;

			// https://azure.microsoft.com/en-us/documentation/articles/storage-rest-api-auth/
			var stringToSign = string.Format(
				"{0}\n" + "\n" + "\n" +
				"{2}\n" + "\n"
				+ "{5}\n" + "\n" + "\n" + "\n" + "\n" + "\n"
				+ faster.Testing.Constants.NewLine + "" + "x-ms-date:{1}\n" + "x-ms-version:{3}\n" + "{4}",
				method,
				headerDate,
				content_length == 0 ? "" : content_length.ToString(CultureInfo.InvariantCulture),
				"2012-02-12",
				resource + canonicalizedQuery,
				content_type);
			// The finished header reads: the scheme, a space, the account, a colon and the
			// signature.
			authorizationToken.Append(sharedKeyAuthorizationScheme);
			authorizationToken.Append(" ");

			authorizationToken.Append(account);
			authorizationToken.Append(":");

			// The key is base64-decoded to become the HMAC-SHA256 key, the UTF-8 bytes of the
			// string-to-sign are hashed, and the hash is base64-encoded; the service recomputes
			// the signature from the request it receives, so any signed value that differs from
			// what is sent causes a rejection.
			var signature = Convert.ToBase64String(new HMACSHA256(Convert.FromBase64String(key)).ComputeHash(encoding.GetBytes(stringToSign)));

			authorizationToken.Append(signature);

			return authorizationToken.ToString();
		}
	}
}
