// Stand-in for the DRC runtime's DrcConnectionType (DradeZa.Util): how StApp.Start connects the runtime.
namespace DradeZa.Util
{
    public enum DrcConnectionType
    {
        ZeroConnect = 0,
    }
}
