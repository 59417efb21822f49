/// <summary>
/// The gaze button's state machine: execute returns the state for the next frame.
/// </summary>
public abstract class FocusState
{
	public abstract FocusState execute(FocusData focus);
}

/// <summary>
/// Waits for a full filling, then fires once.
/// </summary>
public class FocusStateIdle : FocusState
{
	public override FocusState execute(FocusData focus)
	{
		if (focus.hitted && focus.current_filling() >= 1)
		{
			focus.on_pressed();
			return new FocusStatePressed();
		}
		return this;
	}
}

/// <summary>
/// Fired; a refocus button waits again once the gaze has left, a plain one never fires again.
/// </summary>
public class FocusStatePressed : FocusState
{
	public override FocusState execute(FocusData focus)
	{
		if (!focus.hitted && focus.refocus)
		{
			return new FocusStateIdle();
		}
		return this;
	}
}
