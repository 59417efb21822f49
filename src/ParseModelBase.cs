/*
 * Base for models saved as Parse objects. SaveAsync keeps the converted ParseObject in
 * parse_object, so later conversions update that same object rather than creating a new one.
 */
using System.Threading.Tasks;

using Parse;

using UnityEngine;




public class ParseModelBase
{
	public ParseObject parse_object = null;


	public Task SaveAsync()
	{
		this.parse_object = this.convert();
		return this.parse_object.SaveAsync();
	}


	public Task DeleteAsync()
	{
		ParseObject parse = this.convert();
		return parse.DeleteAsync();
	}


	public virtual ParseObject convert()
	{
		ParseObject parse = ParseConvert.from_instance(this, this.parse_object);
		return parse;
	}
}
