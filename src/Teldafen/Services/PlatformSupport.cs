using System;
using UnityEngine;
using System.Collections.Generic;

namespace Teldafen.Services
{
    //Custom Attribute to be placed above a class implementing TeldafenService
    public class PlatformSupport : Attribute
    {
        /// <summary>
        /// Each listed platform sets bit (value &amp; 31) of the mask, so values 32 apart share a
        /// bit. A platform whose enum value is 0 is given its position in the name list instead,
        /// keeping it off bit 0.
        /// </summary>
        public PlatformSupport(params RuntimePlatform[] platforms)
        {
            int mask = 0;
            int platformCount = platforms.Length;

            var enums = new List<string>(Enum.GetNames(typeof(RuntimePlatform)));

            for (int i = 0; i < platformCount; i++)
            {
                int index = (int)platforms[i];
                if (index == 0)// if the value is 0 use the array
                {
                    index = enums.IndexOf(platforms[i].ToString());
                }
                mask = mask | 1 << (index & 31);
            }
            supportedPlatformsMask = mask;
        }

        public int supportedPlatformsMask { get; private set; }
    }
}
