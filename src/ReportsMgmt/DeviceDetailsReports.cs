/*
 * Request and result models for a device's detailed report, plus a validation attribute for date
 * ranges. The attribute sits on FromDate and names ToDate and ReportType, whose values it reads by
 * reflection. It checks the range only for remediated reports: both dates must be present and not
 * DateTime.MinValue, and From must not be later than To. Other report types pass whatever their
 * dates.
 */
using IXVEVO.Selbelia.Web.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using Common;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
    [DataContract]
    public class DeviceDetailsReport
    {
        [Required]
        [DataMember]
        public Guid deviceId { get; set; }

        [DataMember]
        [Required]
        public ReportType? ReportType { get; set; }

        [DataMember]
        [ValidateFromToDate("ToDate", "ReportType")]
        public DateTime? FromDate { get; set; }

        [DataMember]
        public DateTime? ToDate { get; set; }


    }

    public class ValidateFromToDateAttribute : ValidationAttribute
    {
        public ValidateFromToDateAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; private set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {


            // Resolves each named property on the validated object's type. OfType then sorts the
            // values by type, so ReportType's value goes to reportTypes and ToDate's value goes to
            // toDate, and any null value is dropped.
            IEnumerable<PropertyInfo> props = PropertyNames.Select(validationContext.ObjectType.GetProperty);
            IEnumerable<ReportType> reportTypes = props.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<ReportType>();
            IEnumerable<DateTime> toDate = props.Select(p => p.GetValue(validationContext.ObjectInstance, null)).OfType<DateTime>();

            // A missing report type, or any type other than RemediatedReport, skips every check
            // and returns success.
            if (reportTypes.Any() && reportTypes.ToList()[0] == global::Common.ReportType.RemediatedReport)
            {

                if (value == null)
                {
                    return new ValidationResult(LocksmithStrings.InvalidDateRange);
                }

                // When ToDate is missing, OfType finds no DateTime and InvalidDateRanges is
                // returned; a missing FromDate was already reported above with InvalidDateRange.
                if (toDate == null || toDate.ToList().Count == 0)
                {
                    return new ValidationResult(LocksmithStrings.InvalidDateRanges);
                }

                DateTime? fromDate = (DateTime)value;
                string errorMessage = string.Empty;


                if (!ValidateFromToDate(fromDate, toDate.ToList()[0], ref errorMessage))
                {
                    return new ValidationResult(errorMessage);
                }
            }
            // A null result counts as success for a ValidationAttribute.
            return null;
        }
        private Boolean ValidateFromToDate(DateTime? fromDate, DateTime? toDate, ref string errorMessage)
        {
            Boolean isValid = true;

            // Each date is compared with DateTime.MinValue by string form, so a default value
            // fails; From is checked before To.
            if (fromDate.ToString() == DateTime.MinValue.ToString())
            {
                errorMessage = "From date should not be empty or default value.";
                isValid = false;
            }
            else if (toDate.ToString() == DateTime.MinValue.ToString())
            {
                errorMessage = "To date should not be empty or default value.";
                isValid = false;
            }
            else
            {
                // Compare returns a value below zero when To is earlier than From. Example: From
                // one day after To gives a negative result and the error, while equal dates pass.
                int result = DateTime.Compare((DateTime)toDate, (DateTime)fromDate);

                if (result < 0)
                {
                    errorMessage = "From date should not be greater than To date.";
                    isValid = false;
                }
                else
                {
                    isValid = true;

                }
            }

            return isValid;
        }

    }

    [DataContract]
    public class DeviceDetailsReportsResult
    {
        [DataMember]
        public ReportType ReportType { get; internal set; }

        [DataMember]
        public DateTime ReportDateTime { get; internal set; }

        [DataMember]
        public DateTime FromDate { get; internal set; }

        [DataMember]
        public DateTime ToDate { get; internal set; }

        [DataMember]
        public PolicyReportResult PolicyDetailsReport { get; internal set; }
    }
}
