using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace TalroBex
{
    //**************************************************
    // SQL control
    //**************************************************

    public partial class Page_SQL : UserControl
    {
        SqlConnection Connection_SQL = new SqlConnection();
        SqlDataAdapter Adapter_SQL = new SqlDataAdapter();
        DataTable TBL_SQL = new DataTable();
        DataRow newRow;
        DataRow sourceRow;
        SqlCommandBuilder Builder_SQL = new SqlCommandBuilder();
        SqlConnection Connection_TEMP = new SqlConnection();
        List<string> TableNames = new List<string> ();
        int copyIntRow;

        // trigger found complete status back to main window
        public static event EventHandler EvnSQL_TriggerFindNext;
        public static event EventHandler EvnSQL_TriggerHideNext;

        //trigger status back to main window
        public static event EventHandler EvnSQL_TriggerAddrecordStatus;

        // display duplicate numbers in main window
        public static event EventHandler EvnSQL_TriggerDuplicateCheck;

        // display missing numbers in main window
        public static event EventHandler EvnSQL_TriggerMissingCheck;

        //trigger info window control
        public static event EventHandler Evn_TriggerCloseInfo;

        /// <summary>
        /// **** SQL logon and display of SQL server databases
        /// </summary>
        public Page_SQL()
        {
            InitializeComponent();

            Class_References.List_pkeys = new List<string>();
            Class_References.List_Indexes = new List<string>();
            Class_References.Find_Active = false;
            Class_References.Copy_Col = false;

            Window_Find.EvnSQL_TriggerFind += new EventHandler(Find_This);


            // Connect to SQL and fetch databases --------------------
            if (string.IsNullOrEmpty(Class_References.SQL_Username)
            || string.IsNullOrEmpty(Class_References.SQL_Password)
            || string.IsNullOrEmpty(Class_References.SQL_InstanceName))
            {
                MessageBox.Show("Enter SQL Login name, Password and Instance Name to continue",
                "SQL Login Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            else
                Get_SQLDatabases();
            //----------------------

        }


        /// <summary>
        /// Connect to SQL and get the list of databases
        /// Instance Name must exist
        ///</summary>
        private void Get_SQLDatabases()
        {
            //for testing
            Console.WriteLine("Instance Name = " + Class_References.SQL_InstanceName);
            Console.WriteLine("User ID = " + Class_References.SQL_Username);
            string connectionString = 
                "Server="
                + Class_References.SQL_InstanceName
                + ";Database=DB_SOLNOVAN_DATA;Uid="
                + Class_References.SQL_Username
                + ";Pwd=" 
                + Class_References.SQL_Password 
                + ";Connect Timeout=10;User Instance=false;";
            //***

            try
            {
                // The using block closes the connection even when the query throws and the catch
                // shows the error.
                using (SqlConnection xConnection_SQL = new SqlConnection(connectionString))
                {
                    xConnection_SQL.Open();

                    using (SqlCommand myCommand = new SqlCommand("SELECT name from sys.databases", xConnection_SQL))
                    {
                        using (SqlDataReader myReader = myCommand.ExecuteReader())
                        {
                            while (myReader.Read())
                            {
                                ListBox_SQLDB.Items.Add(myReader[0].ToString());
                            }
                        }
                    }
                    // An empty property name sorts the strings by their own value.
                    ListBox_SQLDB.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                     System.ComponentModel.ListSortDirection.Ascending));
                }
            }
            catch
            {
                MessageBox.Show("Connection Error!\nCheck1 Instance Name, Login Name and Password", "Error",
                          MessageBoxButton.OK, MessageBoxImage.Hand);
             }
        }


        /// <summary>
        /// ****** Get SQL tables
        /// </summary>
        private void ListBox_SQLDB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // list of tables
            Class_References.Selected_DB = ListBox_SQLDB.SelectedItem.ToString();
            // The table list is cleared before loading, since the load only appends.
            ListBox_Tables.Items.Clear();
            Load_SQLDB_Tables();          
        }

        private void Load_SQLDB_Tables ()
        {
            string connectionString = "Server="
                + Class_References.SQL_InstanceName
                + ";Database="
                + Class_References.Selected_DB
                + ";Uid="
                + Class_References.SQL_Username
                + ";Pwd=" 
                + Class_References.SQL_Password
                + ";Connect Timeout=10;User Instance=false;";

            try
            {
                using (SqlConnection xConnection_SQL = new SqlConnection(connectionString))
                {
                    xConnection_SQL.Open();
                    DataTable tables = xConnection_SQL.GetSchema("Tables");
                    foreach (DataRow row in tables.Rows)
                    {
                        // Column 2 of the "Tables" schema collection holds the table name.
                        TableNames.Add(row[2].ToString());
                        ListBox_Tables.Items.Add(row[2].ToString());
                    }
                    ListBox_Tables.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("",
                     System.ComponentModel.ListSortDirection.Ascending));

                    if (ListBox_Tables.Items.Count > 0) ListBox_Tables.ScrollIntoView(ListBox_Tables.Items[0]);

                    xConnection_SQL.Close();
                }
            }
            catch
            {
                MessageBox.Show("Log-in for this database is not valid", "Connection Error",
                          MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// ****** SQL Adding table to display
        /// Select table for editing
        /// </summary>
        private void ListBox_Tables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Everything tied to the previous table is reset, so a deselect leaves no stale key or
            // value behind.
            Class_References.Selected_TBL = null;
            Class_References.PK_TBL = null;
            Class_References.PK_Value = null;
            Class_References.SelectedRowint = null;
            Class_References.SelectedColname = null;
            Class_References.OldValue = null;
            Class_References.NewValue = null;
            if (ListBox_Tables.SelectedItem == null)
            { ;}
            else
            {
            Class_References.Selected_TBL = ListBox_Tables.SelectedItem.ToString();
            Load_Table_Selected();
            }
        }

        private void Load_Table_Selected()
        {
            string connectionString =
           "Server="
            + Class_References.SQL_InstanceName
            + ";Database="
            + Class_References.Selected_DB
            + ";Uid="
            + Class_References.SQL_Username
            + ";Pwd="
            + Class_References.SQL_Password
            + ";Connect Timeout=10;User Instance=false;";

            // One connection is kept for the loaded table and reused by UpdateCell, Remove_Record
            // and column paste. It is closed before the connection string is changed, because an
            // open connection does not allow that.
            if (Connection_SQL.State ==  ConnectionState.Open)
            {
                Connection_SQL.Close();
            }

            Connection_SQL.ConnectionString = connectionString;
            Connection_SQL.Open();

            //clear table from previous load
            TBL_SQL.Clear();
            TBL_SQL.Rows.Clear();
            TBL_SQL.Columns.Clear();
            DataGrid1.ItemsSource = null;


            //*****SQL
            Adapter_SQL = new SqlDataAdapter("SELECT * FROM [" + Class_References.Selected_TBL + "]"
           , Connection_SQL);

            // The command builder attaches to the adapter and supplies the INSERT, UPDATE and
            // DELETE commands Adapter_SQL.Update uses later.
            Builder_SQL = new SqlCommandBuilder(Adapter_SQL);
            Adapter_SQL.Fill(TBL_SQL);

            // cause DataGrid to display tables ...........
            DataGrid1.SetBinding(DataGrid.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_SQL });

            //  grabs the column used as the primary key
            GetPK();
            if(TBL_SQL.Rows.Count > 0 && Class_References.PK_TBL != null)
            {   
                // The key type is taken from the value in the first row. On an empty table, or one
                // without a one-column key, PK_Type stays null, and later code treats null like a
                // numeric key.
                Class_References.PK_Type = TBL_SQL.Rows[0][Class_References.PK_TBL].GetType().Name;
            }
            else
            {
                Class_References.PK_Type = null;
            }
            //---------------------------  

            //load column names into a list (for pasting records)
            Class_References.List_TBL = new List<string>();
            Class_References.List_TBL.Clear();
            foreach (DataGridBoundColumn column in DataGrid1.Columns)
            {
                // Headers carry doubled underscores from AutoGeneratingColumn, so they are undone
                // here to get the real column name.
                string colName = column.Header.ToString().Replace("__", "_");
                Class_References.List_TBL.Add(colName);
            }
        }

        /// <summary>
        /// Prevent Formatting of underscore in column names
        /// </summary>
        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            string txt = e.Column.Header.ToString(); // Name value before replacement is made
            // WPF reads a single underscore in a header as an access-key marker and hides it, so
            // each one is doubled to show it literally. Everywhere a column name is read back from
            // a header, "__" is turned back into "_".
            e.Column.Header = txt.Replace("_", "__");  // Replace the old value with the underscores
        }

        private void Datagrid1_CM_AddRecord(object sender, RoutedEventArgs e)
        {
            Add_New_Record();
        }

        private void Add_New_Record()
        {
            // The count taken before the add is the index the new row gets in the table.
            int n = TBL_SQL.Rows.Count;

            try
            {
                Class_References.NewRecord = true;

                newRow = TBL_SQL.NewRow();

                if (Class_References.PK_Type == "String")
                {
                    // -10000 is a placeholder key that marks the row as unsaved until UpdateNewRow
                    // sends it through the adapter. A string key gets the same number as text so
                    // the column type is kept.
                    newRow[Class_References.PK_TBL] = "-10000";
                }
                else
                {
                    // The placeholder is stored as an int. When PK_Type is null because the table
                    // was empty, this branch is also used.
                    newRow[Class_References.PK_TBL] = -10000;
                }

                TBL_SQL.Rows.Add(newRow);

                // Updating Datagrid; the grid index differs from the table's once a header sorts it
                n = DataGrid1.Items.IndexOf(TBL_SQL.DefaultView.Cast<DataRowView>().First(v => v.Row == newRow));
                DataGrid1.SelectedIndex = n;
                DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
                // the layout pass realizes the scrolled-to row, so its container exists below
                DataGrid1.UpdateLayout();

                DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
                row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                //check xref
                Console.WriteLine("Check Xref " + TBL_SQL.Columns.IndexOf(Class_References.PK_TBL));
                // Fills List_Indexes, which the catch below uses to name the columns in its
                // message.
                GetIndexCols(); // moved outside row edit event to work

                // trigger row count
                EvnSQL_TriggerAddrecordStatus.Invoke();

            }
            catch
            {
                // Any failure in the add steps above ends here, and the message lists the columns
                // in List_Indexes.
                string strindexcols = "";
                foreach(string spkey in Class_References.List_Indexes)
                {
                    strindexcols = strindexcols + spkey + ",  ";
                }

                 MessageBox.Show("Can not create new index number in columns \n"
                    +strindexcols 
                    + "\nDuplicate must be removed before new record can be added"
                    , "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // the placeholder row leaves the grid again
                if (newRow != null && newRow.RowState == DataRowState.Added) TBL_SQL.Rows.Remove(newRow);
            }

        }

        /// <summary>
        /// ******* DataGrid control
        /// </summary>
        private void DataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {
            // While the find window is active, Find_This moves the current cell itself. Skipping
            // here keeps SelectedColname on the column being searched.
            if (!Class_References.Find_Active)
            {
                DataGridCellInfo ci = DataGrid1.CurrentCell;
                DataGridColumn dgc_col = ci.Column;

                if (dgc_col != null)
                {
                    // fix for underscore problem for column name
                    string strdgc_colheader = dgc_col.Header.ToString().Replace("__", "_");
                    //store global vars
                    Class_References.SelectedColname = strdgc_colheader;
                    Class_References.SelectedColindex = dgc_col.DisplayIndex;
                    Class_References.SelectedRowint = DataGrid1.Items.IndexOf(DataGrid1.CurrentItem).ToString();

                    // ---------------------get old value--------------------------
                    DataGridBoundColumn bcol = ci.Column as DataGridBoundColumn;
                    // A throwaway element bound with the column's own binding reads the cell's
                    // current value without knowing the column type.
                    FrameworkElement fe = new FrameworkElement();

                    fe.DataContext = ci.Item;
                    BindingOperations.SetBinding(fe, FrameworkElement.TagProperty, bcol.Binding);

                    if (fe.Tag != null)
                    {
                        Class_References.OldValue = fe.Tag.ToString();
                    }

                    //grab value from index (PK) column
                    int indexColNo = TBL_SQL.Columns.IndexOf(Class_References.PK_TBL);
                    Class_References.SelectedColType = TBL_SQL.Columns[Class_References.SelectedColname].DataType.Name;
                    Console.WriteLine("Col Type: "+ Class_References.SelectedColType);

                    //save the Index number (a table without a one-column key has none, IndexOf gives -1)
                    if (indexColNo >= 0 && ((DataRowView)DataGrid1.Items[System.Convert.ToInt32(Class_References.SelectedRowint)])
                    .Row.ItemArray[indexColNo] != null)
                    {
                        Class_References.PK_Value = ((DataRowView)DataGrid1.Items[System.Convert.ToInt32(Class_References.SelectedRowint)])
                        .Row.ItemArray[indexColNo].ToString();
                    }       

                }
            }
        }

        //*******
        private void DataGrid1_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Reset so a cancelled edit leaves NewValue empty, and the update methods skip empty
            // values.
            Class_References.NewValue = null;
            if (e.EditAction == DataGridEditAction.Commit)
            {
                DataGridBoundColumn dgc_col = e.Column as DataGridBoundColumn;

                if (dgc_col != null)
                {
                    TextBox editedTextBox = e.EditingElement as TextBox;

                    // A text column gives a TextBox, a bit column a CheckBox.
                    Class_References.NewValue = editedTextBox != null ? editedTextBox.Text : Convert.ToString(((CheckBox)e.EditingElement).IsChecked);
                    // The edited cell's column and key, also when a header was hovered since or the
                    // find window kept DataGrid1_CurrentCellChanged from following the cell.
                    Class_References.SelectedColname = dgc_col.Header.ToString().Replace("__", "_");
                    Class_References.SelectedColType = TBL_SQL.Columns[Class_References.SelectedColname].DataType.Name;
                    if (TBL_SQL.Columns.IndexOf(Class_References.PK_TBL) >= 0) Class_References.PK_Value = ((DataRowView)e.Row.Item).Row[Class_References.PK_TBL].ToString();
                }

            }

            // While a new row is pending, edits of that row go into the local row and the adapter;
            // edits of any other row are straight UPDATE statements against its key.
            if (!Class_References.NewRecord || (e.Row.Item as DataRowView)?.Row != newRow)
            {
                UpdateCell();
            }
            else
                UpdateNewRow();
            //*end of db update
        }

        /// <summary>
        ///  Update SQL database from first escape
        /// </summary>
        private void UpdateCell()
        {
            // database update for editted cells
            try
            {
                SqlCommand sqlcmd = new SqlCommand();

                // The branches differ only in how the key and the new value are converted. A
                // non-string column value is converted to the column's own type (number, date,
                // bit) as the grid shows it; text that does not fit is reported by the catch.
                if (Class_References.PK_Type == "String")
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        // Empty input is never written, so a cell cannot be cleared through this
                        // path.
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {                            
                                sqlcmd.Connection = Connection_SQL;

                                sqlcmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] " +
                                "SET [" + Class_References.SelectedColname + "] = @value" +
                                " where [" + Class_References.PK_TBL + "] = @key";
                                sqlcmd.Parameters.AddWithValue("@value", Class_References.NewValue);
                                sqlcmd.Parameters.AddWithValue("@key", Class_References.PK_Value);
                                sqlcmd.ExecuteNonQuery();                            
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))   
                        {                            
                            object xvalue = Convert.ChangeType(Class_References.NewValue, TBL_SQL.Columns[Class_References.SelectedColname].DataType, CultureInfo.InvariantCulture);

                                sqlcmd.Connection = Connection_SQL;

                                sqlcmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] " +
                                "SET [" + Class_References.SelectedColname + "] = @value" + 
                                " where [" + Class_References.PK_TBL + "] = @key";
                                sqlcmd.Parameters.AddWithValue("@value", xvalue);
                                sqlcmd.Parameters.AddWithValue("@key", Class_References.PK_Value);
                                sqlcmd.ExecuteNonQuery();                         
                        }
                    }

                }
                else
                {
                    if (Class_References.SelectedColType == "String")
                    {                        
                        if (!string.IsNullOrEmpty(Class_References.NewValue)) 
                        {
                            int xindx = Convert.ToInt32(Class_References.PK_Value);                       

                            sqlcmd.Connection = Connection_SQL;

                            sqlcmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] " +
                            "SET [" + Class_References.SelectedColname + "] = @value" +
                            " where [" + Class_References.PK_TBL + "] = @key";
                            sqlcmd.Parameters.AddWithValue("@value", Class_References.NewValue);
                            sqlcmd.Parameters.AddWithValue("@key", xindx);
                            sqlcmd.ExecuteNonQuery();                            
                        }
                    }
                    else
                    {                       
                            if (!string.IsNullOrEmpty(Class_References.NewValue)) 
                        {
                            int xindx = Convert.ToInt32(Class_References.PK_Value);
                            object xvalue = Convert.ChangeType(Class_References.NewValue, TBL_SQL.Columns[Class_References.SelectedColname].DataType, CultureInfo.InvariantCulture);

                                sqlcmd.Connection = Connection_SQL;

                                sqlcmd.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] " +
                                "SET [" + Class_References.SelectedColname + "] = @value" + 
                                " where [" + Class_References.PK_TBL + "] = @key";
                                sqlcmd.Parameters.AddWithValue("@value", xvalue);
                                sqlcmd.Parameters.AddWithValue("@key", xindx);
                                sqlcmd.ExecuteNonQuery();                            
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Windows Error information\n" + ex.ToString(),
                        "Update Error", MessageBoxButton.OK, MessageBoxImage.Hand);
             }
        }

        /// <summary>
        ///  Update from SQL new row from add record
        /// </summary>
        private void UpdateNewRow()
        {
            if (!string.IsNullOrEmpty(Class_References.NewValue))
            {
                try
                {
                    // Indexed by the edited column's name, so reordered grid columns still get their
                    // own value.
                    newRow[Class_References.SelectedColname] = Class_References.NewValue;

                }
                catch (Exception x)
                {
                    MessageBox.Show(x.Message);
                }
            }

            try
            {
                // Update sends the added row as an INSERT built by Builder_SQL. Rows edited by
                // UpdateCell are already saved and are left out, as sending them again would clash.
                // NewRecord is cleared only if that succeeds, so a failed insert keeps later edits
                // going to this row.
                Adapter_SQL.Update(TBL_SQL.Select(null, null, DataViewRowState.Added));
                Class_References.NewRecord = false;

                Class_References.RecordCount = TBL_SQL.Rows.Count;
                EvnSQL_TriggerAddrecordStatus.Invoke();

            }
            catch
            {               
                // trigger copy record back into rowcount tbox (if error)
                EvnSQL_TriggerAddrecordStatus.Invoke();
            }
        }

        /// <summary>
        ///  *********Edit Row******** Required
        /// </summary>
        private void DataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            //get new row count
            //a new record is added from Datagrid1_CM_AddRecord
            Console.WriteLine("end row edit");
            Class_References.RecordCount = TBL_SQL.Rows.Count;
            EvnSQL_TriggerAddrecordStatus.Invoke();

            
        }

         /// <summary>
         /// Update Rowcount
         /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While a new row is pending, selection changes do not report counts. UpdateNewRow and
            // RowEditEnding report them.
            if (!Class_References.NewRecord)
            {
                Class_References.NewUpdated = true;

                //update row count
                Class_References.RecordCount = TBL_SQL.Rows.Count;
                Console.WriteLine("selected changed");
                EvnSQL_TriggerAddrecordStatus.Invoke();
            }
        }

        #region "Gets Primary key colName of TBL_SQL     
        private void GetPK()
        {
            // AddWithKey makes FillSchema fill in PrimaryKey. Without it SchemaTable.PrimaryKey
            // would be empty and PK_TBL would never be set.
            Adapter_SQL.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            DataTable SchemaTable = new DataTable();

            Adapter_SQL.FillSchema(SchemaTable, SchemaType.Source);


            // Only a one-column key is taken: the WHERE clauses of this page name one key column,
            // so with a composite key they would hit every row sharing that column's value.
            foreach (DataColumn col in SchemaTable.Columns)
            {
                string ColumnName = col.ColumnName;
                bool colIsPK = SchemaTable.PrimaryKey.Contains(col);

                if (colIsPK && SchemaTable.PrimaryKey.Length == 1)
                {
                    Class_References.PK_TBL = ColumnName;
                }
            }
        }

        // End PK Grab

        #endregion


        // ***************** CONTEXTMENU (RIGHT-CLICK MENU)  *******************


        //***** Invoke Window_Find as separate window
        private void Datagrid1_CM_Find(object sender, RoutedEventArgs e)
        {
            //toggle info window on from hot key
            Class_References.Find_Active = true;
            //***********************

            Window_Find shFIND = new Window_Find();
            shFIND.Show();
        }


        #region"Get all non duplicate indexed cols for testing on adding new record-------------------"

        private void GetIndexCols()
        {
            Class_References.List_Indexes.Clear();

            string myConnection =
            "Server=" +
            Class_References.SQL_InstanceName + ";Database=" +
            Class_References.Selected_DB + ";Uid=" + 
            Class_References.SQL_Username + ";Pwd=" +
            Class_References.SQL_Password + ";Connect Timeout=10;User Instance=false;";

            Connection_TEMP.ConnectionString = myConnection;
            Connection_TEMP.Open();

            //Get all uniqiue indexes that are not Duplicate
            DataTable columns = Connection_TEMP.GetSchema("Columns", new[] { "UNIQUE", null, Class_References.Selected_TBL });

            foreach (DataRow r in columns.Rows)
            {
                if (r["UNIQUE"].ToString() == "True")
                {
                    {
                        Class_References.List_Indexes.Add(r["COLUMN_NAME"].ToString());
                    }
                }
            }

            Connection_TEMP.Close();
        }

        #endregion


        #region "Find this Code"

        /// <summary>
        /// **** Title ******* Find Code
        /// **** Finds value in a column via Window_Find control
        /// </summary>
        private void Find_This()
        {
            // only the page shown in the main window answers
            if (!IsLoaded) return;
            //this fixes selecting black row for some reason
            DataGrid1.SelectionMode = DataGridSelectionMode.Single;

            //-------- find col code -----------
            foreach (DataGridColumn column in DataGrid1.Columns)
            {
                //get header column without double underscore
                String colName = column.Header.ToString().Replace("__", "_");
                // col_index is an index into DataGrid1.Columns below, whose order stays when the
                // user drags columns around.
                if (colName == Class_References.SelectedColname)
                {
                    Class_References.col_index = DataGrid1.Columns.IndexOf(column);
                }
            }  // ---------- column code finished -------------

            //******* toggle find next button and search here
            if (Class_References.Find_complete == false)
            {
                //clear any prev find
                Class_References.Found_ListCount = 0;
                Class_References.Find_Total = 0;

                // hits are found again in the grid by their key, so a table needs one to be searched
                if (TBL_SQL.Columns.IndexOf(Class_References.PK_TBL) < 0)
                {
                    MessageBox.Show("This table has no single-column primary key, so found records can not be shown",
                            "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // set search result to check value type
                Type ityp = TBL_SQL.Columns[Class_References.SelectedColname].DataType;
                DataRow[] xFind;

                if (ityp == typeof(int))
                            {
                    int num;
                    bool parse = int.TryParse(Class_References.Find_this, out num);

                    if (parse)
                    {
                        // An int column is matched exactly, and the value was checked to be
                        // numeric just above.
                        xFind = TBL_SQL.Select("[" + Class_References.SelectedColname + "] = " + Class_References.Find_this);
                         }
                    else
                    {
                        MessageBox.Show("Value to search for must be numeric for this column",
                                "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;                    //stops everything
                    }


                }
                else
                {
                    // Quotes are doubled for the DataTable filter syntax, and a null search text
                    // becomes an empty pattern that matches every non-null value. The column is
                    // compared as text, so date, decimal and long columns can be searched too.
                    xFind = TBL_SQL.Select("Convert([" + Class_References.SelectedColname + "], 'System.String') like '%" + (Class_References.Find_this ?? "").Replace("'", "''") + "%'");
                }

                if (xFind.Length > 0)
                {
                    Class_References.Find_Total = xFind.Length;
                    Class_References.List_pkeys.Clear();

                    foreach (DataRow foundRow in xFind)
                    {
                        // grab pkeys here - 
                        Class_References.List_pkeys.Add(foundRow[Class_References.PK_TBL].ToString());
                    }
                    // Found_ListCount restarts at 0 so the first result is shown by the shared
                    // code below.
                    if (Class_References.Find_Total > 0)
                    {
                        Class_References.Find_complete = true;
                        Class_References.Found_ListCount = 0;
                        EvnSQL_TriggerFindNext.Invoke();
                    }
                }
                else
                {
                    MessageBox.Show("No data was found for this search",
                            "Find Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;                    //stops everything
                }

            }                  //---------- first find done -------------------
            else
            {
                //check if count of total found < current count
                if (Class_References.Found_ListCount - 1 >= Class_References.Find_Total)
                {
                    MessageBox.Show("complete");
                    Class_References.List_pkeys.Clear();
                    Class_References.Find_complete = false;
                    EvnSQL_TriggerHideNext.Invoke();
                    return; // gets out of Find->Next Code entirely
                }
                else
                {
                    // The counter moves on, so the shared code below uses the next entry.
                    Class_References.Found_ListCount ++;
                }

            }					 // --- closure of hide ------


            // ---------- shared for first and later clicks -------------

            // search for pk in datagrid view
            int dgIndex = 0;
            //work around for datagrid has correct pkey value (indexing not sql)
            foreach (DataRowView dgr in DataGrid1.Items)
            {
                if (Class_References.PK_Type == "String")
                {
                    if (Convert.ToString(dgr.Row[Class_References.PK_TBL]) == Class_References.List_pkeys[Class_References.Found_ListCount])
                    {
                        DataGrid1.SelectedItem = dgr.Row;
                        break;
                    }
                }
                else
                {

                    if (Convert.ToInt32(dgr.Row[Class_References.PK_TBL]) == Convert.ToInt32(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                        DataGrid1.SelectedItem = dgr.Row;
                        break;
                    }
                }
                dgIndex++;
            }

            DataGrid1.SelectedItem = DataGrid1.Items[dgIndex];
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
            // the layout pass realizes the scrolled-to row, so its container and cell exist below
            DataGrid1.UpdateLayout();

            //------go to cell click-------
            DataGrid1.CurrentCell = new DataGridCellInfo(DataGrid1.Items[dgIndex] // select row
                , DataGrid1.Columns[Class_References.col_index]);  // column index

            DataGridRow row = DataGrid1.ItemContainerGenerator.ContainerFromIndex(DataGrid1.SelectedIndex) as DataGridRow;

            var cell = DataGrid1.Columns[Class_References.col_index].GetCellContent(row).Parent as DataGridCell;
            cell.Focus();
            //---------------end of go to cell ---------------

            if (Class_References.Find_Total <= (Class_References.Found_ListCount + 1))
            {
                Class_References.List_pkeys.Clear();
                Class_References.Find_complete = false;
                EvnSQL_TriggerHideNext.Invoke();
            }
        }
        #endregion "Find search"

        //***** code bracket for Remove Menu
        #region "DEL Row -------------------------------------------------------------"
        private void Datagrid1_CM_RemoveRecord(object sender, RoutedEventArgs e)
        {
            Remove_Record();

        }
        private void Remove_Record()
        {
            // nothing to remove while no record is selected
            if (!(DataGrid1.SelectedItem is DataRowView)) return;

            // An empty PK_Value means no key has been read for the current cell, and a row still
            // only added is not in the database yet (its key is the placeholder). The row is then
            // only removed from the local table, and the database is not touched.
            if (string.IsNullOrEmpty(Class_References.PK_Value) || ((DataRowView)DataGrid1.SelectedItem).Row.RowState == DataRowState.Added)
            {
                int ronum = DataGrid1.SelectedIndex;
                DataGrid1.SelectedItem = DataGrid1.Items[ronum];
                DataRowView r = (DataRowView)DataGrid1.SelectedItem;

                r.Delete();

                if (Class_References.NewRecord)
                {
                    Class_References.NewRecord = false;
                }

                //update rowcount
                Class_References.RecordCount = TBL_SQL.Rows.Count;
                EvnSQL_TriggerAddrecordStatus.Invoke();
            }
            else
            {
                try
                {
                    // The key is a parameter of the key column's own type, text or number.
                    object pkKeyDel = Convert.ChangeType(Class_References.PK_Value, TBL_SQL.Columns[Class_References.PK_TBL].DataType); //not to be trusted for dups

                    //delete from sql directly
                    SqlCommand cmd = new SqlCommand();

                    cmd.Connection = Connection_SQL;
                    cmd.CommandText = "DELETE FROM [" + Class_References.Selected_TBL
                    + "] WHERE [" + Class_References.PK_TBL + "] = @key";
                    cmd.Parameters.AddWithValue("@key", pkKeyDel);
                    cmd.ExecuteNonQuery();

                    //delete in view; rows already saved are accepted, while a new or copied row not
                    //saved yet stays added, so Update inserts it
                    foreach (DataRow row in TBL_SQL.Select(null, null, DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted)) row.AcceptChanges();
                    Adapter_SQL.Update(TBL_SQL);

                    int ronum = DataGrid1.SelectedIndex;
                    DataGrid1.SelectedItem = DataGrid1.Items[ronum];
                    DataRowView r = (DataRowView)DataGrid1.SelectedItem;

                    // Delete followed by AcceptChanges removes the row from TBL_SQL outright, so the
                    // following Update issues no second DELETE.
                    r.Delete();

                    //update sql; the Update above has sent any new row, so only this deletion is left
                    TBL_SQL.AcceptChanges();
                    Adapter_SQL.Update(TBL_SQL);

                    //update rowcount
                    Class_References.RecordCount = TBL_SQL.Rows.Count;
                    EvnSQL_TriggerAddrecordStatus.Invoke();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Record could not be removed\n" + ex.Message,
                        "Remove Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }
        #endregion

        #region "Keydown Code include menuDEL"
        // capture Ctrl-N pressed for a new record
        private void DataGrid1_KeyDown(object sender, KeyEventArgs e)
        {

            //implement add record if click [Ctl-N]
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.N)
            {
                Add_New_Record();
            }

        }// end of key down

        #endregion

        //Copy to newRow var - don't save to SQL
        #region"Copy record command"

        private void Datagrid1_CM_CopyRecord(object sender, RoutedEventArgs e)
        {
            // Only a reference to the row is kept, so later edits to the source row show up in
            // what gets pasted. It is the selected grid row's own record, so a sorted view copies
            // the row that is shown.
            sourceRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
        }

        private void Datagrid1_CM_PasteRecord(object sender, RoutedEventArgs e)
        {
            //get selected row to paste data into; nothing to paste before a copy
            DataRow targetRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
            if (targetRow == null || sourceRow == null) return;
            // The row's values are replaced in memory only. A new row pasted into is saved when the
            // adapter next updates; an existing row gets only the cells edited afterwards.
            targetRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            sourceRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
            Console.WriteLine("copy");
        }

        private void PasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            //get selected row to paste data into
            DataRow targetRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
            if (targetRow == null || sourceRow == null) return;
            targetRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
            Console.WriteLine("paste");
        }

        private void DeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Remove_Record();           
        }

        private void FindCommand(object sender, ExecutedRoutedEventArgs e)
        {
            //toggle info window on from hot key
            Class_References.Find_Active = true;
            //***********************

            Window_Find shFIND = new Window_Find();
            shFIND.Show();
        }


        #endregion

        #region "Paste record - add/paste row --"
        // grabs copied row, pastes but doesn't save it to TBL_SQL until edits the row (cell end event)
        // new sql primary key is -10000 - when it's edited, it swaps index for new number

        private void Datagrid1_CM_AddPasteRecord(object sender, RoutedEventArgs e)
        {
            // a record must be selected to copy from
            if (!(DataGrid1.SelectedItem is DataRowView)) return;

            int xrow = TBL_SQL.Rows.Count;
            Class_References.NewRecord = true;

            copyIntRow = DataGrid1.SelectedIndex;
            sourceRow = ((DataRowView)DataGrid1.SelectedItem).Row;

            newRow = TBL_SQL.NewRow();
            // The whole record is copied, then the key is replaced by the placeholder so it cannot
            // clash with the source row.
            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[];

            if (Class_References.PK_Type == "String")
            {
                newRow[Class_References.PK_TBL] = "-10000";
            }
            else
            {
                newRow[Class_References.PK_TBL] = -10000;
            }

            TBL_SQL.Rows.Add(newRow);

            // Updating Datagrid; the grid index differs from the table's once a header sorts it
            xrow = DataGrid1.Items.IndexOf(TBL_SQL.DefaultView.Cast<DataRowView>().First(v => v.Row == newRow));
            DataGrid1.SelectedIndex = xrow;
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
            // the layout pass realizes the scrolled-to row, so its container exists below
            DataGrid1.UpdateLayout();

            DataGridRow row = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
            row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            // trigger row count
            EvnSQL_TriggerAddrecordStatus.Invoke();

        }

        #endregion

        #region "Column operations"

        private void Datagrid1_CM_CopyCol(object sender, RoutedEventArgs e)
        {
            //Get selected column name
            Class_References.CopyCol_name = Class_References.SelectedColname;
            Class_References.Copy_Col = true;
        }

        private void Datagrid1_CM_PasteCol(object sender, RoutedEventArgs e)
        {
            //when pasting to complete or values of column are the same - any cell in the column updates the entire column
            // cursor change is effective
            try
            {
                this.Cursor = Cursors.Wait;
                SqlCommand sqlcmd = new SqlCommand();

                sqlcmd.Connection = Connection_SQL;

                sqlcmd.CommandText = "update [" + Class_References.Selected_TBL
                + "] set [" + Class_References.SelectedColname + "] = [" + Class_References.CopyCol_name + "]";
                    sqlcmd.ExecuteNonQuery();

                Class_References.Copy_Col = false;

                // Only pending local changes are accepted here. The column copy itself was done on
                // the server above.
                TBL_SQL.AcceptChanges();
                Adapter_SQL.Update(TBL_SQL);

                // Reload so the grid shows the column values as the server now holds them, since
                // the UPDATE bypassed TBL_SQL.
                Load_Table_Selected();
                this.Cursor = Cursors.Arrow;

            }

            catch
                {
                MessageBox.Show("Paste Error\nColumn types might not be the same!",
                    "Paste Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                 this.Cursor = Cursors.Arrow;
             }


        }



        private void Datagrid1_CM_FindDuplicates(object sender, RoutedEventArgs e)
        {
            FindDuplicateRows(TBL_SQL, Class_References.SelectedColname);

            // toggle front window and close stragglers
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo.Invoke();
            }

            // code in main screen to close info window if open
            Class_References.Window_Info_Function = "Duplicate values found in column";

            Window_Info shINFO = new Window_Info();
            shINFO.Show();

            //send info to main window
            EvnSQL_TriggerDuplicateCheck.Invoke();

        }


        /// <summary>
        /// Find all rows holding duplicate values in a column
        /// </summary>
        /// <param name="dTable">table to search</param>
        /// <param name="colName">column to check for duplicates</param>
        public void FindDuplicateRows(DataTable dTable, string colName)
        {
            // A new table is made on each call, so results from earlier checks are dropped.
            Class_References.tbl_Duplicates = new DataTable();
            Class_References.tbl_Duplicates.Columns.Add("Ref");
            Class_References.tbl_Duplicates.Columns.Add("Value");

            Hashtable hash = new Hashtable();
            Hashtable duplicateHash = new Hashtable();

            ArrayList duplicateList = new ArrayList();
            ArrayList allDuplicateRows = new ArrayList();

            //isolate each column value and the primary key
            //this gets duplicates !!!!
            foreach (DataRow drow in dTable.Rows)
            {
                // hash records every value already seen and duplicateHash records values already listed as
                // duplicates. Each duplicated value therefore adds exactly one row to
                // duplicateList, the row of its second occurrence.
                if (hash.Contains(drow[colName]))
                {
                    if (!duplicateHash.Contains(drow[colName]))
                    //no duplicate records wanted   
                    {
                        duplicateList.Add(drow);
                        duplicateHash.Add(drow[colName], string.Empty);
                    }
                }
                else
                {
                    hash.Add(drow[colName], string.Empty);
                }
            }

            //add multiple values of any duplicate record
            foreach (DataRow dRow in duplicateList)
            {
                // Second pass: for each duplicated value, collect every row that holds it, the
                // first occurrence included. For example, column values A, B, A, A give one entry
                // in duplicateList, then rows 1, 3 and 4 in allDuplicateRows, so InfoFound is 3.
                foreach (DataRow tableRow in dTable.Rows)
                {
                    // Values are compared as text here, while the hashtables above compare boxed
                    // values.
                    if (tableRow[colName].ToString() == dRow[colName].ToString())
                    {
                        allDuplicateRows.Add(tableRow);
                    }
                }
            }

            Class_References.InfoFound = allDuplicateRows.Count;


            //adds to datatable to have a format for display
            foreach (DataRow dRow in allDuplicateRows)
            {
                DataRow infoRow = Class_References.tbl_Duplicates.NewRow();
                // The Ref column shows the row's key, so every duplicate can be found in the grid;
                // it is blank for a table without one.
                infoRow[0] = dTable.Columns.IndexOf(Class_References.PK_TBL) < 0 ? "" : dRow[Class_References.PK_TBL].ToString();
                infoRow[1] = dRow[colName].ToString();
                Class_References.tbl_Duplicates.Rows.Add(infoRow);
            }


        }

        /// <summary>
        /// Find Missing Records (rows) from index col - must contain numbers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Datagrid1_CM_Missing(object sender, RoutedEventArgs e)
        {
            Class_References.tbl_Missing = new DataTable();
            Class_References.tbl_Missing.Columns.Add("Ref");
            Class_References.tbl_Missing.Columns.Add("Value");

            ArrayList missingList = new ArrayList();

            // both menu boxes must hold whole numbers
            int istartNo;
            int istopNo;
            if (!int.TryParse(txt_mnu_startNo.Text, out istartNo) || !int.TryParse(txt_mnu_stopNo.Text, out istopNo))
            {
                MessageBox.Show("Enter whole numbers in the from and to boxes", "Missing Records",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Console.WriteLine(txt_mnu_stopNo.Text);

            // The stop number is exclusive. For example, 1 to 5 checks the keys 1, 2, 3 and 4.
            // Each number scans the whole table again, so the work grows with range size times row
            // count.
            for (int i = istartNo; i < istopNo; i++)
            {
                // Key values are read as ints; a blank or non-numeric string key matches no number.
                bool exists = TBL_SQL.Select().ToList()
                .Exists(row => int.TryParse(Convert.ToString(row[Class_References.PK_TBL]), out int key) && key == i);
                if (!exists)
                {
                    missingList.Add(i);
                }
            }

            // toggle front window and close stragglers
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo.Invoke();
            }

            //add to table for Window_Info display
            int indx = 1;
            foreach (var item in missingList)
            {
                DataRow infoRow = Class_References.tbl_Missing.NewRow();
                // Ref here is just a running number starting at 1, unlike the duplicate list,
                // which shows keys.
                infoRow[0] = indx.ToString();
                infoRow[1] = item.ToString();
                Class_References.tbl_Missing.Rows.Add(infoRow);
                indx++;
            }

            Class_References.InfoFound = missingList.Count;
            Class_References.Window_Info_Function = " Missing records found in column";

            Window_Info shINFO = new Window_Info();
            shINFO.Show();

            //send info to main window
            EvnSQL_TriggerMissingCheck.Invoke();
        }

        // ****** column header code
        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            ///***** works to capture column header by clicking colum header
            DataGridColumnHeader dgch = sender as DataGridColumnHeader;
            if (dgch != null)
            {
                Console.WriteLine("click");

            }
        }


        /// <summary>
        /// controls display before right-click 
        /// </summary>
        private void Mouse_Over(object sender, MouseEventArgs e)
        {
            DataGridColumnHeader columnHeader = sender as DataGridColumnHeader;

            // The header text has doubled underscores, so they are undone to match the DataTable
            // column name used by the menu actions.
            String colName = columnHeader.Content.ToString().Replace("__", "_");
            Class_References.SelectedColname = colName;
        }


        private void Mouse_Leave(object sender, MouseEventArgs e)
        {
        }

        private void DataGrid1_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        #endregion

        #region "Hide Right-Click Menu for right on grid header or row"

        /// <summary>
        /// A right-click on a header turns the shared context menu into the column menu.
        /// Mouse_right_row reverses this, so each menu item's visibility depends on where the last
        /// right-click landed.
        /// </summary>
        private void Mouse_right_Header(object sender, MouseButtonEventArgs e)
        {
            //right-click on the grid header captures right-click menu so
            // can be used to hide mnu item if not wanted

            mnuCopyPate.Visibility = Visibility.Collapsed;
            mnuAdd.Visibility = Visibility.Collapsed;
            mnuCopy.Visibility = Visibility.Collapsed;
            mnuPaste.Visibility = Visibility.Collapsed;
            mnuRemove.Visibility = Visibility.Collapsed;

            s2.Visibility = Visibility.Collapsed;
            s3.Visibility = Visibility.Collapsed;

            // add column header text code here
            txt_mnu_CopyCol.Text = "Copy column " + Class_References.SelectedColname;
            txt_mnu_FindDup.Text = "Find duplicates in column " + Class_References.SelectedColname;
            txt_mnu_Paste.Text = "Paste " + Class_References.CopyCol_name + " in column " + Class_References.SelectedColname;
            txt_mnu_Missing.Text = "Find missing records in "+ Class_References.SelectedColname;

            //show column menu codes
            mnuColCopy.Visibility = Visibility.Visible;
            mnuColFindDuplicates.Visibility = Visibility.Visible;

            // Missing-number search only makes sense on the key column, so it is offered only
            // there.
            if (Class_References.SelectedColname == Class_References.PK_TBL)
            {
            mnuColmissing.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColmissing.Visibility = Visibility.Collapsed;
            }


            // Paste column is only shown after a column has been copied, because it needs
            // CopyCol_name.
            if (Class_References.Copy_Col)
            {
                mnuColPaste.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColPaste.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Restores the record items and hides the column items that Mouse_right_header may have
        /// shown.
        /// </summary>
        private void Mouse_right_row(object sender, MouseButtonEventArgs e)
        {
            // returns right-margin menu for contextmenu - used only for grid (not header)
            mnuCopyPate.Visibility = Visibility.Visible;
            mnuAdd.Visibility = Visibility.Visible;
            mnuCopy.Visibility = Visibility.Visible;
            mnuPaste.Visibility = Visibility.Visible;
            mnuRemove.Visibility = Visibility.Visible;

            s2.Visibility = Visibility.Visible;
            s3.Visibility = Visibility.Visible;


            //hide column menu codes
            mnuColCopy.Visibility = Visibility.Collapsed;
            mnuColmissing.Visibility = Visibility.Collapsed;
            mnuColFindDuplicates.Visibility = Visibility.Collapsed;
            mnuColPaste.Visibility = Visibility.Collapsed;

        }

        #endregion

        private void mnuBatchLoad_Click(object sender, RoutedEventArgs e)
        {
            Window_BatchLoad shBatch = new Window_BatchLoad();
            shBatch.Show();
        }



        //**************************
        //**************************
    }
}
