// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Xml;
using Common;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    public class Template
    {
        public string Name { get; set; }
    }

    public class PolicyDetails
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public PolicyState PolicyState { get; set; }
        public string PolicyType { get; set; }
        public DateTime LastUpdated { get; set; }
        public DateTime LastUsed { get; set; }
        public string LockedBy { get; set; }
        public DateTime DateLocked { get; set; }
        public XmlDocument PolicyConfigItems { get; set; }
        public string LatestVersion { get; set; }
    }

    public class PolicyImport
    {
        public string Name { get; set; }
        public string PassPhrase { get; set; }
        public string Data { get; set; }
    }

    public class PolicyImportResult
    {
        public Status Status { get; set; }
        public PolicyImportFailureReason Reason { get; set; }
    }
}
