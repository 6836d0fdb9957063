/*
 * Records Awake and Start marks under the "LoadScene" tag, alongside ScriptFirst's marks, without
 * starting the tag itself.
 */
using UnityEngine;

using NorneFen.Util;

namespace NorneFen
{
    public class ScriptLast : MonoBehaviour
    {

        // Use this for initialization
        void Awake()
        {
            PerfTimer.AddItem("####### Last Awake #######", "LoadScene");
        }

        void Start()
        {
            PerfTimer.AddItem("@@@@@@@ Last Start @@@@@@@", "LoadScene");
        }
    }
}
