/*
 * Empty MonoBehaviour with no fields or methods, so attaching it to a GameObject adds no
 * behaviour.
 */
using UnityEngine;

namespace Teldafen.Services
{
  public class AppsFlyerSupportBehaviour : MonoBehaviour
  {
  }
}
