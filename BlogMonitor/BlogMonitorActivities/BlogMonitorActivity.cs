using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Design;
using System.ServiceModel.Syndication;
using System.Net;
using System.IO;
using System.Xml;

namespace BlogMonitor
{
    /// <summary>
    /// This activity reads the contents of a blog RSS feed and filters on  a 
    /// keyword - if supplied - in the body of the posts.
    /// </summary>
    public class BlogMonitorActivity : Activity
    {
        /// <summary>
        /// Identifies the dependency property for FeedURL.  
        /// </summary>
        public static readonly DependencyProperty FeedUrlProperty =
            DependencyProperty.Register(
                "FeedUrl",
                typeof(string),
                typeof(BlogMonitorActivity));

        /// <summary>
        /// Identifies the dependency property for SummaryKeyword.  
        /// </summary>
        public static readonly DependencyProperty SummaryKeywordProperty =
            DependencyProperty.Register(
                "SummaryKeyword",
                typeof(string),
                typeof(BlogMonitorActivity));

        /// <summary>
        /// Identifies the dependency property for FeedItems.  
        /// </summary>
        public static readonly DependencyProperty FeedItemsProperty =
            DependencyProperty.Register(
                "FeedItems",
                typeof(List<SyndicationItem>),
                typeof(BlogMonitorActivity));

        /// <summary>
        /// Identifies the dependency property for FeedTitle.
        /// </summary>
        public static readonly DependencyProperty FeedTitleProperty =
            DependencyProperty.Register(
                "FeedTitle",
                typeof(string),
                typeof(BlogMonitorActivity));

        /// <summary>
        /// initialize the designer
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "BlogMonitor";
        }

        /// <summary>
        /// getter/setter for the URL of an RSS feed
        /// </summary>
        public string FeedUrl
        {
            get
            {
                return ((string)(this.GetValue(BlogMonitorActivity.FeedUrlProperty)));
            }
            set
            {
                this.SetValue(BlogMonitorActivity.FeedUrlProperty, value);
            }
        }

        /// <summary>
        /// find any posts with this string in the body
        /// </summary>
        public string SummaryKeyword
        {
            get
            {
                return ((string)(this.GetValue(BlogMonitorActivity.SummaryKeywordProperty)));
            }
            set
            {
                this.SetValue(BlogMonitorActivity.SummaryKeywordProperty, value);
            }
        }

        /// <summary>
        /// getter/setter for the blog posts
        /// </summary>
        public List<SyndicationItem> FeedItems
        {
            get
            {
                return ((List<SyndicationItem>)(this.GetValue(BlogMonitorActivity.FeedItemsProperty)));
            }
            set
            {
                this.SetValue(BlogMonitorActivity.FeedItemsProperty, value);
            }
        }

        /// <summary>
        /// getter/setter for the blog title
        /// </summary>
        public string FeedTitle
        {
            get
            {
                return ((string)(this.GetValue(BlogMonitorActivity.FeedTitleProperty)));
            }
            set
            {
                this.SetValue(BlogMonitorActivity.FeedTitleProperty, value);
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public BlogMonitorActivity()
        {
            InitializeComponent();
        }

        /// <summary>
        /// helper method reads an RSS feed from the blog, orders the items 
        /// reverse chronogically, and filters any supplied keyword on the
        /// post body
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The download runs synchronously inside Execute, so the workflow thread blocks until
            // the feed has arrived or the request has failed. A network error or malformed XML
            // propagates out of the activity as an exception.
            SyndicationFeed feed = GetFeed(FeedUrl);
            // A feed with no title element gives a null FeedTitle.
            FeedTitle = feed.Title?.Text;
            FeedItems =
                (from item in feed.Items
                    where !String.IsNullOrEmpty(SummaryKeyword) ? item.Summary != null && item.Summary.Text.Contains(SummaryKeyword) : true
                    orderby item.LastUpdatedTime descending, item.PublishDate descending
                    select item).ToList<SyndicationItem>();

            // All the work is done synchronously, so the activity closes at once.
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// read RSS data from a url
        /// </summary>
        protected SyndicationFeed GetFeed(string feedUri)
        {
            String dataString;
            // The whole response is read into memory before it is parsed.
            using (WebClient webClient = new WebClient())
                dataString = webClient.DownloadString(feedUri);
            StringReader sr = new StringReader(dataString);
            XmlTextReader r = new XmlTextReader(sr);
            // With no resolver, external DTDs and entities named in the downloaded feed are not
            // fetched.
            r.XmlResolver = null;
            // Load accepts both RSS 2.0 and Atom 1.0, and any other root element throws.
            return SyndicationFeed.Load(r);
        }
    }
}
