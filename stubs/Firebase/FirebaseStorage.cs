// Stand-in for the Firebase Unity SDK: Firebase.Storage (upload bytes, download URL), against the backend stand-in.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Firebase.Storage
{
	public sealed class FirebaseStorage
	{
		public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

		public StorageReference RootReference { get { return new StorageReference(""); } }

		public StorageReference GetReference(string path) { return RootReference.Child(path); }
	}

	public sealed class StorageReference
	{
		readonly string path;

		internal StorageReference(string path) { this.path = path; }

		/// <summary>"/dir/name", as the SDK gives it.</summary>
		public string Path { get { return "/" + path; } }

		public string Name { get { return path.Substring(path.LastIndexOf('/') + 1); } }

		public StorageReference Child(string pathString)
		{
			return new StorageReference(string.Join("/", (path + "/" + pathString).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)));
		}

		/// <summary>Stores the bytes at this path (replacing them); faults with FirebaseException on failure.</summary>
		public Task PutBytesAsync(byte[] bytes)
		{
			// The SDK's PutBytesAsync task yields the stored object's StorageMetadata, but this
			// one's task has no result.
			return Task.Run(async () =>
			{
				ByteArrayContent content = new ByteArrayContent(bytes);
				content.Headers.ContentType = new MediaTypeHeaderValue(ContentType());
				using (HttpResponseMessage response = await FirebaseWire.Http.PutAsync(Url(), content).ConfigureAwait(false))
					if (!response.IsSuccessStatusCode) throw new FirebaseException("Upload failed: " + (int)response.StatusCode);
			});
		}

		/// <summary>The URL the file is served at; faults with FirebaseException when nothing is stored here.</summary>
		public Task<Uri> GetDownloadUrlAsync()
		{
			return Task.Run(async () =>
			{
				string url = Url();
				using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, url))
				using (HttpResponseMessage response = await FirebaseWire.Http.SendAsync(request).ConfigureAwait(false))
				{
					if (response.StatusCode == HttpStatusCode.NotFound) throw new FirebaseException("Object does not exist at location.");
					if (!response.IsSuccessStatusCode) throw new FirebaseException("Request failed: " + (int)response.StatusCode);
				}
				// This stub returns the backend's plain object address after a HEAD check, while
				// Firebase download URLs come from the Storage service and carry an access token.
				return new Uri(url);
			});
		}

		string Url()
		{
			return FirebaseWire.BaseUrl + "/firebase/storage/" + string.Join("/", path.Split('/').Select(Uri.EscapeDataString));
		}

		string ContentType()
		{
			string name = Name.ToLowerInvariant();
			return name.EndsWith(".png") ? "image/png" : name.EndsWith(".jpg") || name.EndsWith(".jpeg") ? "image/jpeg" : "application/octet-stream";
		}
	}
}
