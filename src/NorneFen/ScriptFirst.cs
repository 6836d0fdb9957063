/*
 * Starts the "LoadScene" PerfTimer tag if it is not running, then records marks when this script's
 * Awake and Start run.
 */
using UnityEngine;

using NorneFen.Util;

namespace NorneFen
{
    public class ScriptFirst : MonoBehaviour
    {

        // Use this for initialization
        void Awake()
        {
            // The tag is only started when absent, so an existing timing run is kept.
            if (PerfTimer.HasTag("LoadScene") == false)
            {
                PerfTimer.Start("LoadScene");
            }
            PerfTimer.AddItem("####### First Awake #######", "LoadScene");
        }

        void Start()
        {
            PerfTimer.AddItem("@@@@@@@ First Start @@@@@@@", "LoadScene");
        }
    }
}
