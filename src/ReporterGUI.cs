/*
 * Forwards Unity's OnGUI calls to the Reporter component found on the same GameObject during
 * Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter;

    // Use this for initialization
    void Awake ()
    {
        reporter = gameObject.GetComponent<Reporter>();    
    }
    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
