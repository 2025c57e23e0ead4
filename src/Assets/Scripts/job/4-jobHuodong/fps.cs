/*
 * Shows the average frame rate on a Text, refreshed every half second of real time, so
 * Time.timeScale does not affect it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSshow : MonoBehaviour
{
    private const float fpsMeasurePeriod = 0.5f;
    private int m_FpsAccumulator = 0;
    private float m_FpsNextPeriod = 0;
    private int m_CurrentFps;
    private const string display = "{0} FPS";
    public Text m_Text;


    private void Start()
    {
        m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
    }


    private void Update()
    {
        // measure average frames per second
        m_FpsAccumulator++;
        if (Time.realtimeSinceStartup > m_FpsNextPeriod)
        {
            // Frames counted in one half-second period divided by 0.5. Example: 30 frames gives 60
            // FPS.
            m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
            m_FpsAccumulator = 0;
            // The next boundary moves by a fixed step rather than from the current time, so
            // periods stay evenly spaced. After a long stall, several following frames may each
            // close a period and show low values until it catches up.
            m_FpsNextPeriod += fpsMeasurePeriod;
            m_Text.text = string.Format(display, m_CurrentFps);

        }
    }
}
