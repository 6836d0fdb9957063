// Named by the usings of MailNumber.cs; none of the code's types lives in it.
namespace NorneFen.Net
{
}
