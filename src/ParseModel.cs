/*
 * Model base that links each converted object to the Parse user that was current at construction.
 */
using System.Threading.Tasks;

using Parse;

using UnityEngine;




public class ParseModel : ParseModelBase
{
	public ParseObject user;


	public ParseModel()
	{
		user = ParseUser.CurrentUser;
	}


	public override ParseObject convert()
	{
		ParseObject parse = base.convert();
		// Written even when user is null, unlike in the reflection pass.
		parse["user"] = user;
		return parse;
	}


	public Task user_fetch_async()
	{
		return user.FetchAsync();
	}
}
