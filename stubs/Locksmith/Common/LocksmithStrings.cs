// Stand-in for the product library namespace Common: LocksmithStrings (called by the web app; written from its callers).
namespace Common
{
    public static class LocksmithStrings
    {
        public static string InvalidDateRange => "A From date is required for a remediated report.";

        public static string InvalidDateRanges => "A To date is required for a remediated report.";
    }
}
