using Microsoft.Win32;
using System;
using System.Windows;

namespace TelneDex
{
    /// <summary>
    /// Interaction logic for MyDialog.xaml
    /// This form offers the update to the user.
    /// </summary>
    public partial class MyDialog : Window
    {
        //This event is raised when the user selects Yes; the main window downloads the update.
        public static event Action Evn_TriggerUpdate;
        //This is the registry key that holds the application's settings.
        private RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey(@"Software\SC_Modules\TelneDex");

        public MyDialog()
        {
            InitializeComponent();
            //Instantiation of the message for the user
            txt_dialogMessage.Text = "An update for TelneDex is available. Select Yes to upgrade to the latest version";

            //This section shows whether the user has made a selection on the auto update feature
            if (Class_References.UpdateChk == true)
            {
                chk_UpdateCheck.IsChecked = true;
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                chk_UpdateCheck.IsChecked = false;
                chk_UpdateCheck.Content = "Never check for updates";
            }
        }

        //event handler for when the user selects the yes button
        private void btn_Yes_Message_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            //This event is captured in the main window.
            Evn_TriggerUpdate();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            this.Close();
        }
        //This event happens when the user clicks the No button on the message
        private void btn_No_Message_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //This saves the auto update choice to the registry; it decides whether the update check runs at program start.
        private void chk_AutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (chk_UpdateCheck.IsChecked == true)
            {
                Reg_Save.SetValue("UpdateCheck", "true");
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                Reg_Save.SetValue("UpdateCheck", "false");
                chk_UpdateCheck.Content = "Never check for updates";
            }
        }

        //The registry key is released when the dialog closes.
        protected override void OnClosed(EventArgs e)
        {
            Reg_Save.Close();
            base.OnClosed(e);
        }
    }
}
