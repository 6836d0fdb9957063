// Named by the usings of UIDlgResurrection.cs; none of the code's types lives in it.
namespace NorneFen.Coroutine
{
}
