/*
 * Checks ParseUtils against a live Parse backend: Score rows are saved, counted, queried, fetched,
 * updated and deleted under a freshly signed-up user. A file is uploaded and cloud functions are
 * called. Blocking .Wait()/.Result is used where ParseUtils returns a task, and Host.until where
 * an answer comes only by callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Parse;
using Xunit;

public class Score : ParseModel
{
	public string title;
	public int points;
	public bool best;
}

public class ParseModelTests
{
	/// <summary>
	/// Blocks on the query's task. An error callback is turned into a thrown exception, so a failed
	/// query fails the test rather than returning null.
	/// </summary>
	static List<Score> list(Dictionary<string, object> options)
	{
		List<Score> found = null;
		ParseUtils.get_instance().get_list<Score>(l => found = l, e => throw new Exception(e), options).Wait();
		return found;
	}

	/// <summary>
	/// Answers either the fetched title or the error text. Host.until runs frames until one of the
	/// two callbacks has set it.
	/// </summary>
	static string first()
	{
		string answer = null;
		ParseUtils.get_instance().get<Score>(s => answer = s.title, e => answer = e);
		Host.until(() => answer != null);
		return answer;
	}

	[Fact]
	public void models_save_query_update_and_delete_by_their_user()
	{
		SignInTests.sign_up(SignInTests.new_email());
		Assert.Equal("no_method", first());
		// The unique tag separates these rows from those other tests save. The counts below with
		// "global" therefore depend only on titles carrying it.
		string tag = Guid.NewGuid().ToString("N");
		var a = new Score { title = tag + "a", points = 1, best = true };
		var b = new Score { title = tag + "b", points = 2 };
		var c = new Score { title = "x" + tag, points = 3 };
		foreach (Score s in new[] { a, b, c }) s.SaveAsync().Wait();

		Assert.Equal(3, ParseUtils.get_instance().get_count<Score>().Result);
		// Of the titles, a and b start with the tag and c only contains it, so 2. No row has
		// points 1 together with best false, so 0.
		Assert.Equal(2, ParseUtils.get_instance().get_count<Score>(new() { ["global"] = true, ["startwith"] = new Dictionary<string, object> { ["title"] = tag } }).Result);
		Assert.Equal(0, ParseUtils.get_instance().get_count<Score>(new() { ["global"] = false, ["equal"] = new Dictionary<string, object> { ["points"] = 1, ["best"] = false } }).Result);
		Assert.Equal(new[] { a.title }, list(new() { ["equal"] = new Dictionary<string, object> { ["best"] = true } }).ConvertAll(s => s.title));
		// Ordered by points descending (3, 2, 1), skipping one and taking one leaves b.
		Score second = Assert.Single(list(new() { ["order-by-descending"] = "points", ["skip"] = 1, ["limit"] = 1 }));
		Assert.Equal((b.title, 2, false), (second.title, second.points, second.best));
		Assert.Equal(ParseUser.CurrentUser.ObjectId, second.user.ObjectId);

		a.points = 10;
		a.SaveAsync().Wait();
		Score fetched = null;
		ParseUtils.get_instance().get<Score>(a.parse_object, s => fetched = s).Wait();
		Assert.Equal((a.title, 10, true), (fetched.title, fetched.points, fetched.best));
		// The count stays at 3 after saving a again, so the second save updated the row rather
		// than adding one.
		Assert.Equal(3, ParseUtils.get_instance().get_count<Score>().Result);
		fetched.DeleteAsync().Wait();
		Assert.Equal(2, ParseUtils.get_instance().get_count<Score>().Result);
	}

	[Fact]
	public void files_upload_and_cloud_functions_answer_or_fault()
	{
		SignInTests.sign_up(SignInTests.new_email());
		string path = Path.Combine(UnityEngine.Application.persistentDataPath, "photo.png");
		File.WriteAllText(path, "picture");
		ParseFile file = null;
		string error = null;
		ParseUtils.get_instance().file_upload(path, f => file = f, e => error = e);
		Host.until(() => file != null || error != null);
		Assert.Null(error);
		Assert.EndsWith("photo.png", file.Url.ToString());
		Assert.Equal("picture", new HttpClient().GetStringAsync(file.Url).Result);

		var result = ParseUtils.get_instance().call_funciton("hello", new() { ["n"] = 7 }).Result;
		Assert.Equal(7, ((IDictionary<string, object>)result["echo"])["n"]);
		// Wait wraps the task's failure in an AggregateException, so the backend's message is read
		// from InnerException.
		var fault = Assert.ThrowsAny<Exception>(() => ParseUtils.get_instance().call_funciton("nothing").Wait());
		Assert.Contains("Invalid function: \"nothing\"", fault.InnerException.Message);
	}
}
