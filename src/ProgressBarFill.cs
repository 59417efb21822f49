using UnityEngine;

/// <summary>
/// The loading bar: the newest one is active and fills to the progress.
/// </summary>
public class ProgressBarFill : MonoBehaviour
{
    public static ProgressBarFill active_progress_bar = null;

    void Awake()
    {
        active_progress_bar = this;
    }

    void OnDestroy()
    {
        if (active_progress_bar == this)
        {
            active_progress_bar = null;
        }
    }

    public void on_update(float progress)
    {
        transform.localScale = new Vector3(Mathf.Clamp01(progress), 1, 1);
    }
}
