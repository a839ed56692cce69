using System;
using System.Collections.Generic;
using CoffeeRules;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class CoffeeRulesTests
    {
        /// <summary>Orders as CoffeeRulesPanel does and returns the Selection the panel reads on completion.</summary>
        private static CoffeeSelection Order(Simulation sim, string type, int size, bool decaf)
        {
            var selection = new CoffeeSelection { CoffeeType = type, SizeOz = size, IsDecaf = decaf };
            sim.Run(new Dictionary<string, object> { { "Selection", selection } });
            return (CoffeeSelection)sim.WaitForCompletion().OutputParameters["Selection"];
        }

        [Theory]
        [InlineData(typeof(CoffeeRulesSequentialWorkflow.CoffeeRulesSequentialWorkflow))]
        [InlineData(typeof(CoffeeRulesStateMachineWorkflow.CoffeeRulesStateMachineWorkflow))]
        public void An_order_is_given_a_bean_or_rejected_for_its_size_or_for_decaf(Type workflowType)
        {
            using (var sim = new Simulation(workflowType))
            {
                // Arabian mocha comes only in 16 oz: its substitute, sumatra, is suggested.
                CoffeeSelection accepted = Order(sim, "arabian mocha", 12, false);
                Assert.Null(accepted.Error);
                Assert.Equal("sumatra", accepted.SuggestedType);

                // Italian is not sold in 8 oz and has no substitute.
                CoffeeSelection size = Order(sim, "italian", 8, false);
                Assert.Equal("No italian coffee or substitute is available in the 8 oz size.", size.Error);

                // Sumatra, the substitute for a 12 oz mocha, has no decaf.
                CoffeeSelection decaf = Order(sim, "arabian mocha", 12, true);
                Assert.Contains("No decaf", decaf.Error);
            }
        }
    }
}
