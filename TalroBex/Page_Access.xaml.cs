using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace TalroBex
{
    public partial class Page_Access : Page
    {
        // ACCESS table handles
        private OleDbConnection OLEConnection_ACCESS = new OleDbConnection();
        /// <summary>
        /// Filled by Load_Selected_Table and bound as the grid's source, so grid rows map one to
        /// one onto these rows while no sort or filter is applied.
        /// </summary>
        private DataTable TBL_ACCESS = new DataTable();
        private OleDbDataAdapter Adapter_ACCESS = new OleDbDataAdapter();
        /// <summary>
        /// Replaced on every table load; it has to exist while Adapter_ACCESS.Update runs so the
        /// adapter can build insert commands for new rows.
        /// </summary>
        private OleDbCommandBuilder Builder_ACCESS = new OleDbCommandBuilder();

        // MDB table handles
        private OleDbConnection OLEConnection_TEMP = new OleDbConnection();
        /// <summary>
        /// Nothing in this page reads or fills TBL_TEMP; only OLEConnection_TEMP is used, by
        /// GetIndexCols.
        /// </summary>
        private DataTable TBL_TEMP = new DataTable();
        private OleDbDataAdapter Adapter_TEMP = new OleDbDataAdapter();
        private OleDbCommandBuilder Builder_TEMP = new OleDbCommandBuilder();

        /// <summary>
        /// The row most recently created by Add_New_Record or Datagrid1_CM_AddPasteRecord.
        /// UpdateNewRow and the paste handlers write into it, so it is null until one of those has
        /// run.
        /// </summary>
        DataRow newRow;
        /// <summary>
        /// Set by a copy action; null until then, and the paste handlers then do nothing.
        /// </summary>
        DataRow sourceRow;

        int copyIntRow;

        /// <summary>
        /// Raised straight away, without a null check, so a subscriber must exist before Find_This
        /// reaches a hit.
        /// </summary>
        public static event EventHandler EvnAccess_TriggerFindNext;
        public static event EventHandler EvnAccess_TriggerHideNext;
        /// <summary>
        /// Also raised without a null check from selection, add and remove paths; it needs a
        /// subscriber before the first grid selection change.
        /// </summary>
        public static event EventHandler EvnAccess_TriggerAddrecordStatus;
        public static event EventHandler EvnAccess_TriggerDuplicateCheck;
        public static event EventHandler EvnAccess_TriggerMissingCheck;
        /// <summary>
        /// The only event here that is checked for null before it is raised.
        /// </summary>
        public static event EventHandler Evn_TriggerCloseInfo;

        /// <summary>
        /// Reused by both batch-load openers; each resets it to false before scanning the open
        /// windows.
        /// </summary>
        bool running = false;

        // *********************************************************************
        // class constructor
        // *********************************************************************
        public Page_Access()
        {
            // The static lists must exist before Find_This or GetIndexCols call Clear on them.
            InitializeComponent();
            Class_References.List_pkeys = new List<string>();
            Class_References.List_Indexes = new List<string>();

            // Both subscriptions are static events holding this instance, so every page
            // constructed adds another handler and stays reachable; Find_This answers only while
            // this page is loaded, i.e. shown in the main window.
            Window_Find.EvnAccess_TriggerFind += new EventHandler(Find_This);
            MainWindow.Event_SelectAccessDB += new EventHandler(Load_Tables);
            Class_References.Copy_Col = false;
        }
        // *********************************************************************
        // *********************************************************************
        // *********************************************************************


        private void Load_Tables()
        {
            // Tables are listed over a short-lived provider connection; the long-lived
            // OLEConnection_ACCESS is opened afterwards by open_Connection.
            var factory = System.Data.Common.DbProviderFactories.GetFactory("System.Data.OleDb");

            ListBox_Tables.Items.Clear();

            // load the access table list
            DataTable tables;
            using (var connection = factory.CreateConnection())
            {
                connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Class_References.Access_DB_Selected;
                // GetSchema "Tables" takes catalog, schema, name and type restrictions; filling
                // only index 3 with "Table" leaves out views and system tables.
                var restrictions = new string[4];
                restrictions[3] = "Table";
                connection.Open();
                tables = connection.GetSchema("Tables", restrictions);
                connection.Close();
            }

            // clear access table list
            Class_References.List_TBL = new List<string>();

            // load the list box
            foreach (DataRow row in tables.Rows)
            {
            
                    // Column 2 of the Tables schema is TABLE_NAME.
                    ListBox_Tables.Items.Add(row[2].ToString());

                    // load acccess tables into list References
                    Class_References.List_TBL.Add(row[2].ToString());
            }
            
            // open connection to the database
            open_Connection();

        } // end of Load_Tables()

        /// <summary>
        /// Reopens the shared connection on the chosen file. Every later fill, update, delete and
        /// schema lookup on this page depends on it being open.
        /// </summary>
        private void open_Connection()
        {
            // close connection if open
            if (OLEConnection_ACCESS.State == ConnectionState.Open)
            {
                OLEConnection_ACCESS.Close();
            }

            // Data Source is concatenated straight from the path, so a path containing ';' changes
            // the rest of the connection string.
            string selected_database = Class_References.Access_DB_Selected;

            // connect to access
            OLEConnection_ACCESS.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + selected_database + ";Persist Security Info=False";
            OLEConnection_ACCESS.Open();

            // clear grid
            DataGrid1.ItemsSource = null;
            // Items.Clear is only allowed after ItemsSource is nulled; in the other order WPF
            // throws because the items are bound.
            DataGrid1.Items.Clear();

        }  // end of open_Connection()

        /// <summary>
        /// When the list is cleared SelectedItem becomes null, and the early return stops a reload
        /// for no table.
        /// </summary>
        private void ListBox_Tables_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ListBox_Tables.SelectedItem == null) return;

            // Selected_TBL and Access_tbl_Selected are kept equal. Selected_TBL feeds the update,
            // delete and key lookups, and Access_tbl_Selected feeds the SELECT and the index
            // lookup.
            Class_References.Selected_TBL = null;
            // get the table name
            Class_References.Selected_TBL = ListBox_Tables.SelectedItem.ToString();
            Class_References.Access_tbl_Selected = ListBox_Tables.SelectedItem.ToString();

            // load table into datagrid
            Load_Selected_Table();

        } // end of ListBox_Tables_SelectionChanged

        /// <summary>
        /// Resets every per-cell reference before reloading, so stale key or column values from the
        /// previous table cannot reach UpdateCell.
        /// </summary>
        private void Load_Selected_Table()
        {
            // reset references
            Class_References.PK_TBL = null;
            Class_References.PK_Value = null;
            Class_References.SelectedRowint = null;
            Class_References.SelectedColname = null;
            Class_References.OldValue = null;
            Class_References.NewValue = null;

            if (ListBox_Tables.SelectedItem != null)
            {
                try
                {
                    this.Cursor = Cursors.Wait;

                    // reset table and columns
                    TBL_ACCESS.Clear();
                    // Columns must be cleared too, because Fill adds columns from the new schema
                    // and would otherwise mix them with the old table's.
                    TBL_ACCESS.Rows.Clear();
                    TBL_ACCESS.Columns.Clear();
                    DataGrid1.ItemsSource = null;
                    DataGrid1.Items.Clear();

                    // (re-)load table
                    Adapter_ACCESS = new OleDbDataAdapter("SELECT * FROM [" + Class_References.Access_tbl_Selected + "]", OLEConnection_ACCESS);
                    // The builder derives INSERT/UPDATE/DELETE from the SELECT and needs the table
                    // to have a primary key or unique column for updates and deletes. Brackets
                    // quote names with spaces.
                    Builder_ACCESS = new OleDbCommandBuilder(Adapter_ACCESS)
                    {
                        QuotePrefix = "[",
                        QuoteSuffix = "]"
                    };
                    // Any failure from here to the end of the try, including a bad table name, a
                    // closed connection or a column cast, ends in the message box below and the
                    // grid stays empty.
                    Adapter_ACCESS.Fill(TBL_ACCESS);

                    // link to datagrid
                    DataGrid1.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding { Source = TBL_ACCESS });

                    // get primary key
                    Class_References.PK_TBL = GetPK(Class_References.Selected_TBL);

                  // get columns of selected table

                    // clear the column list
                    Class_References.List_TBL = new List<string>();
                    // The new list is already empty, so this Clear has no effect. List_TBL, which
                    // held table names from Load_Tables, now holds column names.
                    Class_References.List_TBL.Clear();

                    // The foreach cast needs every generated column to be a DataGridBoundColumn; a
                    // template column would throw and be reported as a load error.
                    foreach ( DataGridBoundColumn col in DataGrid1.Columns)
                    {
                        // get selected col name and remove __
                        string colname = col.Header.ToString().Replace("__","_");

                        // load to the column list
                        Class_References.List_TBL.Add(colname);
                    }

                }

                catch (Exception ex)
                {
                    // The cursor reset below runs after both success and failure because it sits
                    // outside the try.
                    MessageBox.Show("Error in Database. System can not load table.  \n"+ex.Message,"Error",MessageBoxButton.OK,MessageBoxImage.Error);
                }
                this.Cursor = Cursors.Arrow;
            }
        }  // end of Load_Selected_Table()

        private void Datagrid1_CM_AddRecord(object sender, RoutedEventArgs e)
        {
            Add_New_Record();
        }  // end of Datagrid1_CM_AddRecord

        /// <summary>
        /// Adds an in-memory row with a placeholder key of -10000 and selects it. The row reaches
        /// the database only through UpdateNewRow or RowEditEnding.
        /// </summary>
        private void Add_New_Record()
        {
            Class_References.NewRecord = true;
            // Count before the Add is the row's index in the table; its grid index is read after the Add.
            int newIndex = TBL_ACCESS.Rows.Count;

            try
            {
                // add record
                newRow = TBL_ACCESS.NewRow();
                // PK_Type is set in CurrentCellChanged from the key column's type, so a cell
                // must have been visited first. With an empty PK_TBL the indexer throws and the
                // catch runs.
                if (Class_References.PK_Type == "String")
                {
                    // -10000 is a placeholder key. A second add before saving puts a second -10000
                    // in, and a unique key column rejects it inside TBL_ACCESS.Rows.Add.
                    newRow[Class_References.PK_TBL] = "-10000";
                }
                else
                {
                    newRow[Class_References.PK_TBL] = -10000;
                }

                TBL_ACCESS.Rows.Add(newRow);
                // where the row stands in the grid, which differs from the table once a header sorts it
                newIndex = DataGrid1.Items.IndexOf(TBL_ACCESS.DefaultView.Cast<DataRowView>().First(v => v.Row == newRow));
                DataGrid1.SelectedIndex = newIndex;

                DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
                // ContainerFromItem returns null until the row is realized, which the layout pass
                // after the scroll does.
                DataGrid1.UpdateLayout();
                var dataGridRow = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
                dataGridRow.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));

                // Runs only on success, so on a failed add the catch lists the index columns from
                // the previous GetIndexCols call, or none on the first try.
                GetIndexCols();

            }
            catch
            {
                // Every exception in the try is reported as a duplicate-index problem, whatever
                // its real cause.
                string indexcolname = "";
                foreach (string str in Class_References.List_Indexes)
                {
                    indexcolname = indexcolname + str + ",  ";
                }

                MessageBox.Show("Can not create new index number in columns \n" + indexcolname + "\nDuplicate must be removed before new record can be added",
                    "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Class_References.NewRecord = false;
                // the placeholder row leaves the grid again, as no new record is pending
                if (newRow.RowState == DataRowState.Added) TBL_ACCESS.Rows.Remove(newRow);
            }
 
        }  // end of Add_New_Record()

        /// <summary>
        /// Fills List_Indexes with the unique-index columns of the selected table, using a separate
        /// connection so the main one stays untouched.
        /// </summary>
        private void GetIndexCols()
        {
            // get indexes from access table
            Class_References.List_Indexes.Clear();

            string selected_database = Class_References.Access_DB_Selected;

            // open access database connection
            OLEConnection_TEMP.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + selected_database + ";Persist Security Info=False";
            // Opening an already open connection throws, so an exception before the Close below
            // leaves the next call failing here.
            OLEConnection_TEMP.Open();

            // Index restrictions are catalog, schema, index name, type and table name; only the
            // table name, at position 4, is set.
            DataTable index = OLEConnection_TEMP.GetOleDbSchemaTable(OleDbSchemaGuid.Indexes,
                    new object[] { null, null, null, null, Class_References.Access_tbl_Selected });// table name
            foreach (DataRow row in index.Rows)
            {
                // A row appears for each column of each index, so a column in several unique
                // indexes is listed more than once.
                if (row["UNIQUE"].ToString() == "True")
                {
                    Class_References.List_Indexes.Add(row["COLUMN_NAME"].ToString());
                }
            }
            OLEConnection_TEMP.Close();

        }  // end of GetIndexCols()

        /// <summary>
        /// Captures everything UpdateCell later needs: column name, display index, row index, old
        /// value, key value and the key and column type names.
        /// </summary>
        private void DataGrid1_CurrentCellChanged(object sender, EventArgs e)
        {

            DataGridCellInfo cell = DataGrid1.CurrentCell;
            DataGridColumn col = cell.Column;
            // The blank new-item row at the bottom holds no record yet, so it is passed over.
            if (col != null && cell.Item is DataRowView)
            {

                // get selected col name and remove __
                string colname = col.Header.ToString().Replace("__","_");

                // update references
                Class_References.SelectedColname = colname;
                // DisplayIndex equals the DataTable column index only while the user has not
                // reordered columns, so no cell is written by it.
                Class_References.SelectedColindex = col.DisplayIndex;
                Class_References.SelectedRowint = DataGrid1.Items.IndexOf(DataGrid1.CurrentItem).ToString();

                DataGridBoundColumn column = cell.Column as DataGridBoundColumn;

                // A detached element bound with the column's own binding reads the cell's current
                // value without needing a cell container.
                var element = new FrameworkElement();
                element.DataContext = cell.Item;
                System.Windows.Data.BindingOperations.SetBinding(element, TagProperty, column.Binding);
                if (element.Tag != null)
                {
                    Class_References.OldValue = element.Tag.ToString();
                }

                // get primary key with selected table; without a one-column key IndexOf gives -1
                // and no key value or type is read
                int int_pkCol = TBL_ACCESS.Columns.IndexOf(Class_References.PK_TBL);
                if (int_pkCol >= 0)
                {
                    Class_References.PK_Value = ((DataRowView)DataGrid1.Items[Convert.ToInt32(Class_References.SelectedRowint)]).Row.ItemArray[int_pkCol].ToString();

                    // update colname data types with selected table
                    Class_References.PK_Type = TBL_ACCESS.Columns[int_pkCol].DataType.Name;
                }
                Console.WriteLine("PK Type: " + Class_References.PK_Type);

                // Type names such as "String" or "Int32" drive the branches in UpdateCell,
                // Add_New_Record and Find_This.
                Class_References.SelectedColType = TBL_ACCESS.Columns[Class_References.SelectedColname].DataType.Name;

                Console.WriteLine("Col Type: " + Class_References.SelectedColType);

            }

        }  // end of DataGrid1_CurrentCellChanged()

        /// <summary>
        /// Skipped while a new record is pending, so the add-record status is not reset mid-entry.
        /// </summary>
        private void DataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // trigger to change "add record" button

            if (Class_References.NewRecord == false)
            {
                Class_References.NewUpdated = true;
                Class_References.RecordCount = TBL_ACCESS.Rows.Count;
                Console.WriteLine("selected changed");
                EvnAccess_TriggerAddrecordStatus();
            }

        } // end of DataGrid1_SelectionChanged()

      
        /// <summary>
        /// Each committed cell edit is written at once, either as a SQL UPDATE for an existing row
        /// or by filling the pending new row.
        /// </summary>
        private void DataGrid1_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            
            // A cancelled edit leaves NewValue null, and every write path skips on null or empty.
            Class_References.NewValue = null;

            if (e.EditAction == DataGridEditAction.Commit)
            {            

                DataGridBoundColumn col = e.Column as DataGridBoundColumn;

                if (col != null)
                {


                    // A text column gives a TextBox, a Yes/No column a CheckBox.
                    TextBox el = e.EditingElement as TextBox;

                    Class_References.NewValue = el != null ? el.Text : Convert.ToString(((CheckBox)e.EditingElement).IsChecked);
                    // the edited column, whichever header the mouse has crossed since the cell was entered
                    Class_References.SelectedColname = col.Header.ToString().Replace("__", "_");
                }
            }
            

            // A row typed into the grid's blank new-item row is not in the file yet and has no key
            // to update by; RowEditEnding inserts it.
            if ((e.Row.Item as DataRowView)?.IsNew == true) return;

            // Only an edit of the pending new row fills that row; any other row is updated by its key.
            if (!Class_References.NewRecord || (e.Row.Item as DataRowView)?.Row != newRow)
            {
                UpdateCell();
            }
            else
            {
                UpdateNewRow();
            }


        }  // end of DataGrid1_CellEditEnding()

        /// <summary>
        /// Builds one of four UPDATE forms by key and column type. An empty entry is never written,
        /// so a cell cannot be cleared here.
        /// </summary>
        private void UpdateCell()
        {
            Console.WriteLine(OLEConnection_ACCESS.State.ToString());
            // update access
            OleDbCommand c = new OleDbCommand();
            try
            {
                if (Class_References.PK_Type == "String")
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            c.Connection = OLEConnection_ACCESS;
                            c.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ? where [" + Class_References.PK_TBL + "] = ?";
                            c.Parameters.AddWithValue("@newValue", Class_References.NewValue);
                            c.Parameters.AddWithValue("@pkValue", Class_References.PK_Value ?? string.Empty);
                            c.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            // The entry is converted to the column's own type (number, date, Yes/No)
                            // as the grid shows it, and sent as a parameter like the key.
                            object typedValue = Convert.ChangeType(Class_References.NewValue, TBL_ACCESS.Columns[Class_References.SelectedColname].DataType, CultureInfo.InvariantCulture);
                            c.Connection = OLEConnection_ACCESS;
                            c.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ? where [" + Class_References.PK_TBL + "] = ?";
                            c.Parameters.AddWithValue("@newValue", typedValue);
                            c.Parameters.AddWithValue("@pkValue", Class_References.PK_Value ?? string.Empty);
                            c.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    if (Class_References.SelectedColType == "String")
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            // A non-numeric key value throws FormatException, and a blank one
                            // gives 0 and matches the wrong row or none.
                            int pkval = Convert.ToInt32(Class_References.PK_Value);
                            c.Connection = OLEConnection_ACCESS;
                            c.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ? where [" + Class_References.PK_TBL + "] = " + pkval + "";
                            c.Parameters.AddWithValue("@newValue", Class_References.NewValue);
                            c.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(Class_References.NewValue))
                        {
                            int pkval = Convert.ToInt32(Class_References.PK_Value);
                            object typedValue = Convert.ChangeType(Class_References.NewValue, TBL_ACCESS.Columns[Class_References.SelectedColname].DataType, CultureInfo.InvariantCulture);
                            c.Connection = OLEConnection_ACCESS;
                            // The key has passed through int conversion, so only digits and a sign
                            // reach the SQL text; the value is a parameter.
                            c.CommandText = "UPDATE [" + Class_References.Selected_TBL + "] SET [" + Class_References.SelectedColname + "] = ? where [" + Class_References.PK_TBL + "] = " + pkval + "";
                            c.Parameters.AddWithValue("@newValue", typedValue);
                            c.ExecuteNonQuery();
                        }
                    }

                }

            }

            catch (Exception ex)
            {
                MessageBox.Show("Errorxxx " + ex.Message);
            }
        }  // end of UpdateCell()

        /// <summary>
        /// Puts the edited value into the pending row and pushes it with the adapter; success ends
        /// new-record mode.
        /// </summary>
        private void UpdateNewRow()
        {

           if (!string.IsNullOrEmpty(Class_References.NewValue))
            {
                // update new row
                try
                {
                    // Indexed by the edited column's name, so reordered columns still get their own value.
                    newRow[Class_References.SelectedColname] = Class_References.NewValue;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }
            try
            {
                // The first Update inserts the row with the placeholder key, so only one unsaved
                // new row can be pending at a time.
                Adapter_ACCESS.Update(TBL_ACCESS);

                Class_References.NewRecord = false;
                Class_References.RecordCount = TBL_ACCESS.Rows.Count;
                EvnAccess_TriggerAddrecordStatus();
            }
            catch
            {
                // NewRecord is still set, so the status bar says the record is not updated yet
                EvnAccess_TriggerAddrecordStatus();
            }

        }  // end of UpdateNewRow()

        /// <summary>
        /// Once the grid has committed the row, rows already written by UpdateCell are accepted; a
        /// new row not yet in the file stays added, so Update inserts it, and a failed insert is
        /// reported.
        /// </summary>
        private void DataGrid1_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // update access when new record added; the grid commits the row after this event
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (DataRow row in TBL_ACCESS.Select(null, null, DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted)) row.AcceptChanges();
                try
                {
                    Adapter_ACCESS.Update(TBL_ACCESS);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("The new record was not saved\n" + ex.Message, "Record Add Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }));
            Class_References.NewRecord = false;

        }  // end of DataGrid1_RowEditEnding()

        /// <summary>
        /// Returns the primary-key column, or an empty string when there is none or the key has
        /// several columns, which the one-column WHERE clauses of this page can't address.
        /// </summary>
        private string GetPK(string table)
        {
            var cn = OLEConnection_ACCESS;
            if (cn != null)
            {
                // Primary_Keys restrictions are catalog, schema and table name.
                var tbl = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[] { null, null, table });
                if (tbl.Rows.Count == 1)
                {
                    return tbl.Rows[0]["COLUMN_NAME"].ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// WPF headers treat a single underscore as an access-key marker and hide it; doubling
        /// shows it literally. Every reader of Header reverses this with Replace("__","_").
        /// </summary>
        private void DataGrid1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // remove clash with xaml textbinding "_"
            string colname = e.Column.Header.ToString();
            
             e.Column.Header = colname.Replace("_", "__");
          
        }

        private void Datagrid1_CM_Find(object sender, RoutedEventArgs e)
        {
            Window_Find findWindow = new Window_Find();
            findWindow.Show();
        }

        private void Datagrid1_CM_RemoveRecord(object sender, RoutedEventArgs e)
        {
            Remove_Record();
            
        }

        /// <summary>
        /// An empty PK_Value, or a row still only added (its key the placeholder), means the row was
        /// never saved, so it is dropped only from the grid. Otherwise it is deleted in the database
        /// first and then removed from the view.
        /// </summary>
        private void Remove_Record()
        {
            // nothing to remove while no record (or only the blank new-item row) is selected
            if (!(DataGrid1.SelectedItem is DataRowView)) return;

            if (string.IsNullOrEmpty(Class_References.PK_Value) || ((DataRowView)DataGrid1.SelectedItem).Row.RowState == DataRowState.Added)
            {
                // record not updatated, remove manually
                int index = DataGrid1.SelectedIndex;
                DataGrid1.SelectedItem = DataGrid1.Items[index];
                DataRowView rowv = (DataRowView)DataGrid1.SelectedItem;
                rowv.Delete();

                if (Class_References.NewRecord)
                {
                    Class_References.NewRecord = false;
                }

                Class_References.RecordCount = TBL_ACCESS.Rows.Count;
                EvnAccess_TriggerAddrecordStatus();

            }
            else
            {
                // delete from access
                try
                {
                    // the key goes in as a parameter of the key column's own type, text or number
                    object pkValue = Convert.ChangeType(Class_References.PK_Value, TBL_ACCESS.Columns[Class_References.PK_TBL].DataType);

                    OleDbCommand c = new OleDbCommand();

                    c.Connection = OLEConnection_ACCESS;
                    c.CommandText = "DELETE FROM [" + Class_References.Selected_TBL + "] WHERE [" + Class_References.PK_TBL + "] = ?";
                    c.Parameters.AddWithValue("@pkValue", pkValue);

                    c.ExecuteNonQuery();

                    // remove from datagrid; a new record not saved yet stays added, so Update inserts it
                    foreach (DataRow row in TBL_ACCESS.Select(null, null, DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted)) row.AcceptChanges();
                    Adapter_ACCESS.Update(TBL_ACCESS);

                    int index = DataGrid1.SelectedIndex;
                    DataGrid1.SelectedItem = DataGrid1.Items[index];
                    DataRowView rowv = (DataRowView)DataGrid1.SelectedItem;
                    rowv.Delete();
                    // the record is gone from the file, so its row leaves the table too
                    rowv.Row.AcceptChanges();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Record could not be removed\n" + ex.Message, "Remove Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }  // end of Remove_Record()

        /// <summary>
        /// The first call builds the list of matching keys; later calls with Find_complete set move
        /// to the next one. Each hit selects its row and focuses the cell in the searched column.
        /// </summary>
        private void Find_This()
        {
            // only the page shown in the main window answers
            if (!IsLoaded) return;

            // set selecion mode
            DataGrid1.SelectionMode = DataGridSelectionMode.Single;

            // get selected column name from Class_References
            foreach (DataGridColumn col in this.DataGrid1.Columns)
            {
                string colname = col.Header.ToString().Replace("__", "_");
                if (colname == Class_References.SelectedColname)
                {
                    // col_index keeps its old value when no header matches, and is also used by
                    // the add-record scroll. It indexes DataGrid1.Columns, whose order stays when
                    // the user drags columns around.
                    Class_References.col_index = DataGrid1.Columns.IndexOf(col);
                }
            }
            // build datatable list

            if (!Class_References.Find_complete)
            {
                // reset values
                Class_References.Found_ListCount = 0;
                Class_References.Find_Total = 0;

                // hits are found again in the grid by their key, so a table needs one to be searched
                if (TBL_ACCESS.Columns.IndexOf(Class_References.PK_TBL) < 0)
                {
                    MessageBox.Show("This table has no single-column primary key, so found records can not be shown", "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // get column type
                Type t_Col = TBL_ACCESS.Columns[Class_References.SelectedColname].DataType;

                // if column is numeric return rows found in search in list
                DataRow[] drsubset;
                if (t_Col == typeof(System.Int32))
                {
                    bool inputIsNumber;
                    int number;
                    inputIsNumber = Int32.TryParse(Class_References.Find_this, out number);

                    if (inputIsNumber)
                    {
                        // TryParse only checks the input. The raw text is what goes into the
                        // filter, so " 5" and "+5" get through as typed.
                        drsubset = TBL_ACCESS.Select("[" + Class_References.SelectedColname + "] = " + Class_References.Find_this);
                    }

                    else
                    {
                        MessageBox.Show("Value to search for must be numeric for this column", "Search Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
                else
                {
                    // Quotes are doubled for the filter syntax, and the column is compared as text,
                    // so number and date columns can be searched too. % and * act as wildcards.
                    drsubset = TBL_ACCESS.Select("Convert([" + Class_References.SelectedColname + "], 'System.String') like '%" + Class_References.Find_this.Replace("'", "''") + "%'");
                }


                Class_References.Find_Total = drsubset.Length;

                // clear listys
                Class_References.List_pkeys.Clear();

                // load keys into list
                foreach (DataRow row in drsubset)
                {
                    Class_References.List_pkeys.Add(row[Class_References.PK_TBL].ToString());
                }

                // check if anything was found
                if (Class_References.Find_Total > 0)
                {
                    Class_References.Find_complete = true;
                    Class_References.Found_ListCount = 0;

                    EvnAccess_TriggerFindNext();

                }
                else
                {
                    MessageBox.Show("Microsoft Access Database\nNo data was found for this search", "Find Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // *************************************************************************************
            //  FIND NEXT click

            else
            {
                // With Found_ListCount at Find_Total - 1 this still passes and steps to
                // Find_Total, past the end of List_pkeys. The reset at the end of the method
                // normally runs first.
                if (Class_References.Found_ListCount - 1 < Class_References.Find_Total)
                {
                    Class_References.Found_ListCount++;

                
                }

                else
                {

                    MessageBox.Show("complete");

                    // clear list
                    Class_References.List_pkeys.Clear();
                    Class_References.Find_complete = false;
                    EvnAccess_TriggerHideNext();

                    return;
                }
            }
            //    *************************************************************************************

            // get new found row index
            int dgIndex = 0;
            // The key is compared row by row, so each step costs one pass over the grid.
            foreach (DataRowView drv in DataGrid1.Items)
            {
                if (Class_References.PK_Type == "String")
                {
                    if (Convert.ToString(drv.Row[Class_References.PK_TBL]) == Class_References.List_pkeys[Class_References.Found_ListCount])
                    {
                        DataGrid1.SelectedItem = drv.Row;
                        break;

                    }
                }
                else
                {
                    if (Convert.ToInt32(drv.Row[Class_References.PK_TBL]) == Convert.ToInt32(Class_References.List_pkeys[Class_References.Found_ListCount]))
                    {
                         DataGrid1.SelectedItem = drv.Row;
                        break;
                    }
                }
                
                dgIndex++;
            }
            // Overrides the selection made in the loop. If no row matched, dgIndex equals the item
            // count and the indexer throws.
            DataGrid1.SelectedItem = DataGrid1.Items[dgIndex];

            // set focus on new row
            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
            // the layout pass realizes the scrolled-to row, so its container and cell exist below
            DataGrid1.UpdateLayout();

            // set current cell
            DataGrid1.CurrentCell = new DataGridCellInfo(DataGrid1.Items[dgIndex], DataGrid1.Columns[Class_References.col_index]);
           
            // find selected row
            DataGridRow rowSelected = DataGrid1.ItemContainerGenerator.ContainerFromIndex(DataGrid1.SelectedIndex) as DataGridRow;
            // GetCellContent needs the realized row from the layout pass above.
            DataGridCell Cell = DataGrid1.Columns[Class_References.col_index].GetCellContent(rowSelected).Parent as DataGridCell;
            Cell.Focus();
            
           

            // clear if no more hits
            if (Class_References.Find_Total <= Class_References.Found_ListCount + 1)
            {
                // clear list
                Class_References.List_pkeys.Clear();
                Class_References.Find_complete = false;
                EvnAccess_TriggerHideNext();
            }

        }  // end of Find_This()

        /// <summary>
        /// Records the row to paste from: the selected grid row's own record, so a sorted view
        /// copies the row that is shown; null when no record is selected.
        /// </summary>
        private void Datagrid1_CM_CopyRecord(object sender, RoutedEventArgs e)
        {
            copyIntRow = DataGrid1.SelectedIndex;
            sourceRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
        }

        /// <summary>
        /// Pastes into the last row made by an add; before an add and a copy there is nothing to
        /// paste. Clone is shallow, so reference values are shared.
        /// </summary>
        private void Datagrid1_CM_PasteRecord(object sender, RoutedEventArgs e)
        {
            if (newRow == null || sourceRow == null) return;


            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
        }

        private void DataGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // IsKeyDown reads the live Ctrl state, so Ctrl+N from the left or right Ctrl key
            // starts a new record.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) && e.Key == Key.N) ||
    (Keyboard.IsKeyDown(Key.RightCtrl) && e.Key == Key.N))
            {
                Add_New_Record();
            }
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            copyIntRow = DataGrid1.SelectedIndex;
            sourceRow = (DataGrid1.SelectedItem as DataRowView)?.Row;
        }

        private void PasteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (newRow == null || sourceRow == null) return;


            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
        }

        private void DeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Remove_Record();
        }

        private void FindCommand(object sender, ExecutedRoutedEventArgs e)
        {
           Window_Find findWindow = new Window_Find();
            findWindow.Show();
        }

        /// <summary>
        /// No binding in the XAML points to this handler.
        /// </summary>
        private void AddCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Console.WriteLine("add");
        }

        /// <summary>
        /// Copies the selected row into a new one with the -10000 placeholder key. The grid's other
        /// columns keep the source row's values, so unique columns can clash.
        /// </summary>
        private void Datagrid1_CM_AddPasteRecord(object sender, RoutedEventArgs e)
        {
            // a record must be selected to copy from
            if (!(DataGrid1.SelectedItem is DataRowView)) return;

            // add record
            int newIndex = TBL_ACCESS.Rows.Count;
            Class_References.NewRecord = true;

            // grab source row values
            copyIntRow = DataGrid1.SelectedIndex;
            sourceRow = ((DataRowView)DataGrid1.SelectedItem).Row;

            newRow = TBL_ACCESS.NewRow();
            // ItemArray is assigned before the key is changed, so at no point are there two rows
            // with the same real key in the table.
            newRow.ItemArray = sourceRow.ItemArray.Clone() as object[];
            if (Class_References.PK_Type == "String")
            {
                newRow[Class_References.PK_TBL] = "-10000";
            }
            else
            {
                newRow[Class_References.PK_TBL] = -10000;
            }

            // Unlike Add_New_Record, nothing here catches, so a constraint violation ends as an
            // unhandled exception.
            TBL_ACCESS.Rows.Add(newRow);
            // where the row stands in the grid, which differs from the table once a header sorts it
            newIndex = DataGrid1.Items.IndexOf(TBL_ACCESS.DefaultView.Cast<DataRowView>().First(v => v.Row == newRow));
            DataGrid1.SelectedIndex = newIndex;

            DataGrid1.ScrollIntoView(DataGrid1.Items[DataGrid1.SelectedIndex], DataGrid1.Columns[Class_References.col_index]);
            // the layout pass realizes the scrolled-to row, so its container exists below
            DataGrid1.UpdateLayout();
            var dataGridRow = (DataGridRow)DataGrid1.ItemContainerGenerator.ContainerFromItem(DataGrid1.Items[DataGrid1.SelectedIndex]);
            dataGridRow.MoveFocus(new System.Windows.Input.TraversalRequest(FocusNavigationDirection.Next));


            EvnAccess_TriggerAddrecordStatus();
        }

        private void Datagrid1_CM_CopyCol(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(Class_References.SelectedColname);
            
            Class_References.CopyCol_name = Class_References.SelectedColname;

            Class_References.Copy_Col = true;
        }

        /// <summary>
        /// Runs one set-based UPDATE copying the remembered column into the selected column in
        /// every row, then reloads the table from the file.
        /// </summary>
        private void Datagrid1_CM_PasteCol(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;

               // update access
              OleDbCommand c = new OleDbCommand();
              c.Connection = OLEConnection_ACCESS;
              // Names are bracketed for spaces; the column name comes from the header hovered last,
              // so it is the target column.
              c.CommandText = "update [" + Class_References.Selected_TBL + "] set [" + Class_References.SelectedColname + "] = [" + Class_References.CopyCol_name + "]";
              c.ExecuteNonQuery();

                Class_References.Copy_Col = false;

                // The SQL already changed the file, and the reload below refreshes the grid; this
                // pair sends nothing.
                TBL_ACCESS.AcceptChanges();
                Adapter_ACCESS.Update(TBL_ACCESS);

                // reload table

                Load_Selected_Table();

                this.Cursor = Cursors.Arrow;
            }
            catch
            {
                MessageBox.Show("Paste Error\nColumn types might not be the same!","Paste Error",MessageBoxButton.OK,MessageBoxImage.Error);
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Refreshes tbl_Duplicates from the hovered column, closes any open info window, opens a
        /// new one and then raises the event so that window can fill itself.
        /// </summary>
        private void Datagrid1_CM_FindDuplicates(object sender, RoutedEventArgs e)
        {
            // find duplicates in selected column

            // find the index of selected column
            FindDuplicateRows(TBL_ACCESS, Class_References.SelectedColname);
            
            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo();
            }

            // show found rows in window_info
            Class_References.Window_Info_Function = "Duplicate values found in column";
            Window_Info winInfo = new Window_Info();
            winInfo.Show();
            EvnAccess_TriggerDuplicateCheck();
        }

        /// <summary>
        /// Lists every row whose value in colName occurs more than once, with its key in "Ref".
        /// Example: values A,B,A,C,A give one entry in dupRows for A and three rows in the output.
        /// </summary>
        public void FindDuplicateRows(DataTable dTable, string colName)
        {

            Class_References.tbl_Duplicates = new DataTable();
            Class_References.tbl_Duplicates.Columns.Add("Ref");
            Class_References.tbl_Duplicates.Columns.Add("Value");

            Hashtable hTable = new Hashtable();
            Hashtable duplicateHash = new Hashtable();
            List<DataRow> dupRows = new List<DataRow>();
            List<DataRow> allDupRows = new List<DataRow>();
            foreach (DataRow dRow in dTable.Rows)
            {
                // Hashtable compares boxed values by Equals. DBNull is a singleton, so empty cells
                // count as duplicates of each other, while 1 as Int16 and 1 as Int32 stay apart.
                if (hTable.Contains(dRow[colName]))
                {
                    if (!duplicateHash.Contains(dRow[colName]))
                    {
                        //if we have not already added this to our list of duplicates
                        dupRows.Add(dRow);
                        duplicateHash.Add(dRow[colName], string.Empty);
                    }
                }
                else
                {
                    hTable.Add(dRow[colName], string.Empty);
                }
            }
            
            foreach (DataRow drow in dupRows)
            {
                foreach (DataRow DBrow in dTable.Rows)
                {
                    // This second pass compares by ToString, so it can also take in rows whose
                    // values differ in type but print alike.
                    if (DBrow[colName].ToString() == drow[colName].ToString())
                    {
                        allDupRows.Add(DBrow);
                    }
                }
            }
            Class_References.InfoFound = allDupRows.Count();

            foreach (DataRow dr in allDupRows)
            {

                DataRow infoRow = Class_References.tbl_Duplicates.NewRow();
                // "Ref" holds the primary-key value as text, blank for a table without one.
                infoRow[0] = dTable.Columns.IndexOf(Class_References.PK_TBL) < 0 ? "" : dr[Class_References.PK_TBL].ToString();
                infoRow[1] = dr[colName].ToString();
                Class_References.tbl_Duplicates.Rows.Add(infoRow);
            }
        }
          
        /// <summary>
        /// Lists the whole numbers in [start, end) that no row's key equals. Example: from 1 to 5
        /// with keys 1,2,4 gives 3 only, because 5 is not checked.
        /// </summary>
        private void Datagrid1_CM_Missing(object sender, RoutedEventArgs e)
        {
            Class_References.tbl_Missing = new DataTable();
            Class_References.tbl_Missing.Columns.Add("Ref");
            Class_References.tbl_Missing.Columns.Add("Value");

            // find missing records in column
            List<int> missingNumbers = new List<int>();

            int start;
            int end;
            // both boxes must hold whole numbers
            if (!int.TryParse(txt_mnu_startNo.Text, out start) || !int.TryParse(txt_mnu_stopNo.Text, out end))
            {
                MessageBox.Show("Enter whole numbers in the from and to boxes", "Missing Records", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            Console.WriteLine(txt_mnu_stopNo.Text);

            for (int i = start; i < end; i++)
            {
                // Rebuilds the row list for each number, so the cost is range size times row
                // count. A blank or non-numeric key matches no number.
                bool isInList = TBL_ACCESS.Select().ToList().Exists(row => int.TryParse(Convert.ToString(row[Class_References.PK_TBL]), out int key) && key == i);
                if (isInList == false)
                {
                    missingNumbers.Add(i);
                }
            }

            if (Evn_TriggerCloseInfo != null)
            {
                Evn_TriggerCloseInfo();
            }

            // add found rows
            int refCounter = 1;
            foreach (var missnum in missingNumbers)
            {
                DataRow infoRow = Class_References.tbl_Missing.NewRow();
               
                    
                // "Ref" is just a running number from 1, while "Value" is the missing key.
                infoRow[0] = refCounter.ToString();
                infoRow[1] = missnum.ToString();
                
                Class_References.tbl_Missing.Rows.Add(infoRow);
                refCounter++;
            }

            Class_References.InfoFound = missingNumbers.Count;

            // show found rows in window_info
            Class_References.Window_Info_Function = " Missing records found in column";
            Window_Info winInfo = new Window_Info();
            winInfo.Show();
            EvnAccess_TriggerMissingCheck();

        } // end of Datagrid1_CM_Missing()

        #region headers and rows context menu events

        // header click
        private void columnHeader_Click(object sender, RoutedEventArgs e)
        {
            DataGridColumnHeader header = sender as DataGridColumnHeader;
            if (header != null)
            {
                Console.WriteLine("click");
            }

        }

        /// <summary>
        /// Hovering, not clicking, picks the column that Copy, Paste, Find, Duplicates and Missing
        /// act on. Any header the mouse crosses becomes the selection.
        /// </summary>
        private void Mouse_Over(object sender, System.Windows.Input.MouseEventArgs e)
        {
            DataGridColumnHeader header = sender as DataGridColumnHeader;
            // header.Content is null on the filler header past the last column, so this line
            // throws when that header is hovered.
            string headerName = header.Content.ToString().Replace("__","_");
            Class_References.SelectedColname = headerName;
        }

        private void Mouse_Leave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }


        private void DataGrid1_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }

       // catches right mouse click on header

        private void Mouse_right_Header(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
            // hide add new record and remove record
            mnuCopyPate.Visibility = Visibility.Collapsed;
            mnuAdd.Visibility = Visibility.Collapsed;
            mnuCopy.Visibility = Visibility.Collapsed;
            mnuPaste.Visibility = Visibility.Collapsed;
            mnuRemove.Visibility = Visibility.Collapsed;

            s2.Visibility = Visibility.Collapsed;
            s3.Visibility = Visibility.Collapsed;

            // show column copy version
            txt_mnu_CopyCol.Text = "Copy column " + Class_References.SelectedColname;
            txt_mnu_FindDup.Text = "Find duplicates in column " + Class_References.SelectedColname;
            txt_mnu_Paste.Text = "Paste " + Class_References.CopyCol_name + " in column " + Class_References.SelectedColname;
            txt_mnu_Missing.Text = "Find missing records in " + Class_References.SelectedColname;
            mnuColCopy.Visibility = Visibility.Visible;
            mnuColFindDuplicates.Visibility = Visibility.Visible;
            // Missing-record search is offered only on the key column, since Datagrid1_CM_Missing
            // always checks the key.
            if (Class_References.SelectedColname == Class_References.PK_TBL)
            {
                mnuColmissing.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColmissing.Visibility = Visibility.Collapsed;
            }


            if (Class_References.Copy_Col)
            {
                mnuColPaste.Visibility = Visibility.Visible;
            }
            else
            {
                mnuColPaste.Visibility = Visibility.Collapsed;
            }

        }

        // catches right mouse click on datagrid rows
        private void Mouse_right_row(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // copy/paste record
            mnuCopyPate.Visibility = Visibility.Visible;

            // add record
            mnuAdd.Visibility = Visibility.Visible;

            // copy/paste row
            mnuCopy.Visibility = Visibility.Visible;
            mnuPaste.Visibility = Visibility.Visible;

            // remove record
            mnuRemove.Visibility = Visibility.Visible;
           
            // separators
            s2.Visibility = Visibility.Visible;
            s3.Visibility = Visibility.Visible;
            
            // hide copy Find Duplicates
            mnuColCopy.Visibility = Visibility.Collapsed;
            mnuColmissing.Visibility = Visibility.Collapsed;
            mnuColFindDuplicates.Visibility = Visibility.Collapsed;
            mnuColPaste.Visibility = Visibility.Collapsed;
        }

        #endregion
        //*******************************************************

        private void mnuBatchLoad_Click(object sender, RoutedEventArgs e)
        {
            running = false;
            // only open if not already running
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Name == "WindowBatchLoad")
                {
                    running = true;
                }
            }
            if (!running)
            {
                Window_BatchLoad wBatch = new Window_BatchLoad();
                wBatch.Show();
            }

        } 

        /// <summary>
        /// Same single-instance rule as mnuBatchLoad_Click.
        /// </summary>
        private void ListBox_Tables_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            running = false;
            // only open if not already running
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Name == "WindowBatchLoad")
                {
                    running = true;
                }
            }
            if (!running)
            {
                Window_BatchLoad wBatch = new Window_BatchLoad();
                wBatch.Show();
            }
        }
    }
}
