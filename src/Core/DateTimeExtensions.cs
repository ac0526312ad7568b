using System;

namespace cyriLia.Certificati.Core
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date of birth for display (dd/MM/yyyy). A birth date moved back off midnight by a
        /// time zone conversion shows the next day, by the patients list's rule (22:00 or later):
        /// 31/07 at 23:00 shows 01/08.
        /// </summary>
        public static string AdjustDateOfBirth(this DateTime dateOfBirth)
        {
            var day = dateOfBirth.Hour >= 22 ? dateOfBirth.Date.AddDays(1) : dateOfBirth.Date;
            return day.ToString(Constants.DisplayDateTimeFormat);
        }

        /// <summary>
        /// The same moment as local time: a UTC time is converted, a time of unspecified kind is
        /// taken as local.
        /// </summary>
        public static DateTime AsLocalTimeExact(this DateTime dateTime)
        {
            return dateTime.Kind == DateTimeKind.Utc ? dateTime.ToLocalTime() : DateTime.SpecifyKind(dateTime, DateTimeKind.Local);
        }
    }
}
