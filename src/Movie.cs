using System;

/// <summary>
/// A watched film; its path is a valid url when others can fetch it over http(s).
/// </summary>
public class Movie {
	public string path = string.Empty;

	public bool check_valid_url() {
		Uri uri;
		return Uri.TryCreate(path, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}
}
