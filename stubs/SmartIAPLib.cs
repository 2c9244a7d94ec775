// Stand-in for SmartIAPLib: the game only imports SmartIAPLib.DataModels, and a namespace is
// visible from another assembly only through a public type in it.
namespace SmartIAPLib.DataModels
{
    public class SmartIAPPlaceholder
    {
    }
}
