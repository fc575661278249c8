// Stand-in for the product's BusinessObjects library, written from its callers in src/.
namespace BusinessObjects.LocksmithExceptions
{
    // src imports this namespace but uses no type from it.
    internal static class LocksmithExceptionsNamespace
    {
    }
}

namespace BusinessObjects.LocksmithServiceData
{
    /// <summary>Target of a using alias in src; no member is used.</summary>
    public class Device
    {
    }
}
