namespace DuplicateSweeper
{
    using System.Globalization;
    using System.Threading;

    /// <summary>
    /// Provides static class for UI language and culture information.
    /// </summary>
    public static class UILanguage
    {
        /// <summary>
        /// Stores culture from startup to allow program to revert back to when previously changed. Never changes after construction.
        /// </summary>
        private static readonly CultureInfo startupCultureInfo = CultureInfo.CurrentUICulture;

        /// <summary>
        /// Stores current culture.
        /// </summary>
        private static CultureInfo currentCultureInfo;

        /// <summary>
        /// Gets or sets the two letter ISO language name.
        /// </summary>
        public static string TwoLetterISOLanguageName
        {
            get
            {
                // CultureInfo here is this class's property holding the stored culture, not the
                // type. Before one is stored, the startup culture is the language in use.
                return (CultureInfo ?? startupCultureInfo).TwoLetterISOLanguageName;
            }

            set
            {
                // Null, or the startup language in any case, selects the startup culture object
                // itself. An unknown name throws from the constructor and leaves the stored
                // culture unchanged.
                CultureInfo =
                    (value != null && value.ToLower() != startupCultureInfo.TwoLetterISOLanguageName.ToLower()) ? new CultureInfo(value) : startupCultureInfo;
            }
        }

        /// <summary>
        /// Gets or sets the culture info.
        /// </summary>
        public static CultureInfo CultureInfo
        {
            get
            {
                return currentCultureInfo;
            }

            set
            {
                currentCultureInfo = value;
            }
        }

        /// <summary>
        /// Applies the stored culture info to the current thread.
        /// </summary>
        public static void ApplyToCurrentThread()
        {
            ApplyToThread(Thread.CurrentThread);
        }

        /// <summary>
        /// Applies the stored culture info to the specified thread.
        /// </summary>
        /// <param name="thread">
        /// The thread.
        /// </param>
        public static void ApplyToThread(Thread thread)
        {
            ApplyCultureToThread(CultureInfo, thread);
        }

        /// <summary>
        /// Reverts the current thread to the culture it was when the program was launched.
        /// </summary>
        public static void RevertCurrentThread()
        {
            RevertThread(Thread.CurrentThread);
        }

        /// <summary>
        /// Reverts the specified thread to the culture it was when the program was launched.
        /// </summary>
        /// <param name="thread">
        /// The thread.
        /// </param>
        public static void RevertThread(Thread thread)
        {
            // The startup culture was captured from the UI culture when this class was first used.
            // On revert it is also set as the formatting culture.
            ApplyCultureToThread(startupCultureInfo, thread);
        }

        /// <summary>
        /// Applies the specified culture info to the specified thread.
        /// </summary>
        /// <param name="cultureInfo">
        /// The culture info to apply.
        /// </param>
        /// <param name="thread">
        /// The thread to apply to.
        /// </param>
        public static void ApplyCultureToThread(CultureInfo cultureInfo, Thread thread)
        {
            // Applying with no culture set, or to a null thread, does nothing.
            if (thread == null || cultureInfo == null)
            {
                return;
            }

            try
            {
                // Formatting and resource lookup both follow the same culture. Failures are
                // swallowed and leave the thread running.
                thread.CurrentCulture = cultureInfo;
                thread.CurrentUICulture = cultureInfo;
            }
            catch (System.Exception)
            {
                // probably invalid culture info.
            }
        }
    }
}
