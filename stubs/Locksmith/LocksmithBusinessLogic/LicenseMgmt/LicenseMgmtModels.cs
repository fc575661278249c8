// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.LicenseMgmt), written from its callers in src/.
using System;
using Common;

namespace LocksmithBusinessLogic.LicenseMgmt
{
    // Both travel over the Locksmith WCF service (plain data-contract serialisation).
    public class LicenseDetails
    {
        public int TotalLicenses { get; set; }
        public int LicensesAssigned { get; set; }
        public int LicensesAvailable { get; set; }
        public int NumberDaysUntilLicenseExpire { get; set; }
        public LicenseServerConnectionStatus LicenseServerConnectionStatus { get; set; }
        public DateTime LastTimeConnectedToLicenseServer { get; set; }
        public LicenseType LicenseType { get; set; }
    }

    public class LicenseFileData
    {
        public string LicenseData { get; set; }
    }
}
