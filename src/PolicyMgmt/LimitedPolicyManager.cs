using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using IXVEVO.Selbelia.Web.LicenseMgmt;
using IXVEVO.Selbelia.Web.ServiceProxy;
using LocksmithBusinessLogic.PolicyMgmt;
using Newtonsoft.Json;

using IXVEVO.Selbelia.Web.Properties;
namespace IXVEVO.Selbelia.Web.PolicyMgmt
{
    public static class LimitedPolicyManager
    {
        private static readonly List<string> sccmPolicyConfigItems;

        static LimitedPolicyManager()
        {
            // The configured label names are split on commas without trimming, so each entry must
            // match exactly. Their order sets the processing order below.
            sccmPolicyConfigItems = new List<string>(Resources.SCCMPolicyConfigItems.Split(','));
        }

        /// <summary>
        /// Converts Partial Policy to Full Policy Document.
        /// </summary>
        /// <param name="policyConfigItems">The Partial Policy</param>
        /// <returns>Full Policy XML Document</returns>
        public static XmlDocument convertToFullPolicy(string policyConfigItems)
        {
            var completePolicy = new XmlDocument();

            try
            {
                // Prefixed names such as "policy:Name" would be read as XML namespace prefixes, so
                // colons are swapped for underscores first. The replace runs over the whole
                // string, including values.
                var partialPolicy = JsonConvert.DeserializeXmlNode(policyConfigItems.Replace("policy:", "policy_").Replace("lscommon:", "lscommon_"));

                if (partialPolicy == null)
                {
                    throw new ArgumentException("Invalid Policy Config Items.");
                }
                
                // Loads the full template for the policy type named in the request. The request's
                // values are then written into it.
                var policyXMLDoc = ExtractPolicyTypeAndValidate(partialPolicy);
                
                foreach (var policy in sccmPolicyConfigItems)
                {
                    //Selecting the node in Policy XML which needs to be updated with the values in the request policy XML.
                    var policyNodesInPolicyXml = policyXMLDoc.SelectNodes("//policy_PolicyLabel[contains(policy_Name,\"" + policy + "\")]");
                    var policyNodesInRequestPolicy = partialPolicy.SelectNodes("//policy_PolicyLabel[contains(policy_Name,\"" + policy + "\")]");

                    // Every configured label must exist in both the template and the request,
                    // otherwise the whole conversion fails.
                    if(policyNodesInPolicyXml.Count == 0 || policyNodesInRequestPolicy.Count == 0)
                    {
                        throw new ArgumentException("Invalid policy with missing policy config items.");
                    }

                    //For each property in the label stored in Policy XML 
                    //override the values stored in request XML.
                    foreach (XmlElement partialPolicyElem in policyNodesInPolicyXml[0].ChildNodes)
                    {
                        // A plain child is overwritten only when the request has exactly one
                        // element of that name. If it has none, or duplicates, the template value
                        // stays.
                        if (partialPolicyElem.Name != "lscommon_LabelValue")
                        {
                            var policyElem = policyNodesInRequestPolicy[0].SelectNodes(partialPolicyElem.Name);

                            if (policyElem.Count == 1)
                            {
                                partialPolicyElem.InnerText = policyElem[0].InnerText;
                            }
                        }
                        else
                        {
                            //Values defined in lscommon:LabelValue node are bit field.
                            foreach (XmlElement partialPolicyValue in partialPolicyElem.ChildNodes)
                            {
                                // Each bit field is copied separately, so bits missing from the
                                // request keep the template's values.
                                var policyElems = policyNodesInRequestPolicy[0].SelectNodes("lscommon_LabelValue");

                                if (policyElems.Count == 1)
                                {
                                    var policyNode = policyElems[0].SelectNodes(partialPolicyValue.Name);

                                    if (policyNode.Count == 1)
                                    {
                                        partialPolicyValue.InnerText = policyNode[0].InnerText;
                                    }
                                }
                            }
                        }
                    }
                }

                //Loading updated Policy XMl
                completePolicy.LoadXml(policyXMLDoc.InnerXml.Replace("policy_", "policy:").Replace("lscommon_", "lscommon:"));
            }
            catch (JsonReaderException)
            {
                // Only malformed JSON becomes an ArgumentException. Every other exception is
                // rethrown unchanged.
                throw new ArgumentException("Invalid JSON.");
            }
            catch(Exception)
            {
                throw;
            }

            return completePolicy;
        }

        /// <summary>
        /// Convert XML Document to Json string
        /// </summary>
        /// <param name="policyConfigItems">Partial Policy as XML Document</param>
        /// <returns>Partial Policy as JSON string</returns>
        public static string convertToPartialPolicyJson(XmlDocument policyConfigItems)
        {
            var policyJson = String.Empty;

            try
            {
                var completePolicy = new XmlDocument();
                completePolicy.LoadXml(policyConfigItems.InnerXml.Replace("policy:", "policy_"));

                //Saving only mentioned policy labels
                var partialPolicy = new List<XmlNode>();
                // The first match for each configured name is kept, in configured order. Names
                // that are missing are skipped here rather than failing.
                foreach (string policy in sccmPolicyConfigItems)
                {
                    var policyLabels = completePolicy.SelectNodes("//policy_PolicyLabel[contains(policy_Name,\"" + policy + "\")]");
                    if (policyLabels.Count != 0)
                    {
                        partialPolicy.Add(policyLabels[0]);
                    }
                }

                //Removing all policy labels from policy document.
                var policyLabelsNode = completePolicy.SelectNodes("//policy_PolicyLabels");
                if (policyLabelsNode.Count > 0)
                {
                    // The selected labels were captured before this point, so RemoveAll leaves
                    // them as detached nodes that can be appended back.
                    policyLabelsNode[0].RemoveAll();
                }

                //Removing enclosed tags that are not required in Policy Json.
                var policyNode = completePolicy.SelectNodes("//policy_Policy");
                var policyLabelsGroup = completePolicy.SelectNodes("//policy_PolicyLabelGroups");
                var featureGroup = completePolicy.SelectNodes("//policy_FeatureGroupUsages");
                if (policyNode.Count > 0)
                {
                    if (policyLabelsGroup.Count > 0)
                        policyNode[0].RemoveChild(policyLabelsGroup[0]);
                    if (featureGroup.Count > 0)
                        policyNode[0].RemoveChild(featureGroup[0]);
                }

                //Adding only selected policy labels to policy document.
                foreach (var policyLabel in partialPolicy)
                {
                    // Labels are appended back in configured order, one per matched name.
                    policyLabelsNode[0].AppendChild(policyLabel);
                }
                // Names are turned back into colons in the JSON text, so the output uses the same
                // naming as the JSON input to convertToFullPolicy.
                policyJson = JsonConvert.SerializeXmlNode(completePolicy).Replace("policy_", "policy:");
            }
            catch (XmlException)
            {
                throw new ArgumentException("Unable to load Policy XML. Invalid policy XML.");
            }

            return policyJson;
        }

        private static LicenseType GetLicenseType()
        {
            LicenseDetails licenseDetails = null;
            using (var proxy = new LocksmithServiceClient())
            {
                licenseDetails = proxy.GetLicenseDetails();
            }
            return licenseDetails.LicenseType;
        }

        /// <summary>
        /// Extract And Validate Policy Type.
        /// </summary>
        /// <param name="partialPolicyXMLDoc">XML Document Containing Partial Policy</param>
        /// <returns>Full Policy XML Document.</returns>
        private static XmlDocument ExtractPolicyTypeAndValidate(XmlDocument partialPolicyXMLDoc)
        {
            String policyType;
            //Retrieve policy Type and validate.
            var policyTypeNode = partialPolicyXMLDoc.SelectSingleNode("policy_Policy");
            // SelectSingleNode is relative to the document, so policy_Policy must be the root
            // element and must carry the policy_PolicyType attribute.
            if (policyTypeNode != null && policyTypeNode.Attributes["policy_PolicyType"] != null)
            {
                policyType = policyTypeNode.Attributes["policy_PolicyType"].Value;
            }
            else
            {
                throw new ArgumentException("Policy node missin in Policy Config Items.");
            }

            //Retrieve Policy XML of requested type.
            var policyManager = new PolicyManager();
            // The template comes from a newly created PolicyManager, not an injected one.
            var policyXML = policyManager.GetPolicyXML(policyType);

            //Update policy with values from Policy Config Items.
            var policyXMLDoc = new XmlDocument();

            // XML format for Business XML uses colon rather than underscore 
            // converting to underscore before loading into XmlDocument
            policyXMLDoc.LoadXml(policyXML.Replace("policy:", "policy_").Replace("lscommon:", "lscommon_"));

            return policyXMLDoc;
        }
    }
}
