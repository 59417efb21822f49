using UnityEngine;

/// <summary>
/// Milliseconds on the engine's clock, so the frames drive it.
/// </summary>
public class TimeUtils
{
	public static int now_in_milliseconds()
	{
		return (int)(Time.time * 1000);
	}

	public static int elapsed_in_milliseconds(int start)
	{
		return now_in_milliseconds() - start;
	}
}
