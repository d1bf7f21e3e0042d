/*
 * Shows a speed-colored frame-rate readout on a GUIText or iGUILabel found on the same object.
 * Start finds these outputs and, outside debug builds, hides the object unless showInRelease is
 * set. Update accumulates per-frame rates and, after each updateInterval seconds of frame time,
 * passes the averages to DisplayFPS and resets its counters.
 */
using UnityEngine;

/// <summary>
/// Hard version :
/// On screen display of the current FPS for the application.
/// </summary>
public class HUDFPS : MonoBehaviour
{
    private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(HUDFPS));

    public float updateInterval = 0.5f;
    public bool showMilliseconds = false;
    public bool showInRelease = false;

    private float accum; // FPS accumulated over the interval
    private int frames; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    private GUIText m_guiText;
    private iGUI.iGUILabel m_guiLabel;

    void Start()
    {
        timeleft = updateInterval;

        m_guiText = GetComponent<GUIText>();
        m_guiLabel = GetComponent<iGUI.iGUILabel>();

        if (m_guiText == null && m_guiLabel == null)
        {
            LOG.Debug("HUDFPS needs a GUIText or iGUILabel component");
            // With neither output there is nothing to draw, so the component turns itself off and
            // Update never runs.
            enabled = false;
            return;
        }

        if (!Debug.isDebugBuild && !showInRelease)
        {
            gameObject.SetActive(false);
            if (m_guiLabel != null)
            {
                m_guiLabel.enabled = false;
            }
        }
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // Mean of the per-frame rates: 30 frames of 1/60 s at timeScale 1 sum to 1800, so fps
            // is 60 and milliseconds per frame is 1000*30/1800 ≈ 16.7.
            float fps = accum / frames;
            float mspf = (1000 * frames) / accum;

            DisplayFPS(fps, mspf);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

    private void DisplayFPS(float fps, float mspf)
    {
        Color color = Color.white;
        string format;
        // Below 10 is red and below 30 is yellow, both shown with two decimals; 30 and above is
        // green and rounded.
        if (fps < 10)
        {
            format = "{0:F2} fps";
            color = Color.red;
        }
        else if (fps < 30)
        {
            format = "{0:F2} fps";
            color = Color.yellow;
        }
        else
        {
            format = "{0:F0} fps";
            color = Color.green;
        }

        string s;

        if (showMilliseconds)
        {
            format += " : {1:F0} ms";
            s = string.Format(format, fps, mspf);
        }
        else
        {
            s = string.Format(format, fps);
        }

        // Unity's bool conversion is false for missing or destroyed components, so either output
        // or both can be updated.
        if (m_guiText)
        {
            m_guiText.text = s;
            m_guiText.material.color = color;
        }
        if (m_guiLabel)
        {
            m_guiLabel.labelColor = color;
            m_guiLabel.label.text = s;
        }
    }    
}
