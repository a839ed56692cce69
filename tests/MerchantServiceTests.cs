using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Workflow.ComponentModel;
using MerchantService;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class MerchantServiceTests
    {
        /// <summary>Each workflow, the activity that shows the commit, and the branch that the 30 s wait (1.5 s here) runs.</summary>
        public static IEnumerable<object[]> Workflows()
        {
            // The commit and expiry activity names differ between the two workflows, so each case
            // passes the names its workflow tracks.
            yield return new object[] { typeof(MerchantServiceSequentialWorkflow.MerchantServiceSequentialWorkflow), "commitTransaction", "waitForExpiry" };
            yield return new object[] { typeof(MerchantServiceStateMachineWorkflow), "CommitPurchases", "WaitForExpiration" };
        }

        /// <summary>As btnPurchase_Click: the first purchase runs the order, later ones go on the queue named by its id.</summary>
        private sealed class Panel
        {
            private readonly Simulation sim;
            /// <summary>
            /// The order id stays null until the first purchase and then doubles as the name of the
            /// queue that later items go to.
            /// </summary>
            private string orderId;

            public Panel(Simulation sim) { this.sim = sim; }

            public void Purchase(string name, decimal cost)
            {
                var item = new Item { ItemName = name, ItemCost = cost };
                // The null id is what separates starting the order from adding to it.
                if (orderId == null)
                {
                    orderId = Guid.NewGuid().ToString();
                    // The total starts at the first item's cost, so a first item of 150 already
                    // passes 100 and can commit with nothing queued.
                    var parameters = new Dictionary<string, object> { { "OrderId", orderId }, { "PurchasedItems", new List<Item> { item } }, { "Total", item.ItemCost } };
                    sim.UntilIdle(() => sim.Run(parameters));
                }
                else
                    sim.UntilIdle(() => sim.Ui(d => d.WorkflowInstance.EnqueueItemOnIdle(orderId, item, null, null)));
            }
        }

        /// <summary>The order completed with these items and their total; the commit closed and the wait branch ran or not.</summary>
        private static void AssertCommitted(Simulation sim, string commit, string expiry, bool waited, decimal total, params string[] items)
        {
            Dictionary<string, object> outputs = sim.WaitForCompletion().OutputParameters;
            Assert.Equal(total, (decimal)outputs["Total"]);
            // Item names are compared in order, so queued items must be appended in purchase
            // order.
            Assert.Equal(items, ((List<Item>)outputs["PurchasedItems"]).Select(i => i.ItemName));
            Dictionary<string, ActivityStatus> statuses = sim.Diagram.LatestActivityStatus;
            // Only the last tracking record of the commit activity counts, and it must show
            // Closed.
            Assert.Equal(ActivityExecutionStatus.Closed, statuses[commit].ActivityTrackingRecords.Last().ExecutionStatus);
            // Any tracked record under the expiry name means the wait branch ran.
            Assert.Equal(waited, statuses.ContainsKey(expiry));
        }

        [Theory, MemberData(nameof(Workflows))]
        public void Purchases_accumulate_until_the_total_passes_100_and_commits(Type workflow, string commit, string expiry)
        {
            using (var sim = new Simulation(workflow))
            {
                var panel = new Panel(sim);
                panel.Purchase("Lamp", 40m);
                panel.Purchase("Desk", 60m);
                // A total of exactly 100 keeps the order open.
                Assert.Null(sim.Completed);
                // At 40 + 60 = 100 the commit activity has not been tracked at all.
                Assert.False(sim.Diagram.LatestActivityStatus.ContainsKey(commit));
                // Adding 0.5 raises the total to 100.5, which passes 100 and triggers the commit.
                panel.Purchase("Pen", 0.5m);
                AssertCommitted(sim, commit, expiry, false, 100.5m, "Lamp", "Desk", "Pen");
                // The item event ran twice, once for Desk and once for Pen, because Lamp arrived
                // with the start parameters.
                Assert.Equal(2, sim.Diagram.LatestActivityStatus["onItemPurchased1"].ActivityTrackingRecords.Count(r => r.ExecutionStatus == ActivityExecutionStatus.Executing));
            }
        }

        [Theory, MemberData(nameof(Workflows))]
        public void A_wait_with_no_purchase_commits_the_order_below_100(Type workflow, string commit, string expiry)
        {
            using (var sim = new Simulation(workflow))
            {
                var panel = new Panel(sim);
                panel.Purchase("Lamp", 30m);
                // Waiting 700 ms puts the next purchase inside the 1.5 s wait. If the wait
                // restarts, the commit comes at least about 1500 ms after Pen, which the 1150 ms
                // assert allows for. An unrestarted wait would commit about 800 ms after Pen.
                System.Threading.Thread.Sleep(700);
                // A purchase inside the wait starts it again.
                var sinceLast = Stopwatch.StartNew();
                panel.Purchase("Pen", 20m);
                AssertCommitted(sim, commit, expiry, true, 50m, "Lamp", "Pen");
                Assert.True(sinceLast.ElapsedMilliseconds >= 1150, "committed " + sinceLast.ElapsedMilliseconds + " ms after the last purchase");
            }
        }

        [Theory, MemberData(nameof(Workflows))]
        public void A_first_purchase_over_100_commits_at_once(Type workflow, string commit, string expiry)
        {
            using (var sim = new Simulation(workflow))
            {
                new Panel(sim).Purchase("Sofa", 150m);
                AssertCommitted(sim, commit, expiry, false, 150m, "Sofa");
                // When the first item already passes 100, no item event is ever tracked.
                Assert.False(sim.Diagram.LatestActivityStatus.ContainsKey("onItemPurchased1"));
            }
        }
    }
}
