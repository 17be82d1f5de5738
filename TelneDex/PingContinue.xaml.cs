/*
 * Opens a window that pings the address in Class_References.Load_IP once a second and adds a
 * timestamped result line to a list box. A DispatcherTimer started in the constructor drives each
 * ping on the UI thread, and closing the window stops it.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace TelneDex
{
    /// <summary>
    /// Interaction logic for PingContinue.xaml
    /// Pings Class_References.Load_IP once a second until the window is closed.
    /// </summary>
    public partial class PingContinue : Window
    {
        DispatcherTimer Timer_Ping = new DispatcherTimer();
        string ping_ip;

        public PingContinue()
        {
            InitializeComponent();
            // The address is read once here, so later changes to Load_IP do not reach an open
            // window.
            ping_ip = Class_References.Load_IP;
            Title = "Continuous Ping - " + ping_ip;

            Timer_Ping.Interval = TimeSpan.FromSeconds(1);
            Timer_Ping.Tick += Timer_Ping_Tick;
            Timer_Ping.Start();
        }

        #region PING
        private void Timer_Ping_Tick(object sender, EventArgs e)
        {
            Ping pingSender = new Ping();
            PingOptions options = new PingOptions();
            options.DontFragment = true;

            byte[] buffer = Encoding.ASCII.GetBytes("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa");
            int timeout = 150;
            string status;

            try
            {
                // Send is synchronous on the UI thread, so each tick can block input for up to the
                // 150 ms timeout; any exception it throws becomes "Network Error".
                PingReply reply = pingSender.Send(ping_ip, timeout, buffer, options);

                if (reply.Status == IPStatus.Success)
                {
                    // For example, a 32-byte reply in 12 ms with TTL 128 shows as "Bytes=32
                    // Time=12ms  TTL=128".
                    status = "Bytes=" + reply.Buffer.Length + "  Time=" + reply.RoundtripTime + "ms  TTL=" + reply.Options.Ttl;
                }
                else
                {
                    status = "No Reply";
                }
            }
            catch
            {
                status = "Network Error";
            }

            lst_Replies.Items.Add(DateTime.Now.ToString() + "  " + status);
            // Scrolling to the newest entry keeps it visible; entries are never removed, so the
            // list grows for as long as the window is open.
            lst_Replies.ScrollIntoView(lst_Replies.Items[lst_Replies.Items.Count - 1]);
        }
        #endregion

        private void Window_Closed(object sender, EventArgs e)
        {
            // Stopping the timer ends further ticks once the window has closed.
            Timer_Ping.Stop();
        }
    }
}
