/*
 * Edits the settings of one batch load file. The window opens prefilled from the shared
 * Class_References values. Saving copies the fields back into Class_References and writes them as
 * eight lines to <name>.blf in the program folder.
 */
using System;
using System.IO;
using System.Windows;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for Window_BatchLoad.xaml
    /// Creates or updates a batch load file (.blf) in the program's folder; Auto Run applies every
    /// such file at start.
    /// </summary>
    public partial class Window_BatchLoad : Window
    {
        public Window_BatchLoad()
        {
            InitializeComponent();

            //The column lists hold the loaded table's column names.
            cmb_SearchCol.ItemsSource = Class_References.List_TBL;
            // Both combo boxes share the same list instance, so they always offer the same
            // choices.
            cmb_ReplaceCol.ItemsSource = Class_References.List_TBL;

            txt_FileName.Text = Class_References.BatchFile_Name;
            txt_Database.Text = Class_References.Access_DB_Selected;
            txt_Table.Text = Class_References.Access_tbl_Selected;
            cmb_SearchCol.Text = Class_References.Name_SearchCol;
            cmb_ReplaceCol.Text = Class_References.Name_ReplaceCol;
            txt_SearchValue.Text = Class_References.Value_Search;
            txt_ReplaceValue.Text = Class_References.Value_Replace;
            txt_RefStart.Text = Class_References.Ref_start;
            txt_RefStop.Text = Class_References.Ref_stop;
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Only the file name is required, because it becomes the file's base name. Nothing
            // else is checked, so empty fields are saved as empty lines.
            if (string.IsNullOrEmpty(txt_FileName.Text))
            {
                MessageBox.Show("Enter a name for the batch load file", "Batch Load", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Class_References is updated before the write and keeps the new values even if
            // writing the file fails.
            Class_References.BatchFile_Name = txt_FileName.Text;
            Class_References.Access_DB_Selected = txt_Database.Text;
            Class_References.Access_tbl_Selected = txt_Table.Text;
            Class_References.Name_SearchCol = cmb_SearchCol.Text;
            Class_References.Name_ReplaceCol = cmb_ReplaceCol.Text;
            Class_References.Value_Search = txt_SearchValue.Text;
            Class_References.Value_Replace = txt_ReplaceValue.Text;
            Class_References.Ref_start = txt_RefStart.Text;
            Class_References.Ref_stop = txt_RefStop.Text;

            //The lines are in the order Window_AutoRun.Read_AutoBatchFile reads them.
            string batchFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Class_References.BatchFile_Name + ".blf");
            // WriteAllLines replaces any existing file of the same name, so the name "Daily"
            // always targets Daily.blf in the program folder. A folder without write access ends
            // in the error message.
            try
            {
                File.WriteAllLines(batchFile, new string[]
                {
                    Class_References.Access_DB_Selected,
                    Class_References.Access_tbl_Selected,
                    Class_References.Name_SearchCol,
                    Class_References.Name_ReplaceCol,
                    Class_References.Value_Search,
                    Class_References.Value_Replace,
                    Class_References.Ref_start,
                    Class_References.Ref_stop
                });
                MessageBox.Show("Batch load file saved\n" + batchFile, "Batch Load", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Batch Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
