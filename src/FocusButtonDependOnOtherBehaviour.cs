/// <summary>
/// A gaze button that advances only while another object (the cinema's screen) has the focus.
/// </summary>
public class FocusButtonDependOnOtherBehaviour : FocusButtonBehaviour
{
	public FocusBehaviour focus_behaviour;

	public override void update_state()
	{
		if (focus_behaviour == null || focus_behaviour.focus)
		{
			base.update_state();
		}
	}
}
