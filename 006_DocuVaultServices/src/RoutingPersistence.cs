using System;
using System.Collections.Generic;
using System.IO;
using VelraZo.DMCommon;

namespace DocuVaultServices
{
    /// <summary>
    /// Defines the routing persistence methods.
    /// </summary>
    public class RoutingPersistence : IRoutingPersistence
    {
        #region Public Methods

        /// <summary>
        /// Persists routing workflow in a file
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        /// <param name="contextId">The context id.</param>
        /// <param name="data">Serialized workflow data.</param>
        /// <param name="nextEvent">Date and time of the earliest timer event for this workflow instance</param>
        public void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent)
        {
            string destWorkflowFolder = PersistedWorkflowDirectoryPath();

            if (!Directory.Exists(destWorkflowFolder))
            {
                Directory.CreateDirectory(destWorkflowFolder);
            }

            // An empty context id gives "<instance>.wf"; any other gives
            // "<instance>.<context>.wfc". Both start with the instance id so DeleteWorkflow's
            // prefix match finds them.
            string workflowFileName = GetWorkflowFilePath(instanceId, contextId);

            // Overwrites any existing file for this instance and context.
            TextWriter tw = new StreamWriter(workflowFileName);

            // write the data to the file
            tw.Write(data);

            // close the stream
            tw.Close();

            //Write dta file
            if (nextEvent > DateTime.MinValue)
            {
                // The .dta file holds only the next timer time; with DateTime.MinValue no file is
                // written and any earlier one is left in place.
                string dataFileName = Path.Combine(destWorkflowFolder, string.Format("{0}.dta", instanceId));
                TextWriter twData = new StreamWriter(dataFileName);
                // The time is written in the current culture's format, which
                // RetrievePersistedWorkflowsNextTimingEvents parses back with DateTime.Parse.
                twData.WriteLine(nextEvent);

                twData.Close();
            }
        }

        /// <summary>
        /// Retrieve persisted routing workflow
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        /// <param name="contextId">The context id.</param>
        /// <returns>The retrieved workflow</returns>
        public string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId)
        {
            string workflowFileName = GetWorkflowFilePath(instanceId, contextId);

            string retrieveString = string.Empty;

            // A missing file throws here, before the try, so it is not logged.
            TextReader tr = new StreamReader(workflowFileName);
            try
            {
                retrieveString = tr.ReadToEnd();
            }
            catch (Exception ex)
            {
                DMBaseException.LogError(ex.Message); //Add to DMBaseException so the exception will be logged
                throw ex;
            }
            finally
            {
                tr.Close();
            }
            return retrieveString;
        }

        /// <summary>
        /// Deletes the workflow.
        /// </summary>
        /// <param name="instanceId">The instance id.</param>
        public void DeleteWorkflow(Guid instanceId)
        {
            try
            {
                if (Directory.Exists(PersistedWorkflowDirectoryPath()))
                {
                    // Deletes every file whose name starts with the instance id, covering the .wf,
                    // .wfc and .dta files.
                    string[] persistedWorkflows = Directory.GetFiles(PersistedWorkflowDirectoryPath(), instanceId.ToString() + "*");
                    foreach (string fileName in persistedWorkflows)
                    {
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DMBaseException.LogError(string.Format("Workflow: {0} Error: {1}", instanceId, ex.Message));
                // The rethrown exception keeps only the message, not the original type or stack.
                throw new Exception(string.Format("Workflow: {0} Error: {1}", instanceId, ex.Message));
            }
        }

        /// <summary>
        /// Retrieves the persisted workflow ids with their next timing events.
        /// </summary>
        /// <returns>Dictionary of workflow id and next event</returns>
        public Dictionary<System.Guid, System.DateTime> RetrievePersistedWorkflowsNextTimingEvents()
        {
            Dictionary<System.Guid, System.DateTime> result = new Dictionary<System.Guid, System.DateTime>();

            if (!Directory.Exists(PersistedWorkflowDirectoryPath()))
            {
                return result;
            }

            // read .dta files to retrieve the date
            foreach (string infoWFFileName in Directory.GetFiles(PersistedWorkflowDirectoryPath(), "*.dta"))
            {
                // An unreadable or unparsable date maps to MaxValue so the workflow is never
                // treated as due.
                DateTime nextEvent = DateTime.MaxValue; // We don't want to go down the next hole when we have no date.

                TextReader tr = new StreamReader(infoWFFileName);
                try
                {
                    nextEvent = DateTime.Parse(tr.ReadLine());
                }
                catch (Exception)
                {
                }
                finally
                {
                    tr.Close();
                }

                // File names must be a Guid; any other .dta name throws and aborts the whole scan.
                System.Guid workflowId = new System.Guid(System.IO.Path.GetFileNameWithoutExtension(infoWFFileName));
                result.Add(workflowId, nextEvent);
            }

            return result;
        }

        public void PersistRouteTracking(string routeData, System.Guid routeTrackingId)
        {
            // Make the directory to place this in
            string destWorkflowFolder = GetPersistenceFolderLocation();

            if (!Directory.Exists(destWorkflowFolder))
            {
                Directory.CreateDirectory(destWorkflowFolder);
            }

            // Route tracking files are in the Routing folder itself, separate from workflow .dta
            // files in PersistedWorkflows.
            string dataFileName = Path.Combine(destWorkflowFolder, string.Format("{0}.dta", routeTrackingId.ToString()));
            TextWriter twData = new StreamWriter(dataFileName);
            twData.Write(routeData);

            twData.Close();
        }

        public string RetrieveRouteTracking(System.Guid routeTrackingId)
        {
            string dataFileName = Path.Combine(GetPersistenceFolderLocation(), string.Format("{0}.dta", routeTrackingId.ToString()));
            
            string routeTracking = string.Empty;
            // A missing tracking file yields an empty string rather than an error.
            if (File.Exists(dataFileName))
            {
                using (TextReader tReader = new StreamReader(dataFileName))
                {
                    try
                    {
                        routeTracking = tReader.ReadToEnd();
                    }
                    catch (Exception ex)
                    {
                        DMBaseException.LogError(ex.Message);
                        throw ex;                        
                    }
                }                
            }
            
            return routeTracking;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get the complete path to the file that holds the XML records for the workflow.
        /// </summary>
        /// <param name="instanceId">The workflow guid</param>
        /// <param name="contextId">The context.</param>
        /// <returns>System.String</returns>
        private string GetWorkflowFilePath(Guid instanceId, Guid contextId)
        {
            string retVal = string.Empty;
            if (contextId == Guid.Empty)
            {
                retVal = Path.Combine(PersistedWorkflowDirectoryPath(), String.Format("{0}.{1}", instanceId, "wf"));
            }
            else
            {
                retVal = Path.Combine(PersistedWorkflowDirectoryPath(), String.Format("{0}.{1}.{2}", instanceId, contextId, "wfc"));
            }
            return retVal;
        }

        private string GetPersistenceFolderLocation()
        {
            // Appended with a backslash directly, so the settings path must not end with a
            // separator.
            return ServerLocator.ServerSettingsFolderPath + @"\Routing";
        }

        /// <summary>
        /// Get the path to where the persisted workflows are saved.
        /// </summary>
        /// <returns>System.String</returns>
        private string PersistedWorkflowDirectoryPath()
        {
            return Path.Combine(GetPersistenceFolderLocation(), "PersistedWorkflows");
        }

        #endregion
    }
}
