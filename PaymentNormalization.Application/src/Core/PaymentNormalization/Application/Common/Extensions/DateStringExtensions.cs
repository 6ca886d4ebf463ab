namespace Core.PaymentNormalization.Application.Common.Extensions
{
    /// <summary>
    /// Date strings are read in the current culture; a blank or unreadable one gives null, which
    /// leaves that end of a range open.
    /// </summary>
    public static class DateStringExtensions
    {
        public static DateTime? ToDate(this string value) => DateTime.TryParse(value, out var date) ? date.Date : null;

        /// <summary>
        /// The end date counts whole: the range runs up to, not including, the start of the next day.
        /// </summary>
        public static DateTime? ToEndOfDate(this string value) => value.ToDate()?.AddDays(1);
    }
}
