// Named by the using of NorneFen/UI/UITypes.cs; none of the code's types lives in it.
namespace NorneFen.UI.Animation
{
}
