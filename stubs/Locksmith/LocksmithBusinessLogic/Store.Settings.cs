// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic), written from its callers in src/.
using System;
using System.Collections.Generic;
using BusinessObjects;
using LocksmithBusinessLogic.SystemMgmt;

namespace LocksmithBusinessLogic
{
    /// <summary>
    /// The system settings (one record each, replaced whole on update) and the preferences of each user.
    /// </summary>
    public static partial class Store
    {
        internal static AppSettings AppSettings = new AppSettings { Id = Guid.NewGuid(), EnableRemediation = true, ResolveIpToHostName = true };

        internal static InstantOnSettings InstantOnSettings = new InstantOnSettings { Id = Guid.NewGuid(), EnableInstantOn = false, DeviceSerialNumbers = new List<string>() };

        internal static SmtpSettings SmtpSettings = new SmtpSettings { Id = Guid.NewGuid(), Server = string.Empty, Port = 25, Domain = string.Empty, Username = string.Empty, Password = string.Empty, FromAddress = string.Empty, Recipients = new List<string>(), Subject = string.Empty };

        internal static readonly Dictionary<string, List<Preference>> UserPreferences = new Dictionary<string, List<Preference>>(StringComparer.OrdinalIgnoreCase);
    }
}
