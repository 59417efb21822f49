// Stand-in for EasyMovieTexture's MediaPlayerCtrl (a video decoding asset): reads duration and size from the MP4 header and advances the position with the frames.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, PLAYING, PAUSED, STOPPED, END, ERROR }

	public string m_strFileName;
	public GameObject m_TargetMaterial;
	public bool m_bSupportRockchip = true;
	public bool m_bLoop = false;
	public bool m_bAutoPlay = true;
	public MEDIAPLAYER_STATE m_CurrentState = MEDIAPLAYER_STATE.NOT_READY;
	public Action<MediaPlayerCtrl> on_loop;

	float position = 0;
	int duration = 0;
	int width = 0;
	int height = 0;

	void Start()
	{
		string path = m_strFileName.StartsWith("file://") ? m_strFileName.Substring(7) : m_strFileName;
		path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", path);
		try
		{
			read_header(read_moov(path));
		}
		catch (Exception e)
		{
			Debug.Log("MediaPlayerCtrl: cannot open " + path + ": " + e.Message);
			m_CurrentState = MEDIAPLAYER_STATE.ERROR;
			return;
		}
		m_CurrentState = m_bAutoPlay ? MEDIAPLAYER_STATE.PLAYING : MEDIAPLAYER_STATE.READY;
	}

	void Update()
	{
		if (m_CurrentState != MEDIAPLAYER_STATE.PLAYING)
		{
			return;
		}
		position += Time.deltaTime * 1000f;
		if (position < duration)
		{
			return;
		}
		if (m_bLoop)
		{
			position = 0;
			if (on_loop != null)
			{
				on_loop(this);
			}
		}
		else
		{
			position = duration;
			m_CurrentState = MEDIAPLAYER_STATE.END;
		}
	}

	bool is_open()
	{
		return m_CurrentState != MEDIAPLAYER_STATE.NOT_READY && m_CurrentState != MEDIAPLAYER_STATE.ERROR;
	}

	public int GetSeekPosition() { return (int)position; }
	public int GetDuration() { return duration; }
	public int GetVideoWidth() { return width; }
	public int GetVideoHeight() { return height; }
	public void SeekTo(int milliseconds) { position = Math.Clamp(milliseconds, 0, duration); }

	public void Play()
	{
		if (is_open()) m_CurrentState = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (is_open()) m_CurrentState = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop()
	{
		if (is_open()) m_CurrentState = MEDIAPLAYER_STATE.STOPPED;
	}

	//---

	// Returns the content of the file's top-level moov box, skipping the others (mdat can be large).
	static byte[] read_moov(string path)
	{
		using (FileStream file = File.OpenRead(path))
		{
			byte[] header = new byte[16];
			while (file.Position + 8 <= file.Length)
			{
				long start = file.Position;
				file.ReadExactly(header, 0, 8);
				long size = read_uint(header, 0);
				int header_size = 8;
				if (size == 1)
				{
					file.ReadExactly(header, 8, 8);
					size = (long)read_uint(header, 8) << 32 | read_uint(header, 12);
					header_size = 16;
				}
				if (size == 0) size = file.Length - start;
				if (Encoding.ASCII.GetString(header, 4, 4) == "moov")
				{
					byte[] moov = new byte[size - header_size];
					file.ReadExactly(moov);
					return moov;
				}
				if (size < header_size) break;
				file.Position = start + size;
			}
		}
		throw new InvalidDataException("no moov box");
	}

	// mvhd gives timescale and duration; the first trak whose tkhd has a width gives the size (16.16 fixed point).
	void read_header(byte[] moov)
	{
		int mvhd = find_box(moov, 0, moov.Length, "mvhd");
		if (mvhd < 0) throw new InvalidDataException("no mvhd box");
		bool long_times = moov[mvhd + 8] == 1;
		long timescale = read_uint(moov, mvhd + (long_times ? 28 : 20));
		long units = long_times ? (long)read_uint(moov, mvhd + 32) << 32 | read_uint(moov, mvhd + 36) : read_uint(moov, mvhd + 24);
		duration = (int)(units * 1000 / timescale);
		for (int trak = find_box(moov, 0, moov.Length, "trak"); trak >= 0 && width == 0; trak = find_box(moov, trak + (int)read_uint(moov, trak), moov.Length, "trak"))
		{
			int tkhd = find_box(moov, trak + 8, trak + (int)read_uint(moov, trak), "tkhd");
			if (tkhd < 0) continue;
			int size_offset = tkhd + (moov[tkhd + 8] == 1 ? 96 : 84);
			width = (int)(read_uint(moov, size_offset) >> 16);
			height = (int)(read_uint(moov, size_offset + 4) >> 16);
		}
	}

	// Offset of the first box of the given type among the boxes in data[start..end), or -1.
	static int find_box(byte[] data, int start, int end, string type)
	{
		while (start + 8 <= end)
		{
			int size = (int)read_uint(data, start);
			if (Encoding.ASCII.GetString(data, start + 4, 4) == type) return start;
			if (size < 8) break;
			start += size;
		}
		return -1;
	}

	static long read_uint(byte[] data, int offset)
	{
		return (long)data[offset] << 24 | (long)data[offset + 1] << 16 | (long)data[offset + 2] << 8 | data[offset + 3];
	}
}
