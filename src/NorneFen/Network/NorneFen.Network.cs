// Until the network classes are in the build: named by the usings of the purchase dialogs.
namespace NorneFen.Network
{
}
