// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.Notification), written from its callers in src/.
namespace LocksmithBusinessLogic.Notification
{
    /// <summary>
    /// DevicesController imports this namespace but uses none of its types; a namespace is only
    /// visible from another assembly when it holds a public type.
    /// </summary>
    public static class NotificationNamespace
    {
    }
}
