// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;
using BusinessObjects;
using Common;
using Common.AuditLogging;
using Common.LocksmithLog;
using DataObjects;
using LocksmithCore;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    /// <summary>
    /// Policies in Store.Policies, their XML in Store.PolicyContents (made of PolicyItems.xml). A policy
    /// locked by one user cannot be changed, locked or unlocked by another (UnauthorizedAccessException).
    /// </summary>
    public class PolicyManager : IPolicyManager
    {
        public PolicyVO CreatePolicy(PolicyVO policy, string user, string clientId, LicenseType licenseType)
        {
            var meta = policy?.PolicyMetaDataVO ?? throw new ArgumentNullException("policy");
            if (!PolicyItems.Templates(licenseType).Contains(meta.PolicySetId))
            {
                throw new ArgumentException("No policy template " + meta.PolicySetId + " under the licence " + licenseType + ".");
            }

            lock (Store.Sync)
            {
                var created = Add(meta.Name, meta.PolicySetId, PolicyItems.Policy(meta.PolicySetId));
                Audit("Policy created", created, user);
                return created;
            }
        }

        public IList<PolicyVO> GetPolicies()
        {
            lock (Store.Sync)
            {
                return Store.Policies.Values.OrderBy(p => p.PolicyMetaDataVO.Name).ToList();
            }
        }

        /// <summary>
        /// Null for an unknown id (the controller answers it with an empty body).
        /// </summary>
        public PolicyDetails GetPolicy(Guid id, string user, string clientId)
        {
            lock (Store.Sync)
            {
                PolicyVO policy;
                if (!Store.Policies.TryGetValue(id, out policy))
                {
                    return null;
                }

                var meta = policy.PolicyMetaDataVO;
                return new PolicyDetails
                {
                    Id = id,
                    Name = meta.Name,
                    PolicyState = meta.PolicyState,
                    PolicyType = meta.PolicySetId,
                    LastUpdated = meta.LastUpdated,
                    LastUsed = meta.LastUsed,
                    LockedBy = meta.LockedBy,
                    DateLocked = meta.DateLocked,
                    PolicyConfigItems = (XmlDocument)Store.PolicyContents[id].CloneNode(true),
                    LatestVersion = meta.Version
                };
            }
        }

        public void UpdatePolicy(Guid id, PolicyDetails policyDetails, string user, string clientId)
        {
            if (policyDetails == null)
            {
                throw new ArgumentNullException("policyDetails");
            }

            lock (Store.Sync)
            {
                var policy = Editable(id, user);
                var meta = policy.PolicyMetaDataVO;
                CheckName(policyDetails.Name, id);
                PolicyItems.Validate(policyDetails.PolicyConfigItems, meta.PolicySetId);
                meta.Name = policyDetails.Name;
                meta.PolicyState = policyDetails.PolicyState;
                meta.Version = (int.Parse(meta.Version) + 1).ToString();
                meta.LastUpdated = DateTime.Now;
                Store.PolicyContents[id] = (XmlDocument)policyDetails.PolicyConfigItems.CloneNode(true);
                Audit("Policy updated", policy, user);
            }
        }

        public void RenamePolicy(Guid id, string name, string user, string clientId)
        {
            lock (Store.Sync)
            {
                var policy = Editable(id, user);
                CheckName(name, id);
                policy.PolicyMetaDataVO.Name = name;
                policy.PolicyMetaDataVO.LastUpdated = DateTime.Now;
                Audit("Policy renamed", policy, user);
            }
        }

        public void DeletePolicy(Guid id, string user, string clientId)
        {
            lock (Store.Sync)
            {
                var policy = Editable(id, user);
                Store.Policies.Remove(id);
                Store.PolicyContents.Remove(id);
                Audit("Policy deleted", policy, user);
            }
        }

        public void LockPolicy(Guid id, string user, string clientId)
        {
            lock (Store.Sync)
            {
                var meta = Editable(id, user).PolicyMetaDataVO;
                meta.LockedBy = user;
                meta.DateLocked = DateTime.Now;
            }
        }

        public void UnlockPolicy(Guid id, string user, string clientId)
        {
            lock (Store.Sync)
            {
                var meta = Editable(id, user).PolicyMetaDataVO;
                meta.LockedBy = string.Empty;
                meta.DateLocked = default(DateTime);
            }
        }

        public LockInfo GetPolicyLockInfo(Guid id)
        {
            lock (Store.Sync)
            {
                var meta = Find(id).PolicyMetaDataVO;
                return new LockInfo { who = meta.LockedBy, when = meta.DateLocked };
            }
        }

        /// <summary>
        /// A PolicyExport element with the name, type and version, and the policy XML encrypted with
        /// the pass phrase and a random salt.
        /// </summary>
        public XmlDocument ExportPolicy(Guid id, string passPhrase, string user, string clientId)
        {
            if (string.IsNullOrEmpty(passPhrase))
            {
                throw new ArgumentException("A pass phrase is required.");
            }

            var salt = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            lock (Store.Sync)
            {
                var policy = Find(id);
                var meta = policy.PolicyMetaDataVO;
                var export = new XmlDocument();
                export.LoadXml(new XElement("PolicyExport",
                    new XAttribute("Name", meta.Name),
                    new XAttribute("PolicyType", meta.PolicySetId),
                    new XAttribute("Version", meta.Version),
                    new XAttribute("Salt", Convert.ToBase64String(salt)),
                    DataProtection.Encrypt(Store.PolicyContents[id].OuterXml, passPhrase, Convert.ToBase64String(salt))).ToString());
                Audit("Policy exported", policy, user);
                return export;
            }
        }

        /// <summary>
        /// Adds an exported policy as a new draft, under the given name or else its exported one.
        /// A document that does not decrypt with the pass phrase to a valid policy is an InvalidFile.
        /// </summary>
        public PolicyImportResult ImportPolicy(PolicyImport policyImport, string user, string clientId)
        {
            string name, policyType;
            var content = new XmlDocument();
            try
            {
                var export = XElement.Parse(policyImport.Data);
                policyType = (string)export.Attribute("PolicyType");
                name = string.IsNullOrWhiteSpace(policyImport.Name) ? (string)export.Attribute("Name") : policyImport.Name;
                content.LoadXml(DataProtection.Decrypt(export.Value, policyImport.PassPhrase, (string)export.Attribute("Salt")));
                PolicyItems.Validate(content, policyType);
            }
            catch (Exception e)
            {
                WebLogger.Warn("Policy import refused: " + e.Message);
                return new PolicyImportResult { Status = Status.Failure, Reason = PolicyImportFailureReason.InvalidFile };
            }

            lock (Store.Sync)
            {
                if (Named(name, Guid.Empty))
                {
                    return new PolicyImportResult { Status = Status.Failure, Reason = PolicyImportFailureReason.DuplicateName };
                }

                Audit("Policy imported", Add(name, policyType, content), user);
                return new PolicyImportResult { Status = Status.Success, Reason = PolicyImportFailureReason.None };
            }
        }

        public XmlNode GetPolicyMetadata(PolicyMetadataType type)
        {
            return PolicyItems.Metadata(type);
        }

        /// <summary>
        /// The full policy XML template of a policy type (LimitedPolicyManager rebuilds a policy
        /// from it).
        /// </summary>
        public string GetPolicyXML(string policyType)
        {
            return PolicyItems.Policy(policyType).OuterXml;
        }

        private static PolicyVO Add(string name, string policyType, XmlDocument content)
        {
            CheckName(name, Guid.Empty);
            var policy = new PolicyVO
            {
                PolicyMetaDataVO = new PolicyMetaDataVO
                {
                    ID = Guid.NewGuid(),
                    Name = name,
                    PolicySetId = policyType,
                    Version = "1",
                    PolicyState = PolicyState.Draft,
                    LockedBy = string.Empty,
                    LastUpdated = DateTime.Now,
                    LastUsed = DateTime.MaxValue
                }
            };
            Store.Policies[policy.PolicyMetaDataVO.ID] = policy;
            Store.PolicyContents[policy.PolicyMetaDataVO.ID] = content;
            return policy;
        }

        private static bool Named(string name, Guid exceptId)
        {
            return Store.Policies.Values.Any(p => p.PolicyMetaDataVO.ID != exceptId && string.Equals(p.PolicyMetaDataVO.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static void CheckName(string name, Guid id)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("A policy name is required.");
            }

            if (Named(name, id))
            {
                throw new ExceptionDuplicateName("A policy named " + name + " exists.");
            }
        }

        private static PolicyVO Find(Guid id)
        {
            PolicyVO policy;
            if (!Store.Policies.TryGetValue(id, out policy))
            {
                throw new ExceptionNotFound("No policy " + id + ".");
            }

            return policy;
        }

        /// <summary>
        /// The policy, unless another user holds its lock.
        /// </summary>
        private static PolicyVO Editable(Guid id, string user)
        {
            var policy = Find(id);
            var who = policy.PolicyMetaDataVO.LockedBy;
            if (who != string.Empty && !string.Equals(who, user, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The policy is locked by " + who + ".");
            }

            return policy;
        }

        private static void Audit(string message, PolicyVO policy, string user)
        {
            BizLogicMgr.AuditLog.Info(message + ": " + policy.PolicyMetaDataVO.Name, user, LogUtils.GetIPAddress(), AuditLoggingOutcome.Success);
        }
    }
}
