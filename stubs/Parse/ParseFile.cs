// Stand-in for the Parse .NET SDK: files uploaded to parse-server.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseFile
	{
		readonly byte[] data;

		public ParseFile(string name, byte[] data)
		{
			Name = name;
			this.data = data;
		}

		internal ParseFile(string name, Uri url)
		{
			Name = name;
			Url = url;
		}

		/// <summary>
		/// After SaveAsync the server's name, which prefixes the given one.
		/// </summary>
		public string Name { get; private set; }
		public Uri Url { get; private set; }

		public async Task SaveAsync(IProgress<ParseUploadProgressEventArgs> progress)
		{
			var reply = await ParseClient.request(HttpMethod.Post, "files/" + Uri.EscapeDataString(Name), data);
			Name = (string)reply["name"];
			Url = new Uri((string)reply["url"]);
			progress?.Report(new ParseUploadProgressEventArgs { Progress = 1 });
		}
	}

	public class ParseUploadProgressEventArgs : EventArgs
	{
		public double Progress { get; set; }
	}
}
