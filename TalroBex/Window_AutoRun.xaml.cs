using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for Window_AutoRun.xaml
    /// </summary>
    public partial class Window_AutoRun : Window
    {
        //This two triggers need to be declared here as well as in the main window.
        //These triggers are used to close the program remotely if not declared this would not work.
        public static event EventHandler Evn_TriggerCloseProgram;
        /// <summary>
        /// Raised only by Cancel; the normal finish raises Evn_TriggerCloseProgram instead.
        /// </summary>
        public static event EventHandler Evn_TriggerAutoClose;

        //This is the connection for the access database
        OleDbConnection ConnectionAccess = new OleDbConnection();
        //This is the data adapter of the access database
        OleDbDataAdapter AdapterAccess = new OleDbDataAdapter();

        //This is the instantiation for the timer
        Timer Timer_StartAutoRun = new Timer();
        //This is the count setting for the timer
        private int counter = 5;

        /// <summary>
        /// The countdown does not start here but in Window_Loaded, so it never runs before the
        /// window is shown.
        /// </summary>
        public Window_AutoRun()
        {
            InitializeComponent();

            //This section executes the trigger for the countdown timer.
            this.Timer_StartAutoRun.Interval = 1000;
            // System.Timers.Timer fires on a thread-pool thread, so the handler must marshal to
            // the Dispatcher before touching controls or running the batch.
            this.Timer_StartAutoRun.Elapsed += new System.Timers.ElapsedEventHandler(Timer_StartAutoRun_Tick);


        }
        //This is to stop the autorun before it executes
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            //This is the stop command for the trigger.
            Timer_StartAutoRun.Stop();
            //This closes the window.
            Close();

            //This trigger closes the main window
            Evn_TriggerAutoClose();


        }
        //This is the tick event to update the countdown on the window
        private void Timer_StartAutoRun_Tick(object sender, EventArgs e)
        {
            //This dispatcher execute the desired code once direciton by the timer
            this.Dispatcher.Invoke(new Action(() =>
            {
                //This consists of the lable when executed it will count down from 5 to zero.
                counter -= 1;
                // Counter runs 4, 3, 2, 1, 0, one step per 1000 ms tick, so the batch starts about
                // five seconds after load.
                lbl_Timecount.Content = counter.ToString();


            }), DispatcherPriority.Background);

            // Counter is read here on the timer thread after the Invoke has returned, so it
            // already holds the decremented value.
            if (counter <= 0)
            {
                // Stopping first keeps a later tick from starting the batch a second time while it
                // still runs.
                Timer_StartAutoRun.Stop();
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The batch runs on the UI thread, so the window does not repaint until every
                    // file is done.
                    Read_AutoBatchFile();
                }), DispatcherPriority.Background);
            }
            

        }
        //This is the loaded event which will begin the timer when the window shows.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        
            this.Timer_StartAutoRun.Start();
          
            
        }
        //This is the function that will also gather the file name from the main assembly directory the 
        //autorun will look for .blf files e.g batchload files.
        private void Read_AutoBatchFile()
        {

            // Batch files are found only in the program's own folder, not the working directory.
            string getCurrentFilePath = AppDomain.CurrentDomain.BaseDirectory;

            // Process the file
            string[] Current_Type_Files = Directory.GetFiles(getCurrentFilePath);
            foreach (var Current_Type_File in Current_Type_Files)
            {
                FileInfo _myFile = new FileInfo(Current_Type_File);
                Console.WriteLine(_myFile.Extension);
                // The extension compare is case-sensitive, so a file ending in ".BLF" is skipped.
                if (_myFile.Extension == ".blf")
                {

                    using (StreamReader sr = new StreamReader(Current_Type_File))
                    {
                        while (!sr.EndOfStream)
                        {
                            // ReadToEnd consumes the whole file, so this loop body runs once per
                            // file.
                            var current_file = sr.ReadToEnd();
                            // Splitting on '\n' leaves '\r' on each line for Windows files; the
                            // Regex below strips it along with tabs.
                            string[] lines = current_file.Split('\n');


                            // Lines 0 to 7 are fixed: database path, table, search column, replace
                            // column, search value, replace value, reference start, reference
                            // stop. A file with fewer than eight lines throws
                            // IndexOutOfRangeException.
                            Class_References.Access_DB_Selected = Regex.Replace(lines[0], @"\t|\n|\r", "");
                            Class_References.Access_tbl_Selected = Regex.Replace(lines[1], @"\t|\n|\r", "");
                            Class_References.Name_SearchCol = Regex.Replace(lines[2], @"\t|\n|\r", "");
                            Class_References.Name_ReplaceCol = Regex.Replace(lines[3], @"\t|\n|\r", "");
                            Class_References.Value_Search = Regex.Replace(lines[4], @"\t|\n|\r", "");
                            Class_References.Value_Replace = Regex.Replace(lines[5], @"\t|\n|\r", "");
                            Class_References.Ref_start = Regex.Replace(lines[6], @"\t|\n|\r", "");
                            Class_References.Ref_stop = Regex.Replace(lines[7], @"\t|\n|\r", "");

                            for (int i = 0; i < lines.Count() -1 ; i++)
                            {

                                Console.WriteLine(lines[i]);


                            }
                        }

                        sr.Close();
                        this.Title = "Running Auto Batchload File";
                    }

                    // Each file overwrites the shared Class_References values and then runs
                    // immediately, so files apply in the order Directory.GetFiles returns them.
                    Run_AutoBatchFileAccess();
                    Console.WriteLine("File Done: " + Current_Type_File);

                }

            }
            // The window closes and the program-close event fires even when no .blf file was
            // found.
            this.Close();
            Evn_TriggerCloseProgram();


        }
        //This logic here will write the data to the access database based off the .blf file contents.
        private void Run_AutoBatchFileAccess()
        {

            //This is the connection string from the access database
            ConnectionAccess.ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected + ";Persist Security Info=False";
            
            //This opens the access database.
            ConnectionAccess.Open();
            try
            {
            //The values are passed to the queries as parameters.
                string Value_Replace = Class_References.Value_Replace;
                // A search value other than the literal text "System.Int32" is wrapped for LIKE,
                // e.g. "abc" becomes "%abc%" and matches any value containing abc.
                string Value_Search;
                if (Class_References.Value_Search == "System.Int32")
                {

                    Value_Search = Class_References.Value_Search;
                }
                else
                {

                    Value_Search = "%" + Class_References.Value_Search + "%";


                }

                // "*" means every row in the reference range is set, regardless of the search
                // column.
                if (Class_References.Value_Search == "*")
                {

                           

                    // Convert.ToInt32 throws FormatException on non-numeric start or stop lines;
                    // the finally below still closes the connection.
                    var start = Convert.ToInt32(Class_References.Ref_start);
                    var stop = Convert.ToInt32(Class_References.Ref_stop);

                    string tableName = Get_TableIdentifier(Class_References.Access_tbl_Selected);
                    string replaceCol = Get_ColumnIdentifier(Class_References.Access_tbl_Selected, Class_References.Name_ReplaceCol);

                    // Table and column names cannot be passed as parameters, so they are taken
                    // from the schema lookup and bracketed; start and stop are already integers.
                    string query = @"UPDATE " + tableName + " SET " + replaceCol + " = ? WHERE REFERENCE >= " + start.ToString() + " AND REFERENCE <= " + stop.ToString();
                    using (OleDbCommand command = new OleDbCommand(query, ConnectionAccess))
                    {
                        command.Parameters.AddWithValue("@Value_Replace", Value_Replace);
                        command.ExecuteNonQuery();

                    }
                }
                else if (Class_References.Value_Search == "NULL")
                {

               

                    //This checks to see if the name of the search column matches the name of the replace column.
                    var start = Convert.ToInt32(Class_References.Ref_start);
                    // In the "NULL" branch the update runs only when search and replace columns
                    // are the same; otherwise nothing is written.
                    var stop = Convert.ToInt32(Class_References.Ref_stop);

                    if (Class_References.Name_SearchCol == Class_References.Name_ReplaceCol)
                    {
                        string tableName = Get_TableIdentifier(Class_References.Access_tbl_Selected);
                        string replaceCol = Get_ColumnIdentifier(Class_References.Access_tbl_Selected, Class_References.Name_ReplaceCol);
                        string searchCol = Get_ColumnIdentifier(Class_References.Access_tbl_Selected, Class_References.Name_SearchCol);

                        // IS NULL is used because a parameter compared with = never matches a NULL
                        // value.
                        string query = @"UPDATE " + tableName + " SET " + replaceCol + " = ? WHERE " + searchCol + " IS NULL AND REFERENCE >= " + start.ToString() + " AND REFERENCE <= " + stop.ToString();
                        using (OleDbCommand command = new OleDbCommand(query, ConnectionAccess))
                        {
                            command.Parameters.AddWithValue("@Value_Replace", Value_Replace);
                            command.ExecuteNonQuery();

                        }

                    }

                }

                else
                {


                    //Queries to be written with the new data to be inserted into the table keeping with the same column layout
                    string tableName = Get_TableIdentifier(Class_References.Access_tbl_Selected);
                    string replaceCol = Get_ColumnIdentifier(Class_References.Access_tbl_Selected, Class_References.Name_ReplaceCol);
                    string searchCol = Get_ColumnIdentifier(Class_References.Access_tbl_Selected, Class_References.Name_SearchCol);

                    // OLE DB binds ? placeholders by position, so parameters must be added in the
                    // order replace, search, start, stop; the names are ignored.
                    string query = @"UPDATE " + tableName + " SET " + replaceCol + " = ? WHERE " + searchCol + " LIKE ? AND REFERENCE >= ? AND REFERENCE <= ?";
                    using (OleDbCommand command = new OleDbCommand(query, ConnectionAccess))
                    {
                        command.Parameters.AddWithValue("@Value_Replace", Value_Replace);
                        command.Parameters.AddWithValue("@Value_Search", Value_Search);
                        command.Parameters.AddWithValue("@Ref_start", Convert.ToInt32(Class_References.Ref_start));
                        command.Parameters.AddWithValue("@Ref_stop", Convert.ToInt32(Class_References.Ref_stop));
                        command.ExecuteNonQuery();

                    }



                }
            }
            finally
            {
            //This closes the access database, also after a failed line or name.
            ConnectionAccess.Close();
            }
        }

        //Looks the table up in the database schema and returns its name in brackets.
        private string Get_TableIdentifier(string table)
        {
            // The restriction array is catalog, schema, table name, table type; only the name is
            // filtered.
            DataTable tables = ConnectionAccess.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, table, null });
            if (tables == null || tables.Rows.Count == 0)
            {
                throw new ArgumentException("Table not found in the database: " + table);
            }
            // The name is returned as the schema stores it, so only tables that exist in the
            // database reach the SQL text.
            return "[" + tables.Rows[0]["TABLE_NAME"].ToString() + "]";
        }

        //Looks the column up in the database schema and returns its name in brackets.
        private string Get_ColumnIdentifier(string table, string column)
        {
            // Restricting both table and column returns no rows when the column does not belong to
            // that table.
            DataTable columns = ConnectionAccess.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table, column });
            if (columns == null || columns.Rows.Count == 0)
            {
                throw new ArgumentException("Column not found in table " + table + ": " + column);
            }
            return "[" + columns.Rows[0]["COLUMN_NAME"].ToString() + "]";
        }

    }
}
