/*
 * Identity checks that compare ObjectId strings; the ParseModelBase overloads need parse_object to
 * be set, as it is after SaveAsync.
 */
using Parse;



public static class ParseModelBaseExtension
{
	public static bool Is(this ParseModelBase src, ParseModelBase dest)
	{
		return src.parse_object.ObjectId == dest.parse_object.ObjectId;
	}


	public static bool Is(this ParseModelBase src, ParseObject dest)
	{
		return src.parse_object.ObjectId == dest.ObjectId;
	}


	public static bool Is(this ParseObject src, ParseObject dest)
	{
		return src.ObjectId == dest.ObjectId;
	}
}
