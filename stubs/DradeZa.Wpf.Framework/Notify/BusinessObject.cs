// Stand-in for the maker's BusinessObject base class (not to be had): the common base of the
// program's managers, which use nothing of it.
namespace DradeZa.Wpf.Framework.Notify
{
    public abstract class BusinessObject
    {
    }
}
