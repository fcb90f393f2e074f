/*
 * Keeps two Storage clients in static fields, one for a user-data account and one for the main
 * account, and routes every static call to one of them by its isUserDataServer flag. The
 * constructor fills both fields through Init, so the static methods work only after an
 * AzureViewModel has been constructed; until then the chosen field is null and each call ends in
 * its catch. Each method folds failure into its return value: null for blobs, names and content,
 * and false for the bool methods.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace TelreTra.Azure
{
	public class AzureViewModel
	{
		private static Storage cloudClientAccountUserData;
		private static Storage cloudClientAccount;
		/// <summary>
		/// Both branches set the same endpoint, key, blob type and SharedKey scheme, and differ
		/// only in which field receives the client, so a second call with the same flag replaces
		/// that client; the account name becomes the first label of the blob endpoint's host.
		/// </summary>
		private static void Init(string accountName, string accessKey, bool userDataServer)
		{
			var storageReference = new Storage();

			if (userDataServer)
			{
				storageReference.Account = accountName;
				storageReference.BlobType = faster.Testing.Constants.BlockBlob;
				storageReference.BlobEndPoint = string.Format(@"https://{0}.blob.core.windows.net", accountName);
				storageReference.Key = accessKey;
				storageReference.SharedKeyAuthorizationScheme = @"SharedKey";

				cloudClientAccountUserData = storageReference;
			}
			else
			{
				storageReference.Account = accountName;
				storageReference.BlobType = faster.Testing.Constants.BlockBlob;
				storageReference.BlobEndPoint = string.Format(@"https://{0}.blob.core.windows.net", accountName);
				storageReference.Key = accessKey;
				storageReference.SharedKeyAuthorizationScheme = @"SharedKey";

				cloudClientAccount = storageReference;
			}
		}

		// Constructor
		public AzureViewModel()
		{
			// The main account is set up first, and any exception is swallowed, so a failure
			// during the first Init leaves the user-data client unset as well.
			try
			{
				string account_name = faster.Testing.Constants.Account;
				string access_key = faster.Testing.Constants.Key;
				Init(account_name, access_key, false);

				string account_name_userdata = faster.Testing.Constants.UserDataAccount;
				string access_key_userdata = faster.Testing.Constants.UserDataKey;
				Init(account_name_userdata, access_key_userdata, true);
			}
			catch (Exception ex)
			{
			}
		}

		public static async Task<Blob> GetBlobAsync(string containerName, bool isUserDataServer, string blobName)
		{
			try
			{
				// The ternary picks the client before the call, so a null field throws
				// NullReferenceException here and the method returns null.
				return await (isUserDataServer
						? cloudClientAccountUserData
						: cloudClientAccount).GetBlobAsync(containerName, blobName);
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static async Task<List<string>> ListBlobNamesAsync(string containerName, bool isUserDataServer, string prefix)
		{
			try
			{
				var result = await (isUserDataServer
						? cloudClientAccountUserData
						: cloudClientAccount).ListBlobsAsync(prefix, containerName);

				var blobNames = new List<string>();

				// If the Blobs element is absent, Blobs stays null and the result is an empty
				// list; null comes back only when the listing throws, including the exception
				// Storage.ListBlobsAsync rethrows.
				if (result.Blobs != null)
					foreach (var blob in result.Blobs)
					{
						blobNames.Add(blob.Name);
					}

				return blobNames;
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static async Task<Blob> GetBlobPropertiesAsync(string containerName, bool isUserDataServer, string blobName)
		{
			try
			{
				return await (isUserDataServer
							? cloudClientAccountUserData
							: cloudClientAccount).GetBlobPropertiesAsync(containerName, blobName);
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static async Task<byte[]> GetBlobContentAsync(string containerName, string blobName, bool isUserDataServer)
		{
			try
			{
				// A null blob from GetBlobAsync makes .Content throw, and the catch returns null;
				// an empty blob also gives null, because Storage.GetBlobAsync sets Content only
				// for a non-empty body.
				return (await GetBlobAsync(containerName, isUserDataServer, blobName)).Content;
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		public static async Task<bool> GetBlobContentFileAsync(string containerName, string blobName, bool isUserDataServer, long fileSize, string outputFilePath)
		{
			try
			{
				var myBlob = await GetBlobAsync(containerName, isUserDataServer, blobName);

				// The file receives Content as Storage.GetBlobAsync leaves it, that is UTF-16
				// bytes; for an empty blob Content is null, File.WriteAllBytes throws
				// ArgumentNullException, and the method returns false.
				if (myBlob != null)
				{
					File.WriteAllBytes(outputFilePath, myBlob.Content);
					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public static async Task<bool> SaveBlobContentFileAsync(string filePath, string containerName, string blobName, bool isUserDataServer)
		{
			// A path that isNull rejects returns false before any file access; a missing or
			// unreadable file throws inside the try and also returns false.
			if (filePath.isNull()) return false;

			try
			{
				var data = System.IO.File.ReadAllText(filePath);

				// The file is read as text and handed to CreateBlobAsync as the UTF-16 bytes it
				// takes.
				return await SaveBlobContentAsync(containerName, isUserDataServer, blobName, Encoding.Unicode.GetBytes(data));
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public static async Task<bool> SaveBlobContentAsync(string containerName, bool isUserDataServer, string blobName, byte[] data)
		{
			try
			{
				// The result is CreateBlobAsync's own answer, which is true only when the service
				// replies 201; data must be UTF-16 bytes, because CreateBlobAsync re-encodes them
				// to UTF-8.
				return await (isUserDataServer
						? cloudClientAccountUserData
						: cloudClientAccount).CreateBlobAsync(containerName, blobName, data);
			}
			catch (Exception ex)
			{
				return false;
			}
		}
	}
}

namespace TelreTra.Azure
{
	/// <summary>
	/// XmlSerializer maps the root element of a container listing onto this type;
	/// ListBlobNamesAsync reads only the Name of each entry in Blobs.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
	public class EnumerationResults
	{
		[System.Xml.Serialization.XmlArrayItemAttribute("Blob", IsNullable = false)]
		public Blob[] Blobs { get; set; }

		public object NextMarker { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ContainerName { get; set; }
	}

	/// <summary>
	/// One type covers three uses: an entry read from listing XML, a GET result with Content set,
	/// and a HEAD result with only Url and Properties set.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class Blob
	{
		public string Name { get; set; }

		public string Url { get; set; }

		public BlobProperties Properties { get; set; }

		public byte[] Content { get; set; }
	}

	/// <summary>
	/// The element names carry the hyphens used in listing XML; GetBlobPropertiesAsync instead
	/// fills some of these fields from the headers of a HEAD response.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	public class BlobProperties
	{
		[System.Xml.Serialization.XmlElementAttribute("Last-Modified")]
		public string LastModified { get; set; }

		public string Etag { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Content-Length")]
		public long ContentLength { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Content-Type")]
		public string ContentType { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Content-Encoding")]
		public object ContentEncoding { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Content-Language")]
		public object ContentLanguage { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Content-MD5")]
		public string ContentMD5 { get; set; }

		[System.Xml.Serialization.XmlElementAttribute("Cache-Control")]
		public object CacheControl { get; set; }

		public string BlobType { get; set; }

		public string LeaseStatus { get; set; }
	}
}
