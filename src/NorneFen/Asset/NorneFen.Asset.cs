// Named by the usings of NorneFen/Notice/NoticeAfterData.cs; none of the code's types lives in it.
namespace NorneFen.Asset
{
}
