using System.Reflection;

namespace time_tracker.Helper.Functions
{
    public static class AssemblyInfo
    {
        /// <summary>
        /// The program's version as text, e.g. "1.0.0.0".
        /// </summary>
        public static string AssemblyVersionPrettyPrint
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
