/*
 * Pairs a feed URL with a keyword to filter it by; it is marked serializable, and ToString gives
 * both values on one line for display or logging.
 */
using System;

namespace BlogMonitor
{
    [Serializable]
    public class FeedQuery
    {
        private string feedUrl;
        public string FeedUrl
        {
            get { return feedUrl; }
            set { feedUrl = value; }
        }
        private string searchKeyword;
        public string SearchKeyword
        {
            get { return searchKeyword; }
            set { searchKeyword = value; }
        }

        public override string ToString()
        {
            return String.Format("Filter: '{0}' URL: '{1}'", this.SearchKeyword, this.FeedUrl);
        }
    }
}
