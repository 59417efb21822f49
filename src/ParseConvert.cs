/*
 * Maps objects to ParseObjects and back by reflection over public members, matched by name.
 * from_instance writes each public field and property whose value get_field_value or
 * get_property_value accepts into a ParseObject. It reuses the ParseObject passed in, or creates
 * one named after the runtime class. to_instance goes the other way but fills only public fields.
 * The member named parse_object is never written as data; on the way back it receives the source
 * ParseObject.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using Parse;



public static class ParseConvert
{
	public static ParseObject from_instance(object instance, ParseObject parse = null)
	{
		return convert_object_to_parse(instance, parse);
	}


	static ParseObject convert_object_to_parse(object instance, ParseObject parse)
	{
		if (instance == null)
			return null;

		Type ocls = instance.GetType();

		if (parse == null)
		{
			parse = new ParseObject(ocls.Name);
		}

		// -----

		foreach (FieldInfo f in ocls.GetFields()) 
		{
			object o = get_field_value(instance, f);
			
			// Null values are skipped, so when an existing ParseObject is updated, a member that
			// became null keeps its earlier stored value.
			if (o != null && f.Name != "parse_object")
			{
				parse[f.Name] = o;
			}
		}

		foreach (PropertyInfo p in ocls.GetProperties()) 
		{
			object o = get_property_value(instance, p);
			
			if (o != null && p.Name != "parse_object")
			{
				parse[p.Name] = o;
			}
		}

		return parse;
	}

	
	public static object get_field_value(object instance, FieldInfo field)
	{
		object result = null;

		// Matched by type Name only; ints, floats, bools and strings pass through as they are,
		// e.g. an int field holding 5 is stored as 5.
		if (field.FieldType.Name == "Int32")
		{
			result = (int)field.GetValue(instance);

		}
		else if (field.FieldType.Name == "Single")
		{
			result = (float)field.GetValue(instance);

		}
		else if (field.FieldType.Name == "Boolean")
		{
			result = (bool)field.GetValue(instance);

		}
		else if (field.FieldType.Name == "String")
		{
			result = (string)field.GetValue(instance);
		}
		else if (field.FieldType.Name == "List`1" || field.FieldType.BaseType != null && field.FieldType.BaseType.Name == "List`1")
		{
			// can not store as List...
		}
		else
		{
			result = field.GetValue(instance);

			// Any other type is kept only if it is a ParseObject or ParseFile, or a subclass of
			// one.
			if (!is_acceptable(result))
			{
				result = null;
			}
		}

		return result;
	}

	
	public static object get_property_value(object instance, PropertyInfo property)
	{
		object result = null;

		if (property.PropertyType.Name == "Int32")
		{
			result = (int)property.GetValue(instance, null);

		}
		else if (property.PropertyType.Name == "Single")
		{
			result = (float)property.GetValue(instance, null);

		}
		else if (property.PropertyType.Name == "Boolean")
		{
			result = (bool)property.GetValue(instance, null);

		}
		else if (property.PropertyType.Name == "String")
		{
			result = (string)property.GetValue(instance, null);
		} 
		else if (property.PropertyType.Name == "List`1" || property.PropertyType.BaseType != null && property.PropertyType.BaseType.Name == "List`1")
		{
			// can not store as List...
		}
		else
		{
			result = property.GetValue(instance, null);

			if (!is_acceptable(result))
			{
				result = null;
			}
		}

		return result;
	}

	
	static bool is_acceptable(object instance)
	{
		if (instance != null)
		{
			Type cls = instance.GetType();
			
			if (cls == typeof(ParseObject))
			{
				return true;
			}
			else if (cls.IsSubclassOf(typeof(ParseObject)))
			{
				return true;
			}
			else if (cls == typeof(ParseFile))
			{
				return true;
			}
			else if (cls.IsSubclassOf(typeof(ParseFile)))
			{
				return true;
			}
		}

		return false;
	}

	
	public static T to_instance<T>(this ParseObject parse) where T : new()
	{
		T instance = new T(); // otherwise cannot fill null object with its values

		convert_parse_to_object(instance, parse);

		Type cls = instance.GetType();
		
		return instance;
	}


	static void convert_parse_to_object(object instance, ParseObject parse)
	{
		Type cls = instance.GetType();
		
		foreach (FieldInfo f in cls.GetFields()) 
		{
			// Each stored value is assigned as it is, so it must fit the field's type; properties
			// are not restored.
			if (parse.ContainsKey(f.Name))
			{
				f.SetValue(instance, parse[f.Name]);
			}

			if (f.Name == "parse_object")
			{
				f.SetValue(instance, parse);
			}
		}
	}
}
