using System;
using System.Windows;

namespace TalroBex
{
    /// <summary>
    /// Interaction logic for Window_Find.xaml
    /// Searches the selected column of the page on screen for a value.
    /// </summary>
    public partial class Window_Find : Window
    {
        //The pages subscribe their Find_This to these; the first raise searches, the next ones step to the next hit.
        public static event EventHandler EvnAccess_TriggerFind;
        public static event EventHandler EvnSQL_TriggerFind;

        public Window_Find()
        {
            InitializeComponent();
            txt_Column.Text = "Find in column " + Class_References.SelectedColname;

            //The pages raise these without a null check, so the window subscribes before any search.
            Page_Access.EvnAccess_TriggerFindNext += Show_FindNext;
            Page_Access.EvnAccess_TriggerHideNext += Hide_FindNext;
            Page_SQL.EvnSQL_TriggerFindNext += Show_FindNext;
            Page_SQL.EvnSQL_TriggerHideNext += Hide_FindNext;
            MainWindow.Evn_TriggerCloseFind += Close;
        }

        private void btn_Find_Click(object sender, RoutedEventArgs e)
        {
            //A new search
            Class_References.Find_this = txt_Find.Text;
            Class_References.Find_complete = false;
            Trigger_Find();
        }

        private void btn_FindNext_Click(object sender, RoutedEventArgs e)
        {
            //Find_complete is set, so the page steps to the next hit
            Trigger_Find();
        }

        private void Trigger_Find()
        {
            if (Class_References.DBType == "SQL")
            {
                EvnSQL_TriggerFind();
            }
            else
            {
                EvnAccess_TriggerFind();
            }
        }

        private void Show_FindNext()
        {
            btn_FindNext.Visibility = Visibility.Visible;
        }

        private void Hide_FindNext()
        {
            btn_FindNext.Visibility = Visibility.Collapsed;
        }

        //Stops listening, and lets the SQL page follow the current cell again.
        private void Window_Closed(object sender, EventArgs e)
        {
            Page_Access.EvnAccess_TriggerFindNext -= Show_FindNext;
            Page_Access.EvnAccess_TriggerHideNext -= Hide_FindNext;
            Page_SQL.EvnSQL_TriggerFindNext -= Show_FindNext;
            Page_SQL.EvnSQL_TriggerHideNext -= Hide_FindNext;
            MainWindow.Evn_TriggerCloseFind -= Close;

            Class_References.Find_Active = false;
            Class_References.Find_complete = false;
        }
    }
}
