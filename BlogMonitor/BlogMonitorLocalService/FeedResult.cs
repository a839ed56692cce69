/*
 * Holds one feed's title, the time it was polled and its syndication items, and handles its own
 * serialization. GetObjectData writes the title, the poll time and each item as an Atom 1.0 XML
 * string. The protected constructor reads the same three keys back and parses each string with
 * SyndicationItem.Load. Both sides must keep the key names and the Atom format in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel.Syndication;
using System.Runtime.Serialization;
using System.Xml;
using System.ServiceModel.Channels;

namespace BlogMonitor
{
    [Serializable]
    public class FeedResult : ISerializable
    {
        private string feedTitle;
        public string FeedTitle
        {
            get { return feedTitle; }
            set { feedTitle = value; }
        }

        private DateTime lastPollTime;
        public DateTime LastPollTime
        {
            get { return lastPollTime; }
            set { lastPollTime = value; }
        }

        private List<SyndicationItem> feedItems;
        public List<SyndicationItem> FeedItems
        {
            get { return feedItems; }
            set { feedItems = value; }
        }

        public FeedResult()
        {
        }

        /// <summary>
        /// Construct from stored serialization data
        /// </summary>
        protected FeedResult
          (
          SerializationInfo info,
          StreamingContext context
          )
        {
            this.FeedTitle = info.GetString("FeedTitle");
            this.LastPollTime = info.GetDateTime("LastPollTime");
            // One Atom XML string per item, in the order GetObjectData wrote them; an empty list
            // gives an empty FeedItems.
            List<String> serializedFeed = info.GetValue("FeedItems", typeof(List<String>)) as List<String>;
            this.FeedItems = new List<SyndicationItem>();
            foreach (String item in serializedFeed)
            {
                SyndicationItem f = SyndicationItem.Load(XmlReader.Create(new System.IO.StringReader(item)));
                this.FeedItems.Add(f);
            }
        }

        /// <summary>
        /// Serializes the object data
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FeedTitle", this.FeedTitle);

            info.AddValue("LastPollTime", this.LastPollTime);

            // Store the feed items as Atom strings
            List<String> serializedFeed = new List<String>();

            // FeedItems must be set before serializing, since this loop reads it directly.
            foreach (SyndicationItem item in this.FeedItems)
            {
                StringBuilder builder = new StringBuilder();
                XmlWriter writer = XmlWriter.Create(builder);
                item.GetAtom10Formatter().WriteTo(writer);
                // Flush before ToString so all buffered XML reaches the builder, which then holds
                // this item's Atom entry.
                writer.Flush();
                writer.Close();
                serializedFeed.Add(builder.ToString());
            }
            // Stores plain strings instead of the items, so the constructor rebuilds them by
            // parsing.
            info.AddValue("FeedItems", serializedFeed);
        }
    }
}
