using System.Windows;

namespace TalroBex
{
    public partial class App : Application
    {
    }

    /// <summary>
    /// The static events of the windows and pages are raised with no arguments, and every
    /// subscriber takes none.
    /// </summary>
    public delegate void EventHandler();
}
