// Stand-in for the Parse .NET SDK: users (sign-up, login, logout, password reset) and this device's installation.
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseUser : ParseObject
	{
		public ParseUser() : base("_User") {}

		/// <summary>
		/// Kept in memory only, so it is null again after a restart, unlike the Parse SDK, which
		/// stores the current user on the device.
		/// </summary>
		public static ParseUser CurrentUser { get; internal set; }

		public string Username { get => text("username"); set => this["username"] = value; }
		public string Password { set => this["password"] = value; }
		public string Email { get => text("email"); set => this["email"] = value; }

		string text(string key) => values.TryGetValue(key, out object value) ? value as string : null;

		internal string session_token => text("sessionToken");

		internal override string endpoint => "users";

		public async Task SignUpAsync()
		{
			await save(false);
			CurrentUser = this;
		}

		public static async Task<ParseUser> LogInAsync(string username, string password)
		{
			var reply = await ParseClient.request(HttpMethod.Post, "login", new JsonObject { ["username"] = username, ["password"] = password }, false);
			return CurrentUser = (ParseUser)new ParseUser().merge(reply);
		}

		public static async Task LogOutAsync()
		{
			try
			{
				if (CurrentUser != null) await ParseClient.request(HttpMethod.Post, "logout");
			}
			finally
			{
				CurrentUser = null;
			}
		}

		public static Task RequestPasswordResetAsync(string email) =>
			ParseClient.request(HttpMethod.Post, "requestPasswordReset", new JsonObject { ["email"] = email }, false);
	}

	public class ParseInstallation : ParseObject
	{
		public ParseInstallation() : base("_Installation") {}

		/// <summary>
		/// Null until ParseClient.Initialize has registered this device.
		/// </summary>
		public static ParseInstallation CurrentInstallation { get; internal set; }

		internal override string endpoint => "installations";
	}
}
