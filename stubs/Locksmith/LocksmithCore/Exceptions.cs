// Stand-in for the exceptions of the product library namespace LocksmithCore (called by the web app; written from its callers).
using System;

namespace LocksmithCore
{
    /// <summary>An unknown id (HTTP 404).</summary>
    public class ExceptionNotFound : Exception
    {
        public ExceptionNotFound(string message = null) : base(message)
        {
        }
    }

    /// <summary>An operation not allowed in the current state (HTTP 400).</summary>
    public class ExceptionInvalidOperation : Exception
    {
        public ExceptionInvalidOperation(string message = null) : base(message)
        {
        }
    }

    /// <summary>The store cannot be reached (HTTP 500 on POST and PUT).</summary>
    public class ExceptionDatabaseConnection : Exception
    {
        public ExceptionDatabaseConnection(string message = null) : base(message)
        {
        }
    }

    /// <summary>The store is full (HTTP 500 on POST and PUT).</summary>
    public class ExceptionDatabaseFull : Exception
    {
        public ExceptionDatabaseFull(string message = null) : base(message)
        {
        }
    }

    /// <summary>The user may not do this (HTTP 403 on POST and PUT).</summary>
    public class ExceptionPermissionDenied : Exception
    {
        public ExceptionPermissionDenied(string message = null) : base(message)
        {
        }
    }

    /// <summary>A name that must be unique is taken (HTTP 409 on POST and PUT).</summary>
    public class ExceptionDuplicateName : Exception
    {
        public ExceptionDuplicateName(string message = null) : base(message)
        {
        }
    }
}

namespace LocksmithCore.CredentialMgmt
{
    // src imports this namespace but uses no type from it.
    internal static class CredentialMgmtNamespace
    {
    }
}
