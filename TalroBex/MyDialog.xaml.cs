using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Input;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for MyDialog.xaml
    /// This form is for a dialog option interactivity with the user.
    /// </summary>
    public partial class MyDialog : Window
    {
        //This refers to the Trigger_update event and will call the event when the condition is met.
        public static event EventHandler Evn_TriggerUpdate;
        //These are the registry keys that hold the application's settings.
        private RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey(@"Software\SC_Modules\TalroBex");
        /// <summary>
        /// This key is opened read-only and stays null if the subkey is missing; it is created by
        /// the line above first, since field initializers run in order.
        /// </summary>
        private RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey(@"Software\SC_Modules\TalroBex");

        /// <summary>
        /// The checkbox reflects the stored choice but setting IsChecked here raises no Click, so
        /// nothing is written to the registry until the user clicks.
        /// </summary>
        public MyDialog()
        {
           //initializes the visual studio forms
            InitializeComponent();
            //Instantiation of the message for the user
            txt_dialogMessage.Text = "An update for CALLAREL_SW3_DBedit is available. Select Yes to upgade to the latest version";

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
            // The wait cursor only shows while subscribers of Evn_TriggerUpdate run synchronously
            // on this thread.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            //This is the trigger event which is declared above. This event will be captured in the main window.
            Evn_TriggerUpdate();
            //This will just set the cursor back to normal once the event is raised.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            // Closing after raising the event means the dialog stays open until every handler has
            // returned.
            this.Close();
        }
        //This event happens when the user clicks the No button on the message
        private void btn_No_Message_Click(object sender, RoutedEventArgs e)
        {
            //This just closes the message.
            this.Close();
        }

        //This is the logic for when to the user selects the auto update check box.
        //The applcation will grab the value then save this to the registry value associated with the application.
        private void chk_AutoUpdate_Click(object sender, RoutedEventArgs e)
        {
            //This is what to do if the click event, evaluates to true
            if (chk_UpdateCheck.IsChecked == true)
            {
                //this saves to the registry e.g determine whether auto update message is shown at program start.
                Reg_Save.SetValue("UpdateCheck", "true");
                // Content is set together with the stored value so the label always matches the
                // saved "true" or "false" string.
                chk_UpdateCheck.Content = "Automatically check for updates";
            }
            else
            {
                //this saves to the registry e.g determine whether auto update message is shown at program start.
                Reg_Save.SetValue("UpdateCheck", "false");
                chk_UpdateCheck.Content = "Never check for updates";

            }

        }

        //The registry keys are released when the dialog closes.
        protected override void OnClosed(EventArgs e)
        {
            Reg_Save.Close();
            Reg_Get?.Close();
            base.OnClosed(e);
        }
    }
}
