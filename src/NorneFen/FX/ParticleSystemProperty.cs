/*
 * Maps names to groups of particle systems and applies a scale to one property of a group by name.
 * Awake builds the lookup from the serialized list, so GetProperty and ApplyProperty find nothing
 * before it runs, and unknown names are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NorneFen.FX
{
    public class ParticleSystemProperty : MonoBehaviour
    {
        [System.Serializable]
        public class PropertyData
        {
            public string name;
            public PropertyType propertyType = PropertyType.None;
            public ParticleSystem[] particleSystems = new ParticleSystem[0];
        }

        public enum PropertyType
        {
            None,
            EmitAmount,
            StartSpeed,
            Size,
            Max,
        }

        
        protected ParticleSystem mParticleSystem = null;
        public List<PropertyData> propertyData = new List<PropertyData>();
        protected Dictionary<string, PropertyData> mPropertyDict = new Dictionary<string, PropertyData>();
        
        void Awake()
        {
            mParticleSystem = GetComponent<ParticleSystem>();
            foreach (PropertyData data in propertyData)
            {
                // Dictionary.Add throws on a duplicate or null key, so each entry in propertyData
                // needs a distinct, non-null name.
                mPropertyDict.Add(data.name, data);
            }
        }

        public PropertyData GetProperty(string propertyName)
        {
            // Absent names yield null rather than an exception.
            if (!mPropertyDict.ContainsKey(propertyName)) { return null; }
            return mPropertyDict[propertyName];
        }

        public void ApplyProperty(string propertyName, float scale)
        {
            PropertyData data = GetProperty(propertyName);
            if (data == null) { return; }
            // None, Max and any other type match no case and change nothing.
            switch (data.propertyType)
            {
                case PropertyType.EmitAmount:
                    foreach (ParticleSystem ps in data.particleSystems)
                    {
                        ParticleSystem.EmissionModule emission = ps.emission;
                        // Here scale replaces the emission rate outright as a constant, unlike the
                        // other cases, which multiply the current value.
                        emission.rate = new ParticleSystem.MinMaxCurve(scale);
                    }
                    break;
                case PropertyType.StartSpeed:
                    foreach (ParticleSystem ps in data.particleSystems)
                    {
                        // This multiplies, so repeated calls compound: two calls with 2 leave the
                        // start speed at four times its first value.
                        ps.startSpeed *= scale;
                    }
                    break;
                case PropertyType.Size:
                    foreach (ParticleSystem ps in data.particleSystems)
                    {
                        ps.startSize *= scale;
                    }
                    break;
            }
        }
    }
}
