/*
 * Simulates calendar lookups for a scheduling workflow, with hard-coded attendee names standing in
 * for calendar responses. MasterSchedule holds two static routines. IsFree answers whether one
 * named attendee is free, and for certain names it throws communication or access exceptions, but
 * only when the caller passes the matching source string. SuggestAlternatives builds alternative
 * time slots from which required attendees appear in the request. The Activity classes wrap these
 * calls as workflow steps that read and write their inputs and outputs through dependency
 * properties. A workflow fills them in, executes the activity, and reads the results back.
 */
namespace SchedulingAssistant
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Shared by SuggestSchedules and ProcessFreeBusy, and keeps no state, so calls are independent
    /// of order.
    /// </summary>
    public static class MasterSchedule
    {
        /// <summary>
        /// The source argument decides whether the exception-triggering names actually throw. The
        /// same name can throw from one activity and quietly return false from another.
        /// </summary>
        public static bool IsFree(String name, AppointmentRequest appointmentRequest, string source)
        {
            // Any name not matched below falls through with this default, so unknown attendees are
            // reported as busy.
            bool returnvalue = false;

            // The match is exact and case-sensitive. "chris smith" is not "Chris Smith" and
            // returns false.
            switch (name)
            {
                case "Chris Smith":
                    returnvalue = true;
                    break;
                case "George Brown":
                    returnvalue = true;
                    break;
                case "Never There":
                    returnvalue = false;
                    break;
                // With any source other than "SuggestSchedules", this case breaks without throwing
                // and leaves the result false.
                case "SuggestSchedules CommunicationException":
                    if(source == "SuggestSchedules")
                        throw new CalendarServerCommunicationException("Server actively refused the connection.");
                    break;
                // This name throws only during per-attendee processing. Called from
                // SuggestSchedules, it is simply reported as not free.
                case "ProcessFreeBusy CommunicationException":
                    if(source == "ProcessFreeBusy")
                        throw new CalendarServerCommunicationException("Server actively refused the connection.");
                    returnvalue = false;
                    break;
                // The attendee name is passed into the exception. SetAllRequiredFreeToFalse later
                // matches it back against the request's attendees.
                case "NotAllowed Exception":
                    if (source == "ProcessFreeBusy")
                        throw new CalendarAccessNotAllowedException(name);
                    returnvalue = false;
                    break;
            }

            // The appointmentRequest parameter is not read, so the answer depends only on name and
            // source.
            return returnvalue;
        }

        /// <summary>
        /// The branches are checked in order and only the first match is used. A request needs both
        /// names as required attendees to reach the combined case, because either name alone would
        /// otherwise stop at its own branch. Attendees with these names marked optional (Required
        /// false) are ignored by every test and lead to the empty result.
        /// </summary>
        public static FreeBusyResults SuggestAlternatives(AppointmentRequest appointmentRequest)
        {
            FreeBusyResults freeBusyResults;

            // Count(...) > 0 here just tests whether at least one required attendee has that name.
            // Duplicates change nothing.
            if (appointmentRequest.Attendees.Count(a => a.Name == "NotAllowed Exception" && a.Required) > 0 && appointmentRequest.Attendees.Count(a => a.Name == "Never There" && a.Required) > 0)
            {
                freeBusyResults = new FreeBusyResults
                {
                    AlternativeAppointments = new ObservableCollection<AppointmentAlternative>()
                        {
                            new AppointmentAlternative()
                            {
                                // The first alternative keeps the requested time and offers both
                                // problem attendees as optional instead. Later slots are shifted
                                // whole hours and keep the same duration, because Start and End
                                // move by the same amount.
                                Start = appointmentRequest.Start,
                                End = appointmentRequest.End,
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false},
                                    new Attendee(){Name = "Never There", Required = false},
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(1),
                                End = appointmentRequest.End.AddHours(1),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false}
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(2),
                                End = appointmentRequest.End.AddHours(2),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false}
                                }
                            },
                        }
                };
            }
            else if (appointmentRequest.Attendees.Count(a => a.Name == "NotAllowed Exception" && a.Required) > 0)
            {
                // Only "NotAllowed Exception" is required here. All three slots (original, +1h,
                // +2h) list that attendee as optional.
                freeBusyResults = new FreeBusyResults
                {
                    AlternativeAppointments = new ObservableCollection<AppointmentAlternative>()
                        {
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start,
                                End = appointmentRequest.End,
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false}
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(1),
                                End = appointmentRequest.End.AddHours(1),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false}
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(2),
                                End = appointmentRequest.End.AddHours(2),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "NotAllowed Exception", Required = false}
                                }
                            },
                        }
                };
            }
            else if (appointmentRequest.Attendees.Count(a => a.Name == "Never There" && a.Required) > 0)
            {
                // Six alternatives in two groups. For a 9:00–10:00 request, the first three move
                // everyone to 10:00, 11:00 and 12:00 and leave UpdatedAttendees unset. The last
                // three use 9:00, 10:00 and 11:00 with "Never There" made optional.
                freeBusyResults = new FreeBusyResults
                {
                    AlternativeAppointments = new ObservableCollection<AppointmentAlternative>()
                        {
                            new AppointmentAlternative()
                            {
                                // These three entries set no UpdatedAttendees, so that property
                                // keeps whatever the FreeBusyResults type gives it by default.
                                Start = appointmentRequest.Start.AddHours(1),
                                End = appointmentRequest.End.AddHours(1)
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(2),
                                End = appointmentRequest.End.AddHours(2)
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(3),
                                End = appointmentRequest.End.AddHours(3)
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start,
                                End = appointmentRequest.End,
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "Never There", Required = false}
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(1),
                                End = appointmentRequest.End.AddHours(1),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "Never There", Required = false}
                                }
                            },
                            new AppointmentAlternative()
                            {
                                Start = appointmentRequest.Start.AddHours(2),
                                End = appointmentRequest.End.AddHours(2),
                                UpdatedAttendees = new ObservableCollection<Attendee>()
                                {
                                    new Attendee(){Name = "Never There", Required = false}
                                }
                            },
                        }
                };
            }
            else
            {
                // When no trigger name is a required attendee, a default FreeBusyResults is
                // returned with nothing set by this method.
                freeBusyResults = new FreeBusyResults();
            }

            return freeBusyResults;
        }
    }

    /// <summary>
    /// A workflow step that checks every attendee and then stores suggested alternatives in
    /// FreeBusyResults for later activities to read.
    /// </summary>
    public class SuggestSchedules : Activity
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with this class as owner, so the value lives in the activity's property store
        /// and a workflow binding can supply it before execution.
        /// </summary>
        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(SchedulingAssistant.AppointmentRequest), typeof(SuggestSchedules));

        public AppointmentRequest AppointmentRequest
        {
            get
            {
                return ((SchedulingAssistant.AppointmentRequest)(base.GetValue(SchedulingAssistant.SuggestSchedules.AppointmentRequestProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.SuggestSchedules.AppointmentRequestProperty, value);
            }
        }

        public static readonly DependencyProperty FreeBusyResultsProperty = DependencyProperty.Register("FreeBusyResults", typeof(SchedulingAssistant.FreeBusyResults), typeof(SuggestSchedules));

        public FreeBusyResults FreeBusyResults
        {
            get
            {
                return ((SchedulingAssistant.FreeBusyResults)(base.GetValue(SchedulingAssistant.SuggestSchedules.FreeBusyResultsProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.SuggestSchedules.FreeBusyResultsProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent gives the activity its default name.
        /// </summary>
        public SuggestSchedules()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SuggestSchedules";
        }

        /// <summary>
        /// AppointmentRequest must be set before execution. If it is null, reading Attendees
        /// throws.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            foreach (Attendee attendee in AppointmentRequest.Attendees)
            {
                MasterSchedule.IsFree(attendee.Name, AppointmentRequest, "SuggestSchedules");
            }

            // This replaces any earlier FreeBusyResults value with the result computed from the
            // same request.
            FreeBusyResults = MasterSchedule.SuggestAlternatives(AppointmentRequest);

            // All work finishes synchronously, so the activity reports Closed at once instead of
            // waiting for events.
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Converts a caught exception into a result object, so a fault can reach the caller through
    /// the same FreeBusyResults output as a normal result.
    /// </summary>
    public class SetFreeBusyResultFault : Activity
    {
        #region Dependency Properties

        public static readonly DependencyProperty FaultProperty = DependencyProperty.Register("Fault", typeof(System.Exception), typeof(SetFreeBusyResultFault));

        public System.Exception Fault
        {
            get
            {
                return ((System.Exception)(base.GetValue(SchedulingAssistant.SetFreeBusyResultFault.FaultProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.SetFreeBusyResultFault.FaultProperty, value);
            }
        }

        public static readonly DependencyProperty FreeBusyResultsProperty = DependencyProperty.Register("FreeBusyResults", typeof(SchedulingAssistant.FreeBusyResults), typeof(SetFreeBusyResultFault));

        public FreeBusyResults FreeBusyResults
        {
            get
            {
                return ((SchedulingAssistant.FreeBusyResults)(base.GetValue(SchedulingAssistant.SetFreeBusyResultFault.FreeBusyResultsProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.SetFreeBusyResultFault.FreeBusyResultsProperty, value);
            }
        }

        #endregion

        public SetFreeBusyResultFault()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SetFreeBusyResultFault";
        }

        /// <summary>
        /// A new FreeBusyResults carrying only the Fault is assigned, replacing any earlier value.
        /// If Fault is unset, a result with a null fault is produced.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            FreeBusyResults = new FreeBusyResults
            {
                Fault = Fault
            };

            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Only exposes an AppointmentRequest input and a default name. It defines no Execute logic of
    /// its own.
    /// </summary>
    public class SendCalendarAppointments : Activity
    {
        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(AppointmentRequest), typeof(SendCalendarAppointments));

        public AppointmentRequest AppointmentRequest
        {
            get
            {
                return ((AppointmentRequest)(base.GetValue(SendCalendarAppointments.AppointmentRequestProperty)));
            }
            set
            {
                base.SetValue(SendCalendarAppointments.AppointmentRequestProperty, value);
            }
        }
        public SendCalendarAppointments()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SendCalendarAppointments";
        }
    }

    /// <summary>
    /// Lowers the shared AreAllRequiredFree flag when a calendar-access exception concerns a
    /// required attendee. It reads the exception that ProcessFreeBusy raised for that attendee.
    /// </summary>
    public class SetAllRequiredFreeToFalse : Activity
    {
        /// <summary>
        /// A bool dependency property with no registered default, so it reads as false until a
        /// workflow binding or this activity sets it.
        /// </summary>
        public static readonly DependencyProperty AreAllRequiredFreeProperty = DependencyProperty.Register("AreAllRequiredFree", typeof(bool), typeof(SetAllRequiredFreeToFalse));

        public bool AreAllRequiredFree
        {
            get
            {
                return ((bool)(base.GetValue(SetAllRequiredFreeToFalse.AreAllRequiredFreeProperty)));
            }
            set
            {
                base.SetValue(SetAllRequiredFreeToFalse.AreAllRequiredFreeProperty, value);
            }
        }

        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(AppointmentRequest), typeof(SetAllRequiredFreeToFalse));

        public SchedulingAssistant.AppointmentRequest AppointmentRequest
        {
            get
            {
                return ((SchedulingAssistant.AppointmentRequest)(base.GetValue(SetAllRequiredFreeToFalse.AppointmentRequestProperty)));
            }
            set
            {
                base.SetValue(SetAllRequiredFreeToFalse.AppointmentRequestProperty, value);
            }
        }

        public static readonly DependencyProperty NotAllowedExceptionProperty = DependencyProperty.Register("NotAllowedException", typeof(Exception), typeof(SetAllRequiredFreeToFalse));

        public Exception NotAllowedException
        {
            get
            {
                return ((Exception)(base.GetValue(SetAllRequiredFreeToFalse.NotAllowedExceptionProperty)));
            }
            set
            {
                base.SetValue(SetAllRequiredFreeToFalse.NotAllowedExceptionProperty, value);
            }
        }

        public SetAllRequiredFreeToFalse()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "SetAllRequiredFreeToFalse";
        }

        /// <summary>
        /// AreAllRequiredFree is only ever set to false here, never back to true. An optional
        /// attendee leaves the current value unchanged.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The cast throws InvalidCastException if NotAllowedException holds another exception
            // type. First() throws InvalidOperationException if no attendee's Name equals the
            // exception's User. With duplicate names, the first match decides.
            var attendee = AppointmentRequest.Attendees.Where(a => a.Name == ((CalendarAccessNotAllowedException)NotAllowedException).User).First();

            // Only required attendees block the meeting. An inaccessible optional attendee does
            // not affect the flag.
            if (attendee.Required)
                AreAllRequiredFree = false;

            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// Checks one attendee at a time. The workflow sets Attendee and AppointmentRequest for each
    /// run, then reads IsFree back.
    /// </summary>
    public class ProcessFreeBusy : Activity
    {
        #region Dependency Properties

        public static readonly DependencyProperty AppointmentRequestProperty = DependencyProperty.Register("AppointmentRequest", typeof(SchedulingAssistant.AppointmentRequest), typeof(ProcessFreeBusy));

        public SchedulingAssistant.AppointmentRequest AppointmentRequest
        {
            get
            {
                return ((SchedulingAssistant.AppointmentRequest)(base.GetValue(SchedulingAssistant.ProcessFreeBusy.AppointmentRequestProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.ProcessFreeBusy.AppointmentRequestProperty, value);
            }
        }

        /// <summary>
        /// Attendee must be set before Execute. It is dereferenced there without a null check.
        /// </summary>
        public static readonly DependencyProperty AttendeeProperty = DependencyProperty.Register("Attendee", typeof(SchedulingAssistant.Attendee), typeof(ProcessFreeBusy));

        public SchedulingAssistant.Attendee Attendee
        {
            get
            {
                return ((SchedulingAssistant.Attendee)(base.GetValue(SchedulingAssistant.ProcessFreeBusy.AttendeeProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.ProcessFreeBusy.AttendeeProperty, value);
            }
        }

        /// <summary>
        /// Holds the per-attendee answer. Each execution overwrites it with the latest attendee's
        /// result.
        /// </summary>
        public static readonly DependencyProperty IsFreeProperty = DependencyProperty.Register("IsFree", typeof(bool), typeof(ProcessFreeBusy));

        public bool IsFree
        {
            get
            {
                return ((bool)(base.GetValue(SchedulingAssistant.ProcessFreeBusy.IsFreeProperty)));
            }
            set
            {
                base.SetValue(SchedulingAssistant.ProcessFreeBusy.IsFreeProperty, value);
            }
        }
        #endregion

        public ProcessFreeBusy()
        {
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "ProcessFreeBusy";
        }

        /// <summary>
        /// Exceptions from IsFree are not caught here. "ProcessFreeBusy CommunicationException" and
        /// "NotAllowed Exception" therefore leave Execute with IsFree unchanged, so a surrounding
        /// fault handler must deal with them.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // Passing "ProcessFreeBusy" as the source arms the two name cases that throw only for
            // this caller.
            IsFree = MasterSchedule.IsFree(Attendee.Name, AppointmentRequest, "ProcessFreeBusy");

            return ActivityExecutionStatus.Closed;
        }
    }
}
