/*
 * Runs the TalroBex main window. At start it restores the database type, SQL login fields, last
 * Access file, update-check flag and auto-run flag from the current user's registry key, copies
 * them into the static Class_References and shows a Page_Access or Page_SQL in PageFrame. Edited
 * fields are written back to the registry when their box loses focus. Static events connect the
 * window to the pages and to the MyDialog and Window_AutoRun windows. Start-up first deletes files
 * left by an earlier update, then either hands over to the auto-run window or compares the
 * assembly version with a version text read over HTTP and offers a download that starts an updater
 * and closes the window.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

using System.ComponentModel;

using System.Windows.Media;


namespace TalroBex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Field initialisers run in textual order, so this call creates the key if needed before
        /// Reg_Get opens it, and OpenSubKey finds the key even on a first run. Reg_Get is opened
        /// read-only, so every write goes through Reg_Save, while reads through Reg_Get see the
        /// same stored values.
        /// </summary>
        RegistryKey Reg_Save = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\SC_Modules\TalroBex");
        RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey(@"Software\SC_Modules\TalroBex");

        bool update_bool = false;
        /// <summary>
        /// Shared by the instance, login and password boxes: any edit sets it, and the LostFocus
        /// handler of the box saves and clears it. Text that Get_Registry sets raises the same
        /// change events, so the next LostFocus can write back a value that was only just loaded.
        /// </summary>
        bool change = false;
        bool running = false;
        /// <summary>
        /// Used as a registry value name, so each install folder keeps its own auto-run flag under
        /// the one key.
        /// </summary>
        string ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;

        public MainWindow()
        {

            // The static events are subscribed before InitializeComponent. Their handlers update
            // the status text, start a download, show this window again or close it whenever the
            // pages or the other windows raise them.
            Page_SQL.EvnSQL_TriggerAddrecordStatus += NewRecordStatus;
            Page_Access.EvnAccess_TriggerAddrecordStatus += NewRecordStatus;

            MyDialog.Evn_TriggerUpdate += Download_Version;
            Window_AutoRun.Evn_TriggerAutoClose += MainWindow_Visible;
            Window_AutoRun.Evn_TriggerCloseProgram += Close_Prog;

            InitializeComponent();
            Title = "TalroBex " + "    Version:" + AssemblyVersion;

            // Get_Registry needs the named controls created by InitializeComponent. It must run
            // before the two checks below because it fills Class_References.UpdateChk and AutoRun
            // from the registry.
            Get_Registry();
            Remove_OldUpdates();

            // With auto-run on, the update check is skipped and this window is hidden behind
            // Window_AutoRun instead.
            if (Class_References.UpdateChk == true && Class_References.AutoRun == false)
            {
                Check_Version();
            }

            if (Class_References.AutoRun == true)
            {
                AutoRun();
            }

        }

        public string AssemblyVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// AutoRun Window
        /// </summary>
        private void AutoRun()
        {
            // The main window stays alive but hidden. The auto-close event of Window_AutoRun calls
            // MainWindow_Visible to show it again, and its close-program event calls Close_Prog.
            Window_AutoRun WinAuto = new Window_AutoRun();
            WinAuto.Show();
            Visibility = Visibility.Hidden;
        }

        /// <summary>
        ///  Close Main Window
        /// </summary>
        private void Close_Prog()
        {
            Close();
        }

        /// <summary>
        ///  Load events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Main Window Visible
        /// </summary>
        private void MainWindow_Visible()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Raises both static close events so their subscribers close together with this window;
        /// the null checks skip an event that has no subscriber.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Evn_TriggerCloseFind != null)
            {
                Evn_TriggerCloseFind();
            }
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo();
            }
        }


        /// <summary>
        /// Restores settings from the registry into the controls and Class_References. A missing
        /// DBtype is seeded as Access. For Access, LastFile is reloaded and Event_SelectAccessDB is
        /// raised only when that file still exists. For SQL, the instance, login and password are
        /// loaded, with blanks for missing values. UpdateCheck defaults to true and the
        /// ApplicationDir value to false, and each default is written back when absent. A DBtype
        /// other than Access or SQL changes no page. The click handlers call this again after
        /// writing DBtype, so it also switches pages.
        /// </summary>
        private void Get_Registry()
        {

            if (Reg_Get.GetValue("DBtype") == null)
            {
                Reg_Save.SetValue("DBtype", "Access");
                Class_References.DBType = "Access";
                chk_ACCESS.IsChecked = true;
                Border_SQL.Visibility = Visibility.Collapsed;
                Border_Access.Visibility = Visibility.Visible;
                txt_AccessFile.Text = "";
                PageFrame.Content = new Page_Access();
            }
            else
            {
                string check_DBtype = Convert.ToString(Reg_Get.GetValue("DBtype"));
                if (check_DBtype == "Access")
                {
                    Class_References.DBType = "Access";
                    chk_ACCESS.IsChecked = true;
                    Border_SQL.Visibility = Visibility.Collapsed;
                    Border_Access.Visibility = Visibility.Visible;
                    PageFrame.Content = new Page_Access();
                    if (Reg_Get.GetValue("LastFile") == null)
                    {
                        txt_AccessFile.Text = "";
                    }
                    else
                    {
                        txt_AccessFile.Text = Convert.ToString(Reg_Get.GetValue("LastFile"));
                        if (File.Exists(txt_AccessFile.Text))
                        {
                            Class_References.Access_DB_Selected = txt_AccessFile.Text;
                            Event_SelectAccessDB();
                        }
                    }
                }
                else if (check_DBtype == "SQL")
                {
                    if (Reg_Get.GetValue("SQL_InstanceName") == null)
                    {
                        txt_InstanceName.Text = "";
                    }
                    else
                    {
                        var instancename = Reg_Get.GetValue("SQL_InstanceName").ToString();
                        Class_References.SQL_InstanceName = instancename;
                        txt_InstanceName.Text = instancename;
                    }

                    if (Reg_Get.GetValue("SQL_Password") == null)
                    {
                        txt_PW.Password = "";
                        Class_References.SQL_Password = "";
                    }
                    else
                    {
                        // DataProtectionScope.CurrentUser is used both here and when saving, so
                        // the blob only unprotects under the same Windows account. Under any other
                        // account the catch leaves the stored Base64 text as the password.
                        var password = Reg_Get.GetValue("SQL_Password").ToString();
                        // Kept encrypted for this Windows user; a value saved in plain text before is read as it is.
                        try { password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(password), null, DataProtectionScope.CurrentUser)); }
                        catch (Exception) { }
                        Class_References.SQL_Password = password;
                        txt_PW.Password = password;
                    }

                    if (Reg_Get.GetValue("SQL_Username") == null)
                    {
                        txt_LoginName.Text = "";
                        Class_References.SQL_Username = "";
                    }
                    else
                    {
                        var username = Reg_Get.GetValue("SQL_Username").ToString();
                        Class_References.SQL_Username = username;
                        txt_LoginName.Text = username;
                    }
                    Class_References.DBType = "SQL";
                    chk_SQL.IsChecked = true;
                    Border_SQL.Visibility = Visibility.Visible;
                    Border_Access.Visibility = Visibility.Collapsed;
                    PageFrame.Content = new Page_SQL();
                }
            }

            if (Reg_Get.GetValue("UpdateCheck") == null)
            {
                Reg_Save.SetValue("UpdateCheck", "true");
                Class_References.UpdateChk = true;
            }
            else
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other stored
                // text throws a FormatException out of the constructor.
                Class_References.UpdateChk = Convert.ToBoolean(Reg_Get.GetValue("UpdateCheck"));
            }

            // Because the value name is the install folder, a copy started from a different folder
            // begins with auto-run off, and the false value is written for it.
            if (Reg_Get.GetValue(ApplicationDir) == null)
            {
                Reg_Save.SetValue(ApplicationDir, "false");
                Class_References.AutoRun = false;
                mnu_CheckBox_Autorun.IsChecked = false;
                mnu_CheckBox_Autorun.Header = " Auto Run Disabled";
            }
            else
            {
                Class_References.AutoRun = Convert.ToBoolean(Reg_Get.GetValue(ApplicationDir));
                if (Class_References.AutoRun == true)
                {
                    mnu_CheckBox_Autorun.Header = " Auto Run Enabled";
                }
                else
                {
                    mnu_CheckBox_Autorun.Header = " Auto Run Disabled";
                }
                mnu_CheckBox_Autorun.IsChecked = Class_References.AutoRun;
                
            }

        }

        private void PageFrame_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Writes the window height to standard output on every resize; nothing else reads it.
            Console.WriteLine(Height.ToString());
        }

        /// <summary>
        /// Works like one of a pair of radio buttons. Checking Access unchecks SQL, and unchecking
        /// Access switches to SQL, so exactly one type stays selected. DBtype is written before
        /// Get_Registry runs so that Get_Registry takes the matching branch. The page is then
        /// replaced, and subscribers to Evn_TriggerCloseFind are told to close.
        /// </summary>
        private void chk_ACCESS_Click(object sender, RoutedEventArgs e)
        {
            if (chk_ACCESS.IsChecked == true)
            {
                Reg_Save.SetValue("DBtype", "Access");
                Class_References.DBType = "Access";
                chk_SQL.IsChecked = false;
                Border_SQL.Visibility = Visibility.Collapsed;
                Border_Access.Visibility = Visibility.Visible;
                Get_Registry();
                PageFrame.Content = new Page_Access();
                if (Evn_TriggerCloseFind != null)
                {
                    Evn_TriggerCloseFind();
                }

                // LastFile is applied only when the file still exists. Otherwise the path is shown
                // in the box, but Class_References.Access_DB_Selected keeps its previous value.
                if (Reg_Get.GetValue("LastFile") == null)
                {
                    txt_AccessFile.Text = "";
                }
                else
                {
                    txt_AccessFile.Text = Convert.ToString(Reg_Get.GetValue("LastFile"));
                    if (File.Exists(txt_AccessFile.Text))
                    {
                        Class_References.Access_DB_Selected = txt_AccessFile.Text;
                        Event_SelectAccessDB();
                    }
                }
            }
            else
            {
                Reg_Save.SetValue("DBtype", "SQL");
                Class_References.DBType = "SQL";
                chk_SQL.IsChecked = true;
                Border_SQL.Visibility = Visibility.Visible;
                Border_Access.Visibility = Visibility.Collapsed;
                Get_Registry();
                PageFrame.Content = new Page_SQL();

                if (Evn_TriggerCloseFind != null)
                {
                    Evn_TriggerCloseFind();
                }
            }
        }

        /// <summary>
        /// Mirror of chk_ACCESS_Click with the roles swapped: checking SQL selects SQL, and
        /// unchecking it falls back to Access and reloads the last Access file.
        /// </summary>
        private void chk_SQL_Click(object sender, RoutedEventArgs e)
        {
            if (chk_SQL.IsChecked == true)
            {
                Reg_Save.SetValue("DBtype", "SQL");
                Class_References.DBType = "SQL";
                chk_ACCESS.IsChecked = false;
                Border_SQL.Visibility = Visibility.Visible;
                Border_Access.Visibility = Visibility.Collapsed;
                Get_Registry();
                PageFrame.Content = new Page_SQL();
                if (Evn_TriggerCloseFind != null)
                {
                    Evn_TriggerCloseFind();
                }
            }
            else
            {
                Reg_Save.SetValue("DBtype", "Access");
                Class_References.DBType = "Access";
                chk_ACCESS.IsChecked = true;
                Border_SQL.Visibility = Visibility.Collapsed;
                Border_Access.Visibility = Visibility.Visible;
                Get_Registry();
                PageFrame.Content = new Page_Access();
                if (Evn_TriggerCloseFind != null)
                {
                    Evn_TriggerCloseFind();
                }

                if (Reg_Get.GetValue("LastFile") == null)
                {
                    txt_AccessFile.Text = "";
                }
                else
                {
                    txt_AccessFile.Text = Convert.ToString(Reg_Get.GetValue("LastFile"));
                    if (File.Exists(txt_AccessFile.Text))
                    {
                        Class_References.Access_DB_Selected = txt_AccessFile.Text;
                        Event_SelectAccessDB();
                    }
                }

            }
        }

        private void txt_InstanceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            change = true;
        }

        /// <summary>
        /// Saves only when change was set, so tabbing through the box without typing writes nothing
        /// to the registry.
        /// </summary>
        private void txt_InstanceName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change == true)
            {
                Reg_Save.SetValue("SQL_InstanceName", txt_InstanceName.Text);
                Class_References.SQL_InstanceName = txt_InstanceName.Text;
                change = false;
            }
        }

        private void txt_LoginName_TextChanged(object sender, TextChangedEventArgs e)
        {
            change = true;
        }

        private void txt_LoginName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change == true)
            {
                Reg_Save.SetValue("SQL_Username", txt_LoginName.Text);
                Class_References.SQL_Username = txt_LoginName.Text;
                change = false;
            }
        }
        private void txt_PW_PasswordChanged(object sender, RoutedEventArgs e)
        {
            change = true;
        }

        /// <summary>
        /// The password is encrypted with DPAPI for the current Windows user and stored as Base64,
        /// which Get_Registry reverses; Class_References keeps the plain text.
        /// </summary>
        private void txt_PW_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change == true)
            {
                Reg_Save.SetValue("SQL_Password", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(txt_PW.Password), null, DataProtectionScope.CurrentUser)));
                Class_References.SQL_Password = txt_PW.Password;
                change = false;
            }
        }
        /// <summary>
        /// Only a chosen file is taken: it becomes the selected database, is stored as LastFile for
        /// the next start, and Event_SelectAccessDB is raised. Cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Access Databases|*.mdb";
            dlg.InitialDirectory = "c:\\softwin3\\database";
            Nullable<bool> result = dlg.ShowDialog();

            if (result == true)
            {
                txt_AccessFile.Text = dlg.FileName;
                Class_References.Access_DB_Selected = dlg.FileName;
                Reg_Save.SetValue("LastFile", Class_References.Access_DB_Selected);
                Event_SelectAccessDB();
            }
        }

        /// <summary>
        /// Return applies a typed path only when that file exists. Unlike browsing, the path is not
        /// written to LastFile, so it is not restored at the next start.
        /// </summary>
        private void txt_AccessFile_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (File.Exists(txt_AccessFile.Text))
                {
                    Class_References.Access_DB_Selected = txt_AccessFile.Text;
                    Event_SelectAccessDB();
                }
            }
        }

        /// <summary>
        /// This triggered from Page_SQL and Page_Access when a new record is added
        /// </summary>
        private void NewRecordStatus()
        {
            // A true NewRecord means a row was added but not yet saved, shown in red. A false one
            // shows the RecordCount total in green and clears NewUpdated.
            if (Class_References.NewRecord == true)
            {
                txt_Status.Text = "New record added but not updated yet. Please make sure all required fields are completed";
                txt_Status.Foreground = Brushes.Red;
                txt_Status.FontWeight = FontWeights.Medium;
            }
            else if (Class_References.NewRecord == false)
            {
                txt_Status.Text = "Total records updated " + Class_References.RecordCount.ToString();
                txt_Status.Foreground = Brushes.Green;
                txt_Status.FontWeight = FontWeights.Medium;
                Class_References.NewUpdated = false;
            }
        }

        /// <summary>
        /// Raised with no arguments whenever a path becomes Class_References.Access_DB_Selected: at
        /// start, on a type switch, after browsing, or on Return in the path box.
        /// </summary>
        public static event EventHandler Event_SelectAccessDB;

        /// <summary>
        /// Static, so subscribers need no reference to this window; it is raised on every
        /// database-type switch and when this window closes.
        /// </summary>
        public static event EventHandler Evn_TriggerCloseFind;
        /// <summary>
        /// Raised only from Window_Closing.
        /// </summary>
        public static event EventHandler Evn_TriggerCloseInfo;


        /// <summary>
        /// Refills lst_info with one entry per row of Class_References.tbl_Duplicates and makes the
        /// list visible; Image_MouseDown collapses it again.
        /// </summary>
        private void DuplicateCheck()
        {
            lst_info.Items.Clear();
            foreach (DataRow dr in Class_References.tbl_Duplicates.Rows)
            {
                lst_info.Items.Add(new Class_lst_Info_Item() { Id = "1233", Value = "xxxxx", Blank = "bbb" });
            }
            lst_info.Visibility = System.Windows.Visibility.Visible;
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            lst_info.Visibility = System.Windows.Visibility.Collapsed;
        }

        //SQL BUTTON ON CLICK
        private void btn_Connect_Click(object sender, RoutedEventArgs e)
        {
            // Each click builds a fresh Page_SQL, which replaces whatever page the frame held.
            PageFrame.Content = new Page_SQL();
        }

        /// <summary>
        ///  Check for new versions
        /// </summary>
        private void Check_Version(bool manual = false)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://downloads.example/Downloads/TalroBex/version.txt");
                request.UserAgent = "Hej";
                string[] versions;
                using (StreamReader reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    string responseFromServer = reader.ReadToEnd();
                    versions = responseFromServer.Split('.');
                }
                string server_version = string.Join(".", versions[0], versions[1], versions[2], versions[3]);
                Version server_version_no = new Version(server_version);

                string[] version_compare = AssemblyVersion.Split('.');
                string current_version = string.Join(".", version_compare[0], version_compare[1], version_compare[2], version_compare[3]);
                Version current_version_no = new Version(current_version);

                if (server_version_no > current_version_no)
                {
                    MyDialog MD_Download = new MyDialog();
                    MD_Download.Show();
                }
            }
            catch (Exception ex)
            {
                // a check the user asked for says why it failed; the one at start stays quiet
                if (manual) MessageBox.Show("Could not check for updates\n" + ex.Message, "Update Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Deletes the archive, the updater, info.txt and the numbered companion file that an
        /// earlier update can leave in the program folder. It runs on every start, before any new
        /// update check.
        /// </summary>
        private void Remove_OldUpdates()
        {
            string _currpath = AppDomain.CurrentDomain.BaseDirectory;

            if (File.Exists(_currpath + "\\Update_Program.exe"))
            {
                File.Delete(_currpath + "\\Update_Program.exe");
            }

            if (File.Exists(_currpath + "\\TalroBex.zip"))
            {
                File.Delete(_currpath + "\\TalroBex.zip");
            }

            if (File.Exists(_currpath + "\\TalroBex.001"))
            {
                File.Delete(_currpath + "\\TalroBex.001");
            }

            if (File.Exists(_currpath + "\\info.txt"))
            {
                File.Delete(_currpath + "\\info.txt");
            }
        }

        /// <summary>
        /// Downloads the program archive, the shared updater and info.txt into the program folder,
        /// overwriting earlier copies. The downloads run synchronously on the UI thread behind a
        /// wait cursor. It then starts the updater and closes this window. If any download or the
        /// process start throws, the cursor is restored, the error is shown and the window stays
        /// open. Files already downloaded remain until Remove_OldUpdates deletes them at the next
        /// start.
        /// </summary>
        private void Download_Version()
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            string _currpath = AppDomain.CurrentDomain.BaseDirectory;

            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFile("https://downloads.example/Downloads/TalroBex/TalroBex.zip", _currpath + "\\TalroBex.zip");
                webClient.DownloadFile("https://downloads.example/Downloads/Update/Update_Program.exe", _currpath + "\\Update_Program.exe");
                webClient.DownloadFile("https://downloads.example/Downloads/TalroBex/info.txt", _currpath + "\\info.txt");

                // The updater is started only if its file reached the disk; the window closes
                // after the try in either case.
                if (File.Exists(_currpath + "\\Update_Program.exe"))
                {
                    System.Diagnostics.Process.Start(_currpath + "\\Update_Program.exe");
                }
            }
            catch (Exception ex)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                MessageBox.Show("The update could not be downloaded\n" + ex.Message, "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            Close();
        }

        private void MenuItem_Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MenuItem_CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            Check_Version(true);
        }

        /// <summary>
        /// Writes "true" under this folder's value name. The constructor reads the flag at the next
        /// start, so the change does not affect the running session.
        /// </summary>
        private void mnu_Checked_Clicked(object sender, RoutedEventArgs e)
        {
            Reg_Save.SetValue(ApplicationDir, "true");
            Class_References.AutoRun = true;
            mnu_CheckBox_Autorun.Header = " Auto Run Enabled";
        }

        /// <summary>
        /// Writes "false" under this folder's value name, so the next start opens the main window
        /// and may run the update check.
        /// </summary>
        private void mnu_UnChecked_Clicked(object sender, RoutedEventArgs e)
        {
            Reg_Save.SetValue(ApplicationDir, "false");
            Class_References.AutoRun = false;
            mnu_CheckBox_Autorun.Header = " Auto Run Disabled";
        }

        /// <summary>
        /// Searches the open windows for one whose Name is "DBEditHelp" and restores it to normal
        /// size instead of opening a second help window. The running flag records whether one was
        /// found and is reset on every click.
        /// </summary>
        private void MenuItem_Help_Click(object sender, RoutedEventArgs e)
        {
            running = false;
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Name == "DBEditHelp")
                {
                    running = true;
                    window.WindowState = WindowState.Normal;
                }
            }

            if (running == false)
            {
                Window_Help WinHelp = new Window_Help();
                WinHelp.Show();
            }
        }
    }

    /// <summary>
    /// Item type that DuplicateCheck adds to lst_info.
    /// </summary>
    public class Class_lst_Info_Item
    {

        public string Id { get; set; }
        public string Value { get; set; }

        public string Blank { get; set; }
    }
}
