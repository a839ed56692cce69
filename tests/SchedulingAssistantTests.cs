/*
 * Runs both scheduling-assistant workflows to completion on a one-hour appointment request and
 * checks the FreeBusyResults output. A null result is expected when the appointment goes ahead.
 * Otherwise the result holds alternative slots or a fault. Cases differ only in the attendees'
 * names and required flags, and each Submit builds and disposes its own simulation, so no state
 * carries from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SchedulingAssistant;
using Xunit;

namespace WorkflowSimulator.Tests
{
    public class SchedulingAssistantTests
    {
        /// <summary>
        /// A fixed start lets alternatives be compared as whole-hour offsets from it.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 5, 6, 9, 0, 0);

        /// <summary>
        /// Attendees are required unless a case passes false.
        /// </summary>
        private static Attendee A(string name, bool required = true)
        {
            return new Attendee { Name = name, Required = required };
        }

        private static Dictionary<string, object> Inputs(Attendee[] attendees)
        {
            // The request runs from Start to one hour later, with the attendees wrapped in an
            // ObservableCollection.
            var request = new AppointmentRequest { Subject = "Review", Location = "Room", Start = Start, End = Start.AddHours(1), Attendees = new ObservableCollection<Attendee>(attendees) };
            return new Dictionary<string, object> { { "AppointmentRequest", request } };
        }

        /// <summary>As the panel's Submit: runs the workflow and reads FreeBusyResults on completion.</summary>
        private static FreeBusyResults Submit(Type workflow, params Attendee[] attendees)
        {
            using (var sim = new Simulation(workflow))
            {
                sim.Run(Inputs(attendees));
                // The result is read before disposal, because Dispose stops the runtime that
                // produced it.
                return sim.WaitForCompletion().OutputParameters["FreeBusyResults"] as FreeBusyResults;
            }
        }

        [Theory]
        [InlineData(typeof(SchedulingAssistantSequential))]
        [InlineData(typeof(SchedulingAssistantStateMachine))]
        public void All_attendees_available_sends_appointments(Type workflow)
        {
            // The panel's default request: George Brown, free in the calendar.
            Assert.Null(Submit(workflow, A("George Brown")));
            // A request with no attendees also goes ahead.
            Assert.Null(Submit(workflow));
            // A busy optional attendee does not stop the appointment.
            Assert.Null(Submit(workflow, A("Never There", false), A("Chris Smith")));
            // An optional attendee named like the not-allowed case does not stop the appointment
            // either.
            Assert.Null(Submit(workflow, A("NotAllowed Exception", false)));
        }

        [Theory]
        [InlineData(typeof(SchedulingAssistantSequential))]
        [InlineData(typeof(SchedulingAssistantStateMachine))]
        public void Busy_required_attendee_gets_alternatives(Type workflow)
        {
            // The lookups go past a free attendee and stop at the first busy required one, so the
            // failing calendar after it is never asked.
            FreeBusyResults results = Submit(workflow, A("Chris Smith"), A("Never There"), A("ProcessFreeBusy CommunicationException"));
            // A busy required attendee gives alternatives, not a fault.
            Assert.Null(results.Fault);
            // Six alternatives are expected. The first three start 1, 2 and 3 hours after Start,
            // and the next three start 0, 1 and 2 hours after it.
            Assert.Equal(new[] { 1.0, 2, 3, 0, 1, 2 }, results.AlternativeAppointments.Select(a => (a.Start - Start).TotalHours));
            // The first three alternatives carry an empty reason, and the last three name the busy
            // attendee.
            Assert.Equal(new[] { "", "", "", "Never There", "Never There", "Never There" }, results.AlternativeAppointments.Select(a => a.Reason));
        }

        [Theory]
        [InlineData(typeof(SchedulingAssistantSequential))]
        [InlineData(typeof(SchedulingAssistantStateMachine))]
        public void Calendar_access_not_allowed_is_handled_with_alternatives(Type workflow)
        {
            FreeBusyResults results = Submit(workflow, A("NotAllowed Exception"));
            Assert.Null(results.Fault);
            // Three alternatives are expected, starting 0, 1 and 2 hours after Start, each naming
            // the attendee as its reason.
            Assert.Equal(new[] { 0.0, 1, 2 }, results.AlternativeAppointments.Select(a => (a.Start - Start).TotalHours));
            Assert.All(results.AlternativeAppointments, a => Assert.Equal("NotAllowed Exception", a.Reason));
        }

        [Theory]
        [InlineData(typeof(SchedulingAssistantSequential), "ProcessFreeBusy CommunicationException")]
        [InlineData(typeof(SchedulingAssistantSequential), "SuggestSchedules CommunicationException")]
        [InlineData(typeof(SchedulingAssistantStateMachine), "ProcessFreeBusy CommunicationException")]
        [InlineData(typeof(SchedulingAssistantStateMachine), "SuggestSchedules CommunicationException")]
        public void Communication_fault_is_the_result(Type workflow, string attendee)
        {
            FreeBusyResults results = Submit(workflow, A(attendee));
            // Both communication cases end with the same fault type and message and no
            // alternatives.
            Assert.IsType<CalendarServerCommunicationException>(results.Fault);
            Assert.Equal("Server actively refused the connection.", results.Fault.Message);
            Assert.Null(results.AlternativeAppointments);
        }
    }
}
