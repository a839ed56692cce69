using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using ConferenceRegistration;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class ConferenceRegistrationTests
    {
        /// <summary>
        /// As btnRegister_Click: the persistence service is added with the runtime, the form's
        /// registration is run, and the panel's messages are attached after RunWorkflow. Booking is
        /// random, so the run is checked against however many attempts it took.
        /// </summary>
        [Theory]
        [InlineData(typeof(ConferenceRegistrationSequentialWorkflow), "emailConfirmation")]
        [InlineData(typeof(ConferenceRegistrationStateMachineWorkflow), "Notification")]
        public void Register_books_until_success_unloading_while_each_attempt_waits(Type workflowType, string notification)
        {
            using (var sim = new Simulation(workflowType))
            {
                var messages = new ConcurrentQueue<string>();
                var registration = new RegistrationInfo
                {
                    CustomerInfo = new Customer { FirstName = "Pat", LastName = "Attendee", Email = "pat@example.org" },
                    BillingInfo = new Billing { NameOnCard = "Pat Attendee", CreditCardNumber = "4111", BillingAddress = new Address { City = "Oslo" } }
                };
                sim.Ui(d =>
                {
                    d.AfterCreateWorkflowRuntime += (o, e) => d.WorkflowRuntime.AddService(new SqlWorkflowPersistenceService(
                        ConfigurationManager.ConnectionStrings["SqlPersistenceStore"].ConnectionString, true, TimeSpan.FromMinutes(10), TimeSpan.FromSeconds(1)));
                    d.RunWorkflow(new Dictionary<string, object> { { "AttendeeRegistration", registration } });
                    d.WorkflowRuntime.WorkflowPersisted += (o, e) => messages.Enqueue("Persisted");
                    d.WorkflowRuntime.WorkflowUnloaded += (o, e) => messages.Enqueue("Unloaded");
                    d.WorkflowRuntime.WorkflowLoaded += (o, e) => messages.Enqueue("Loaded");
                });
                // Each attempt waits 3 s here in the state machine (1 min scaled); Retry comes 2 times in 3.
                Assert.True(SpinWait.SpinUntil(() => sim.Completed != null || sim.Terminated != null, TimeSpan.FromMinutes(3)), "no end");
                WorkflowCompletedEventArgs done = sim.WaitForCompletion();

                Assert.Equal(BookingResult.Success, done.OutputParameters["HotelBookingResult"]);
                Assert.Same(registration, done.OutputParameters["AttendeeRegistration"]);
                var statuses = sim.Diagram.LatestActivityStatus;
                var attempts = statuses["bookHotel"].ActivityTrackingRecords.Where(r => r.ExecutionStatus == ActivityExecutionStatus.Executing).ToList();
                Assert.NotEmpty(attempts);
                // Every attempt's delay idles the instance: saved and unloaded, then loaded when the timer fires.
                Assert.Equal(Enumerable.Repeat(new[] { "Persisted", "Unloaded", "Loaded" }, attempts.Count).SelectMany(m => m), messages);
                // The attendee is notified once, after the last (successful) attempt.
                var notified = statuses[notification].ActivityTrackingRecords.Single(r => r.ExecutionStatus == ActivityExecutionStatus.Executing);
                Assert.True(notified.EventOrder > attempts.Last().EventOrder);
            }
        }

        /// <summary>The loop (020) books again on any result but Success; the state machine (021) only on Retry.</summary>
        [Fact]
        public void Booking_rules_retry_on_the_right_results()
        {
            var sequential = new ConferenceRegistrationSequentialWorkflow();
            var stateMachine = new ConferenceRegistrationStateMachineWorkflow();
            ActivityCondition shouldRetry = ((WhileActivity)sequential.GetActivityByName("whileShouldRetry")).Condition;
            ActivityCondition ifRetry = ((IfElseBranchActivity)stateMachine.GetActivityByName("retry")).Condition;
            foreach (BookingResult result in Enum.GetValues(typeof(BookingResult)))
            {
                sequential.HotelBookingResult = stateMachine.HotelBookingResult = result;
                Assert.Equal(result != BookingResult.Success, shouldRetry.Evaluate(sequential, null));
                Assert.Equal(result == BookingResult.Retry, ifRetry.Evaluate(stateMachine, null));
            }
        }
    }
}
