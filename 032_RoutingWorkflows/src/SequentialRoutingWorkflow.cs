/*
 * Runs one document-routing instance as a Windows Workflow Foundation service. A StartWorkflow
 * receive creates the instance and fills the bound properties, then RouteDocumentCodeActivity
 * builds the RouteTracking record and the queue of recipients. A conditioned activity group then
 * sends to recipients, takes their responses or overrides, and runs due, alert and expiry timers
 * until its checkForCompletion rule holds, after which the outcome is reported. Sequential mode
 * sends to one queued recipient at a time, while parallel mode drains the whole queue in one send.
 * The handlers share two lists, the recipients still queued and those sent to but not yet
 * answered, and sending, alerts, tracking and name lookups all go through RoutingSupportService.
 */
namespace RoutingWorkflows
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections.Generic;
    using System.Linq;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;
    using System.ServiceModel;
    using RulesBasedRoutingSupport;
    using cytenor;
    using Sage.Diagnostics;
    
    /// <summary>
    /// Sealed workflow whose Activities are built in InitializeComponent. Its dependency properties
    /// are the targets of the receive activities' parameter bindings, so incoming message values
    /// are written into them before the child code activities run.
    /// </summary>
    public sealed class SequentialRoutingWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// Each registered dependency property backs a wrapper property below. Values are stored
        /// through GetValue/SetValue so that ActivityBind paths such as "RoutingSetting",
        /// "InvokeData" or "ActorId" can write incoming parameters into this instance.
        /// </summary>
        public static DependencyProperty RoutingSettingDataProperty = DependencyProperty.Register("RoutingSettingData", typeof(RoutingSettingData), typeof(SequentialRoutingWorkflow));
        /// <summary>
        /// Backs the tracking record that PrepareForDocumentRouting fills and
        /// RouteDocumentCodeActivity_ExecuteCode hands to DocumentRouted.
        /// </summary>
        public static DependencyProperty RouteTrackingProperty = DependencyProperty.Register("RouteTracking", typeof(RoutingTracking), typeof(SequentialRoutingWorkflow));
        public static DependencyProperty CommentProperty = DependencyProperty.Register("Comment", typeof(string), typeof(SequentialRoutingWorkflow));
        /// <summary>
        /// Written by the actorId binding of both ReceiveResponse receives and by
        /// PrepareForSendToRecipient, which sets it to the recipient it just dequeued.
        /// HandleResponse attributes the action to whatever value it holds at that moment.
        /// </summary>
        public static DependencyProperty ActorIdProperty = DependencyProperty.Register("ActorId", typeof(Guid), typeof(SequentialRoutingWorkflow));
        public static DependencyProperty RouteTrackingIdProperty = DependencyProperty.Register("RouteTrackingId", typeof(Guid), typeof(SequentialRoutingWorkflow));
        /// <summary>
        /// Filled from the "data" parameter of the OverrideDateEvents receive and read only by
        /// codeHandleOverrideDatesActivity_ExecuteCode.
        /// </summary>
        public static DependencyProperty OverrideDateDataProperty = DependencyProperty.Register("OverrideDateData", typeof(RoutingDateOverrideData), typeof(SequentialRoutingWorkflow));
        /// <summary>
        /// Filled from the StartWorkflow "invokeData" parameter. It supplies the document fields,
        /// sender, threshold value and dates, and the date handlers change its dates and alert
        /// flags in place, so later timer initializations read the updated values.
        /// </summary>
        public static DependencyProperty InvokeDataProperty = DependencyProperty.Register("InvokeData", typeof(InvokeRoutingData), typeof(SequentialRoutingWorkflow));
        /// <summary>
        /// Bound as the (ReturnValue) of both ReceiveResponse receives, so each responder gets back
        /// whether the route has finished. It is set to true by HandleResponse and
        /// codeExpiredActivity_ExecuteCode and is not set back to false after construction.
        /// </summary>
        public bool workflowCompletedOrExpired = false;
        /// <summary>
        /// Bound from the responseType parameter and compared with
        /// RoutingTrackingActionConstants.ActionTakenOperation values. It starts null, so
        /// HandleResponse and AddNewRecipients rely on a receive having set it first.
        /// </summary>
        public string ResponseType = null;
        /// <summary>
        /// Bound from recipientsActedUpon. Forward-type responses append these ids to the queue,
        /// Skip removes them from both lists, and the list is also passed to HandleActionTaken.
        /// </summary>
        public List<Guid> RecipientsActedUpon = new List<Guid>();
        /// <summary>
        /// These three outcome flags are passed unchanged to HandleWorkflowCompleted when the
        /// workflow finishes.
        /// </summary>
        private bool workflowTerminated = false;
        private bool workflowRejected = false;
        private bool workflowExpired = false;
        /// <summary>
        /// Cleared when the due event fires and set again when a DueOn override arrives.
        /// </summary>
        private bool dueOnEnabled = true;
        /// <summary>
        /// Set to true by expiry and by a date override, and cleared when DateEvents begins.
        /// </summary>
        private bool resetDates = false;
        /// <summary>
        /// FIFO queue of actor ids still to be sent to. PrepareForSendToRecipient always takes
        /// index 0, and the initial fill keeps each id only once.
        /// </summary>
        private List<Guid> recipientsYetToBeRouted = new List<Guid>();
        /// <summary>
        /// Recipients already sent the document whose response has not yet removed them. Due and
        /// due-alert messages go to these recipients.
        /// </summary>
        private List<Guid> recipientsRoutedToButNotResponded = new List<Guid>();
        /// <summary>
        /// RouteTracking is created with an empty Actions list after InitializeComponent, so
        /// PrepareForDocumentRouting can append to it without checking for null.
        /// </summary>
        public SequentialRoutingWorkflow()
        {
            VerboseTrace.WriteLine(this, "SequentialRoutingWorkflow.Ctor");

            this.workflowCompletedOrExpired = false;
            InitializeComponent();
            this.RouteTracking = new RoutingTracking();
            this.RouteTracking.Actions = new List<RoutingTrackingActions>();
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public RoutingSettingData RoutingSetting
        {
            get
            {
                return (RoutingSettingData)base.GetValue( RoutingSettingDataProperty);
            }

            set
            {
                base.SetValue( RoutingSettingDataProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public RoutingTracking RouteTracking
        {
            get
            {
                return (RoutingTracking)base.GetValue(RouteTrackingProperty);
            }
            set
            {
                base.SetValue( RouteTrackingProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public string Comment
        {
            get
            {
                return (string) (base.GetValue(CommentProperty));
            }
            set
            {
                base.SetValue( CommentProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public Guid ActorId
        {
            get
            {
                return (Guid)(base.GetValue( ActorIdProperty));
            }
            set
            {
                base.SetValue( ActorIdProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public Guid RouteTrackingId
        {
            get
            {
                return (Guid)(base.GetValue(RouteTrackingIdProperty));
            }
            set
            {
                base.SetValue( RouteTrackingIdProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public RoutingDateOverrideData OverrideDateData
        {
            get
            {
                return (RoutingDateOverrideData) (base.GetValue( OverrideDateDataProperty));
            }
            set
            {
                base.SetValue( OverrideDateDataProperty, value);
            }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Parameters")]
        public InvokeRoutingData InvokeData
        {
            get
            {
                return (InvokeRoutingData)(base.GetValue( InvokeDataProperty));
            }
            set
            {
                base.SetValue(InvokeDataProperty ,value);
            }
        }
        // Fills values in the RouteTracking field.
        private void PrepareForDocumentRouting(object sender, EventArgs e)
        {
            // Copies the start parameters into RouteTracking and builds the initial queue. It is
            // called only from RouteDocumentCodeActivity_ExecuteCode, after
            // receiveStartWorkflowActivity has bound RoutingSetting and InvokeData, which are
            // dereferenced here without null checks.
            VerboseTrace.WriteLine(this, "PrepareForDocumentRouting called");

            // The start receive's context is serialized once and stored as the Context of every
            // initial tracking action.
            string xmlContainingDictionaryOfRecipientSettings = DictionarySerializer.GetXml(this.receiveStartWorkflowActivity.Context);

            this.RouteTracking.RoutingTrackingId = this.RouteTrackingId;
            this.RouteTracking.RoutingSettingName = this.RoutingSetting.Name;

            this.RouteTracking.DocumentTitle = this.InvokeData.DocumentTitle;
            this.RouteTracking.DocumentId = this.InvokeData.DocumentId;
            this.RouteTracking.DocumentPath = this.InvokeData.DocumentPath;
            this.RouteTracking.DocumentFileName = this.InvokeData.DocumentFileName;
            this.RouteTracking.DocumentSource = this.InvokeData.DocumentSource;
            this.RouteTracking.DueOn = this.InvokeData.DueOn;
            this.RouteTracking.DueAlertOn = this.InvokeData.DueAlertOn;
            this.RouteTracking.ExpiresOn = this.InvokeData.ExpiresOn;
            this.RouteTracking.ExpiresAlertOn = this.InvokeData.ExpireAlertOn;

            // The workflow type recorded here follows RoutingSetting.Sequential, the same flag
            // that later chooses between one-at-a-time and all-at-once sending.
            if (this.RoutingSetting.Sequential == true)
            {
                this.RouteTracking.WorkflowType = RoutingTrackingConstants.WorkflowType.Sequential;
            }
            else
            {
                this.RouteTracking.WorkflowType = RoutingTrackingConstants.WorkflowType.Parallel;
            }

            this.RouteTracking.WorkflowStatus = RoutingTrackingConstants.WorkflowStatus.InProgress;
            this.RouteTracking.DocumentStatus = RoutingTrackingConstants.DocumentStatus.Routed;
            this.RouteTracking.SenderId = this.InvokeData.SenderId;
            this.RouteTracking.SenderName = this.InvokeData.SenderName;

            // Final owner precedence: the alternate owner only when it is enabled and its id is
            // non-empty, otherwise the configured owner if non-empty, otherwise the sender. For
            // example, UseAlternateFinalOwner true with an empty alternate id and an empty
            // FinalOwnerId falls through to the sender.
            if ((this.RoutingSetting.UseAlternateFinalOwner) && (this.RoutingSetting.AlternateFinalOwnerId != Guid.Empty))
            {
                this.RouteTracking.FinalOwnerId = this.RoutingSetting.AlternateFinalOwnerId;
                this.RouteTracking.FinalOwnerName = this.RoutingSetting.AlternateFinalOwnerName;
            }
            else if (this.RoutingSetting.FinalOwnerId != Guid.Empty)
            {
                this.RouteTracking.FinalOwnerId = this.RoutingSetting.FinalOwnerId;
                this.RouteTracking.FinalOwnerName = this.RoutingSetting.FinalOwnerName;
            }
            else
            {
                this.RouteTracking.FinalOwnerId = this.InvokeData.SenderId;
                this.RouteTracking.FinalOwnerName = this.InvokeData.SenderName;
            }

            // RoutedOn is local time, matching the DateTime.Now comparisons used by the timer
            // code.
            this.RouteTracking.RoutedOn = DateTime.Now;
            this.RouteTracking.AllowRecipientsToForward = RoutingSetting.AllowRecipientsToForward;
            // The contexts of the two override receives are saved on the tracking record alongside
            // the start context held by each action.
            this.RouteTracking.OverrideContext = DictionarySerializer.GetXml(this.receiveOverrideActivity.Context);
            this.RouteTracking.OverrideDateContext = DictionarySerializer.GetXml(this.receiveOverrideDateActivity.Context);

            // With a null Recipients list nothing is queued, both lists stay empty, and
            // HaveAllRecipientsRespondedOrBeenSkipped reports true straight away.
            if (this.RoutingSetting.Recipients != null)
            {
                foreach (RoutingRecipientSettingsData recipient in this.RoutingSetting.Recipients)
                {
                    // If the recipient is to be skipped due to the threshold criteria not being met then do not add them to the routing tracking collection.
                    if (this.IsThresholdCriteriaMet(
                           recipient.ThresholdMax,
                           recipient.UseThresholdMax,
                           recipient.ThresholdMin,
                           recipient.UseThresholdMin,
                           this.InvokeData.ThresholdValue
                        ))
                    {
                        RoutingTrackingActions routingTrackingAction = new RoutingTrackingActions();

                        // When the alternate is enabled, the alternate owner replaces the
                        // recipient entirely, both in the tracking action and in the send queue.
                        if (recipient.UseAlternate)
                        {
                            routingTrackingAction.ActorId = recipient.AlternateOwnerId;
                            routingTrackingAction.ActorName = recipient.AlternateRecipientName;
                        }
                        else
                        {
                            routingTrackingAction.ActorId = recipient.RecipientId;
                            routingTrackingAction.ActorName = recipient.RecipientName;
                        }

                        // Duplicates are dropped on the resolved id. Recipients A, B with
                        // alternate X, and A again give the queue [A, X] and exactly two tracking
                        // actions.
                        if (recipientsYetToBeRouted.Contains(routingTrackingAction.ActorId) == false)
                        {
                            recipientsYetToBeRouted.Add(routingTrackingAction.ActorId);
                            routingTrackingAction.RoutingTrackingActionsId = Guid.NewGuid();
                            routingTrackingAction.RoutingTrackingId = this.RouteTracking.RoutingTrackingId;
                            routingTrackingAction.Context = xmlContainingDictionaryOfRecipientSettings;
                            this.RouteTracking.Actions.Add(routingTrackingAction);
                        }
                    }
                }
            }
        }
        // Handles the sending of the document to the next recipient.
        private RoutingTrackingActions PrepareForSendToRecipient() 
        {
            // Dequeues the head of recipientsYetToBeRouted, builds an unanswered action for it and
            // moves it to recipientsRoutedToButNotResponded. When the queue is empty it returns
            // null and changes nothing.
            VerboseTrace.WriteLine(this, "PrepareForSendToRecipient called");

            RoutingTrackingActions routingTrackingAction = null;

            if (recipientsYetToBeRouted.Count > 0) 
            {
                routingTrackingAction = new RoutingTrackingActions();
                // These actions carry the response receive's context, whereas the initial actions
                // carry the start receive's context.
                string xmlContainingDictionaryOfRecipientSettings = DictionarySerializer.GetXml(receiveResponseActivity.Context);

                routingTrackingAction.ActorId = recipientsYetToBeRouted[0];
                routingTrackingAction.ActorName = RoutingSupportService.GetUserNameFromId(routingTrackingAction.ActorId, this.InvokeData.DocumentSource);

                // This side effect leaves ActorId pointing at the recipient just dequeued. In
                // parallel mode that is the last one in the batch.
                this.ActorId = routingTrackingAction.ActorId;
            
                routingTrackingAction.ActionTaken = string.Empty;
                // An empty ActionTaken with ActionTakenOn set to DateTime.MinValue marks the
                // action as not yet acted on.
                routingTrackingAction.ActionTakenOn = DateTime.MinValue;
                routingTrackingAction.ReceivedOn =  DateTime.Now;
                routingTrackingAction.RoutingTrackingId = this.RouteTracking.RoutingTrackingId;
                routingTrackingAction.Comments = string.Empty;
                routingTrackingAction.RoutingTrackingActionsId = Guid.NewGuid();
                routingTrackingAction.Context = xmlContainingDictionaryOfRecipientSettings;
                
                VerboseTrace.WriteLine(this, "Context for {0} is {1}", routingTrackingAction.ActorId, xmlContainingDictionaryOfRecipientSettings);
                // The head is removed only after it has been read, which keeps FIFO order. Each
                // call shrinks the queue by one, and that is what ends the parallel while loops.
                this.recipientsYetToBeRouted.RemoveAt(0);

                recipientsRoutedToButNotResponded.Add(this.ActorId);
            }

            return routingTrackingAction;
        }

        /// <summary>
        /// True only when both lists are empty. For example, an empty queue with outstanding [X]
        /// gives false until X's response or a Skip removes X.
        /// </summary>
        private bool HaveAllRecipientsRespondedOrBeenSkipped()
        {
            bool result = false;

            if ((recipientsRoutedToButNotResponded.Count == 0) && (0 == recipientsYetToBeRouted.Count))
            {
                result = true;
            }

            return result;
        }
        // Routes the document.
        private void RouteDocumentCodeActivity_ExecuteCode(object sender, EventArgs e)
        {
            // Tracking must be prepared before DocumentRouted is called, because that call
            // receives the populated RouteTracking and its Actions.
            VerboseTrace.WriteLine(this, "RouteDocumentCodeActivity_ExecuteCode called - after startworkflow received within workflow");

            this.PrepareForDocumentRouting(sender, e);
            RoutingSupportService.DocumentRouted(this.RouteTracking);
        }

        /// <summary>
        /// Applies only to ApproveAndForward, ReviewAndForward and Forward. The new ids are
        /// appended to the tail in the order given, with no duplicate check, unlike the initial
        /// fill.
        /// </summary>
        private void AddNewRecipients()
        {
            if ((ResponseType.Equals(RoutingTrackingActionConstants.ActionTakenOperation.ApproveAndForward)) || (ResponseType.Equals(RoutingTrackingActionConstants.ActionTakenOperation.ReviewAndForward)) || (ResponseType.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Forward)))
            {
                foreach(Guid newRecipient in RecipientsActedUpon)
                {
                    recipientsYetToBeRouted.Add(newRecipient);
                }
            }
        }

        /// <summary>
        /// Bounds are inclusive and each one applies only when its flag is set. With min 100 and
        /// max 500 both used, a value of 250 passes and 600 fails. With only max 500 used, a value
        /// of 500 passes. With neither flag set, every value passes.
        /// </summary>
        private bool IsThresholdCriteriaMet(double max, bool useMax, double min, bool useMin, double value)
        {
            bool result = false;

            if (useMax == false && useMin == false)
            {
                result = true;
            }
            else if (
                    (useMax == true && useMin == true)
                    && (value >= min)
                    && (value <= max)
                )
            {
                result = true;
            }
            else if (
                    (useMax == true && useMin == false)
                    && (value <= max)
                )
            {
                result = true;
            }
            else if (
                    (useMax == false && useMin == true)
                    && (value >= min)
                )
            {
                result = true;
            }

            return result;
        }

        // Handles the sending of the document to the next recipient.
        private void SendToRecipientCodeActivity_ExecuteCode(object sender, EventArgs e)
        {
            // Runs as the first step of sequenceActivity3 and is followed by
            // receiveResponseActivity. It sends at most one recipient in sequential mode and the
            // whole queue in parallel mode.
            VerboseTrace.WriteLine(this, "SendToRecipientCodeActivity_ExecuteCode called");

            if(this.RoutingSetting.Sequential == true)
            {
                // For sequential processing we send to one recipient then wait for a response, then send to the next.
                // However we perform the Send via an array of recipients so keep as this format.
                List<RoutingTrackingActions> toReceive = new List<RoutingTrackingActions>();
                RoutingTrackingActions routingTrackingAction = PrepareForSendToRecipient();
                
                if(null != routingTrackingAction)
                {
                    toReceive.Add(routingTrackingAction);
                    
                    // In sequential mode, nothing is sent when the queue is already empty.
                    RoutingSupportService.SendToRecipient(toReceive); 
                }
            }
            else
            {
                // For parallel processing we send to the rest of the recipients in one go and wait for the responses.
                List<RoutingTrackingActions> toReceive = new List<RoutingTrackingActions>();

                // Each PrepareForSendToRecipient call removes one entry, so this loop runs exactly
                // as many times as the queue has entries. If the queue is empty, SendToRecipient
                // is still called with an empty list.
                while (0 < recipientsYetToBeRouted.Count)
                {
                    RoutingTrackingActions routingTrackingAction = PrepareForSendToRecipient();
                    toReceive.Add(routingTrackingAction);
                }

                RoutingSupportService.SendToRecipient(toReceive); 
            }

            VerboseTrace.WriteLine(this, "At end of SendToRecipientCodeActivity_ExecuteCode");
        }

        // This method is used to handle the response for a send to recipient request.
        private void HandleActionTakenCodeActivity_ExecuteCode(object sender, EventArgs e)
        {
            // Response from a recipient on the ReceiveResponse context. By the time this runs, the
            // receive has already bound ActorId, ResponseType, Comment and RecipientsActedUpon.
            VerboseTrace.WriteLine(this, "HandleActionTakenCodeActivity_ExecuteCode called");

            HandleResponse();
        }
        // This method is used to handle the response for a document override.
        private void handleOverrideCodeActivity_ExecuteCode(object sender, EventArgs e)
        {
            // After recording the response, parallel mode immediately sends to everything now
            // queued, such as recipients just added by a forward response. Sequential mode leaves
            // the next send to SendToRecipientCodeActivity.
            VerboseTrace.WriteLine(this, "handleOverrideCodeActivity_ExecuteCode called");

            HandleResponse();
            if(this.RoutingSetting.Sequential == false)
            {
                // For parallel processing we send to the rest of the recipients in one go and wait for the responses.
                List<RoutingTrackingActions> toReceive = new List<RoutingTrackingActions>();

                while (0 < recipientsYetToBeRouted.Count)
                {
                    RoutingTrackingActions routingTrackingAction = PrepareForSendToRecipient();
                    toReceive.Add(routingTrackingAction);
                }

                RoutingSupportService.SendToRecipient(toReceive); 
            }
        }

        private void InitializeExpiration(object sender, EventArgs e)
        {
            // Runs as the delay's InitializeTimeoutDuration handler, so each time the delay starts
            // it reads the current ExpiresOn, including overridden values. It uses a 40-second
            // minimum.
            DelayActivity delayActivity = sender as DelayActivity;

            if (delayActivity != null)
            {
                delayActivity.TimeoutDuration = DetermineTimeoutDuration(this.InvokeData.ExpiresOn, 40);
                
                VerboseTrace.WriteLine(this, "Initializing Expiration, ExpiresOn = {0}, TimeoutDuration = {1}, Now = {2}", this.InvokeData.ExpiresOn.ToString(), delayActivity.TimeoutDuration.ToString(), DateTime.Now);
            }
        }

        #region Code Activity Methods

        /// <summary>
        /// Expiry ends the route by setting the completion flag, records the expired outcome for
        /// HandleWorkflowCompleted, and marks dates for reset.
        /// </summary>
        private void codeExpiredActivity_ExecuteCode(object sender, EventArgs e)
        {
            VerboseTrace.WriteLine(this, "codeExpiredActivity_ExecuteCode: expired event occurred for {0}", this.RouteTrackingId.ToString());
            this.resetDates = true;
            this.workflowExpired = true;
            this.workflowCompletedOrExpired = true;
        }

        private void InitializeDueEvent(object sender, EventArgs e)
        {
            // Due-event delay with a 20-second minimum, computed from the current
            // InvokeData.DueOn.
            DelayActivity delayActivity = sender as DelayActivity;

            if (delayActivity != null)
            {
                delayActivity.TimeoutDuration = DetermineTimeoutDuration(this.InvokeData.DueOn, 20);
                VerboseTrace.WriteLine(this, "Initializing Due Event, DueOn = {0}, TimeoutDuration = {1}, Now = {2}", this.InvokeData.DueOn.ToString(), delayActivity.TimeoutDuration.ToString(), DateTime.Now);
            }
        }

        private void codeDueActivity_ExecuteCode(object sender, EventArgs e)
        {
            VerboseTrace.WriteLine(this, "codeDueActivity_ExecuteCode: due event occurred for {0}", this.RouteTrackingId.ToString());
            // The due event is disabled before the alert is sent. Only a later DueOn override sets
            // it again.
            this.dueOnEnabled = false;
            
            // The sender is listed first, and outstanding recipients equal to the sender are
            // skipped so the sender appears once.
            List<Guid> recipientsForAlert = new List<Guid>();
            recipientsForAlert.Add(this.InvokeData.SenderId);
            
            foreach (Guid recipientId in this.recipientsRoutedToButNotResponded)
            {
                if (false == recipientId.Equals(this.InvokeData.SenderId))
                {
                    recipientsForAlert.Add(recipientId);
                }
            }

            string subject = String.Format(Properties.Resources.PastDueAlertSubject, this.InvokeData.DocumentTitle);
            // The document title fills both placeholders of the body format.
            string body = String.Format(Properties.Resources.PastDueAlertBody, this.InvokeData.DocumentTitle, this.InvokeData.DocumentTitle);

            RoutingSupportService.SendAlert(recipientsForAlert, "Past due", subject, body, this.InvokeData.DocumentTitle, this.RouteTrackingId, this.InvokeData.DocumentSource, true);
        }

        private void InitializeExpirationAlert(object sender, EventArgs e)
        {
            // Expiration-alert delay with a 15-second minimum, computed from
            // InvokeData.ExpireAlertOn.
            DelayActivity delayActivity = sender as DelayActivity;

            if (delayActivity != null)
            {
                delayActivity.TimeoutDuration = DetermineTimeoutDuration(this.InvokeData.ExpireAlertOn, 15); 
                VerboseTrace.WriteLine(this, "Initializing Expiration Alert, ExpireAlertOn = {0}, TimeoutDuration = {1}, Now = {2}", this.InvokeData.ExpireAlertOn.ToString(), delayActivity.TimeoutDuration.ToString(), DateTime.Now);
            }           
        }

        private void codeExpirationAlertActivity_ExecuteCode(object sender, EventArgs e)
        {
            VerboseTrace.WriteLine(this, "codeExpirationAlertActivity_ExecuteCode expiration alert event occurred for {0}", this.RouteTrackingId.ToString());
            // Turns off the expiration alert on InvokeData so it does not repeat, unless a date
            // override enables it again.
            this.InvokeData.ExpireAlertEnabled = false;

            // Unlike the due messages, the expiration alert goes only to the sender.
            List<Guid> recipientsForAlert = new List<Guid>();
            recipientsForAlert.Add(this.InvokeData.SenderId);
            string subject = String.Format(Properties.Resources.ExpireAlertSubject, this.InvokeData.DocumentTitle, this.InvokeData.ExpiresOn.ToString());
            string body = String.Format(Properties.Resources.ExpireAlertBody, this.InvokeData.DocumentTitle, this.InvokeData.ExpiresOn.ToString());

            RoutingSupportService.SendAlert(recipientsForAlert, "Expiration alert", subject, body, this.InvokeData.DocumentTitle, this.RouteTrackingId, this.InvokeData.DocumentSource, true);
        }

        private void InitializeDueAlert(object sender, EventArgs e)
        {
            // Due-alert delay with a 10-second minimum, computed from InvokeData.DueAlertOn.
            DelayActivity delayActivity = sender as DelayActivity;

            if (delayActivity != null)
            {
                delayActivity.TimeoutDuration = DetermineTimeoutDuration(this.InvokeData.DueAlertOn, 10); 
                VerboseTrace.WriteLine(this, "Initializing Due Alert, DueAlertOn = {0}, TimeoutDuration = {1}, Now = {2}", this.InvokeData.DueAlertOn, delayActivity.TimeoutDuration.ToString(), DateTime.Now);
            }
        }

        /// <summary>
        /// Returns the time left until the given moment, but never less than the buffer. With a
        /// buffer of 20, a moment two minutes ahead gives two minutes, while a moment five seconds
        /// ahead, in the past, or DateTime.MinValue gives 20 seconds. When all dates have passed,
        /// the delays elapse in the order due alert (10), expiration alert (15), due (20),
        /// expiration (40).
        /// </summary>
        private TimeSpan DetermineTimeoutDuration(DateTime moment, int bufferInSeconds)
        {
            // Despite the local's name, it holds the caller's buffer in seconds.
            TimeSpan tenSeconds = new TimeSpan(0, 0, bufferInSeconds);
            TimeSpan result = tenSeconds;
            DateTime now = DateTime.Now;

            // The comparison is strict, so a moment exactly at now plus the buffer also gets the
            // buffer.
            if ((moment) > (now + tenSeconds))
            {
                result = moment - now;
            }

            return result;
        }

        private void codeAlertActivity_ExecuteCode_1(object sender, EventArgs e)
        {
            VerboseTrace.WriteLine(this, "codeAlertActivity_ExecuteCode_1: Due Alert occured for {0}", this.RouteTrackingId.ToString());
            // Disables the due alert on InvokeData before sending so it does not repeat, unless a
            // date override enables it again.
            this.InvokeData.DueAlertEnabled = false;
            
            List<Guid> recipientsForAlert = new List<Guid>();
            recipientsForAlert.Add(this.InvokeData.SenderId);

            // Add the rest of the recipients that were routed the document.
            foreach (Guid recipientId in this.recipientsRoutedToButNotResponded)
            {
                if (false == recipientId.Equals(this.InvokeData.SenderId))
                {
                    recipientsForAlert.Add(recipientId);
                }
            }

            string subject = String.Format(Properties.Resources.DueAlertSubject, this.InvokeData.DocumentTitle, this.InvokeData.DueOn.ToString());
            // The title is used for the first two placeholders of the body and DueOn for the
            // third.
            string body = String.Format(Properties.Resources.DueAlertBody, this.InvokeData.DocumentTitle, this.InvokeData.DocumentTitle, this.InvokeData.DueOn.ToString());

            RoutingSupportService.SendAlert(recipientsForAlert, "Due alert", subject, body, this.InvokeData.DocumentTitle, this.RouteTrackingId, this.InvokeData.DocumentSource, true);        
        }
        
        // Handle the response for a send to recipient request.
        private void HandleResponse()
        {
            // Shared by the response and override handlers. It records the action, applies
            // forwards, then updates the lists and flags according to ResponseType, and finally
            // sets workflowCompletedOrExpired once both lists are empty.
            RoutingTrackingActions routingAction = new RoutingTrackingActions();

            routingAction.ActorId = this.ActorId;
            // The action is attributed to ActorId as bound by the receive, with the display name
            // looked up from the document source.
            routingAction.ActorName = RoutingSupportService.GetUserNameFromId(routingAction.ActorId, InvokeData.DocumentSource);
            routingAction.ActionTaken = this.ResponseType;
            routingAction.ActionTakenOn = DateTime.Now;
            routingAction.Comments = this.Comment;
            routingAction.RoutingTrackingId = RouteTrackingId;
            routingAction.RoutingTrackingActionsId = Guid.NewGuid();

            // The action is handed to the service before any list changes, together with the
            // acted-upon recipients.
            RoutingSupportService.HandleActionTaken(routingAction, this.RecipientsActedUpon);

            // Forwarded recipients are queued before the branches below, so the completion checks
            // count them as still to be routed.
            AddNewRecipients();

            // Terminate alerts the sender and ends the route at once, whatever remains in either
            // list.
            if (this.ResponseType == RoutingTrackingActionConstants.ActionTakenOperation.Terminate)
            {
                List<Guid> recipientsForAlert = new List<Guid>();
                recipientsForAlert.Add(this.InvokeData.SenderId);

                string subject = String.Format(Properties.Resources.RouteTerminatedSubject, this.InvokeData.DocumentTitle);
                string body = String.Format(Properties.Resources.RouteTerminatedBody, this.InvokeData.DocumentTitle);

                RoutingSupportService.SendAlert(recipientsForAlert, "Termination", subject, body, this.InvokeData.DocumentTitle, this.RouteTrackingId, this.InvokeData.DocumentSource, true);

                this.workflowTerminated = true;
                this.workflowCompletedOrExpired = true;
            }
            else if (this.ResponseType == RoutingTrackingActionConstants.ActionTakenOperation.Skip)
            {
                // Skip removes each acted-upon id from both lists. skippedRecipient records
                // whether any of them had already been sent the document.
                bool skippedRecipient = false;

                foreach (Guid recip in this.RecipientsActedUpon)
                {
                    if (recipientsRoutedToButNotResponded.Contains(recip))
                    {
                        recipientsRoutedToButNotResponded.Remove(recip);
                        skippedRecipient = true;
                    }
                    if (recipientsYetToBeRouted.Contains(recip))
                    {
                        recipientsYetToBeRouted.Remove(recip);
                    }
                }

                // In sequential mode, skipping the recipient currently holding the document would
                // otherwise leave nobody to respond, so the next queued recipient is sent
                // immediately. For example, outstanding [A] and queue [B, C] with a skip of A
                // sends to B, leaving the queue as [C].
                if ((skippedRecipient == true) && (this.RoutingSetting.Sequential == true) && (0 < recipientsYetToBeRouted.Count)) 
                {
                    // For sequential processing we send to one recipient then wait for a response, then send to the next.
                    // However we perform the Send via an array of recipients so keep as this format.
                    List<RoutingTrackingActions> toReceive = new List<RoutingTrackingActions>();
                    RoutingTrackingActions sendRoutingTrackingAction = PrepareForSendToRecipient();

                    if(null != sendRoutingTrackingAction)
                    {
                        toReceive.Add(sendRoutingTrackingAction);
                    
                        RoutingSupportService.SendToRecipient(toReceive); 
                    }
                }
            }
            else
            {
                // We remove it here so that when we check for some recipients to respond when considering workflow completion it does the right thing.
                if (recipientsRoutedToButNotResponded.Contains(this.ActorId))
                {
                    recipientsRoutedToButNotResponded.Remove(this.ActorId);
                }
            }

            // Reject also passes through the else branch above, so the rejecting actor is already
            // removed from the outstanding list when this check runs.
            if (this.ResponseType.Equals(RoutingTrackingActionConstants.ActionTakenOperation.Reject))
            {
                string subject = String.Format(Properties.Resources.DocumentRejectedSubject, this.InvokeData.DocumentTitle);
                string body = String.Format(Properties.Resources.DocumentRejectedBody, routingAction.ActorName, this.InvokeData.DocumentTitle);

                List<Guid> recipientsForAlert = new List<Guid>();
                recipientsForAlert.Add(this.InvokeData.SenderId);

                RoutingSupportService.SendAlert(recipientsForAlert, "Rejection", subject, body, this.InvokeData.DocumentTitle, this.RouteTrackingId, this.InvokeData.DocumentSource, true);
                

                // A sequential rejection ends the route immediately. In parallel mode it ends only
                // once every other recipient has responded or been skipped, and the rejected flag
                // is set only in that case.
                if (this.RoutingSetting.Sequential == true || this.HaveAllRecipientsRespondedOrBeenSkipped() == true)
                {
                    this.workflowCompletedOrExpired = true;
                    this.workflowRejected = true;
                }
            }

            // This is the normal completion path. For example, the last outstanding approval with
            // an empty queue sets the flag, which is then returned to the responder.
            if (this.HaveAllRecipientsRespondedOrBeenSkipped() == true)
            {
                this.workflowCompletedOrExpired = true;
            }
        }
        
        private void workflowCompletedCodeActivity_ExecuteCode(object sender, EventArgs e)
        {
            // Runs after conditionedActivityGroup1 ends and reports the three outcome flags. A
            // route that finished normally reports all three as false.
            VerboseTrace.WriteLine(this, "workflowCompletedCodeActivity_ExecuteCode called for {0}", this.RouteTrackingId.ToString());

            RoutingSupportService.HandleWorkflowCompleted(this.RouteTrackingId, this.workflowTerminated, this.workflowExpired, this.workflowRejected);
        }

        private void codeHandleOverrideDatesActivity_ExecuteCode(object sender, EventArgs e)
        {
            // Merges a date override into InvokeData. Each Override* flag decides whether its date
            // is touched, and the merged dates are then reported and marked for reset.
            VerboseTrace.WriteLine(this, "codeHandleOverrideDatesActivity_ExecuteCode called for {0}", this.RouteTrackingId.ToString());

            // A disabled alert gets DateTime.MinValue, which DetermineTimeoutDuration turns into
            // just its buffer.
            if (this.OverrideDateData.OverrideDueAlertOn)
            {
                if (this.OverrideDateData.DueAlertEnabled)
                {
                    this.InvokeData.DueAlertOn = this.OverrideDateData.DueAlertOn;
                    this.InvokeData.DueAlertEnabled = true;
                }
                else
                {    
                    this.InvokeData.DueAlertEnabled = false;
                    this.InvokeData.DueAlertOn = DateTime.MinValue;
                }
            }
            if (this.OverrideDateData.OverrideExpiresAlertOn)
            {
                if (this.OverrideDateData.ExpireAlertEnabled)
                {
                this.InvokeData.ExpireAlertOn = this.OverrideDateData.ExpresAlertOn;
                    this.InvokeData.ExpireAlertEnabled = true;
                }
                else
                {
                    this.InvokeData.ExpireAlertEnabled = false;
                    this.InvokeData.ExpireAlertOn = DateTime.MinValue;
                }
            }
            // A DueOn override re-enables the due event, even if it had already fired.
            if (this.OverrideDateData.OverrideDueOn)
            {
                this.InvokeData.DueOn = this.OverrideDateData.DueOn;
                this.dueOnEnabled = true;
            }
            if (this.OverrideDateData.OverrideExpiresOn)
            {
                this.InvokeData.ExpiresOn = this.OverrideDateData.ExpiresOn;
            }

            // The effective dates are reported after the merge, so unchanged fields are sent with
            // their existing values.
            RoutingSupportService.HandleDateOverride(this.RouteTrackingId, this.InvokeData.DueOn, this.InvokeData.DueAlertOn, this.InvokeData.ExpiresOn, this.InvokeData.ExpireAlertOn);

            this.resetDates = true;
        }

        private void InitializeDateEvents_ExecuteCode(object sender, EventArgs e)
        {
            // Clears the reset flag each time DateEvents starts, before its inner group starts the
            // timers.
            this.resetDates = false;
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Activity fields created and wired in InitializeComponent. The code handlers read the
        /// contexts of receiveStartWorkflowActivity, receiveResponseActivity,
        /// receiveOverrideActivity and receiveOverrideDateActivity.
        /// </summary>
        private CodeActivity InitializeDateEvents;
        private CodeActivity codeHandleOverrideDatesActivity;
        private ReceiveActivity receiveOverrideDateActivity;
        private CodeActivity codeDueActivity;
        private DelayActivity delayDueActivity;
        private CodeActivity codeExpiredActivity;
        private DelayActivity delayExpirationActivity;
        private CodeActivity codeAlertActivity;
        private DelayActivity delayAlertActivity;
        private CodeActivity codeExpirationAlertActivity;
        private DelayActivity delayExpirationAlertActivity;
        private SequenceActivity sequenceOverrideDatesActivity;
        private SequenceActivity sequenceDueEventActivity;
        private SequenceActivity sequenceExpirationActivity;
        private SequenceActivity sequenceDueAlertActivity;
        private SequenceActivity sequenceActivityExpirationAlert;
        private ConditionedActivityGroup conditionedActivityDateEventGroup;
        private SequenceActivity DateEvents;
        private CodeActivity workflowCompletedCodeActivity;
        private ReceiveActivity receiveOverrideActivity;
        private SequenceActivity overrideSequenceActivity;
        private CodeActivity handleOverrideCodeActivity;
        private CodeActivity HandleActionTakenCodeActivity;
        private ReceiveActivity receiveResponseActivity;
        private CodeActivity SendToRecipientCodeActivity;
        private CodeActivity RouteDocumentCodeActivity;
        private SequenceActivity sequenceActivity3;
        private ConditionedActivityGroup conditionedActivityGroup1;
        private ReceiveActivity receiveStartWorkflowActivity;

        /// <summary>
        /// Builds the activity tree in order: receiveStartWorkflowActivity, which can create the
        /// instance on StartWorkflow, then RouteDocumentCodeActivity, conditionedActivityGroup1
        /// until checkForCompletion, and workflowCompletedCodeActivity. The group holds three
        /// rule-gated branches: send then receive a response, receive an override, and DateEvents.
        /// The inner group of DateEvents holds the due, due-alert, expiry and expiry-alert delays
        /// together with the date-override receive, and every one of these except
        /// sequenceExpirationActivity carries a When rule. Each delay's zero TimeoutDuration is
        /// replaced at run time by its InitializeTimeoutDuration handler.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ContextToken contextToken1 = new ContextToken();
            ActivityBind activityBind1 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding1 = new WorkflowParameterBinding();
            TypedOperationInfo typedOperationInfo1 = new TypedOperationInfo();
            RuleConditionReference ruleConditionReference1 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference2 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference3 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference4 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference5 = new RuleConditionReference();
            ContextToken contextToken2 = new ContextToken();
            ActivityBind activityBind2 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding2 = new WorkflowParameterBinding();
            ActivityBind activityBind3 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding3 = new WorkflowParameterBinding();
            ActivityBind activityBind4 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding4 = new WorkflowParameterBinding();
            ActivityBind activityBind5 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding5 = new WorkflowParameterBinding();
            ActivityBind activityBind6 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding6 = new WorkflowParameterBinding();
            ActivityBind activityBind7 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding7 = new WorkflowParameterBinding();
            TypedOperationInfo typedOperationInfo2 = new TypedOperationInfo();
            ContextToken contextToken3 = new ContextToken();
            ActivityBind activityBind8 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding8 = new WorkflowParameterBinding();
            ActivityBind activityBind9 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding9 = new WorkflowParameterBinding();
            ActivityBind activityBind10 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding10 = new WorkflowParameterBinding();
            ActivityBind activityBind11 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding11 = new WorkflowParameterBinding();
            ActivityBind activityBind12 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding12 = new WorkflowParameterBinding();
            ActivityBind activityBind13 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding13 = new WorkflowParameterBinding();
            ActivityBind activityBind14 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding14 = new WorkflowParameterBinding();
            TypedOperationInfo typedOperationInfo3 = new TypedOperationInfo();
            RuleConditionReference ruleConditionReference6 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference7 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference8 = new RuleConditionReference();
            RuleConditionReference ruleConditionReference9 = new RuleConditionReference();
            ActivityBind activityBind15 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding15 = new WorkflowParameterBinding();
            ActivityBind activityBind16 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding16 = new WorkflowParameterBinding();
            ActivityBind activityBind17 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding17 = new WorkflowParameterBinding();
            ActivityBind activityBind18 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding18 = new WorkflowParameterBinding();
            ActivityBind activityBind19 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding19 = new WorkflowParameterBinding();
            ActivityBind activityBind20 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding20 = new WorkflowParameterBinding();
            ActivityBind activityBind21 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding21 = new WorkflowParameterBinding();
            ActivityBind activityBind22 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding22 = new WorkflowParameterBinding();
            ActivityBind activityBind23 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding23 = new WorkflowParameterBinding();
            ActivityBind activityBind24 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding24 = new WorkflowParameterBinding();
            ActivityBind activityBind25 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding25 = new WorkflowParameterBinding();
            ActivityBind activityBind26 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding26 = new WorkflowParameterBinding();
            ActivityBind activityBind27 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding27 = new WorkflowParameterBinding();
            ActivityBind activityBind28 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding28 = new WorkflowParameterBinding();
            ActivityBind activityBind29 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding29 = new WorkflowParameterBinding();
            ActivityBind activityBind30 = new ActivityBind();
            WorkflowParameterBinding workflowParameterBinding30 = new WorkflowParameterBinding();
            TypedOperationInfo typedOperationInfo4 = new TypedOperationInfo();
            WorkflowServiceAttributes workflowServiceAttributes1 = new WorkflowServiceAttributes();
            this.codeHandleOverrideDatesActivity = new CodeActivity();
            this.receiveOverrideDateActivity = new ReceiveActivity();
            this.codeDueActivity = new CodeActivity();
            this.delayDueActivity = new DelayActivity();
            this.codeExpiredActivity = new CodeActivity();
            this.delayExpirationActivity = new DelayActivity();
            this.codeAlertActivity = new CodeActivity();
            this.delayAlertActivity = new DelayActivity();
            this.codeExpirationAlertActivity = new CodeActivity();
            this.delayExpirationAlertActivity = new DelayActivity();
            this.sequenceOverrideDatesActivity = new SequenceActivity();
            this.sequenceDueEventActivity = new SequenceActivity();
            this.sequenceExpirationActivity = new SequenceActivity();
            this.sequenceDueAlertActivity = new SequenceActivity();
            this.sequenceActivityExpirationAlert = new SequenceActivity();
            this.handleOverrideCodeActivity = new CodeActivity();
            this.HandleActionTakenCodeActivity = new CodeActivity();
            this.conditionedActivityDateEventGroup = new ConditionedActivityGroup();
            this.InitializeDateEvents = new CodeActivity();
            this.receiveOverrideActivity = new ReceiveActivity();
            this.receiveResponseActivity = new ReceiveActivity();
            this.SendToRecipientCodeActivity = new CodeActivity();
            this.DateEvents = new SequenceActivity();
            this.overrideSequenceActivity = new SequenceActivity();
            this.sequenceActivity3 = new SequenceActivity();
            this.workflowCompletedCodeActivity = new CodeActivity();
            this.conditionedActivityGroup1 = new ConditionedActivityGroup();
            this.RouteDocumentCodeActivity = new CodeActivity();
            this.receiveStartWorkflowActivity = new ReceiveActivity();
            // 
            // codeHandleOverrideDatesActivity
            // 
            this.codeHandleOverrideDatesActivity.Name = "codeHandleOverrideDatesActivity";
            this.codeHandleOverrideDatesActivity.ExecuteCode += new EventHandler(this.codeHandleOverrideDatesActivity_ExecuteCode);
            // 
            // receiveOverrideDateActivity
            // 
            this.receiveOverrideDateActivity.Activities.Add(this.codeHandleOverrideDatesActivity);
            contextToken1.Name = "receiveOverrideDate";
            this.receiveOverrideDateActivity.ContextToken = contextToken1;
            this.receiveOverrideDateActivity.Name = "receiveOverrideDateActivity";
            activityBind1.Name = "SequentialRoutingWorkflow";
            activityBind1.Path = "OverrideDateData";
            workflowParameterBinding1.ParameterName = "data";
            workflowParameterBinding1.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind1);
            this.receiveOverrideDateActivity.ParameterBindings.Add(workflowParameterBinding1);
            typedOperationInfo1.ContractType = typeof(ISequentialRoutingWorkflow);
            typedOperationInfo1.Name = "OverrideDateEvents";
            this.receiveOverrideDateActivity.ServiceOperationInfo = typedOperationInfo1;
            // 
            // codeDueActivity
            // 
            this.codeDueActivity.Name = "codeDueActivity";
            this.codeDueActivity.ExecuteCode += new EventHandler(this.codeDueActivity_ExecuteCode);
            // 
            // delayDueActivity
            // 
            this.delayDueActivity.Name = "delayDueActivity";
            this.delayDueActivity.TimeoutDuration = TimeSpan.Parse("00:00:00");
            this.delayDueActivity.InitializeTimeoutDuration += new EventHandler(this.InitializeDueEvent);
            // 
            // codeExpiredActivity
            // 
            this.codeExpiredActivity.Name = "codeExpiredActivity";
            this.codeExpiredActivity.ExecuteCode += new EventHandler(this.codeExpiredActivity_ExecuteCode);
            // 
            // delayExpirationActivity
            // 
            this.delayExpirationActivity.Name = "delayExpirationActivity";
            this.delayExpirationActivity.TimeoutDuration = TimeSpan.Parse("00:00:00");
            this.delayExpirationActivity.InitializeTimeoutDuration += new EventHandler(this.InitializeExpiration);
            // 
            // codeAlertActivity
            // 
            this.codeAlertActivity.Name = "codeAlertActivity";
            this.codeAlertActivity.ExecuteCode += new EventHandler(this.codeAlertActivity_ExecuteCode_1);
            // 
            // delayAlertActivity
            // 
            this.delayAlertActivity.Name = "delayAlertActivity";
            this.delayAlertActivity.TimeoutDuration = TimeSpan.Parse("00:00:00");
            this.delayAlertActivity.InitializeTimeoutDuration += new EventHandler(this.InitializeDueAlert);
            // 
            // codeExpirationAlertActivity
            // 
            this.codeExpirationAlertActivity.Name = "codeExpirationAlertActivity";
            this.codeExpirationAlertActivity.ExecuteCode += new EventHandler(this.codeExpirationAlertActivity_ExecuteCode);
            // 
            // delayExpirationAlertActivity
            // 
            this.delayExpirationAlertActivity.Name = "delayExpirationAlertActivity";
            this.delayExpirationAlertActivity.TimeoutDuration = TimeSpan.Parse("00:00:00");
            this.delayExpirationAlertActivity.InitializeTimeoutDuration += new EventHandler(this.InitializeExpirationAlert);
            // 
            // sequenceOverrideDatesActivity
            // 
            ruleConditionReference1.ConditionName = "checkForRecipients";
            this.sequenceOverrideDatesActivity.Activities.Add(this.receiveOverrideDateActivity);
            this.sequenceOverrideDatesActivity.Name = "sequenceOverrideDatesActivity";
            this.sequenceOverrideDatesActivity.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference1);
            // 
            // sequenceDueEventActivity
            // 
            ruleConditionReference2.ConditionName = "IsDueEnabled";
            this.sequenceDueEventActivity.Activities.Add(this.delayDueActivity);
            this.sequenceDueEventActivity.Activities.Add(this.codeDueActivity);
            this.sequenceDueEventActivity.Name = "sequenceDueEventActivity";
            this.sequenceDueEventActivity.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference2);
            // 
            // sequenceExpirationActivity
            // 
            this.sequenceExpirationActivity.Activities.Add(this.delayExpirationActivity);
            this.sequenceExpirationActivity.Activities.Add(this.codeExpiredActivity);
            this.sequenceExpirationActivity.Name = "sequenceExpirationActivity";
            // 
            // sequenceDueAlertActivity
            // 
            ruleConditionReference3.ConditionName = "IsAlertEnabled";
            this.sequenceDueAlertActivity.Activities.Add(this.delayAlertActivity);
            this.sequenceDueAlertActivity.Activities.Add(this.codeAlertActivity);
            this.sequenceDueAlertActivity.Name = "sequenceDueAlertActivity";
            this.sequenceDueAlertActivity.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference3);
            // 
            // sequenceActivityExpirationAlert
            // 
            ruleConditionReference4.ConditionName = "IsExpirationAlertEnabled";
            this.sequenceActivityExpirationAlert.Activities.Add(this.delayExpirationAlertActivity);
            this.sequenceActivityExpirationAlert.Activities.Add(this.codeExpirationAlertActivity);
            this.sequenceActivityExpirationAlert.Name = "sequenceActivityExpirationAlert";
            this.sequenceActivityExpirationAlert.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference4);
            // 
            // handleOverrideCodeActivity
            // 
            this.handleOverrideCodeActivity.Name = "handleOverrideCodeActivity";
            this.handleOverrideCodeActivity.ExecuteCode += new EventHandler(this.handleOverrideCodeActivity_ExecuteCode);
            // 
            // HandleActionTakenCodeActivity
            // 
            this.HandleActionTakenCodeActivity.Name = "HandleActionTakenCodeActivity";
            this.HandleActionTakenCodeActivity.ExecuteCode += new EventHandler(this.HandleActionTakenCodeActivity_ExecuteCode);
            // 
            // conditionedActivityDateEventGroup
            // 
            this.conditionedActivityDateEventGroup.Activities.Add(this.sequenceActivityExpirationAlert);
            this.conditionedActivityDateEventGroup.Activities.Add(this.sequenceDueAlertActivity);
            this.conditionedActivityDateEventGroup.Activities.Add(this.sequenceExpirationActivity);
            this.conditionedActivityDateEventGroup.Activities.Add(this.sequenceDueEventActivity);
            this.conditionedActivityDateEventGroup.Activities.Add(this.sequenceOverrideDatesActivity);
            this.conditionedActivityDateEventGroup.Name = "conditionedActivityDateEventGroup";
            ruleConditionReference5.ConditionName = "checkForDateOverride";
            this.conditionedActivityDateEventGroup.UntilCondition = ruleConditionReference5;
            // 
            // InitializeDateEvents
            // 
            this.InitializeDateEvents.Name = "InitializeDateEvents";
            this.InitializeDateEvents.ExecuteCode += new EventHandler(this.InitializeDateEvents_ExecuteCode);
            // 
            // receiveOverrideActivity
            // 
            this.receiveOverrideActivity.Activities.Add(this.handleOverrideCodeActivity);
            contextToken2.Name = "ReceiveOverrideResponse";
            contextToken2.OwnerActivityName = "SequentialRoutingWorkflow";
            this.receiveOverrideActivity.ContextToken = contextToken2;
            this.receiveOverrideActivity.Name = "receiveOverrideActivity";
            activityBind2.Name = "SequentialRoutingWorkflow";
            activityBind2.Path = "ActorId";
            workflowParameterBinding2.ParameterName = "actorId";
            workflowParameterBinding2.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind2);
            activityBind3.Name = "SequentialRoutingWorkflow";
            activityBind3.Path = "NewRecipients";
            workflowParameterBinding3.ParameterName = "newRecipients";
            workflowParameterBinding3.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind3);
            activityBind4.Name = "SequentialRoutingWorkflow";
            activityBind4.Path = "Comment";
            workflowParameterBinding4.ParameterName = "comment";
            workflowParameterBinding4.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind4);
            activityBind5.Name = "SequentialRoutingWorkflow";
            activityBind5.Path = "ResponseType";
            workflowParameterBinding5.ParameterName = "responseType";
            workflowParameterBinding5.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind5);
            activityBind6.Name = "SequentialRoutingWorkflow";
            activityBind6.Path = "RecipientsActedUpon";
            workflowParameterBinding6.ParameterName = "recipientsActedUpon";
            workflowParameterBinding6.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind6);
            activityBind7.Name = "SequentialRoutingWorkflow";
            activityBind7.Path = "workflowCompletedOrExpired";
            workflowParameterBinding7.ParameterName = "(ReturnValue)";
            workflowParameterBinding7.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind7);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding2);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding3);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding4);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding5);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding6);
            this.receiveOverrideActivity.ParameterBindings.Add(workflowParameterBinding7);
            typedOperationInfo2.ContractType = typeof(ISequentialRoutingWorkflow);
            typedOperationInfo2.Name = "ReceiveResponse";
            this.receiveOverrideActivity.ServiceOperationInfo = typedOperationInfo2;
            // 
            // receiveResponseActivity
            // 
            this.receiveResponseActivity.Activities.Add(this.HandleActionTakenCodeActivity);
            contextToken3.Name = "ReceiveResponse";
            contextToken3.OwnerActivityName = "SequentialRoutingWorkflow";
            this.receiveResponseActivity.ContextToken = contextToken3;
            this.receiveResponseActivity.Name = "receiveResponseActivity";
            activityBind8.Name = "SequentialRoutingWorkflow";
            activityBind8.Path = "ResponseType";
            workflowParameterBinding8.ParameterName = "responseType";
            workflowParameterBinding8.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind8);
            activityBind9.Name = "SequentialRoutingWorkflow";
            activityBind9.Path = "NewRecipient";
            workflowParameterBinding9.ParameterName = "newRecipient";
            workflowParameterBinding9.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind9);
            activityBind10.Name = "SequentialRoutingWorkflow";
            activityBind10.Path = "Comment";
            workflowParameterBinding10.ParameterName = "comment";
            workflowParameterBinding10.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind10);
            activityBind11.Name = "SequentialRoutingWorkflow";
            activityBind11.Path = "ActorId";
            workflowParameterBinding11.ParameterName = "actorId";
            workflowParameterBinding11.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind11);
            activityBind12.Name = "SequentialRoutingWorkflow";
            activityBind12.Path = "NewRecipients";
            workflowParameterBinding12.ParameterName = "newRecipients";
            workflowParameterBinding12.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind12);
            activityBind13.Name = "SequentialRoutingWorkflow";
            activityBind13.Path = "RecipientsActedUpon";
            workflowParameterBinding13.ParameterName = "recipientsActedUpon";
            workflowParameterBinding13.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind13);
            activityBind14.Name = "SequentialRoutingWorkflow";
            activityBind14.Path = "workflowCompletedOrExpired";
            workflowParameterBinding14.ParameterName = "(ReturnValue)";
            workflowParameterBinding14.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind14);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding8);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding9);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding10);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding11);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding12);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding13);
            this.receiveResponseActivity.ParameterBindings.Add(workflowParameterBinding14);
            typedOperationInfo3.ContractType = typeof(ISequentialRoutingWorkflow);
            typedOperationInfo3.Name = "ReceiveResponse";
            this.receiveResponseActivity.ServiceOperationInfo = typedOperationInfo3;
            // 
            // SendToRecipientCodeActivity
            // 
            this.SendToRecipientCodeActivity.Name = "SendToRecipientCodeActivity";
            this.SendToRecipientCodeActivity.ExecuteCode += new EventHandler(this.SendToRecipientCodeActivity_ExecuteCode);
            // 
            // DateEvents
            // 
            ruleConditionReference6.ConditionName = "checkForRecipients";
            this.DateEvents.Activities.Add(this.InitializeDateEvents);
            this.DateEvents.Activities.Add(this.conditionedActivityDateEventGroup);
            this.DateEvents.Name = "DateEvents";
            this.DateEvents.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference6);
            // 
            // overrideSequenceActivity
            // 
            ruleConditionReference7.ConditionName = "checkForRecipients";
            this.overrideSequenceActivity.Activities.Add(this.receiveOverrideActivity);
            this.overrideSequenceActivity.Name = "overrideSequenceActivity";
            this.overrideSequenceActivity.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference7);
            // 
            // sequenceActivity3
            // 
            ruleConditionReference8.ConditionName = "checkForRecipients";
            this.sequenceActivity3.Activities.Add(this.SendToRecipientCodeActivity);
            this.sequenceActivity3.Activities.Add(this.receiveResponseActivity);
            this.sequenceActivity3.Name = "sequenceActivity3";
            this.sequenceActivity3.SetValue(ConditionedActivityGroup.WhenConditionProperty, ruleConditionReference8);
            // 
            // workflowCompletedCodeActivity
            // 
            this.workflowCompletedCodeActivity.Name = "workflowCompletedCodeActivity";
            this.workflowCompletedCodeActivity.ExecuteCode += new EventHandler(this.workflowCompletedCodeActivity_ExecuteCode);
            // 
            // conditionedActivityGroup1
            // 
            this.conditionedActivityGroup1.Activities.Add(this.sequenceActivity3);
            this.conditionedActivityGroup1.Activities.Add(this.overrideSequenceActivity);
            this.conditionedActivityGroup1.Activities.Add(this.DateEvents);
            this.conditionedActivityGroup1.Name = "conditionedActivityGroup1";
            ruleConditionReference9.ConditionName = "checkForCompletion";
            this.conditionedActivityGroup1.UntilCondition = ruleConditionReference9;
            // 
            // RouteDocumentCodeActivity
            // 
            this.RouteDocumentCodeActivity.Name = "RouteDocumentCodeActivity";
            this.RouteDocumentCodeActivity.ExecuteCode += new EventHandler(this.RouteDocumentCodeActivity_ExecuteCode);
            // 
            // receiveStartWorkflowActivity
            // 
            this.receiveStartWorkflowActivity.CanCreateInstance = true;
            this.receiveStartWorkflowActivity.Name = "receiveStartWorkflowActivity";
            activityBind15.Name = "SequentialRoutingWorkflow";
            activityBind15.Path = "ThresholdValue";
            workflowParameterBinding15.ParameterName = "thresholdValue";
            workflowParameterBinding15.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind15);
            activityBind16.Name = "SequentialRoutingWorkflow";
            activityBind16.Path = "RoutingSetting";
            workflowParameterBinding16.ParameterName = "settings";
            workflowParameterBinding16.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind16);
            activityBind17.Name = "SequentialRoutingWorkflow";
            activityBind17.Path = "SenderId";
            workflowParameterBinding17.ParameterName = "senderId";
            workflowParameterBinding17.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind17);
            activityBind18.Name = "SequentialRoutingWorkflow";
            activityBind18.Path = "ExpiresOn";
            workflowParameterBinding18.ParameterName = "expiresOn";
            workflowParameterBinding18.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind18);
            activityBind19.Name = "SequentialRoutingWorkflow";
            activityBind19.Path = "DocumentTitle";
            workflowParameterBinding19.ParameterName = "documentTitle";
            workflowParameterBinding19.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind19);
            activityBind20.Name = "SequentialRoutingWorkflow";
            activityBind20.Path = "DocumentSource";
            workflowParameterBinding20.ParameterName = "documentSource";
            workflowParameterBinding20.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind20);
            activityBind21.Name = "SequentialRoutingWorkflow";
            activityBind21.Path = "DocumentId";
            workflowParameterBinding21.ParameterName = "documentId";
            workflowParameterBinding21.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind21);
            activityBind22.Name = "SequentialRoutingWorkflow";
            activityBind22.Path = "RouteTrackingId";
            workflowParameterBinding22.ParameterName = "routeTrackingId";
            workflowParameterBinding22.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind22);
            activityBind23.Name = "SequentialRoutingWorkflow";
            activityBind23.Path = "DocumentPath";
            workflowParameterBinding23.ParameterName = "documentPath";
            workflowParameterBinding23.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind23);
            activityBind24.Name = "SequentialRoutingWorkflow";
            activityBind24.Path = "DocumentFileName";
            workflowParameterBinding24.ParameterName = "documentFileName";
            workflowParameterBinding24.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind24);
            activityBind25.Name = "SequentialRoutingWorkflow";
            activityBind25.Path = "ExpireAlertEnabled";
            workflowParameterBinding25.ParameterName = "expireAlertEnabled";
            workflowParameterBinding25.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind25);
            activityBind26.Name = "SequentialRoutingWorkflow";
            activityBind26.Path = "DueAlertEnabled";
            workflowParameterBinding26.ParameterName = "dueAlertEnabled";
            workflowParameterBinding26.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind26);
            activityBind27.Name = "SequentialRoutingWorkflow";
            activityBind27.Path = "DueAlertOn";
            workflowParameterBinding27.ParameterName = "dueAlertOn";
            workflowParameterBinding27.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind27);
            activityBind28.Name = "SequentialRoutingWorkflow";
            activityBind28.Path = "DueOn";
            workflowParameterBinding28.ParameterName = "dueOn";
            workflowParameterBinding28.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind28);
            activityBind29.Name = "SequentialRoutingWorkflow";
            activityBind29.Path = "ExpireAlertOn";
            workflowParameterBinding29.ParameterName = "expireAlertOn";
            workflowParameterBinding29.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind29);
            activityBind30.Name = "SequentialRoutingWorkflow";
            activityBind30.Path = "InvokeData";
            workflowParameterBinding30.ParameterName = "invokeData";
            workflowParameterBinding30.SetBinding(WorkflowParameterBinding.ValueProperty, activityBind30);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding15);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding16);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding17);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding18);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding19);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding20);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding21);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding22);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding23);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding24);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding25);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding26);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding27);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding28);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding29);
            this.receiveStartWorkflowActivity.ParameterBindings.Add(workflowParameterBinding30);
            typedOperationInfo4.ContractType = typeof(ISequentialRoutingWorkflow);
            typedOperationInfo4.Name = "StartWorkflow";
            this.receiveStartWorkflowActivity.ServiceOperationInfo = typedOperationInfo4;
            // 
            // SequentialRoutingWorkflow
            // 
            workflowServiceAttributes1.ConfigurationName = "RoutingWorkflows.SequentialRoutingWorkflow";
            workflowServiceAttributes1.Name = "SequentialRoutingWorkflow";
            this.Activities.Add(this.receiveStartWorkflowActivity);
            this.Activities.Add(this.RouteDocumentCodeActivity);
            this.Activities.Add(this.conditionedActivityGroup1);
            this.Activities.Add(this.workflowCompletedCodeActivity);
            this.Name = "SequentialRoutingWorkflow";
            this.SetValue(ReceiveActivity.WorkflowServiceAttributesProperty, workflowServiceAttributes1);
            this.CanModifyActivities = false;
        }

        #endregion
    }
}
