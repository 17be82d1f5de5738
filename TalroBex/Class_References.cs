using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Data;  
using System.Linq;

namespace TalroBex
{
    /// <summary>
    /// Only MyProperty notifies bindings; every static member below is one value shared by all
    /// instances and by the whole application.
    /// </summary>
    public class Class_References : INotifyPropertyChanged

    { 
        public string myVar;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// Writing myVar directly changes the value without any notification.
        /// </summary>
        public string MyProperty
        {
            get
            {
                return myVar;
            }
            set
            {
                myVar = value;
                OnPropertyChanged("MyProperty");
            }
        }

        #region Statics
        /// <summary>
        /// Static auto-properties raise no change notification, so a binding to one of them does
        /// not refresh when it is reassigned.
        /// </summary>
        public static string DBType { get; set; }
        public static string SQL_InstanceName { get; set; }
        public static string SQL_Username { get; set; }
        public static string SQL_Password { get; set; }
        public static string Access_DB_Selected { get; set; }
        public static string Access_tbl_Selected { get; set; }
        /// <summary>
        /// This is an instance property, unlike its neighbours, so each instance keeps its own
        /// flag, which starts as false.
        /// </summary>
        public bool AutoOpenAccessFile { get; set; }

        public static string PK_TBL { get; set; }       // the PK Table we are in
        public static string PK_Value { get; set; }     // the PK Value retrieved from the selected Row
        public static string PK_Type { get; set; }      // the type the SQL pk is associated with

        public static string SelectedRowint { get; set; }
        public static string SelectedColname { get; set; }  // the col NAME for the col being edited (could also be Table.col if not From it's main table)
        public static string SelectedColType { get; set; }  // the type this column has been defined
        public static int SelectedColindex { get; set; }     // what position in the table this col is 
        public static string OldValue { get; set; }         // the cell value retrieved before editing
        public static string NewValue { get; set; }         // the cell value as it is being changed

        public static string Selected_DB { get; set; }      // SQL Database

        public static string Selected_TBL { get; set; }      // TABLES IN SQL DATABSE
        /// <summary>
        /// The list properties start as null until something assigns a list, so Add or Count on
        /// them before that throws.
        /// </summary>
        public static List<string> List_TBL { get; set; }    // TABLES IN SQL DATABSE


        // Assume these belong to @TABLE
        public static string Find_this { get; set; }
        public static int col_index { get; set; }           // what position in the table this col is

        public static bool Find_Active { get; set; }        // have we searched for this already
        public static bool Find_next { get; set; }          // we done finding a result but need it's count
        public static bool Find_complete { get; set; }      // we have all the results we need get the count now
        public static int Find_Total { get; set; }          // how we many results in total

        public static int Found_PkeyNo { get; set; }        // what position in the table list pkey is
        public static List<string> List_pkeys { get; set; } // the pkeys found when searching for something
        public static int Found_ListCount { get; set; }     // how many results can we navigate (total)
        
        public static List<string> List_Indexes { get; set; } // total list of found.pkey(s)

        public static bool NewRecord { get; set; }          // have just added a record
        public static bool NewUpdated { get; set; }         // have just added a cell

        // Generic
        public static int RecordCount { get; set; }         // generic changeable variable to indicate size/status etc 

        #endregion

        #region Function (Copy & Paste
        public static bool Copy_Col { get; set; }                   // Copying Column
        public static string CopyCol_name { get; set; }             // Copy this column name

        #endregion



        /// <summary>
        /// These start as null and are shared, so a table assigned by one window is the same object
        /// another window sees.
        /// </summary>
        public static System.Data.DataTable tbl_Duplicates { get; set; }
        public static System.Data.DataTable tbl_Missing { get; set; }
        public static System.Data.DataColumn col_Duplicates { get; set; }

        #region Window - Information (Check repeats of selected column)
        public static string Window_Info_Function { get; set; }
        public static int InfoFound { get; set; }                       // used in additional window
        public static bool UpdateChk { get; set; }
        #endregion

        #region Swap Data
        public static bool AutoRun { get; set; }                        // Autorun batch file

        public static string Name_SearchCol { get; set; }               // what column to search for
        public static string Name_ReplaceCol { get; set; }              // what column to update
        public static string Value_Replace { get; set; }                // Value to update
        public static string Value_Search { get; set; }                 // Value to search
        #endregion

        #region Swap Row Positions
        public static string Ref_start { get; set; }                    // Reference for 1st row/Pkey
        public static string Ref_stop { get; set; }                     // Reference for 2nd row/Pkey
        #endregion

        #region Batch File
        public static string BatchFile_Name { get; set; }               // the filename we intend to update or create
        #endregion

        /// <summary>
        /// This is null while nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called with no argument, the compiler passes the calling member's name. The
        /// null-conditional invoke makes this a no-op without subscribers. Otherwise, handlers run
        /// synchronously on the caller's thread.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
