/*
 * A WPF panel where the user builds a list of feed URL and keyword pairs, picks a collect time and
 * a send time, and starts a workflow through the assigned WorkflowDiagram with those values as
 * start parameters. After starting, it attaches to the local BlogMonitor service's
 * ResultsAvailable event and rebuilds the results area on the UI thread whenever results arrive.
 * WorkflowDiagram must be set before either button handler runs, because both read it without
 * checks. Unsubscribe then raises the service's unsubscribe event for the running instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BlogMonitor;
using System.Collections.ObjectModel;
using System.Workflow.Activities;
using MethodInvoker = System.Windows.Forms.MethodInvoker;

namespace BlogMonitorUI
{
    public partial class BlogMonitorPanel : UserControl, WorkflowSimulator.IWorkflowUI
    {
        /// <summary>
        /// Combo items are plain unpadded strings, and InitTimeCombos and ConvertHour match
        /// SelectedValue against these exact strings, so minute 5 is "5", not "05".
        /// </summary>
        private IEnumerable<string> _minutes = Enumerable.Range(0, 60).Select(i => i.ToString());
        private IEnumerable<string> _hours = Enumerable.Range(1, 12).Select(i => i.ToString());
        private List<string> _amPm = new List<string>() { "AM", "PM" };
        private WorkflowSimulator.WorkflowDiagram _workflowDiagram;

        public BlogMonitorPanel()
        {
            InitializeComponent();
            // The feed list starts with one preset query, which the user can extend with the Add
            // button.
            this.FeedQueries = new ObservableCollection<FeedQuery>()
            {
                new FeedQuery()
                    {
                        FeedUrl = "http://www.microsoft.com/feeds/msdn/en-us/netframework/wf_en_us.xml", 
                        SearchKeyword = "workflow" 
                    }
            };

            // Both the collect and send rows default to the same current time of day.
            var now = DateTime.Now.TimeOfDay;

            InitTimeCombos(now, this.lstCollectAtAmPm, this.lstCollectAtHour, this.lstCollectAtMinute);
            InitTimeCombos(now, this.lstSendAtAmPm, this.lstSendAtHour, this.lstSendAtMinute);
        }

        public IEnumerable<string> Minutes
        {
            get { return _minutes; }
            set { _minutes = value; }
        }

        public IEnumerable<string> Hours
        {
            get { return _hours; }
            set { _hours = value; }
        }

        public List<string> AmPm
        {
            get { return _amPm; }
            set { _amPm = value; }
        }

        public WorkflowSimulator.WorkflowDiagram WorkflowDiagram
        {
            get { return _workflowDiagram; }
            set { _workflowDiagram = value; }
        }

        /// <summary>
        /// Converts a 24-hour time to the 12-hour combo values, for example 00:10 becomes 12 AM,
        /// 10; 12:30 becomes 12 PM, 30; and 13:05 becomes 1 PM, 5.
        /// </summary>
        private void InitTimeCombos(TimeSpan defaultTime, ComboBox cboAmPm, ComboBox cboHour, ComboBox cboMinute)
        {
            cboAmPm.SelectedValue = defaultTime.Hours >= 12 ? "PM" : "AM";

            if (defaultTime.Hours == 0)
            {
                cboHour.SelectedValue = "12";
            }
            else
            {
                cboHour.SelectedValue = defaultTime.Hours > 12 ? (defaultTime.Hours - 12).ToString() : defaultTime.Hours.ToString();
            }
            
            cboMinute.SelectedValue = defaultTime.Minutes.ToString();
        }

        public static readonly DependencyProperty FeedQueriesProperty =
            DependencyProperty.Register("FeedQueries", typeof(ObservableCollection<FeedQuery>), typeof(BlogMonitorPanel), null);

        public ObservableCollection<FeedQuery> FeedQueries
        {
            get { return (ObservableCollection<FeedQuery>)GetValue(FeedQueriesProperty); }
            set { SetValue(FeedQueriesProperty, value); }
        }

        private void btnAddFeed_Click(object sender, RoutedEventArgs e)
        {
            // A query is added only when the URL is non-empty and not already listed, using an
            // exact, case-sensitive comparison. The keyword may be empty.
            if (!string.IsNullOrEmpty(txtFeedUrl.Text) &&
                FeedQueries.All(fq => fq.FeedUrl != txtFeedUrl.Text))
            {
                FeedQueries.Add(new FeedQuery { FeedUrl = txtFeedUrl.Text, SearchKeyword = txtFeedKeyword.Text });
                txtFeedUrl.Text = string.Empty;
                txtFeedKeyword.Text = string.Empty;
            }
        }

        /// <summary>
        /// Inverse of InitTimeCombos: 12 AM gives 0, 12 PM gives 12, 7 PM gives 19, and other AM
        /// hours pass through unchanged.
        /// </summary>
        private int ConvertHour(string hourValue, string amPmValue)
        {
            int result;

            if (amPmValue == "AM")
            {
                result = hourValue == "12" ? 0 : int.Parse(hourValue);
            }
            else
            {
                result = hourValue == "12" ? 12 : int.Parse(hourValue) + 12;
            }

            return result;
        }

        private void btnSubscribe_Click(object sender, RoutedEventArgs e)
        {
            // Each combo needs a selection, since its SelectedValue is parsed as an integer.
            // Seconds are always zero.
            var collectAt = new TimeSpan(ConvertHour((string)this.lstCollectAtHour.SelectedValue, (string)this.lstCollectAtAmPm.SelectedValue), int.Parse((string)this.lstCollectAtMinute.SelectedValue), 0);
            var sendAt = new TimeSpan(ConvertHour((string)this.lstSendAtHour.SelectedValue, (string)this.lstSendAtAmPm.SelectedValue), int.Parse((string)this.lstSendAtMinute.SelectedValue), 0);

            // ToList hands the workflow a new list, so queries added to the panel's collection
            // later are not in it.
            Dictionary<string, object> startParams = new Dictionary<string, object>
            {
                {"FeedsToMonitor", FeedQueries.ToList()},
                {"CollectAt", collectAt},
                {"SendAt", sendAt}
            };

            this.WorkflowDiagram.RunWorkflow(startParams);

            // The running workflow's local service is expected to be a BlogMonitor, because the
            // handler below is attached to its event.
            var local = this.WorkflowDiagram.LocalServiceInstance as BlogMonitor.BlogMonitor;

            // The handler is attached after RunWorkflow and marshals onto the panel's dispatcher.
            // Invoke blocks the raising thread until the results area is rebuilt.
            local.ResultsAvailable += (obj, args) 
                => this.ResultsPanel.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    this.ResultsScrollViewer.Visibility = Visibility.Visible;
                    // The area is cleared on every event, so it shows only the latest batch of
                    // results.
                    this.ResultsPanel.Children.Clear();

                    foreach (var feedUrl in args.Results.Keys)
                    {
                        var results = args.Results[feedUrl];

                        var txtFeedTitle = new TextBlock { Text = results.FeedTitle, FontSize = 18, Margin = new Thickness { Bottom = 0, Left = 0, Right = 0, Top = 15 }, TextWrapping = System.Windows.TextWrapping.Wrap };
                        var txtFeedUrl = new TextBlock { Text = feedUrl, FontSize = 8, TextWrapping = System.Windows.TextWrapping.Wrap };

                        this.ResultsPanel.Children.Add(txtFeedTitle);
                        this.ResultsPanel.Children.Add(txtFeedUrl);

                        foreach (var feedItem in results.FeedItems)
                        {
                            var txtFeedItemTitle = new TextBlock { Text = feedItem.Title.Text, FontSize = 14, Margin = new Thickness { Bottom = 0, Left = 0, Right = 0, Top = 10 }, TextWrapping = System.Windows.TextWrapping.Wrap };
                            // A feed item may lack a summary; the null-conditional then leaves the
                            // block's text null.
                            var txtFeedItemContents = new TextBlock { Text = feedItem.Summary?.Text, TextWrapping = System.Windows.TextWrapping.Wrap };

                            this.ResultsPanel.Children.Add(txtFeedItemTitle);
                            this.ResultsPanel.Children.Add(txtFeedItemContents);
                        }
                    }
                }));

            // The configuration controls are hidden once monitoring starts, so the feeds and times
            // can't be edited while the workflow runs.
            this.AddFeedPanel.Visibility = Visibility.Hidden;
            this.lstConfiguredFeeds.Visibility = Visibility.Hidden;
            this.CollectAtPanel.Visibility = Visibility.Hidden;
            this.SendAtPanel.Visibility = Visibility.Hidden;
            this.btnSubscribe.Visibility = Visibility.Hidden;

            this.btnUnsubscribe.Visibility = Visibility.Visible;

            this.txtPanelTitle.Text = "Monitoring Results";
        }

        private void btnUnsubscribe_Click(object sender, RoutedEventArgs e)
        {
            var local = this.WorkflowDiagram.LocalServiceInstance as BlogMonitor.BlogMonitor;

            // The event carries the workflow instance ID so the unsubscribe reaches this
            // particular running instance.
            local.OnUnsubscribe(new ExternalDataEventArgs(this.WorkflowDiagram.WorkflowInstance.InstanceId));

            this.txtPanelTitle.Text = "Monitoring Stopped";
            this.btnUnsubscribe.Visibility = Visibility.Hidden;
            // The configuration controls stay hidden, so the panel shows only its title after
            // stopping.
            this.ResultsScrollViewer.Visibility = Visibility.Hidden;
        }
    }
}
