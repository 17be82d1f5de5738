/*
 * Declares the WPF application class and a static store that windows share for loaded record
 * fields, a range, database settings and flags; each value exists once per process, so any
 * assignment is seen by all readers.
 */
using System.Windows;

namespace TelneDex
{
    public partial class App: Application
    {
    }

    internal class Class_References
    {
            public static string Load_DESC { get; set; }
            public static string Load_DT { get; set; }
            public static string Load_IP { get; set; }
            public static string Load_MAC { get; set; }
            public static string Load_STAT { get; set; }

            public static string Range_Start { get; set; }
            public static string Range_Stop { get; set; }
            public static string DBType { set; get; }
            public static string DB_Softwin3Path { get; set; }
            /// <summary>
            /// Unlike the auto-properties, which start null or false, these three fields hold their
            /// initial values before any assignment.
            /// </summary>
            public static string SQL_Username = "SOLNOVAN";
            public static string SQL_Password = "YOUR_SQL_PASSWORD";
            public static string Selected_DB = "DB_SOLNOVAN_DATA";
            public static bool BreakPing { get; set; }
            public static bool AllPing { get; set; }
            public static string Act_Description { get; set; }
            public static string Act_DT { get; set; }
            public static bool UpdateChk { get; set; }
            public static string SQL_InstanceName { get; set; }
    }
}
