using System;
using System.Workflow.ComponentModel;

namespace ConferenceRegistration
{
    ///<summary>
    /// Enum used for responding to a reservation
    ///</summary>
    public enum BookingResult
    {
        Success,
        Retry,
        Failed,
        /// <summary>
        /// The sequential workflow's start value, before any booking attempt.
        /// </summary>
        Succeeded
    }

    /// <summary>
    /// Workflow activity that books a hotel room for a registration.
    /// </summary>
    public class HotelBookingActivity : Activity
    {

        #region Public Properties
        #region public RegistrationInfo Registration

        public static readonly DependencyProperty RegistrationProperty = DependencyProperty.Register("Registration", typeof(RegistrationInfo), typeof(HotelBookingActivity));

        public RegistrationInfo Registration
        {
            get
            {
                return ((RegistrationInfo)(base.GetValue(HotelBookingActivity.RegistrationProperty)));
            }
            set
            {
                base.SetValue(HotelBookingActivity.RegistrationProperty, value);
            }
        }
        #endregion
        #region public BookingResult Result

        /// <summary>
        /// Declaring Result as a dependency property lets a following condition or activity bind to
        /// it after this activity closes.
        /// </summary>
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(BookingResult), typeof(HotelBookingActivity));

        ///<summary>
        ///The outcome of the booking.
        ///</summary>
        public BookingResult Result
        {
            get
            {
                return ((BookingResult)(base.GetValue(HotelBookingActivity.ResultProperty)));
            }
            set
            {
                base.SetValue(HotelBookingActivity.ResultProperty, value);
            }
        }
        #endregion
        #endregion 

        /// <summary>
        /// Initializes a new instance of the HotelBookingActivity class.
        /// </summary>
        public HotelBookingActivity()
        {
            InitializeComponent();
        }
        #region Protected Methods

        /// <summary>
        /// Draws an outcome and closes at once, with no wait or scheduled child work.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // A fresh Random per call is seeded from the clock, so activities executed in quick
            // succession can draw the same outcome.
            Random rnd = new Random();

            //Two outcomes for Booking: [Not Success] & Success
            int result = rnd.Next(0, 3);

            // Next(0, 3) yields 0, 1 or 2; only 0 succeeds, so Success comes about one time in
            // three and Retry two in three. Failed is never produced here.
            if (result >0)
                Result = BookingResult.Retry;
            else
                Result = BookingResult.Success;

            return ActivityExecutionStatus.Closed;

        }
        #endregion

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "HotelBookingActivity";
        }

    }
}
