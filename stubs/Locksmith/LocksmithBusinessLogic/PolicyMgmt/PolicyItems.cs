// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.PolicyMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace LocksmithBusinessLogic.PolicyMgmt
{
    /// <summary>
    /// The policy settings and templates of PolicyItems.xml, and the policy XML, metadata and checks made
    /// of them. A policy is a policy:Policy (attribute policy:PolicyType = template name) with one
    /// policy:PolicyLabel per setting: its value in policy:Value, or for flags one true/false element
    /// per flag in lscommon:LabelValue.
    /// </summary>
    internal static class PolicyItems
    {
        internal const string PolicyNs = "http://standin.invalid/locksmith/policy";
        internal const string CommonNs = "http://standin.invalid/locksmith/common";
        private static readonly XNamespace P = PolicyNs, C = CommonNs;
        private static readonly XElement Data = Load();

        private static XElement Load()
        {
            var assembly = typeof(PolicyItems).Assembly;
            var name = assembly.GetManifestResourceNames().First(n => n.EndsWith("PolicyMgmt.PolicyItems.xml", StringComparison.Ordinal));
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                return XDocument.Load(stream).Root;
            }
        }

        /// <summary>
        /// Template names; a template with a Licenses list is offered only under those licence types.
        /// </summary>
        internal static List<string> Templates(Common.LicenseType licenseType)
        {
            return Data.Elements("Template")
                .Where(t => t.Attribute("Licenses") == null || ((string)t.Attribute("Licenses")).Split(',').Contains(licenseType.ToString()))
                .Select(t => (string)t.Attribute("Name")).ToList();
        }

        /// <summary>
        /// The full policy of a template, every setting at its default.
        /// </summary>
        internal static XmlDocument Policy(string policyType)
        {
            var template = Data.Elements("Template").FirstOrDefault(t => (string)t.Attribute("Name") == policyType);
            if (template == null)
            {
                throw new ArgumentException("Unknown policy type: " + policyType);
            }

            var items = ((string)template.Attribute("Items")).Split(';').Select(Item).ToList();
            return ToXmlDocument(new XElement(P + "Policy",
                new XAttribute(XNamespace.Xmlns + "policy", PolicyNs),
                new XAttribute(XNamespace.Xmlns + "lscommon", CommonNs),
                new XAttribute(P + "PolicyType", policyType),
                new XElement(P + "PolicyLabels", items.Select(Label)),
                new XElement(P + "PolicyLabelGroups", items.GroupBy(i => (string)i.Attribute("Category")).Select(g =>
                    new XElement(P + "PolicyLabelGroup", new XElement(P + "Category", g.Key),
                        g.Select(i => new XElement(P + "PolicyLabelRef", (string)i.Attribute("Name"))))))));
        }

        private static XElement Label(XElement item)
        {
            var value = (string)item.Attribute("Default");
            return new XElement(P + "PolicyLabel",
                new XElement(P + "Name", (string)item.Attribute("Name")),
                new XElement(P + "Category", (string)item.Attribute("Category")),
                new XElement(P + "Severity", (string)item.Attribute("Severity")),
                new XElement(P + "Assess", "true"),
                (string)item.Attribute("Type") == "Flags"
                    ? new XElement(C + "LabelValue", item.Elements("Value").Select(v => new XElement(C + v.Value, value.Split(',').Contains(v.Value) ? "true" : "false")))
                    : new XElement(P + "Value", value));
        }

        /// <summary>
        /// Every setting with its category, severity, type, allowed values and default, and the templates.
        /// </summary>
        internal static XmlDocument Metadata(Common.PolicyMetadataType type)
        {
            return ToXmlDocument(new XElement("PolicyMetadata", new XAttribute("Type", type), Data.Elements()));
        }

        /// <summary>
        /// Throws ArgumentException unless the document is a policy of the type whose labels name known
        /// settings with allowed values.
        /// </summary>
        internal static void Validate(XmlDocument policy, string policyType)
        {
            var root = policy == null ? null : policy.DocumentElement;
            if (root == null || root.LocalName != "Policy" || root.NamespaceURI != PolicyNs || root.GetAttribute("PolicyType", PolicyNs) != policyType)
            {
                throw new ArgumentException("The policy content is not a policy of type " + policyType + ".");
            }

            var ns = new XmlNamespaceManager(policy.NameTable);
            ns.AddNamespace("policy", PolicyNs);
            ns.AddNamespace("lscommon", CommonNs);
            foreach (XmlElement label in root.SelectNodes("policy:PolicyLabels/policy:PolicyLabel", ns))
            {
                var name = label.SelectSingleNode("policy:Name", ns)?.InnerText;
                var item = Item(name);
                var value = label.SelectSingleNode("policy:Value", ns)?.InnerText;
                var allowed = item.Elements("Value").Select(v => v.Value).ToList();
                bool valid;
                switch ((string)item.Attribute("Type"))
                {
                    case "Boolean":
                        valid = value == "true" || value == "false";
                        break;
                    case "Integer":
                        int number;
                        valid = int.TryParse(value, out number) && number >= (int)item.Attribute("Min") && number <= (int)item.Attribute("Max");
                        break;
                    case "Flags":
                        var flags = label.SelectNodes("lscommon:LabelValue/*", ns).Cast<XmlElement>().ToList();
                        valid = flags.Count > 0 && flags.All(f => f.NamespaceURI == CommonNs && allowed.Contains(f.LocalName) && (f.InnerText == "true" || f.InnerText == "false"));
                        break;
                    default:
                        valid = allowed.Contains(value);
                        break;
                }

                var assess = label.SelectSingleNode("policy:Assess", ns)?.InnerText ?? "true";
                if (!valid || (assess != "true" && assess != "false"))
                {
                    throw new ArgumentException("Not an allowed value of the policy setting " + name + ".");
                }
            }
        }

        private static XElement Item(string name)
        {
            var item = Data.Elements("Item").FirstOrDefault(i => (string)i.Attribute("Name") == name);
            if (item == null)
            {
                throw new ArgumentException("Unknown policy setting: " + name);
            }

            return item;
        }

        private static XmlDocument ToXmlDocument(XElement element)
        {
            var document = new XmlDocument();
            using (var reader = element.CreateReader())
            {
                document.Load(reader);
            }

            return document;
        }
    }
}
