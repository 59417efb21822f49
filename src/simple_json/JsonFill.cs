using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace simple_json
{
	/// <summary>
	/// JSON over public fields, nested objects and lists included; properties are left out.
	/// </summary>
	public class JsonFill
	{
		static JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers = { info => {
					foreach (var property in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToList())
					{
						info.Properties.Remove(property);
					}
				} }
			}
		};

		public static T create<T>(string text)
		{
			return JsonSerializer.Deserialize<T>(text, options);
		}

		public static string instance_to_json_string(object instance)
		{
			return JsonSerializer.Serialize(instance, instance.GetType(), options);
		}
	}
}
