/*
 * Describes a scheduled report as sent to and from the Web API, together with the validation
 * attributes that check it during model validation. Each of the three custom attributes sits on
 * one property and reads sibling properties, named in its constructor, through reflection. The
 * repeat cycle is checked against the start time, the PDF flag against the CSV flag, and the
 * executive summary flag against the five other report flags. Properties with internal setters are
 * set within this assembly; the public ones can be bound from the request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RepeatCycle = Common.RepeatCycle;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class ScheduledReports
    {
        [DataMember]
        public Guid ID { get; internal set; }

        /// <summary>
        /// Required with AllowEmptyStrings false rejects null, empty and whitespace-only names, and
        /// StringLength caps the name at 256 characters.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        [StringLength(256)]
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid GroupID { get; set; }

        [DataMember]
        public string GroupName { get; internal set; }

        /// <summary>
        /// The pair of format flags is validated from this property, so the error is reported
        /// against IsPDF.
        /// </summary>
        [DataMember]
        [ValidateReportFormat("IsCSV")]
        public bool IsPDF { get; set; }

        [DataMember]
        public bool IsCSV { get; set; }

        /// <summary>
        /// Required with empty strings allowed still rejects a null list, but an empty list passes.
        /// </summary>
        [DataMember]
        [Required(AllowEmptyStrings = true)]
        [ValidateEmailAddresses]
        public List<string> EmailAddresses { get; set; }

        [DataMember]
        public string FileLocation { get; internal set; }

        [DataMember]
        public bool OverWriteFileName { get; set; }

        [Required]
        [ValidateRepeatCycle("StartDateTime")]
        [DataMember]
        public RepeatCycle RepeatCycle { get; set; }

        [DataMember]
        [Required]
        public DateTime StartDateTime { get; set; }

        [DataMember]
        public DateTime CreatedDate { get; internal set; }

        [DataMember]
        public string ScheduledBy { get; internal set; }

        /// <summary>
        /// Passes if this flag or any of the five named flags is true.
        /// </summary>
        [DataMember]
        [ValidateSelectedReports("DevicesAssessed", "DevicesNotAssessed", "PolicyItemsAssessed", "Recommendation", "Remediation")]
        public bool ExecutiveSummary { get; set; }

        [DataMember]
        public bool DevicesAssessed { get; set; }

        [DataMember]
        public bool DevicesNotAssessed { get; set; }

        [DataMember]
        public bool PolicyItemsAssessed { get; set; }

        [DataMember]
        public bool Recommendation { get; set; }

        [DataMember]
        public bool Remediation { get; set; }

        [DataMember]
        public DateTime LastRunDate { get; internal set; }

        [DataMember]
        public string LastRunStatus { get; internal set; }
    }

    [ExcludeFromCodeCoverage]
    public class ValidateRepeatCycleAttribute : ValidationAttribute
    {

        public ValidateRepeatCycleAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        /// <summary>
        /// Looks up each named property on the model type, keeps the values that are DateTime, and
        /// uses only the first. Returning null means the value is valid.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            IEnumerable<PropertyInfo> propertiesToCompare = PropertyNames.Select(validationContext.ObjectType.GetProperty);
            IEnumerable<DateTime> times = propertiesToCompare.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<DateTime>();
            
            if (value != null)
            {
                var currentValue = (RepeatCycle)value;

                // Accepts only the five listed cycles, so a numeric value outside them sent by a
                // client fails here.
                if (currentValue != RepeatCycle.Minutely && currentValue != RepeatCycle.Hourly && currentValue != RepeatCycle.Daily && currentValue != RepeatCycle.Weekly && currentValue != RepeatCycle.Monthly)
                {
                    return new ValidationResult("Invalid Repeat Cycle for scheduledReports.");
                }

                // A minutely schedule may not start more than ten minutes before the server's
                // local time. At 12:00, a start of 11:55 passes and one of 11:45 fails. Other
                // cycles accept any start time.
                if(currentValue == RepeatCycle.Minutely && times.ToList().Count > 0)
                {
                    DateTime startTime = times.ToList()[0];
                    //adding 10 minutes delta time to account for browser back and forth time
                    TimeSpan timeAdjustment = new TimeSpan(0, 10, 0);
                    DateTime pastDateTime = DateTime.Now.Subtract(timeAdjustment);

                    int compareResult = DateTime.Compare(startTime, pastDateTime);

                    if(compareResult<0)
                    {
                        return new ValidationResult("StartTime in the past is not allowed for frequency zero.");
                    }
                }

            }
            return null;

        }
    }

    [ExcludeFromCodeCoverage]
    public class ValidateReportFormatAttribute : ValidationAttribute
    {
        public ValidateReportFormatAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        /// <summary>
        /// Fails only when this flag and the first named flag are both false. For example, IsPDF
        /// false with IsCSV true passes.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            IEnumerable<PropertyInfo> propertiesToCompare = PropertyNames.Select(validationContext.ObjectType.GetProperty);
            IEnumerable<bool> csvValue = propertiesToCompare.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<bool>();

            if (value!=null)
            {
                if(csvValue.ToList().Count >0)
                {
                    var currentValue = (bool) value;
                    if (!currentValue && !csvValue.ToList()[0])
                    {
                        return new ValidationResult("One of the report type Pdf or Csv should be selected.");
                    }
                }
            }
            return null;
        }
    }

    [ExcludeFromCodeCoverage]
    public class ValidateSelectedReportsAttribute : ValidationAttribute
    {
        public ValidateSelectedReportsAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        /// <summary>
        /// Adds this flag to the named flags and passes if any of them is true; with all six false
        /// it fails. If none of the named properties yields a bool, nothing is checked.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            IEnumerable<PropertyInfo> propertiesToCompare = PropertyNames.Select(validationContext.ObjectType.GetProperty);
            List<bool> reports = propertiesToCompare.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<bool>().ToList();

            if (value != null && reports.Count >0)
            {
                var currentValue = (bool)value;
                reports.Add(currentValue);
                foreach(var report in reports)
                {
                    if (report)
                        return null;
                }

                return new ValidationResult("At lease one report should be selected.");
            }
            return null;
        }
    }
}
