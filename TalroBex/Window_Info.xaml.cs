using System;
using System.Data;
using System.Windows;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for Window_Info.xaml
    /// Lists the duplicates or the missing records that a page found in a column.
    /// </summary>
    public partial class Window_Info : Window
    {
        public Window_Info()
        {
            InitializeComponent();

            //The pages raise these without a null check right after showing this window.
            Page_Access.EvnAccess_TriggerDuplicateCheck += Show_Duplicates;
            Page_Access.EvnAccess_TriggerMissingCheck += Show_Missing;
            Page_SQL.EvnSQL_TriggerDuplicateCheck += Show_Duplicates;
            Page_SQL.EvnSQL_TriggerMissingCheck += Show_Missing;

            //Closed before a new one opens and when the main window closes.
            MainWindow.Evn_TriggerCloseInfo += Close;
            Page_Access.Evn_TriggerCloseInfo += Close;
            Page_SQL.Evn_TriggerCloseInfo += Close;
        }

        private void Show_Duplicates()
        {
            Show_Table(Class_References.tbl_Duplicates);
        }

        private void Show_Missing()
        {
            Show_Table(Class_References.tbl_Missing);
        }

        private void Show_Table(DataTable table)
        {
            txt_Heading.Text = Class_References.Window_Info_Function + " " + Class_References.SelectedColname + ": " + Class_References.InfoFound;
            DataGrid_Info.ItemsSource = table.DefaultView;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Page_Access.EvnAccess_TriggerDuplicateCheck -= Show_Duplicates;
            Page_Access.EvnAccess_TriggerMissingCheck -= Show_Missing;
            Page_SQL.EvnSQL_TriggerDuplicateCheck -= Show_Duplicates;
            Page_SQL.EvnSQL_TriggerMissingCheck -= Show_Missing;

            MainWindow.Evn_TriggerCloseInfo -= Close;
            Page_Access.Evn_TriggerCloseInfo -= Close;
            Page_SQL.Evn_TriggerCloseInfo -= Close;
        }
    }
}
