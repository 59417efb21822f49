/*
 * Plain data record for a log: its paths, mode, duration, identifiers and a list of Sample
 * entries. Its strings start empty rather than null.
 */
using System.Collections.Generic;

#pragma warning disable 0414
public class Log {
	public string name = string.Empty;
	public string path = string.Empty;
	public string s3_path = string.Empty;
	public string mode = string.Empty;
	public int duration;
	public List<Sample> samples = new List<Sample>();
	public string uuid = string.Empty;
	public string created_at = string.Empty;
			
	public Log() { }
}
