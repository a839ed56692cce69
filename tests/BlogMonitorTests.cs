/*
 * Tests the blog-monitor workflows end to end against a local HTTP listener that serves the two
 * fixed feeds below. Each test starts a FeedServer, wraps a workflow type in a Simulation and
 * subscribes with the start parameters, and every ResultsAvailable payload lands in a
 * BlockingCollection that the test takes from within Simulation.Timeout. The server counts its
 * requests, so a test can wait until collection has begun and later check how many feeds were
 * fetched. Activity progress is read from the diagram's tracking status under the diagram's lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using BlogMonitor;
using BlogMonitorSequentialWorkflow;
using BlogMonitorStateMachineWorkflow;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class BlogMonitorTests
    {
        // Items out of date order, one with no summary; "workflow" / "Mono" are the keywords the
        // tests filter on. An RSS item needs its <link>: without one the formatter moves
        // <description> to Content, not Summary.
        private const string Rss = @"<rss version=""2.0""><channel><title>RSS test blog</title><link>http://127.0.0.1/</link><description>d</description>
<item><title>Older workflow post</title><link>http://127.0.0.1/1</link><description>a workflow post</description><pubDate>Mon, 01 Jan 2024 10:00:00 GMT</pubDate></item>
<item><title>Newest cat post</title><link>http://127.0.0.1/2</link><description>about cats</description><pubDate>Fri, 05 Jan 2024 10:00:00 GMT</pubDate></item>
<item><title>Post with no summary</title><link>http://127.0.0.1/4</link><pubDate>Thu, 04 Jan 2024 10:00:00 GMT</pubDate></item>
<item><title>Newer workflow post</title><link>http://127.0.0.1/3</link><description>another workflow post</description><pubDate>Wed, 03 Jan 2024 10:00:00 GMT</pubDate></item>
</channel></rss>";

        /// <summary>
        /// The Atom entries are also out of updated order, and one lacks "Mono", so the Atom
        /// assertions exercise both the keyword filter and the newest-first sort.
        /// </summary>
        private const string Atom = @"<feed xmlns=""http://www.w3.org/2005/Atom""><title>Atom test blog</title><id>urn:t</id><updated>2024-01-09T00:00:00Z</updated>
<entry><title>Older Mono entry</title><id>urn:2</id><updated>2024-01-02T00:00:00Z</updated><summary>Mono again</summary></entry>
<entry><title>Newest other entry</title><id>urn:3</id><updated>2024-01-09T00:00:00Z</updated><summary>nothing here</summary></entry>
<entry><title>Newer Mono entry</title><id>urn:1</id><updated>2024-01-08T00:00:00Z</updated><summary>runs on Mono</summary></entry>
</feed>";

        /// <summary>Serves the RSS feed at /rss and the Atom feed at /atom on 127.0.0.1 (anything else: 404).</summary>
        private sealed class FeedServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            /// <summary>
            /// Incremented on the serving thread with Interlocked and read by tests on theirs;
            /// every request counts, including those answered 404.
            /// </summary>
            public int Requests;

            public FeedServer()
            {
                // Port 0 lets the OS pick a free loopback port; the probe is stopped again so the
                // HttpListener can take that same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                // HttpListener prefixes must end in "/", and feed paths are appended to this Url.
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // A background thread keeps the blocked GetContext call from holding the test
                // process open.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = listener.GetContext();
                        // Counted before the path is checked, so requests for unknown paths are
                        // counted as well.
                        Interlocked.Increment(ref Requests);
                        string path = c.Request.Url.AbsolutePath;
                        // AbsolutePath drops the query, so "/rss?all" gets the same RSS body as
                        // "/rss" while still being a distinct URL.
                        byte[] body = Encoding.UTF8.GetBytes(path == "/rss" ? Rss : path == "/atom" ? Atom : "");
                        // The status has to be set before the body is written; an empty body is
                        // the only 404 case.
                        if (body.Length == 0) c.Response.StatusCode = 404;
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { } // the listener was closed
            }

            /// <summary>
            /// Closing the listener makes the pending GetContext throw, which ends the Serve loop
            /// through its catch.
            /// </summary>
            public void Dispose() { listener.Close(); }
        }

        /// <summary>The panel's three feeds: RSS with "workflow", Atom with "Mono", and RSS again with no keyword.</summary>
        private static List<FeedQuery> Feeds(FeedServer server)
        {
            // Results come back keyed by FeedUrl, so the third feed needs the "?all" query to get
            // its own key while reading the same RSS.
            return new List<FeedQuery>
            {
                new FeedQuery { FeedUrl = server.Url + "rss", SearchKeyword = "workflow" },
                new FeedQuery { FeedUrl = server.Url + "atom", SearchKeyword = "Mono" },
                new FeedQuery { FeedUrl = server.Url + "rss?all", SearchKeyword = "" },
            };
        }

        /// <summary>As btnSubscribe_Click: RunWorkflow with the start parameters, then handle ResultsAvailable.</summary>
        private static BlockingCollection<Dictionary<string, FeedResult>> Subscribe(Simulation sim, List<FeedQuery> feeds, TimeSpan collectAt, TimeSpan sendAt)
        {
            // Each ResultsAvailable adds one whole dictionary, so a single take corresponds to one
            // send of all feeds.
            var results = new BlockingCollection<Dictionary<string, FeedResult>>();
            sim.Ui(d =>
            {
                // CollectAt and SendAt are times of day, not delays; the tests pass the current
                // time of day or a few seconds after it.
                d.RunWorkflow(new Dictionary<string, object> { { "FeedsToMonitor", feeds }, { "CollectAt", collectAt }, { "SendAt", sendAt } });
                ((BlogMonitor.BlogMonitor)d.LocalServiceInstance).ResultsAvailable += (s, e) => results.Add(e.Results);
            });
            return results;
        }

        /// <summary>As btnUnsubscribe_Click.</summary>
        private static void Unsubscribe(Simulation sim)
        {
            ((BlogMonitor.BlogMonitor)sim.LocalService).OnUnsubscribe(new ExternalDataEventArgs(sim.InstanceId));
        }

        /// <summary>The diagram's latest status of an activity (read under the lock its tracking handler takes).</summary>
        private static ActivityExecutionStatus? Status(Simulation sim, string name)
        {
            lock (sim.Diagram)
            {
                ActivityStatus status;
                // The last tracking record holds the activity's most recent status; an activity
                // not yet tracked yields null, which never equals Closed in a spin-wait.
                return sim.Diagram.LatestActivityStatus.TryGetValue(name, out status) ? status.ActivityTrackingRecords.Last().ExecutionStatus : (ActivityExecutionStatus?)null;
            }
        }

        /// <summary>
        /// Titles keep the result's item order, so the Equal assertions check the sort as well as
        /// the filter.
        /// </summary>
        private static string[] Titles(FeedResult result) { return result.FeedItems.Select(i => i.Title.Text).ToArray(); }

        [Theory]
        [InlineData(typeof(BlogMonitorSequential))]
        [InlineData(typeof(BlogMonitorStateMachine))]
        public void Subscribe_sends_each_feed_filtered_newest_first_and_unsubscribe_is_taken(Type workflow)
        {
            using (var server = new FeedServer())
            using (var sim = new Simulation(workflow))
            {
                List<FeedQuery> feeds = Feeds(server);
                // Using the current time for both CollectAt and SendAt makes collection and
                // sending happen straight away.
                TimeSpan now = DateTime.Now.TimeOfDay;
                BlockingCollection<Dictionary<string, FeedResult>> results = Subscribe(sim, feeds, now, now);

                Dictionary<string, FeedResult> sent;
                Assert.True(results.TryTake(out sent, Simulation.Timeout), "ResultsAvailable was not raised");
                // Both key sets are sorted first, because dictionary key order is not defined.
                Assert.Equal(feeds.Select(f => f.FeedUrl).OrderBy(u => u), sent.Keys.OrderBy(u => u));
                Assert.Equal("RSS test blog", sent[feeds[0].FeedUrl].FeedTitle);
                // Newer comes before Older by pubDate; the cat post and the post with no summary
                // are dropped because their text lacks "workflow".
                Assert.Equal(new[] { "Newer workflow post", "Older workflow post" }, Titles(sent[feeds[0].FeedUrl]));
                Assert.Equal("Atom test blog", sent[feeds[1].FeedUrl].FeedTitle);
                // The "other" entry is dropped because its summary lacks "Mono", even though its
                // updated time is the latest.
                Assert.Equal(new[] { "Newer Mono entry", "Older Mono entry" }, Titles(sent[feeds[1].FeedUrl]));
                // No keyword: every item is kept.
                Assert.Equal(new[] { "Newest cat post", "Post with no summary", "Newer workflow post", "Older workflow post" }, Titles(sent[feeds[2].FeedUrl]));

                Unsubscribe(sim);
                // Waiting for the OnUnsubscribe activity to close shows the event was delivered to
                // this instance.
                Assert.True(SpinWait.SpinUntil(() => Status(sim, "OnUnsubscribe") == ActivityExecutionStatus.Closed, Simulation.Timeout), "Unsubscribe was not handled");
                // The state machine goes to FinalState at once. The sequential workflow only sets
                // MonitoringCanceled and ends after its pending delay, now the next day's collection
                // (24 h, 72 min at the tests' timer scale): see the next test for its ending.
                if (workflow == typeof(BlogMonitorStateMachine)) sim.WaitForCompletion();
            }
        }

        [Fact]
        public void Sequential_unsubscribe_before_SendAt_ends_after_the_delay_without_sending()
        {
            using (var server = new FeedServer())
            using (var sim = new Simulation(typeof(BlogMonitorSequential)))
            {
                TimeSpan now = DateTime.Now.TimeOfDay;
                // SendAt 40 s ahead: 2 s at the tests' timer scale.
                var results = Subscribe(sim, Feeds(server), now, now + TimeSpan.FromSeconds(40));
                // Waiting for the first request puts Unsubscribe after collection has started but
                // before SendAt.
                Assert.True(SpinWait.SpinUntil(() => server.Requests > 0, Simulation.Timeout), "no feed was collected");

                Unsubscribe(sim);
                sim.WaitForCompletion();
                // Three requests means exactly one collection round (one per feed) and no second
                // round before the end.
                Assert.Equal(3, server.Requests);
                // SendAt had not arrived when the workflow ended, so ResultsAvailable never fired.
                Assert.Empty(results);
            }
        }

        [Fact]
        public void A_feed_that_cannot_be_downloaded_terminates_monitoring()
        {
            using (var server = new FeedServer())
            using (var sim = new Simulation(typeof(BlogMonitorStateMachine)))
            {
                // The "missing" path gets a 404 from FeedServer, so the download throws a
                // WebException.
                var feeds = new List<FeedQuery> { new FeedQuery { FeedUrl = server.Url + "missing", SearchKeyword = "workflow" } };
                TimeSpan now = DateTime.Now.TimeOfDay;
                var results = Subscribe(sim, feeds, now, now);

                // Without a result to send, the run ends in termination rather than completion.
                Assert.Equal("terminated", sim.WaitForEnd());
                Assert.IsType<WebException>(sim.Terminated.Exception);
                Assert.Empty(results);
            }
        }
    }
}
