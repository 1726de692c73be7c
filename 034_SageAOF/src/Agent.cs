using System;
using System.ComponentModel;
using System.Threading;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

using System.Reflection;
using System.Xml.Serialization;

using Sage.Diagnostics;

using Sage.Messaging;

namespace Sage.AOF
{
    /// <summary>
    /// Represents a unit of work in the AOF.  Can be activated with WorkingSet to carry work out.
    /// </summary>
	public abstract class Agent : IAgent, IComponent, IMessageTargetWithReturn, IDisposable
	{
        #region variables
        private WorkingSet _workingSet;
        private string _instanceName;
        #endregion

        #region contructors
        /// <summary>
        /// Each agent starts with an empty target list for all three scopes, so Dispose can walk
        /// every scope without checking for a missing entry.
        /// </summary>
        protected Agent()
        {
            _ScopeToTargets.Add(WorkingSetScope.Local, new StringCollection());
            _ScopeToTargets.Add(WorkingSetScope.AppDomain, new StringCollection());
            _ScopeToTargets.Add(WorkingSetScope.Machine, new StringCollection());

            // The type name is the default instance name; Activate compares the two to decide
            // whether to append the instance name to error messages.
            this._instanceName = this.GetType().Name;


        }
        #endregion
   
        #region properties
        /// <summary>
        /// Gets or sets the unique name of the agent.
        /// </summary>
        [
            Description("The unique name for this agent"),
            Category("Agent Properties"),
            XmlAttribute
        ]
        public string InstanceName
        {
            get { return _instanceName; }
            set 
            {
                // A null or empty name falls back to the type name, so InstanceName is never null
                // or empty.
                if (value == null || value.Length == 0)
                {
                    _instanceName = this.GetType().Name;
                }
                else
                {
                    _instanceName = value;
                }
            }
        }

        /// <summary>
        /// Gets the working set that was passed to the last activation of this agent.
        /// </summary>
        protected WorkingSet workingSet
        {
            get { return _workingSet; }
        }
        #endregion

        #region events
        /// <summary>
        /// Event raised when the Agent is being activated.  If CancelActivate is 
        /// true in the event arguments, the Agent will not activate.
        /// </summary>
        public event ActivatingAgentEventHandler Activating;

        /// <summary>
        /// Event raised after the Agent has been activated.
        /// </summary>
        public event AgentActivatedEventHandler Activated;

        /// <summary>
        /// Event raised when an error has occurred while activating this Agent.  If the 
        /// event sink sets ErrorHandled to true, the error is considered handled and 
        /// agent activation will continue.
        /// </summary>
        public event OnActivateErrorEventHandler ActivationError;
        #endregion

        #region public methods

        /// <summary>
        /// Activates an Agent with the given WorkingSet.
        /// </summary>
        /// <param name="workingSet">The WorkingSet to pass to the Agent.</param>
        public void Activate(WorkingSet workingSet)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(workingSet, "WorkingSet", GetType().Name);
            // The working set is kept before anything else runs, so the events, validation and
            // Dispose all see the set passed to this activation.
            _workingSet = workingSet;

            // Each step records its name before running so the wrapped exception can say which
            // step failed.
            string failedMethod = string.Empty;
            try
            {
                failedMethod = "OnBeforeActivate";
                // When an Activating handler cancels, nothing else runs: no validation, no message
                // targets and no Activated event.
                if (OnBeforeActivate())
                {
                    failedMethod = "ValidateInputs";
                    // Inputs are checked before OnActivate, and outputs only after it, because the
                    // outputs are expected to be written by OnActivate itself.
                    ValidateInputs();

                    failedMethod = "AddMessageTargets";
                    // Targets are registered before OnActivate so messages sent while the agent is
                    // working can reach it.
                    AddMessageTargets();

                    failedMethod = "OnActivate";
                    OnActivate();

                    failedMethod = "ValidateOutputs";
                    ValidateOutputs();

                    failedMethod = "OnAfterActivate";
                    OnAfterActivate();
                }
            }
            catch(Exception ex)
            {
                // A handler that sets ErrorHandled swallows the exception completely; the steps
                // after the failing one are still skipped.
                if (HandleActivationError(ex))
                {
                    // continue
                }
                else
                {
                    string exmsg = string.Format(CultureInfo.CurrentCulture
                             , AOFResources.ActivationErrorMessage
                             , failedMethod, this.GetType().Name);

                    // if there is an instance name defined
                    if (this.GetType().Name != this.InstanceName)
                    {
                        exmsg += string.Format(CultureInfo.CurrentCulture, "({0})", this.InstanceName);
                    }
                    
                    // The failure is wrapped rather than rethrown so the message names the failed
                    // step and the agent, with the original as the inner exception.
                    Exception ex2 = new Exception(exmsg, ex);
                    
                    Sage.Diagnostics.EventLogger.LogException(ex2);
                    
                    throw ex2;
                }
            }
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Implemented by deriving classes if they have logic to run.
        /// </summary>
        protected abstract void OnActivate();
        #endregion

        #region private methods

        /// <summary>
        /// Called when the Activate method is called, before calling
        /// OnActivate or firing the <see cref="Activating"/> event.
        /// </summary>
        /// <returns>
        /// True if activation should continue, false if activation should be cancelled.
        /// </returns>
        private bool OnBeforeActivate()
        {
            // With no Activating handlers, activation always goes ahead.
            bool continueActivation = true;

            if (Activating != null)
            {
                ActivatingAgentEventArgs activatingEventArgs = new ActivatingAgentEventArgs(this.workingSet);
                Activating(this, activatingEventArgs);
                continueActivation = !activatingEventArgs.CancelActivate;
            }

            return continueActivation;
        }

        /// <summary>
        /// Called after calling OnActivate and ValidateOutputs, and before 
        /// firing the <see cref="Activated"/> event.
        /// </summary>
        private void OnAfterActivate()
        {
            if (Activated != null)
            {
                Activated(this, new AgentActivatedEventArgs(this.workingSet));
            }
        }


        /// <summary>
        /// Fires the <see cref="ActivationError"/> event, if an event handler is registered.
        /// </summary>
        /// <param name="error">The error that caused activation to fail.</param>
        /// <returns>True if this method should not throw an exception.</returns>
        private bool HandleActivationError(Exception error)
        {
            // With no ActivationError handlers, every error is rethrown wrapped.
            bool handled = false;

            if (ActivationError != null)
            {
                OnAgentErrorEventArgs args = new OnAgentErrorEventArgs(error, this.workingSet);
                ActivationError(this, args);
                handled = args.ErrorHandled;
            }

            return handled;    
        }

        /// <summary>
        /// Validates required working set entries
        /// </summary>
        /// <param name="key">The key to validate</param>
        /// <param name="type">The type to ensure the key is</param>
        protected void ValidateWorkingSetContents(string key, string type)
        {
            // A missing key is logged and reported as an ArgumentException whose parameter name is
            // the key.
            if (!_workingSet.Contains(key))
            {
                string errorMessage = string.Format(
                    Thread.CurrentThread.CurrentCulture,
                    StringTable.GetString("RequiredValueNotInWorkingSetFormat"),
                    key,
                    this.GetType().Name);

                Sage.Diagnostics.EventLogger.WriteMessage(this.GetType().Name, errorMessage, MessageType.Error);
                throw new ArgumentException(errorMessage, key);
            }

         
            // A type matches if it or any base type has exactly this full name, or if it
            // implements an interface found by that name.
            object inputValue = _workingSet.GetValue(key);
            // A null value stored under the key throws a NullReferenceException here.
            if (!WalkTypeMatch(inputValue.GetType(), type) && inputValue.GetType().GetInterface(type) == null)
            {
                string errorMessage = string.Format(
                    Thread.CurrentThread.CurrentCulture,
                    StringTable.GetString("WrongValueTypeInWorkingSetFormat"),
                    key,
                    inputValue.GetType().FullName,
                    type,
                    this.GetType().Name);

                Sage.Diagnostics.EventLogger.WriteMessage(this.GetType().Name, errorMessage, MessageType.Error);
                throw new ArgumentException(errorMessage, key);
            }
        }
        
        /// <summary>
        /// moves up the inheritence tree of the object passed into the method to 
        /// check for the type
        /// </summary>
        /// <param name="testType">object to interrogate for type</param>
        /// <param name="type">Type class desired</param>
        /// <returns>bool value signifying discovery of type class</returns>
        protected bool WalkTypeMatch(Type testType, string type)
        {
            // The walk stops at the top of the hierarchy, where BaseType is null.
            if (testType == null)
                return false;
            else if (testType.FullName == type)
                return true;
            else
                return WalkTypeMatch(testType.BaseType, type);
        }


        /// <summary>
        /// Validates working set contents based on the attributes for this agent.
        /// </summary>
        protected void ValidateInputs()
        {
            object[] inputAttributes = GetType().GetCustomAttributes(typeof(AgentInputAttribute), true);

            // Only a single AgentInputAttribute is used; with none, or more than one inherited,
            // inputs are not checked.
            if (inputAttributes != null && inputAttributes.Length == 1)
            {
                Hashtable inputList = ((AgentInputAttribute)inputAttributes[0]).NamesAndTypes;
                foreach (object inputItem in inputList.Keys)
                {
                    ValidateWorkingSetContents(inputItem.ToString(), inputList[inputItem].ToString());
                }
            }
        }

        /// <summary>
        /// Validates working set contents based on the attributes for this agent.
        /// </summary>
        protected void ValidateOutputs()
        {
            object[] outputAttributes = GetType().GetCustomAttributes(typeof(AgentOutputAttribute), true);

            // The same single-attribute rule applies to outputs.
            if (outputAttributes != null && outputAttributes.Length == 1)
            {
                Hashtable outputList = ((AgentOutputAttribute)outputAttributes[0]).NamesAndTypes;
                foreach (object outputItem in outputList.Keys)
                {
                    ValidateWorkingSetContents(outputItem.ToString(), outputList[outputItem].ToString());
                }
            }        
        }

        /// <summary>
        /// Adds a section of the QId for all the target methods for this instance based on the Agent Target attribute defintion
        /// </summary>
        protected void AddMessageTargets()
        {
            object[] targetAttributes = GetType().GetCustomAttributes(typeof(AgentTargetsAttribute), true);

            if (targetAttributes != null)
            {
                foreach (object TargetAttribute in targetAttributes)
                {
                    AgentTargetsAttribute targets = TargetAttribute as AgentTargetsAttribute;
                    foreach (string targetName in targets.TargetList)
                    {
                        // The scope comes from the attribute unless the working set is a
                        // TaskSession, whose own scope always wins.
                        WorkingSetScope scope = targets.Scope;
                        // Task sessions take their scope from the session no matter what the attribute says
                        if (workingSet is TaskSession)
                        {
                            scope = ((TaskSession)workingSet).Scope;
                        }                        

                        // The target is registered and recorded before the method check, so a
                        // missing method still leaves it registered for Dispose to remove.
                        workingSet.MessageBoard(scope).TargetCache.AddRunningTarget(targetName, this);
                        ((StringCollection)_ScopeToTargets[scope]).Add(targetName);

                        // Check to make sure that the method exists in the agent
                        if (this.GetType().GetMethod(targetName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
                        {
                            throw new InvalidOperationException(string.Format(
                                Thread.CurrentThread.CurrentCulture,
                                StringTable.GetString("UnableToFindMessageTargetFormat"),
                                targetName));
                        }
                    }
                }
            }
        }

        #endregion

        #region IDisposable members
        /// <summary>
        /// IDisposable event.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary />
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), XmlIgnore]
        public ISite Site
        {
            get
            {
                return _site;
            }
            set
            {
                _site = value;

            }
        }

        /// <summary>
        /// Dispose of all resources used by the component.
        /// </summary>
        public void Dispose()
        {
            // Targets are removed per scope from the message board of the last working set; this
            // needs Activate to have run at least once.
            foreach (WorkingSetScope scope in _ScopeToTargets.Keys)
            {
                    StringCollection targets = _ScopeToTargets[scope] as StringCollection;
                    foreach (string target in targets)
                    {
                        workingSet.MessageBoard(scope).TargetCache.RemoveRunningTarget(target, this);
                    }
            }

            if(this.Disposed != null)
            {
                this.Disposed(this, new EventArgs());
            }
            
            // Derived classes release their resources after the Disposed event has fired.
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of all resources used by the component, if the component is disposing.
        /// </summary>
        /// <param name="disposing">False if the component was forced to dispose itself by the garbage collector.</param>
        protected virtual void Dispose(bool disposing) 
        {
            // Implement in derived classes.
        }
        #endregion

        #region IMessageTargetWithReturn members

        /// <summary>
        /// An empty or null result from the target method becomes a success response, so callers
        /// always get response XML back.
        /// </summary>
        string IMessageTargetWithReturn.ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            string retVal = InvokeCommand(xmlTypeDescriptor, argument);
            if (retVal == null || retVal.Length == 0)
            {
                retVal = new SuccessResponse().Xml;
            }
            return retVal;
        }

        #endregion



        #region private methods

        /// <summary>
        /// The message id is used as the method name; a target method must take exactly
        /// (IMessageTypeDescriptorReader, object).
        /// </summary>
        private string InvokeCommand(string xmlTypeDescriptor, object argument)
        {
            IMessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            string methodName = reader.MessageId;
            string retVal = "";
            MethodInfo mi = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (mi != null)
            {
                ParameterInfo[] pars = mi.GetParameters();
                if (pars.Length != 2)
                {
                    retVal = new ErrorResponse(methodName, new ArgumentException(StringTable.GetString("MessagingParamCountMismatch"), "xmlTypeDescriptor")).Xml;
                }
                else if (pars.Length == 2 && pars[0].ParameterType != typeof(IMessageTypeDescriptorReader))
                {
                    retVal = new ErrorResponse(methodName, new ArgumentException(StringTable.GetString("MessagingInvalidReaderParam"), "xmlTypeDescriptor")).Xml;
                }
                else
                {
                    // Only a string return value is passed back; any other return type is
                    // discarded and the caller sees success.
                    if (mi.ReturnType == typeof(string))
                    {
                        retVal = (string)mi.Invoke(this, new object[] { reader, argument });
                    }
                    else
                    {
                        mi.Invoke(this, new object[] { reader, argument });
                    }
                }
            }
            else
            {
                retVal = new ErrorResponse(methodName, new ArgumentException(StringTable.GetString("InvalidCommand"), "xmlTypeDescriptor")).Xml;
            }

            return retVal;
        }

        #endregion

        #region members

        private ISite _site;
        private Hashtable _ScopeToTargets = new Hashtable();

        #endregion
    }
}
