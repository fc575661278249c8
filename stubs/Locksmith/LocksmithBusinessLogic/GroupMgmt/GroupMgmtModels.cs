// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.GroupMgmt), written from its callers in src/.
using System.Collections.Generic;
using Common;

namespace LocksmithBusinessLogic.GroupMgmt
{
    /// <summary>
    /// What auto-group filter criteria may be built from.
    /// </summary>
    public class GroupFilterMetadata
    {
        public List<FilterOperator> SupportedOperators { get; set; }
        public List<GroupFilterOption> SupportedOptions { get; set; }
        public List<GroupFilterProperty> GroupFilterProperties { get; set; }
    }

    public class GroupFilterProperty
    {
        public FilterProperty Name { get; set; }
        public FilterValueType Type { get; set; }
        public List<FilterFunction> SupportedFunctions { get; set; }
        public List<string> SupportedValues { get; set; }
    }
}
