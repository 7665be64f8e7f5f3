/*
 * Forwards each OnGUI pass to the sibling Reporter's OnGUIDraw.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    Reporter reporter;

    void Awake()
    {
        this.reporter = GetComponent<Reporter>();
    }

    void OnGUI()
    {
		this.reporter.OnGUIDraw();
    }
}
