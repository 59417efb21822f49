// Stand-in for the Parse .NET SDK: objects and queries of a class, kept on parse-server.
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		/// <summary>
		/// Fields createdAt and updatedAt from the server are dropped here, so the stub has no
		/// CreatedAt or UpdatedAt, which the Parse SDK exposes on every saved object.
		/// </summary>
		static readonly string[] server_keys = { "objectId", "className", "__type", "createdAt", "updatedAt" };

		internal readonly string class_name;
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly HashSet<string> changed = new HashSet<string>();

		public ParseObject(string class_name)
		{
			this.class_name = class_name;
		}

		public string ObjectId { get; private set; }

		public object this[string key]
		{
			get => values[key];
			set { values[key] = value; changed.Add(key); }
		}

		public bool ContainsKey(string key) => values.ContainsKey(key);

		public T Get<T>(string key) => ParseClient.convert<T>(values[key]);

		public static ParseQuery<ParseObject> GetQuery(string class_name) => new ParseQuery<ParseObject>(class_name);

		internal virtual string endpoint => "classes/" + class_name;

		public Task SaveAsync() => save(true);

		/// <summary>
		/// Sends only the keys set since the last save; a new object is created, a saved one updated.
		/// </summary>
		internal async Task save(bool with_session)
		{
			var keys = changed.ToList();
			var body = new JsonObject(keys.Select(key => KeyValuePair.Create(key, ParseClient.encode(values[key]))));
			var method = ObjectId == null ? HttpMethod.Post : HttpMethod.Put;
			merge(await ParseClient.request(method, ObjectId == null ? endpoint : endpoint + "/" + ObjectId, body, with_session));
			changed.ExceptWith(keys);
			values.Remove("password");
		}

		public Task DeleteAsync() => ParseClient.request(HttpMethod.Delete, endpoint + "/" + ObjectId);

		public async Task<ParseObject> FetchAsync() => merge(await ParseClient.request(HttpMethod.Get, endpoint + "/" + ObjectId));

		internal static ParseObject create(string class_name) => class_name switch
		{
			"_User" => new ParseUser(),
			"_Installation" => new ParseInstallation(),
			_ => new ParseObject(class_name),
		};

		internal ParseObject merge(JsonObject json)
		{
			foreach (var pair in json)
			{
				if (pair.Key == "objectId")
				{
					ObjectId = (string)pair.Value;
				}
				else if (!server_keys.Contains(pair.Key))
				{
					values[pair.Key] = ParseClient.decode(pair.Value);
				}
			}
			return this;
		}
	}

	/// <summary>
	/// Each Where/Limit/Skip/Order call adds to this query and returns it.
	/// </summary>
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string class_name;
		/// <summary>
		/// Every call on this query writes into this one object, so a query reused after a Where
		/// call keeps that constraint; in the Parse SDK each such call returns a new query.
		/// </summary>
		readonly JsonObject where = new JsonObject();
		readonly Dictionary<string, string> options = new Dictionary<string, string>();

		internal ParseQuery(string class_name)
		{
			this.class_name = class_name;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			where[key] = ParseClient.encode(value);
			return this;
		}

		public ParseQuery<T> WhereStartsWith(string key, string prefix)
		{
			where[key] = new JsonObject { ["$regex"] = "^\\Q" + prefix + "\\E" };
			return this;
		}

		public ParseQuery<T> Limit(int count) => with("limit", count.ToString());

		public ParseQuery<T> Skip(int count) => with("skip", count.ToString());

		public ParseQuery<T> OrderByDescending(string key) => with("order", "-" + key);

		ParseQuery<T> with(string option, string value)
		{
			options[option] = value;
			return this;
		}

		Task<JsonObject> find(bool count)
		{
			var parameters = new Dictionary<string, string>(options) { ["where"] = where.ToJsonString() };
			if (count)
			{
				parameters["count"] = "1";
				parameters["limit"] = "0";
			}
			string query = string.Join("&", parameters.Select(pair => pair.Key + "=" + System.Uri.EscapeDataString(pair.Value)));
			return ParseClient.request(HttpMethod.Get, "classes/" + class_name + "?" + query);
		}

		public async Task<int> CountAsync() => (int)(await find(true))["count"];

		public async Task<IEnumerable<T>> FindAsync() =>
			(await find(false))["results"].AsArray().Select(row => (T)ParseObject.create(class_name).merge(row.AsObject())).ToList();

		public async Task<T> GetAsync(string object_id) =>
			(T)ParseObject.create(class_name).merge(await ParseClient.request(HttpMethod.Get, "classes/" + class_name + "/" + object_id));
	}
}
