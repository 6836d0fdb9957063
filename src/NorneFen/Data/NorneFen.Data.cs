// Named by the usings of Statistics.cs; none of the code's types lives in it.
namespace NorneFen.Data
{
}
