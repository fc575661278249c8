namespace IXVEVO.Selbelia.Web.Localization
{
    /// <summary>
    /// Label provider for assessments
    /// </summary>
    public enum ResourceSource
    {
        /// <summary>
        /// Constraint text label strings
        /// </summary>
        ConstraintStrings,

        /// <summary>
        /// Assessment text label strings
        /// </summary>
        AssessmentStrings,

        /// <summary>
        /// Policy text label strings
        /// </summary>
        PolicyStrings,

        /// <summary>
        /// resource text label strings
        /// </summary>
        ResourcesStrings
    }
}
