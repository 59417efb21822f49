/*
 * Parses subtitle text made of blank-line-separated blocks into timed cues, each with a start and
 * end time in milliseconds. get_active_subtitle expects steadily increasing times and moves
 * forward one cue at a time. sync_time repositions after a jump.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Subtitle {
	public SubtitleLine active_line;
	private List<SubtitleLine> lines=new List<SubtitleLine>();
	/// <summary>
	/// These are the indices of the first line of each block: 0, plus the line after every empty
	/// line.
	/// </summary>
	private List<int> separators=new List<int>();

	public Subtitle(string contents) {
		init(contents);
	}

	private void init(string contents) {
		// Carriage returns are removed so that CRLF input splits on '\n' into the same lines.
		contents=contents.Replace("\r", string.Empty);
		List<string> contents_list=new List<string>(contents.Split('\n'));
		separators.Add(0);
		for(int i=0; i<contents_list.Count; i++) {
			if(contents_list[i]==string.Empty) {
				// A block is kept only if an empty line follows it. A final block with no trailing
				// blank line adds no separator and is dropped.
				separators.Add(i+1);
			}
		}
		Debug.Log(separators.Count);
		for(int i=0; i<separators.Count-1; i++) {
			int line_start=separators[i];
			int line_end=separators[i+1];
			// Subtracts the index line, the time line and the blank line. For "1", a time line,
			// "Hello" and "", the separators are 0 and 4, giving 4-0-3 = 1 text line, "Hello\n".
			int num_text_lines=line_end-line_start-3;
			if(num_text_lines>0) {
				string text=string.Empty;
				for(int j=0; j<num_text_lines; j++) {
					text += contents_list[line_start+2+j];
					text += "\n";
				}
				lines.Add(new SubtitleLine(contents_list[line_start+1], text));
			}
		}
		// The input must yield at least one cue, because the first cue is taken unconditionally.
		active_line=lines[0];
	}

	public string get_active_subtitle(int time_ms) {
		// A time before the active cue's start returns "". Once the time passes the cue's end, the
		// method steps to the next cue and still returns "" for that call. After the last cue it
		// returns "" until sync_time is called.
		if(active_line!=null && active_line.start_time<=time_ms) {
			if(time_ms<active_line.end_time) {
				return active_line.contents;
			}
			else {
				int index=lines.IndexOf(active_line)+1;
				if(lines.Count>index) {
					active_line=lines[index];
				}
				else {
					active_line=null;
				}
			}
		}
		return string.Empty;
	}

	public void sync_time(int time_ms) {
		// Picks the first cue ending after the given time, so a time inside or before a cue
		// selects that cue. A time past every cue gives null.
		active_line=lines.FirstOrDefault(l => l.end_time>time_ms);
	}
}

public class SubtitleLine {
	public int start_time=0;
	public int end_time=0;
	public string contents=string.Empty;

	public SubtitleLine(string time_string, string contents) {
		this.contents=contents;
		parse_time_span_string(time_string);
	}

	private void parse_time_span_string(string time_string) {
		// Expects "start --> end" with single spaces around the arrow.
		time_string=time_string.Replace(" --> ", "|");
		string[] time_strings=time_string.Split(new char[]{'|'});
		this.start_time=parse_time_string(time_strings[0]);
		this.end_time=parse_time_string(time_strings[1]);
	}


	private int parse_time_string(string time_string) {
		string[] time_string_components=null;
		// The fraction may follow a comma or a dot. With neither, or without exactly three colon
		// parts, the result is -1.
		if(time_string.Contains(",")) {
			time_string_components=time_string.Split(new char[]{','});
		}
		else if(time_string.Contains(".")) {
			time_string_components=time_string.Split(new char[]{'.'});
		}
		else {
			return -1;
		}
		string[] time=time_string_components[0].Split(new char[]{':'});
		if(time.Count()==3) {
			// For "00:01:02,500": 0 + 60000 + 2000 + 500 = 62500 ms.
			int total_time=	  int.Parse(time[0])*60*60*1000
							+ int.Parse(time[1])*60*1000
							+ int.Parse(time[2])*1000
							+ int.Parse(time_string_components[1]);
			return total_time;
		}
		return -1;
	}
}
