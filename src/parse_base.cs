/*
 * Base MonoBehaviour for Parse scenes. Unity lifecycle messages are forwarded to virtual on_*
 * hooks, and on_update runs a status state machine. Subclasses set the success and failure scene
 * names in on_start, start an async call, and set status from its callbacks. Each frame, progress
 * creeps up while status is Doing; on Success or Failure the base navigates once and moves to
 * Finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;

public class parse_base : MonoBehaviour
{
    public enum ParseStatus
    {
        Doing,
        Success,
        Failure,
        Finished
    }

    /// <summary>
    /// Defaults to Doing, the enum's first value, so progress starts advancing on the first frame.
    /// </summary>
    public ParseStatus status;
    protected string on_success_level = string.Empty;
    protected string on_failure_level = string.Empty;
    public float progress;
    /// <summary>
    /// Added once per frame while Doing: at 0.0005 per frame, progress reaches 1.0 only after 2000
    /// frames. On Success it jumps straight to 1.
    /// </summary>
    protected float progress_increment_ratio = 0.0005f;

    private Text progress_text;
    public string progress_message = string.Empty;

    /// <summary>
    /// Scene loaded by parse_init when ParseUtils reports that it is not initialized.
    /// </summary>
    public static string parse_init_level_name = "parse_init";

    private void Awake()
    {
        on_awake();
    }

    // Use this for initialization
    void Start ()
    {
        on_start();
    }

    void Update()
    {
        on_update();
    }

    void OnGUI()
    {
        on_gui();
    }

    void OnApplicationQuit()
    {
        on_application_quit();
    }

    void OnDestroy()
    {
        on_destroy();
    }

    public virtual void on_awake()
    {
    }

    /// <summary>
    /// The apply subclasses override this without calling base, so the initialization check and
    /// progress text lookup run only in classes that keep this version.
    /// </summary>
    public virtual void on_start()
    {
        parse_init();

        progress_text_init();
    }

    public virtual void on_finish()
    {
    }

    public virtual void on_gui()
    {
    }

    public virtual void on_application_quit()
    {
    }

    public virtual void on_destroy()
    {
    }

    public void parse_init()
    {
        if(! ParseUtils.get_instance().is_initailzed())
        {
            Router.get_instance ().nagivate (parse_init_level_name);
        }
    }

    public virtual void on_update()
    {
        // active_progress_bar is reached through the type, so it is static. Progress is pushed and
        // the text refreshed only while such a bar exists.
        if(ProgressBarFill.active_progress_bar != null)
        {
            ProgressBarFill.active_progress_bar.on_update (progress);
            progress_text_update();
        }


        if(status == ParseStatus.Doing)
        {
            progress_increment();
        }


        if (status == ParseStatus.Success)
        {
            // Forces the bar to full, whatever amount the per-frame increments had reached.
            progress = 1.0f;
            if(on_success_level != string.Empty )
            {
                Debug.Log("navigate success");
                Router.get_instance().nagivate(on_success_level);
            }

            // Switching to Finished stops the Success and Failure branches from running again, so
            // navigation happens once.
            status = ParseStatus.Finished;
        }
        else if(status == ParseStatus.Failure)
        {
            if(on_failure_level != string.Empty )
            {
                Router.get_instance().nagivate(on_failure_level);
            }
            status = ParseStatus.Finished;
        }

        if(status == ParseStatus.Finished)
        {
            // status stays Finished, so on_finish is called on every later frame, not just once.
            on_finish();
        }


    }
    private void progress_text_init()
    {
        GameObject obj = GameObject.Find ("progress_text");
        // The label is optional; if no object named progress_text exists, progress_text stays null
        // and text updates are skipped.
        if(obj != null )
        {
            progress_text = GameObject.Find ("progress_text").GetComponent<Text> ();
        }
    }
    private void progress_text_update()
    {
        if(progress_text != null)
        {
            progress_text.text = progress_message;
        }
    }


    public void progress_increment()
    {
        progress += progress_increment_ratio;
    }

    /// <summary>
    /// Creates the overlay, spinner and progress bar prefabs as children of this object. Each is
    /// reset to its local origin, rotation and scale, except the bar, which sits 100 units lower.
    /// </summary>
    protected void add_loading()
    {
        GameObject panel = Instantiate (Resources.Load ("Prefabs/overlay_panel") as GameObject);
        panel.transform.SetParent (this.gameObject.transform);
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localRotation = Quaternion.identity;
        panel.transform.localScale = Vector3.one;

        GameObject loading = Instantiate (Resources.Load ("Prefabs/loading") as GameObject);
        loading.transform.SetParent (this.gameObject.transform);
        loading.transform.localPosition = Vector3.zero;
        loading.transform.localRotation = Quaternion.identity;
        loading.transform.localScale = Vector3.one;

        GameObject progress_bar = Instantiate (Resources.Load ("Prefabs/progressbar") as GameObject);
        progress_bar.transform.SetParent (this.gameObject.transform);
        progress_bar.transform.localPosition = new Vector3 (0, -100, 0);
        progress_bar.transform.localRotation = Quaternion.identity;
        progress_bar.transform.localScale = Vector3.one;
    }


}
