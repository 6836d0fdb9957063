/*
 * Flattens a per-service map, from universal identifiers to service identifiers, into a string
 * list that Unity can serialize, and rebuilds the map on load. OnBeforeSerialize writes one block
 * per service: the service key, then one value for each entry of registeredIdentifiers in that
 * list's order. OnAfterDeserialize reads the blocks back in the same order. GetServiceIdentifier
 * then looks values up at runtime by the service's type name.
 */
using UnityEngine;
using Teldafen.Services;
using System.Collections.Generic;
using System;

namespace Teldafen.Services.Data
{
    public class IdentifierMappingDatabase : ScriptableObject, ISerializationCallbackReceiver
    {
        [HideInInspector]
        [SerializeField]
        List<string> _internal_ServiceIdentifierMapping = new List<string>();
        //                       Your Identifier          Service Identifier
        public Dictionary<string, Dictionary<string, string>> identifierMapping { get; private set; }
        [HideInInspector]
        public List<string> registeredIdentifiers = new List<string>();
        [HideInInspector]
        public List<TeldafenService> services = new List<TeldafenService>();

        void OnEnable()
        {
            // Unity serialization does not keep this dictionary, so a new asset that never passed
            // through OnAfterDeserialize gets an empty one here.
            if (identifierMapping == null)
                identifierMapping = new Dictionary<string, Dictionary<string, string>>();
        }

        // Serialization:
        // Keys will be Service.GetType().ToString()
        // values will be lists of strings matching size of registeredIdentifiers
        // identifierMapping above will contain a dictionary matching registeredIdentifiers matching: service identifier
        // [identifierMapping]
        // Keys       Values
        // "Posting"  ["Post", "Message"];
        // "Liking"   ["", "Like"];
        // 
        // _internal_ServiceIdentifierMapping
        // Index 0    Index 1  Index 2
        // "Posting", "Post",  "Message",
        // "Liking",  "",      "Like"

        public void OnBeforeSerialize()
        {
            // Cleared first so that repeated serialization passes rebuild the list instead of
            // appending to it.
            _internal_ServiceIdentifierMapping.Clear();

            int identifierCount = registeredIdentifiers.Count;

            foreach (KeyValuePair<string, Dictionary<string, string>> mapping in identifierMapping)
            {
                _internal_ServiceIdentifierMapping.Add(mapping.Key);

                // Every block has exactly identifierCount + 1 entries, with padding where a
                // service lacks an identifier. OnAfterDeserialize depends on this fixed stride.
                for (int i = 0; i < identifierCount; i++)
                {
                    if (mapping.Value.ContainsKey(registeredIdentifiers[i]))
                    {
                        _internal_ServiceIdentifierMapping.Add(mapping.Value[registeredIdentifiers[i]]);
                    }
                    else
                    {
                        // After a round trip such an identifier is present with an empty value
                        // rather than absent. GetServiceIdentifier returns string.Empty in either
                        // case.
                        _internal_ServiceIdentifierMapping.Add(string.Empty);
                    }
                }
            }
        }

        public void OnAfterDeserialize()
        {
            // The number of blocks read is services.Count, so it must match the number of service
            // keys written by OnBeforeSerialize.
            int serviceCount = services.Count;
            if (identifierMapping == null)
            {
                identifierMapping = new Dictionary<string, Dictionary<string, string>>(serviceCount);
            }
            else
            {
                identifierMapping.Clear();
            }

            int identifierCount = registeredIdentifiers.Count;

            for (int i = 0; i < serviceCount; i++)
            {
                Dictionary<string, string> serviceMapping = new Dictionary<string, string>(identifierCount);
                // Each block starts at i * (identifierCount + 1). With two registered identifiers,
                // block 1 starts at index 3, its key is read there, and its values come from
                // indices 4 and 5.
                int index = i * (identifierCount + 1);
                // A service key that appears in two blocks makes Dictionary.Add throw.
                identifierMapping.Add(_internal_ServiceIdentifierMapping[index], serviceMapping);

                ++index;

                for (int j = 0; j < identifierCount; j++)
                {
                    serviceMapping.Add(registeredIdentifiers[j], _internal_ServiceIdentifierMapping[index + j]);
                }
            }
        }

        public string GetServiceIdentifier(TeldafenService service, string universalIdentifier)
        {
            // The key is the runtime type's full name as given by Type.ToString, so a subclass of
            // a mapped service does not match its base type's entry.
            string serviceKey = service.GetType().ToString();

            if (identifierMapping.ContainsKey(serviceKey) && identifierMapping[serviceKey].ContainsKey(universalIdentifier))
            {
                return identifierMapping[serviceKey][universalIdentifier];
            }

            // An unknown service and an unmapped identifier both give string.Empty.
            return string.Empty;
        }
    }
}
