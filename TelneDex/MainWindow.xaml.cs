/*
 * Lists network devices and pings them. Names and IP addresses come from the FP_READER or
 * MUX_SETUP table of an Access (Jet OLE DB) file or a SQL Server database, or from a generated run
 * of addresses. Each load copies them into TBL_New, adds MAC, status and time columns, and binds
 * the table to DataGrid1 with a PING button per row. LocalPing pings the selected row and writes
 * the result and an arp-derived MAC back into it; ping-all walks every row and stops on Escape.
 * Settings live in a per-user registry key read at start, which also deletes leftover update files
 * and may compare the assembly version with a remote version text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Windows.Input;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Reflection;
using System.Linq;

namespace TelneDex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each source has its own connection, adapter and command builder. The adapters and
        /// builders are replaced on every load, and each connection gets a fresh connection string
        /// before it is opened.
        /// </summary>
        SqlConnection ConnectionSQL_SW3Bio = new SqlConnection();
        SqlDataAdapter AdapterSQL_SW3Bio = new SqlDataAdapter();
        SqlCommandBuilder BuilderSQL_SW3Bio = new SqlCommandBuilder();

        SqlConnection ConnectionSQL_SW3CR = new SqlConnection();
        SqlDataAdapter AdapterSQL_SW3CR = new SqlDataAdapter();
        SqlCommandBuilder BuilderSQL_SW3CR = new SqlCommandBuilder();

        OleDbConnection OLEConnection_SW3Bio_Access = new OleDbConnection();
        OleDbDataAdapter Adapter_SW3Bio_Access = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_SW3Bio_Access = new OleDbCommandBuilder();

        OleDbConnection OLEConnection_SW3CR_Access = new OleDbConnection();
        OleDbDataAdapter Adapter_SW3CR_Access = new OleDbDataAdapter();
        OleDbCommandBuilder Builder_SW3CR_Access = new OleDbCommandBuilder();


        /// <summary>
        /// TBL_SW3Bio_Access and TBL_SW3CR_Access receive the fetched rows for both Access and SQL
        /// loads. TBL_New is the grid's source, and LocalPing relies on its column order: 0 name, 1
        /// IP address, 2 MAC, 3 status, 4 time.
        /// </summary>
        DataTable TBL_SW3Bio_Access = new DataTable();
        DataTable TBL_SW3CR_Access = new DataTable();
        DataTable TBL_New = new DataTable();
        /// <summary>
        /// Reg_Save is initialised first and creates the key, so Reg_Get, opened read-only, is not
        /// null even on a first run.
        /// </summary>
        RegistryKey Reg_Save = Registry.CurrentUser.CreateSubKey(@"Software\SC_Modules\TelneDex");
        RegistryKey Reg_Get = Registry.CurrentUser.OpenSubKey(@"Software\SC_Modules\TelneDex");

        int rowcount = 0;
        bool done = false;
        bool update_bool = false;
        bool oldVersionBigger = false;
        /// <summary>
        /// Shared by the instance box and both range boxes: any edit sets it, and the LostFocus of
        /// the edited box saves and clears it. Text set in Get_Registry raises the same events, so
        /// the next LostFocus can save a value that was only just loaded.
        /// </summary>
        bool change = false;

        public MainWindow()
        {
            MyDialog.Evn_TriggerUpdate += Download_Version;

            InitializeComponent();
            Title = "TelneDex     Version:" + AssemblyVersion;

            // This default is overwritten by Get_Registry from SW3_Path. BreakPing starts false so
            // that the first ping-all is not stopped at once.
            Class_References.DB_Softwin3Path = @"c:\Softwin3";
            Class_References.BreakPing = false;
            Border_Range.Visibility = Visibility.Hidden;
            Get_Registry();
            Remove_OldUpdates();

            // Get_Registry must run first because it sets Class_References.UpdateChk.
            if (Class_References.UpdateChk == true) { Check_Version(); }
        }

        public string AssemblyVersion
        { get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }

        /// <summary>
        /// Reads each setting and writes a default for any that is absent: Access for DBtype, a
        /// fixed folder path, and .1 to .10 of one subnet for the range. Any DBtype other than
        /// Access or SQL, such as the "Range" written by chk_RANGE_Click, selects range mode, the
        /// only mode with the device-name menu enabled. A missing instance shows a prompt text in
        /// the box while SQL_InstanceName stays null.
        /// </summary>
        private void Get_Registry()
        {
            #region CHECK FOR DATABASE TYPE
            if (Reg_Get.GetValue("DBtype") == null)
            {
                Reg_Save.SetValue("DBtype", "Access", RegistryValueKind.String);
                Class_References.DBType = "Access";
                chk_ACCESS.IsChecked = true;
                stack_SQL.Visibility = Visibility.Hidden;
                stack_Access.Visibility = Visibility.Visible;
            }
            else
            {
                string check_DBtype = Reg_Get.GetValue("DBtype").ToString();
                Class_References.DBType = check_DBtype;
                if (check_DBtype == "Access")
                {
                    Border_Range.Visibility = Visibility.Hidden;
                    Border_SW3.Visibility = Visibility.Visible;
                    chk_ACCESS.IsChecked = true;
                    stack_Access.Visibility = Visibility.Visible;
                    stack_SQL.Visibility = Visibility.Hidden;
                    mnuDeviceName.IsEnabled = false;
                }
                else if(check_DBtype == "SQL")
                {
                    Border_Range.Visibility = Visibility.Hidden;
                    Border_SW3.Visibility = Visibility.Visible;
                    chk_SQL.IsChecked = true;
                    stack_Access.Visibility = Visibility.Hidden;
                    stack_SQL.Visibility = Visibility.Visible;
                    mnuDeviceName.IsEnabled = false;
                }
                else
                {
                    chk_Range.IsChecked = true;
                    Border_SW3.Visibility = Visibility.Hidden;
                    Border_Range.Visibility = Visibility.Visible;
                    mnuDeviceName.IsEnabled = true;
                }
            }
            #endregion

            #region CHECK FOR SQL INSTANCE NAME
            if (Reg_Get.GetValue("Instance") == null)
            {
                txt_Instance.Text = "Enter SQL Instance Name";
                Class_References.SQL_InstanceName = null;
            }
            else
            {
                string instancename = Reg_Get.GetValue("Instance").ToString();
                txt_Instance.Text = instancename;
                Class_References.SQL_InstanceName = instancename;
            }
            #endregion

            #region CHECK FOR SOFTWIN3 PATH
            if (Reg_Get.GetValue("SW3_Path") == null)
            {
                Reg_Save.SetValue("SW3_Path", @"c:\Softwin3", RegistryValueKind.String);
                Class_References.DB_Softwin3Path = @"c:\Softwin3";
                txt_SW3Path.Text = @"c:\Softwin3";
            }
            else
            {
                string get_path = Reg_Get.GetValue("SW3_Path").ToString();
                Class_References.DB_Softwin3Path = get_path;
                txt_SW3Path.Text = get_path;
            }
            #endregion

            #region CHECK FOR RANGE START
            // With the default start .1 and end .10, Load_Range_Access builds ten rows.
            if (Reg_Get.GetValue("Range_Start") == null)
            {
                Reg_Save.SetValue("Range_Start", "192.168.100.1", RegistryValueKind.String);
                Class_References.Range_Start = "192.168.100.1";
                txt_RangeStart.Text = "192.168.100.1";
            }
            else
            {
                string rangestart = Reg_Get.GetValue("Range_Start").ToString();
                Class_References.Range_Start = rangestart;
                txt_RangeStart.Text = rangestart;
            }
            #endregion

            #region CHECK FOR RANGE END
            if (Reg_Get.GetValue("Range_Stop") == null)
            {
                Reg_Save.SetValue("Range_Stop", "192.168.100.10", RegistryValueKind.String);
                Class_References.Range_Stop = "192.168.100.10";
                txt_RangeEnd.Text = "192.168.100.10";
            }
            else
            {
                string rangeend = Reg_Get.GetValue("Range_Stop").ToString();
                Class_References.Range_Stop = rangeend;
                txt_RangeEnd.Text = rangeend;
            }
            #endregion

            #region CHECK FOR UPDATES PARAMENTER
            if (Reg_Get.GetValue("UpdateCheck") == null)
            {
                Reg_Save.SetValue("UpdateCheck", "true", RegistryValueKind.String);
                Class_References.UpdateChk = true;
            }
            else
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other stored
                // text throws out of the constructor.
                Class_References.UpdateChk = Convert.ToBoolean(Reg_Get.GetValue("UpdateCheck"));
            }
            #endregion
        }

        #region Load Tables
        /// <summary>
        /// Reads NAME and IP_ADDR of every FP_READER row that has an address from access.mdb in the
        /// database subfolder of the configured path. It builds TBL_New from them and rebuilds the
        /// grid. When the file is missing, only a message is shown and the grid is left as it was.
        /// </summary>
        private void Load_SW3Bio_Access()
        {
            if (File.Exists(Class_References.DB_Softwin3Path + @"\database\access.mdb") == true)
            {
                string filepath = Class_References.DB_Softwin3Path + @"\database\access.mdb";
                OLEConnection_SW3Bio_Access.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filepath + ";Persist Security Info=False";
                OLEConnection_SW3Bio_Access.Open();
                TBL_SW3Bio_Access.Clear();

                // Rows with a null IP_ADDR are excluded, so column 1 always holds a value for
                // LocalPing to ping.
                Adapter_SW3Bio_Access = new OleDbDataAdapter("SELECT NAME, IP_ADDR FROM FP_READER WHERE IP_ADDR IS NOT NULL", OLEConnection_SW3Bio_Access);
                Builder_SW3Bio_Access = new OleDbCommandBuilder(Adapter_SW3Bio_Access);
                Adapter_SW3Bio_Access.Fill(TBL_SW3Bio_Access);

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();

                TBL_New.Clear();
                // Copy brings both schema and rows; the three added columns start empty and are
                // filled in later by LocalPing.
                TBL_New = TBL_SW3Bio_Access.Copy();
                TBL_New.Columns.Add("Mac Address");
                TBL_New.Columns.Add("Status");
                TBL_New.Columns.Add("Date and Time");

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
                // Binding TBL_New makes the grid auto-generate one column per table column,
                // renamed by DataGrid1_AutoGeneratingColumn. The widths below index those five
                // generated columns, so they depend on the generation having happened and on the
                // table having exactly that column count.
                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_New });

                DataGrid1.Columns[0].Width = 200;
                DataGrid1.Columns[1].Width = 100;
                DataGrid1.Columns[2].Width = 140;
                DataGrid1.Columns[3].Width = 190;
                DataGrid1.Columns[4].Width = 150;

                Style buttons = System.Windows.Application.Current.FindResource("ButtonStyler") as Style;   // Returns style provided it is available
                // Create instance of the DataGridTemplate
                DataGridTemplateColumn btncolumnforping = new DataGridTemplateColumn();
                // Create the Header
                btncolumnforping.Header = "Ping";
                // Create Factory class to generate DataGrid Button
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                // Define the properties of the button contained in the cell
                button.SetValue(Button.ContentProperty, "PING");
                // Add event to button if needed
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
                // Window resources are cleared first because Add throws on a key that is already
                // present, which a second load would otherwise hit. Keyed by typeof(Button), the
                // style becomes the implicit style of every button in this window that has no
                // style of its own.
                this.Resources.Clear();
                // Indicate what control is to be applied the template
                this.Resources.Add(typeof(Button), buttons);
                // Create the DataGrid Template
                DataTemplate dgtTemplate = new DataTemplate();
                // Each cell gets its own button built from this factory. The button's DataContext
                // is that row's DataRowView, which Button_Click uses to select the row.
                dgtTemplate.VisualTree = button;
                // Make template the cell template
                btncolumnforping.CellTemplate = dgtTemplate;
                btncolumnforping.Width = 60;
                // Add column to DataGrid
                DataGrid1.Columns.Add(btncolumnforping);

                OLEConnection_SW3Bio_Access.Close();
            }
            else
            {
                MessageBox.Show("Softwin3 folder not accessable\nPlease make sure Softwin3 folder exists", "Folder Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// SQL counterpart of Load_SW3Bio_Access. The server, database, user and password come from
        /// Class_References, with a ten-second connect timeout. Any exception, whatever its cause,
        /// shows the instance-name message and restores the cursor, leaving the grid in whatever
        /// state it had reached.
        /// </summary>
        private void Load_SW3Bio_SQL()
        {
            try
            {
                Cursor = Cursors.Wait;
                String SQL_DataSource = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";

                // ConnectionString cannot be changed on an open SqlConnection, so a connection
                // still open from an earlier call is closed first.
                if (ConnectionSQL_SW3Bio.State == ConnectionState.Open)
                {
                    ConnectionSQL_SW3Bio.Close();
                }

                ConnectionSQL_SW3Bio.ConnectionString = SQL_DataSource;
                ConnectionSQL_SW3Bio.Open();
                TBL_SW3Bio_Access.Clear();

                AdapterSQL_SW3Bio = new SqlDataAdapter("SELECT NAME, IP_ADDR FROM FP_READER WHERE IP_ADDR IS NOT NULL", ConnectionSQL_SW3Bio);
                BuilderSQL_SW3Bio = new SqlCommandBuilder(AdapterSQL_SW3Bio);
                AdapterSQL_SW3Bio.Fill(TBL_SW3Bio_Access);
  
                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();

                TBL_New.Clear();
                TBL_New = TBL_SW3Bio_Access.Copy();
                TBL_New.Columns.Add("Mac Address");
                TBL_New.Columns.Add("Status");
                TBL_New.Columns.Add("Date and Time");

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_New });

                DataGrid1.Columns[0].Width = 200;
                DataGrid1.Columns[1].Width = 100;
                DataGrid1.Columns[2].Width = 140;
                DataGrid1.Columns[3].Width = 190;
                DataGrid1.Columns[4].Width = 150;

                Style buttons = System.Windows.Application.Current.FindResource("ButtonStyler") as Style;   // Returns style provided it is available
                // Create instance of the DataGridTemplate
                DataGridTemplateColumn btncolumnforping = new DataGridTemplateColumn();
                // Create the Header
                btncolumnforping.Header = "Ping";
                // Create Factory class to generate DataGrid Button
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                // Define the properties of the button contained in the cell
                button.SetValue(Button.ContentProperty, "PING");
                // Add event to button if needed
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
                this.Resources.Clear();
                // Indicate what control is to be applied the template
                this.Resources.Add(typeof(Button), buttons);
                // Create the DataGrid Template
                DataTemplate dgtTemplate = new DataTemplate();
                dgtTemplate.VisualTree = button;
                // Make template the cell template
                btncolumnforping.CellTemplate = dgtTemplate;
                btncolumnforping.Width = 60;
                // Add column to DataGrid
                DataGrid1.Columns.Add(btncolumnforping);

                ConnectionSQL_SW3Bio.Close();
                Cursor = Cursors.Arrow;
            }
            catch
            {
                MessageBox.Show("SQL Connection Error\nPlease make sure the instance name is correct", "SQL Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Cursor = Cursors.Arrow;
            }
         
        }

        /// <summary>
        /// Same as Load_SW3Bio_Access but reads NAME and IP_HOST from MUX_SETUP into
        /// TBL_SW3CR_Access; the header handler also maps IP_HOST to "IP Address".
        /// </summary>
        private void Load_SW3CR_Access()
        {
            if (File.Exists(Class_References.DB_Softwin3Path + @"\database\access.mdb") == true)
            {
                string filepath = Class_References.DB_Softwin3Path + @"\database\access.mdb";
                OLEConnection_SW3CR_Access.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filepath + ";Persist Security Info=False";
                OLEConnection_SW3CR_Access.Open();
                TBL_SW3CR_Access.Clear();

                Adapter_SW3CR_Access = new OleDbDataAdapter("SELECT NAME, IP_HOST FROM MUX_SETUP WHERE IP_HOST IS NOT NULL", OLEConnection_SW3CR_Access);
                Builder_SW3CR_Access = new OleDbCommandBuilder(Adapter_SW3CR_Access);
                Adapter_SW3CR_Access.Fill(TBL_SW3CR_Access);

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();

                TBL_New.Clear();
                TBL_New = TBL_SW3CR_Access.Copy();
                TBL_New.Columns.Add("Mac Address");
                TBL_New.Columns.Add("Status");
                TBL_New.Columns.Add("Date and Time");

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_New });

                DataGrid1.Columns[0].Width = 200;
                DataGrid1.Columns[1].Width = 100;
                DataGrid1.Columns[2].Width = 140;
                DataGrid1.Columns[3].Width = 190;
                DataGrid1.Columns[4].Width = 150;

                Style buttons = System.Windows.Application.Current.FindResource("ButtonStyler") as Style;   // Returns style provided it is available
                // Create instance of the DataGridTemplate
                DataGridTemplateColumn btncolumnforping = new DataGridTemplateColumn();
                // Create the Header
                btncolumnforping.Header = "Ping";
                // Create Factory class to generate DataGrid Button
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                // Define the properties of the button contained in the cell
                button.SetValue(Button.ContentProperty, "PING");
                // Add event to button if needed
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
                this.Resources.Clear();
                // Indicate what control is to be applied the template
                this.Resources.Add(typeof(Button), buttons);
                // Create the DataGrid Template
                DataTemplate dgtTemplate = new DataTemplate();
                dgtTemplate.VisualTree = button;
                // Make template the cell template
                btncolumnforping.CellTemplate = dgtTemplate;
                btncolumnforping.Width = 60;
                // Add column to DataGrid
                DataGrid1.Columns.Add(btncolumnforping);

                OLEConnection_SW3CR_Access.Close();
            }
            else
            {
                MessageBox.Show("Softwin3 folder not accessable\nPlease make sure Softwin3 folder exists", "Folder Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
        /// <summary>
        /// SQL form of Load_SW3CR_Access, with the same connection string, timeout and error
        /// handling as Load_SW3Bio_SQL.
        /// </summary>
        private void Load_SW3CR_SQL()
        {
            try
            {
                Cursor = Cursors.Wait;
                String SQL_DataSource = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";

                if (ConnectionSQL_SW3CR.State == ConnectionState.Open)
                {
                    ConnectionSQL_SW3CR.Close();
                }

                ConnectionSQL_SW3CR.ConnectionString = SQL_DataSource;
                ConnectionSQL_SW3CR.Open();
                TBL_SW3CR_Access.Clear();

                AdapterSQL_SW3CR = new SqlDataAdapter("SELECT NAME, IP_HOST FROM MUX_SETUP WHERE IP_HOST IS NOT NULL", ConnectionSQL_SW3CR);
                BuilderSQL_SW3CR = new SqlCommandBuilder(AdapterSQL_SW3CR);
                AdapterSQL_SW3CR.Fill(TBL_SW3CR_Access);

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();

                TBL_New.Clear();
                TBL_New = TBL_SW3CR_Access.Copy();
                TBL_New.Columns.Add("Mac Address");
                TBL_New.Columns.Add("Status");
                TBL_New.Columns.Add("Date and Time");

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_New });

                DataGrid1.Columns[0].Width = 200;
                DataGrid1.Columns[1].Width = 100;
                DataGrid1.Columns[2].Width = 140;
                DataGrid1.Columns[3].Width = 190;
                DataGrid1.Columns[4].Width = 150;

                Style buttons = System.Windows.Application.Current.FindResource("ButtonStyler") as Style;   // Returns style provided it is available
                // Create instance of the DataGridTemplate
                DataGridTemplateColumn btncolumnforping = new DataGridTemplateColumn();
                // Create the Header
                btncolumnforping.Header = "Ping";
                // Create Factory class to generate DataGrid Button
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                // Define the properties of the button contained in the cell
                button.SetValue(Button.ContentProperty, "PING");
                // Add event to button if needed
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
                this.Resources.Clear();
                // Indicate what control is to be applied the template
                this.Resources.Add(typeof(Button), buttons);
                // Create the DataGrid Template
                DataTemplate dgtTemplate = new DataTemplate();
                dgtTemplate.VisualTree = button;
                // Make template the cell template
                btncolumnforping.CellTemplate = dgtTemplate;
                btncolumnforping.Width = 60;
                // Add column to DataGrid
                DataGrid1.Columns.Add(btncolumnforping);

                ConnectionSQL_SW3CR.Close();

                Cursor = Cursors.Arrow;
            }
            catch
            {
                MessageBox.Show("SQL Connection Error\nPlease make sure the instance name is correct", "SQL Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds TBL_New from the two range boxes instead of from a database, but runs only when
        /// access.mdb exists under the configured path.
        /// </summary>
        private void Load_Range_Access()
        {
            if (File.Exists(Class_References.DB_Softwin3Path + @"\database\access.mdb") == true)
            {
                TBL_SW3CR_Access.Clear();
                TBL_SW3Bio_Access.Clear();

                // The table, its columns and the grid are emptied before the input is checked, so
                // invalid input leaves an empty grid.
                TBL_New.Rows.Clear();
                TBL_New.Columns.Clear();
                TBL_New.Clear();

                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();

                TBL_New.Columns.Add("Device Name");
                TBL_New.Columns.Add("IP Address");
                TBL_New.Columns.Add("Mac Address");
                TBL_New.Columns.Add("Status");
                TBL_New.Columns.Add("Date and Time");

                string rangestart = txt_RangeStart.Text;
                string[] rangestartSplit = rangestart.Split('.');
                string rangestop = txt_RangeEnd.Text;
                string[] rangestopSplit = rangestop.Split('.');

                // Only the fourth part of each address is read as a number. The first three parts
                // of the start address are reused for every row, and those of the end address are
                // ignored.
                int istart;
                int iend;
                // both addresses need four parts, the last one a number
                if (rangestartSplit.Length != 4 || rangestopSplit.Length != 4 || !int.TryParse(rangestartSplit[3], out istart) || !int.TryParse(rangestopSplit[3], out iend))
                {
                    MessageBox.Show("Enter the range start and end as IP addresses, e.g. 192.168.1.1", "Range Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Both ends are included. With start .1 and end .10, totalCount is 9 and the loop
                // runs 10 times, adding "Device - 0" at .1 through "Device - 9" at .10. If the end
                // is below the start, totalCount + 1 is zero or less and no rows are added. The
                // last part is not limited to 255, so start .250 and end .260 produce addresses
                // such as .256.
                int totalCount = iend - istart;
                int counter = istart;

                for (int i = 0; i < totalCount+1; i++)
                {
                    TBL_New.Rows.Add("Device - "+i.ToString(), rangestartSplit[0] + "." + rangestartSplit[1] + "." + rangestartSplit[2] + "." + Convert.ToString(counter));
                    counter++;
                }

                DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_New });

                DataGrid1.Columns[0].Width = 200;
                DataGrid1.Columns[1].Width = 100;
                DataGrid1.Columns[2].Width = 140;
                DataGrid1.Columns[3].Width = 190;
                DataGrid1.Columns[4].Width = 150;

                Style buttons = System.Windows.Application.Current.FindResource("ButtonStyler") as Style;   // Returns style provided it is available
                // Create instance of the DataGridTemplate
                DataGridTemplateColumn btncolumnforping = new DataGridTemplateColumn();
                // Create the Header
                btncolumnforping.Header = "Ping";
                // Create Factory class to generate DataGrid Button
                FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
                // Define the properties of the button contained in the cell
                button.SetValue(Button.ContentProperty, "PING");
                // Add event to button if needed
                button.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.Button_Click));
                this.Resources.Clear();
                // Indicate what control is to be applied the template
                this.Resources.Add(typeof(Button), buttons);
                // Create the DataGrid Template
                DataTemplate dgtTemplate = new DataTemplate();
                dgtTemplate.VisualTree = button;
                // Make template the cell template
                btncolumnforping.CellTemplate = dgtTemplate;
                btncolumnforping.Width = 60;
                // Add column to DataGrid
                DataGrid1.Columns.Add(btncolumnforping);


                OLEConnection_SW3CR_Access.Close();
            }
            else
            {
                MessageBox.Show("Softwin3 folder not accessable\nPlease make sure Softwin3 folder exists", "Folder Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        #region PING BUTTON
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Guarded by the item count because LocalPing indexes DataGrid1.Items.
            if (DataGrid1.Items.Count > 0)
            {
                // the clicked PING button's own row is pinged; the click does not select it
                DataGrid1.SelectedItem = ((FrameworkElement)sender).DataContext;
                LocalPing();
            }
        }
        #endregion
        /// <summary>
        /// Only an OK result updates the path, and only in the text box and Class_References; this
        /// handler does not write SW3_Path to the registry.
        /// </summary>
        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.SelectedPath = @"c:\Softwin3";
            dlg.Description = "Select the location of the Softwin3 folder please.";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txt_SW3Path.Text = dlg.SelectedPath;
                Class_References.DB_Softwin3Path = dlg.SelectedPath;
            }
        }

        #region LOAD CR AND Biometric
        /// <summary>
        /// Any DBtype other than "SQL", including Range, loads from the Access file.
        /// </summary>
        private void btn_CR_IP_Click(object sender, RoutedEventArgs e)
        {          
            if (Class_References.DBType == "SQL")
            {
                
                Load_SW3CR_SQL();
            }
            else
            {
                Load_SW3CR_Access();
            }

        }
        private void btn_BIO_IP_Click(object sender, RoutedEventArgs e)
        {            
            if (Class_References.DBType == "SQL")
            {
                
                Load_SW3Bio_SQL();
            }
            else
            {
                Load_SW3Bio_Access();
            }
        }
        #endregion

        #region PING
        /// <summary>
        /// Pings the address in column 1 of the selected row once, with a 32-byte payload, a 150 ms
        /// timeout and DontFragment set. On success it writes the arp MAC plus byte count,
        /// round-trip time and TTL, e.g. "Bytes=32  Time=2ms  TTL=64"; otherwise it writes "No
        /// Reply". Any exception from Send, such as an unresolvable name, gives "Network Error".
        /// Every outcome stamps column 4 with the local time. The row is edited through its
        /// DataRowView, so the bound grid shows the change. Callers must select a row first.
        /// </summary>
        public void LocalPing()
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();

            int selectedIndex = DataGrid1.SelectedIndex;
            DataGrid1.SelectedItem = DataGrid1.Items[selectedIndex];
            DataRowView row = (DataRowView)DataGrid1.SelectedItem;
            string ping_ip = row[1].ToString();

            options.DontFragment = true;

            byte[] buffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            int timeout = 150;

            try
            {
                PingReply reply = pingSender.Send(ping_ip, timeout, buffer, options);

                if (reply.Status == IPStatus.Success)
                {
                    // The MAC is looked up only after a successful reply, when the local ARP cache
                    // should hold an entry for the address.
                    row[2] = GetMacByIP(ping_ip);
                    row[3] = "Bytes=" + reply.Buffer.Length + "  Time=" + reply.RoundtripTime + "ms  TTL=" + reply.Options.Ttl;
                    row[4] = DateTime.Now.ToString();
                }
                else
                {
                    row[3] = "No Reply";
                    row[4] = DateTime.Now.ToString();
                }
            }
            catch
            {
                row[3] = "Network Error";
                row[4] = DateTime.Now.ToString();
            }

            // Keeps the pinged row in view while btn_PingAll_Click moves down the table.
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex]);
        }

        /// <summary>
        /// Looks for the address only among this machine's own up, non-loopback interfaces, not
        /// among other hosts. It formats the owning interface's MAC as dash-separated upper-case
        /// hex pairs, e.g. "00-1A-2B-3C-4D-5E".
        /// </summary>
        public string GetMacByIPx(string ipAddress)
        {
            var macIpPairs = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(b => new { MacAddress = b.GetPhysicalAddress(), IPProperties = b.GetIPProperties() });

            var mac = macIpPairs.Where(q => q.IPProperties.UnicastAddresses.Any(ua => ua.Address.ToString() == ipAddress))
                .FirstOrDefault().MacAddress;

            return string.Join("-", mac.GetAddressBytes().Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Reads the MAC from the output of "arp -a &lt;ip&gt;", so it succeeds only when the local
        /// ARP cache has an entry for the address. Input that does not parse as an IP address
        /// returns "not found" without starting a process.
        /// </summary>
        public string GetMacByIP(string ipAddress)
        {
            string mac = string.Empty;
            IPAddress parsedAddress;
            if (!IPAddress.TryParse(ipAddress, out parsedAddress))
            {
                return "not found";
            }
            Process proccess = new Process();
            proccess.StartInfo.FileName = "arp";
            proccess.StartInfo.Arguments = "-a " + parsedAddress.ToString();
            proccess.StartInfo.UseShellExecute = false;
            proccess.StartInfo.RedirectStandardOutput = true;
            proccess.StartInfo.CreateNoWindow = true;
            proccess.Start();
            string strOutput = proccess.StandardOutput.ReadToEnd();
            // The output is split on every dash. In Windows output the header "Interface: <ip> ---
            // 0x.." supplies three dashes, so piece 3 ends with the first MAC octet. For
            // 00-1a-2b-3c-4d-5e, piece 3 ends with "00", pieces 4 to 7 are "1a" to "4d", and piece
            // 8 begins with "5e". Output with fewer pieces, as when no entry exists, returns "not
            // found".
            string[] substrings = strOutput.Split('-');

            if (substrings.Length >= 8)
            {
                mac = substrings[3].Substring(Math.Max(0, substrings[3].Length - 2))
                         + "-" + substrings[4] + "-" + substrings[5] + "-"
                         + substrings[6] + "-" + substrings[7] + "-"
                         + substrings[8].Substring(0, 2);
                return mac;
            }
            else
            {
                return "not found";
            }

        }
        #endregion

        #region PING ALL ADRESSES
        /// <summary>
        /// Pings every row in order on the UI thread with the load buttons disabled, so TBL_New is
        /// not replaced while it is being enumerated. AllPing lets Window_KeyDown turn Escape into
        /// BreakPing, which is checked before each row. On a break, the buttons, the cursor and
        /// both flags are reset and the remaining rows are skipped.
        /// </summary>
        private void btn_PingAll_Click(object sender, RoutedEventArgs e)
        {
            Class_References.AllPing = true;
            Cursor = Cursors.Wait;
            btn_LoadCR.IsEnabled = false;
            btn_LoadBio.IsEnabled = false;
            btn_LoadRange.IsEnabled = false;
            rowcount = 0;
            foreach (DataRow dr in TBL_New.Rows)
            {
                // Selecting by position is what tells LocalPing which row to ping; rowcount
                // follows the foreach position, so the row pinged is the grid's row at that index.
                DataGrid1.SelectedIndex = rowcount;

                if (Class_References.BreakPing == true)
                {
                    btn_LoadCR.IsEnabled = true;
                    btn_LoadBio.IsEnabled = true;
                    btn_LoadRange.IsEnabled = true;
                    Cursor = Cursors.Arrow;
                    Class_References.BreakPing = false;
                    Class_References.AllPing = false;
                    return;
                }

                // Invoking at Background priority from the UI thread lets queued input and
                // rendering run first. That is how an Escape press reaches Window_KeyDown in the
                // middle of the loop, and how the grid repaints between pings.
                Dispatcher.Invoke(delegate
                {
                    LocalPing();
                }, System.Windows.Threading.DispatcherPriority.Background);
                rowcount = rowcount + 1;
            }
            btn_LoadCR.IsEnabled = true;
            btn_LoadBio.IsEnabled = true;
            btn_LoadRange.IsEnabled = true;
            Cursor = Cursors.Arrow;
            Class_References.AllPing = false;
        }
        #endregion

        /// <summary>
        /// Renames the database headers; the columns added to TBL_New keep their own names.
        /// </summary>
        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e.Column.Header.ToString() == "NAME") { e.Column.Header = "Device Name"; }
            if (e.Column.Header.ToString() == "IP_HOST") { e.Column.Header = "IP Address"; }
            if (e.Column.Header.ToString() == "IP_ADDR") { e.Column.Header = "IP Address"; }
        }
        /// <summary>
        /// The menu header text holds the mode state: it names the mode the next click switches to.
        /// Either way the grid is emptied, while DBtype and the check boxes stay unchanged.
        /// </summary>
        private void MenuItem_Selection_Click(object sender, RoutedEventArgs e)
        {
            if (mnu_Selection.Header.ToString() == "Select Softwin3 IP's")
            {
                mnu_Selection.Header = "Select IP Range";
                Border_Range.Visibility = Visibility.Hidden;
                Border_SW3.Visibility = Visibility.Visible;
                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();


            }
            else
            {
                mnu_Selection.Header = "Select Softwin3 IP's";
                Border_SW3.Visibility = Visibility.Hidden;
                Border_Range.Visibility = Visibility.Visible;
                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
            }
        }

        private void MenuItem_Exit_Click(object sender, RoutedEventArgs e)
        {
           this.Close();
        }
        private void MenuItem_CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            Check_Version(true);
        }

        /// <summary>
        /// The range is always built through Load_Range_Access, whatever DBtype says.
        /// </summary>
        private void btn_LoadRange_Click(object sender, RoutedEventArgs e)
        {

            Load_Range_Access();
       
        }

        /// <summary>
        /// Effective only during ping-all; Escape at any other time sets nothing.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && Class_References.AllPing == true)
            {
                Class_References.BreakPing = true;
            }
        }

        private void Datagrid1_Ping(object sender, RoutedEventArgs e)
        {
            // the menu acts on the selected row, and there may be none
            if (DataGrid1.SelectedIndex < 0) return;
            // Hands the row's IP address to a new PingContinue window through
            // Class_References.Load_IP; each use of the menu opens another window.
            int selectedIndex = DataGrid1.SelectedIndex;
            DataGrid1.SelectedItem = DataGrid1.Items[selectedIndex];
            DataRowView row = (DataRowView)DataGrid1.SelectedItem;
            Class_References.Load_IP = row[1].ToString();
            PingContinue ping_continue = new PingContinue();
            ping_continue.Show();
        }

        private void txt_RangeStart_TextChanged(object sender, TextChangedEventArgs e)
        {
            change = true; 
        }
        private void txt_RangeEnd_TextChanged(object sender, TextChangedEventArgs e)
        {
            change = true;
        }

        /// <summary>
        /// Saves the text as typed without checking it. Load_Range_Access reads the boxes directly,
        /// not Class_References.Range_Start.
        /// </summary>
        private void txt_RangeStart_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change) 
            {
                Reg_Save.SetValue("Range_Start", txt_RangeStart.Text, RegistryValueKind.String);
                Class_References.Range_Start = txt_RangeStart.Text;
                change = false;
            }

        }

        private void txt_RangeEnd_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change)
            {
                Reg_Save.SetValue("Range_Stop", txt_RangeEnd.Text, RegistryValueKind.String);
                Class_References.Range_Stop = txt_RangeEnd.Text;
                change = false;
            }
        }

        #region VERSION CONTROL
        private void Check_Version(bool manual = false)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://downloads.example/Downloads/TelneDex/version.txt");               
                request.UserAgent = "Hej";

                string[] getversion;

                // Read the response stream
                using (StreamReader streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    // And lets get our data

                    string result = streamReader.ReadToEnd();
                    getversion = result.Split('.');
                }

                string newVersion;
                Version newVersionNo;

                Version oldVersion;
                string[] oldVersionArr;
                string oldVersionSTR;
               

                newVersion = string.Join(".", getversion[0], getversion[1], getversion[2], getversion[3]);               
                newVersionNo = new Version(newVersion);

                oldVersionArr = AssemblyVersion.Split('.');
                oldVersionSTR = string.Join(".", oldVersionArr[0], oldVersionArr[1], oldVersionArr[2], oldVersionArr[3]);
                oldVersion = new Version(oldVersionSTR);

                if (newVersionNo > oldVersion)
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
        /// Clears the files a previous Download_Version left in the program folder; it runs on
        /// every start, before the update check.
        /// </summary>
        private void Remove_OldUpdates()
        {
            string applicationPath = AppDomain.CurrentDomain.BaseDirectory;

            if (File.Exists(applicationPath + @"\Update_Program.exe") == true)
            {
                File.Delete(applicationPath + @"\Update_Program.exe");
            }
            if (File.Exists(applicationPath + @"\TelneDex.zip") == true)
            {
                File.Delete(applicationPath + @"\TelneDex.zip");
            }

            if (File.Exists(applicationPath + @"\TelneDex.001") == true)
            {
                File.Delete(applicationPath + @"\TelneDex.001");
            }
            if (File.Exists(applicationPath + @"\info.txt") == true)
            {
                File.Delete(applicationPath + @"\info.txt");
            }
        }

       
        /// <summary>
        /// Fetches the archive, the shared updater and info.txt synchronously into the program
        /// folder, starts the updater and closes the window. On any failure the cursor is restored,
        /// the error is shown and the window stays open.
        /// </summary>
        private void Download_Version()
        {
            Cursor = Cursors.Wait;


            string applicationPath = AppDomain.CurrentDomain.BaseDirectory;

            try
            {
                //REM DOWNLOAD ZIP FILE
                WebClient client = new WebClient();
                client.DownloadFile("https://downloads.example/Downloads/TelneDex/TelneDex.zip", applicationPath + @"\TelneDex.zip");
                client.DownloadFile("https://downloads.example/Downloads/Update/Update_Program.exe", applicationPath + @"\Update_Program.exe");
                client.DownloadFile("https://downloads.example/Downloads/TelneDex/info.txt", applicationPath + @"\info.txt");

                // The updater is started only if its file reached the disk; the window closes
                // after the try in either case.
                if (File.Exists(applicationPath + @"\Update_Program.exe") == true)
                {
                    Process.Start(applicationPath + @"\Update_Program.exe");
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                MessageBox.Show("The update could not be downloaded\n" + ex.Message, "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            Cursor = Cursors.Arrow;

            Close();

        }
        #endregion

        /// <summary>
        /// Replaces column 0 of the selected row with the host name that Dns.GetHostEntry returns
        /// for its IP address, which is a reverse lookup. The menu is enabled only in range mode.
        /// Any lookup failure lands in the catch and shows the same message as a null name.
        /// </summary>
        private void mnu_Name_Click(object sender, RoutedEventArgs e)
        {
            
            #region Add Device Name

            // the menu acts on the selected row, and there may be none
            if (DataGrid1.SelectedIndex < 0) return;
            Cursor = Cursors.Wait;

            int selectedIndex = DataGrid1.SelectedIndex;
            DataGrid1.SelectedItem = DataGrid1.Items[selectedIndex];
            DataRowView row = (DataRowView)DataGrid1.SelectedItem;
            Class_References.Load_IP = row[1].ToString();
            string HostName="";
            try
            {
                
                HostName = System.Net.Dns.GetHostEntry(Class_References.Load_IP).HostName;               
                if (HostName != null)
                {
                    row[0] = HostName;
                }
                else
                {
                    MessageBox.Show("Device network name not available", "Device Name", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                Cursor = Cursors.Arrow;
            }
            catch
            {
               
                MessageBox.Show("Device network name not available", "Device Name", MessageBoxButton.OK, MessageBoxImage.Information);
                Cursor = Cursors.Arrow;
            }


            #endregion
        }
        #region RADIO BUTTONS
        /// <summary>
        /// The tables are emptied before the check. The rows vanish from the grid because it is
        /// bound to TBL_New, but its columns stay. If the click leaves Access unchecked, only the
        /// tables are emptied.
        /// </summary>
        private void chk_ACCESS_Click(object sender, RoutedEventArgs e)
        {
            TBL_SW3Bio_Access.Clear();
            TBL_SW3CR_Access.Clear();
            TBL_New.Clear();

            if (chk_ACCESS.IsChecked == true)
            {
                Reg_Save.SetValue("DBtype", "Access", RegistryValueKind.String);
                Class_References.DBType = "Access";
                Border_Range.Visibility = Visibility.Hidden;
                Border_SW3.Visibility = Visibility.Visible;
                stack_Access.Visibility = Visibility.Visible;
                stack_SQL.Visibility = Visibility.Hidden;
                chk_SQL.IsChecked = false;
                chk_Range.IsChecked = false;
                mnuDeviceName.IsEnabled = false;
            }
        }
        /// <summary>
        /// Same as chk_ACCESS_Click for SQL. It also copies the saved instance name into its box,
        /// which raises TextChanged and sets change.
        /// </summary>
        private void chk_SQL_Click(object sender, RoutedEventArgs e)
        {
            TBL_SW3Bio_Access.Clear();
            TBL_SW3CR_Access.Clear();
            TBL_New.Clear();

            if (chk_SQL.IsChecked == true)
            {
                Reg_Save.SetValue("DBtype", "SQL", RegistryValueKind.String);
                Class_References.DBType = "SQL";
                Border_Range.Visibility = Visibility.Hidden;
                Border_SW3.Visibility = Visibility.Visible;
                stack_Access.Visibility = Visibility.Hidden;
                stack_SQL.Visibility = Visibility.Visible;
                txt_Instance.Text = Class_References.SQL_InstanceName;
                chk_ACCESS.IsChecked = false;
                chk_Range.IsChecked = false;
                mnuDeviceName.IsEnabled = false;
            }
        }
        /// <summary>
        /// Writes "Range", which Get_Registry maps to range mode at the next start. Unlike the
        /// other two handlers, it clears the grid's columns but leaves the tables untouched.
        /// </summary>
        private void chk_RANGE_Click(object sender, RoutedEventArgs e)
        {
            if (chk_Range.IsChecked == true)
            {
                Reg_Save.SetValue("DBtype", "Range", RegistryValueKind.String);
                Class_References.DBType = "Range";
                Border_SW3.Visibility = Visibility.Hidden;
                Border_Range.Visibility = Visibility.Visible;
                DataGrid1.ItemsSource = null;
                DataGrid1.Items.Clear();
                DataGrid1.Columns.Clear();
                stack_Access.Visibility = Visibility.Hidden;
                stack_SQL.Visibility = Visibility.Hidden;
                chk_SQL.IsChecked = false;
                chk_ACCESS.IsChecked = false;
                mnuDeviceName.IsEnabled = true;
            }
        }
        #endregion

        #region SQL Instance Name

        private void txt_Instance_TextChanged(object sender, TextChangedEventArgs e)
        {
            change = true;
        }

        /// <summary>
        /// Saves under "Instance", the value name Get_Registry reads at start.
        /// </summary>
        private void txt_Instance_LostFocus(object sender, RoutedEventArgs e)
        {
            if (change) 
            {
                Reg_Save.SetValue("Instance", txt_Instance.Text, RegistryValueKind.String);
                Class_References.SQL_InstanceName = txt_Instance.Text;
                change = false;
            }
        }
        /// <summary>
        /// Tests the settings by opening and closing ConnectionSQL_SW3Bio with a five-second
        /// timeout. On failure the exception's own message is shown.
        /// </summary>
        private void btn_Connect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;
                String SQL_DataSource = "Server=" + Class_References.SQL_InstanceName + ";Database=" + Class_References.Selected_DB + ";Uid=" + Class_References.SQL_Username + ";Pwd=" + Class_References.SQL_Password + ";Connect Timeout=5;User Instance=false;";

                if (ConnectionSQL_SW3Bio.State == ConnectionState.Open)
                {
                    ConnectionSQL_SW3Bio.Close();
                }

                ConnectionSQL_SW3Bio.ConnectionString = SQL_DataSource;
                ConnectionSQL_SW3Bio.Open();

                Cursor = Cursors.Arrow;
                MessageBox.Show("SQL Instance connection was successfull", "SQL Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                ConnectionSQL_SW3Bio.Close();
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Arrow;
                MessageBox.Show(ex.Message, "SQL Connection Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }


         
        }

      
        #endregion

        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs the scan on a fixed network address and discards the returned list; matches appear
        /// only on standard output.
        /// </summary>
        private void btn_Test_Click(object sender, RoutedEventArgs e)
        {
            GetAllIPAddressesInNetwork("192.168.1.0");
        }
        private void FindAll()
        {
            

            GetAllIPAddressesInNetwork("192.168.1.0");
        }

        /// <summary>
        /// Collects this machine's own IPv4 addresses on up Ethernet interfaces that match
        /// networkAddress and answer a ping within 1000 ms; other hosts on the network are not
        /// probed.
        /// </summary>
        public List<IPAddress> GetAllIPAddressesInNetwork(string networkAddress)
        {
            List<IPAddress> allIPAddressesInNetwork = new List<IPAddress>();

            // Get the IP address of the local machine
            IPAddress localMachineIPAddress = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

            // Get the network address length in bits
            int networkAddressLength = IPAddress.Parse(networkAddress).GetAddressBytes().Length * 8;

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet &&
                    networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties ipInterfaceProperties = networkInterface.GetIPProperties();

                    foreach (UnicastIPAddressInformation ua in ipInterfaceProperties.UnicastAddresses)
                    {
                        if (ua.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            if (IsInNetworkPrefix(ua.Address, networkAddress, networkAddressLength))
                            {
                              
                                        // The ping goes to the local address just matched, and
                                        // Send blocks the calling thread for up to the 1000 ms
                                        // timeout.
                                        Ping pingSender = new Ping();

                                        // Ping the IP address and wait for the reply
                                        PingReply pingReply = pingSender.Send(ua.Address, 1000);

                                        // Check the ping result status
                                        if (pingReply.Status == IPStatus.Success)
                                        {
                                            Console.WriteLine(ua.Address);
                                            allIPAddressesInNetwork.Add(ua.Address);
                                        }
                               
                            }
                        }
                    }
                }
            }
            return allIPAddressesInNetwork;
        }

      

        // Helper method to check if an IP address is in the same network prefix as the network address
        private bool IsInNetworkPrefix(IPAddress ipAddress, string networkAddress, int networkPrefixLength)
        {
            // Compares networkPrefixLength / 8 whole bytes, then, if bits remain, compares the
            // next address byte with the network byte shifted right by the leftover count. For
            // prefix 20, bytes 0 and 1 must match and remainingBits is 4, so address byte 2 is
            // tested against network byte 2 >> 4. Both byte arrays must be long enough for the
            // prefix.
            byte[] ipAddressBytes = ipAddress.GetAddressBytes();
            byte[] networkAddressBytes = IPAddress.Parse(networkAddress).GetAddressBytes();

            for (int i = 0; i < networkPrefixLength / 8; i++)
            {
                if (ipAddressBytes[i] != networkAddressBytes[i])
                    return false;
            }

            int remainingBits = networkPrefixLength % 8;
            if (remainingBits != 0 && ipAddressBytes[networkPrefixLength / 8] != (networkAddressBytes[networkPrefixLength / 8] >> (8 - remainingBits)))
                return false;

            return true;
        }
    }
}
