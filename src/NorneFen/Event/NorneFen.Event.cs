// Named by the usings of NorneFen/UI/UITypes.cs and UIDialogData.cs; none of the code's types lives in it.
namespace NorneFen.Event
{
}
