/*
 * Writes the application version into the attached label through format, e.g. "v{0}", on each
 * enable.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UISetVersionNumber : MonoBehaviour
{
    public string format = "v{0}";

    void OnEnable()
    {
        UILabel label = GetComponent<UILabel>();
        label.text = string.Format(format, Application.version);
    }
}
