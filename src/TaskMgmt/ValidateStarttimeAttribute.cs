namespace IXVEVO.Selbelia.Web.TaskMgmt
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// validate class for starttime 
    /// </summary>
    public class ValidateStarttimeAttribute : ValidationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidateStarttimeAttribute" /> class.
        /// It expect the property for which the validation is to be applied
        /// </summary>
        /// <param name="propertyNames">The names of the properties on which validation needs to be applied</param>
        public ValidateStarttimeAttribute(params string[] propertyNames)
        {
            // Kept as given; a call with no arguments yields an empty array, not null.
            this.PropertyNames = propertyNames;
        }

        /// <summary>
        /// Gets the names of the properties on which validation needs to be applied
        /// </summary>
        public string[] PropertyNames { get; private set; }
    }
}
