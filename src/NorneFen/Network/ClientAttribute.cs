using UnityEngine;

namespace NorneFen.Network
{
    /// <summary>
    /// Marker attribute of a client type field, with no members of its own.
    /// </summary>
    public class ClientAttribute : PropertyAttribute
    {
    }
}
