using System;
using System.Workflow.Activities;
using System.Security.Permissions;

namespace JobReqLocalService
{
    /// <summary>
    /// Serializable because the event args are queued with the workflow instance.
    /// </summary>
    [Serializable]
    public class ReviewData : ExternalDataEventArgs
    {
        private String _status;
        public String Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public ReviewData(String reviewStatus, Guid instanceId)
            : base(instanceId)
        {
            _status = reviewStatus;
        }
    }

    public class SubmitJobReqReviewService : ISubmitJobReqReview
    {
        public event EventHandler<ReviewData> SubmitJobReqReview;
        public void OnSubmitJobReqReview(ReviewData reviewData)
        {
            // Checking for null first avoids a NullReferenceException when no subscriber is
            // attached; with none, the review is silently dropped.
            if (null != SubmitJobReqReview)
                SubmitJobReqReview(null, reviewData);//"null", because what is passed here as first parameter is the
            //object firing the event, which we don't have access to here.
        }
    }

    /// <summary>
    /// ExternalDataExchange lets workflow activities listen for this interface's event.
    /// </summary>
    [ExternalDataExchange]
    public interface ISubmitJobReqReview
    {
        event EventHandler<ReviewData> SubmitJobReqReview;
    }
}
