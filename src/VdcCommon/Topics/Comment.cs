/*
 * A comment with a local modification time that passes viewpoint requests to its listeners through
 * an event. A caller can check whether a handler is already subscribed before adding it, so that
 * it is not added twice.
 */
using System;
using System.Linq;

namespace VdcCommon.Topics
{
    public class Comment : VdcBaseObject
    {
        public delegate void OnRequestViewpointOperationEventHandler(object sender, OnRequestViewpointOperationEventArgs e);

        public class OnRequestViewpointOperationEventArgs : EventArgs
        {
            public Viewpoint RequestingViewpoint { get; set; }
        }

        public event OnRequestViewpointOperationEventHandler OnRequestViewpointOperation;

        public bool IsOnRequestViewpointDataEventHandlerRegistered(OnRequestViewpointOperationEventHandler handler)
        {
            // Contains compares delegates by target and method, so a newly made delegate for the
            // same method and target is still found.
            return OnRequestViewpointOperation != null && OnRequestViewpointOperation.GetInvocationList().Contains(handler);
        }

        public DateTime ModifiedLocal { get; set; }

        /// <summary>
        /// Sends the viewpoint's request to whoever views this comment.
        /// </summary>
        public void RaiseOnRequestViewpointOperation(Viewpoint vp)
        {
            // With no subscriber the request is dropped without notice.
            if (OnRequestViewpointOperation != null)
                OnRequestViewpointOperation(this, new OnRequestViewpointOperationEventArgs() { RequestingViewpoint = vp });
        }
    }
}
