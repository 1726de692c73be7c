using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.XPath;

using Cypress.DVA;

using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMInstaller.Resources;

using VelraZo.CypressDVAAdapters;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Corrects any occurances of Operator or OperatorGroup names that are incompatible with
    /// the DV User/Group name requirements.
    /// 
    /// It does this by renaming them AND any instances of them used throughout DM.  For example
    /// send profiles, manual queue recipients etc.
    /// </summary>
    public class OneDotFourToOneDotFiveOperatorNameCleanup : IUpgrader
    {
        private Collection<string> newRecipNamesThisRun = new Collection<string>();

        public OneDotFourToOneDotFiveOperatorNameCleanup()
        {
        }

        #region IUpgrader Members...

        /// <summary>
        /// Renames operators and groups whose names DocuVault rejects, in the xml and then in DV.
        /// </summary>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            ArgumentValidator.ValidateNonNullReference(navDMXml,
                                                       "navDMXml",
                                                       "OneDotTwoToOneDotThreeOperatorNameCleanup.Upgrade");

            if (context != null)
            {
                context.WriteLine(Resources.DMInstaller.msgCheckingForInvalidRecipChars);
            }

            // Get the nav doc typecast as an xml doc
            XmlDocument docDMXml = (XmlDocument)navDMXml;

            // Setup our collection of recipients to rename
            Collection<StringPair> recipsToRename = new Collection<StringPair>();
            newRecipNamesThisRun.Clear();

            // Get the DV Recipients
            CypressDvaAdapterRecipients adapter = null;
            try
            {
                adapter = new CypressDvaAdapterRecipients();
                adapter.Connect("DocuVault", "127.0.0.1");

                // Get the recipient collection
                CypressRecipientCollection recipsInDv = adapter.GetRecipientsFromDV();

                // Look through all our Operator and OperatorGroup elements in the dmxml, find any recipients
                // that will be invalid in DocuVault and rename them.
                RenameOperatorOrOperatorGroupInDmXml(docDMXml, recipsInDv, "//Operators/Operator",
                                                     "Name", context, recipsToRename);
                // Operators are processed before groups, so an operator rename is chosen before a
                // group's.
                RenameOperatorOrOperatorGroupInDmXml(docDMXml, recipsInDv, "//OperatorGroups/Group",
                                                     "GroupID", context, recipsToRename);

                // Remove any old recipients from our list of recipients to rename because these guys
                // do not exist in DV.  I.E. don't exist in DVObjManager.xdb.
                RemoveRecipientsFromListThatDontExistInDv(recipsInDv, recipsToRename);

                // Now, if we have any recipients to rename, go and fix them.
                if (recipsToRename.Count > 0)
                {
                    // This renaming takes care of renaming them in any manual queues, etc.
                    // In other words, this is the hard part.
                    adapter.RenameRecipientsInDV(recipsToRename);
                }
            }
            finally
            {
                if (adapter != null)
                {
                    adapter.Disconnect();
                }
            }
        }

        #endregion

        #region Utility...

        private void RemoveRecipientsFromListThatDontExistInDv(CypressRecipientCollection recipsInDv,
                                                               Collection<StringPair> recipsToRename)
        {
            // Look for recipients in the rename list that don't exist in DV anymore.
            for (int i = 0; i < recipsToRename.Count; i++)
            {
                StringPair pair = recipsToRename[i];
                if (!recipsInDv.Contains(pair.StringOne)) // StringOne will be the old name
                {
                    // If its not in DV - remove it from our list of things to rename.
                    recipsToRename.RemoveAt(i);
                    // Steps back after RemoveAt so the element shifted into this index is not
                    // skipped.
                    i--;
                }
            }
        }

        /// <summary>
        /// Uniqueness is checked against DV names and against names produced earlier in this
        /// run.
        /// </summary>
        private string StripIllegalRecipientNameCharsAndEnsureUnique
            (string recipName, CypressRecipientCollection recipsInDv)
        {
            // strip the illegal chars out
            string recipNameStrippedOfIllegalChars =
                CypressRecipientCommon.StripIllegalRecipientNameChars(recipName);

            string recipNameStrippedOfIllegalCharsAndGuaranteedUnique =
                recipNameStrippedOfIllegalChars;

            // now, using the stripped name - ensure its unique.
            // We know that the starting name CANNOT be a duplicate because it is loaded from
            // the dmxml.  If its unique in DMXml its unique in DV
            //
            // This check makes sure that something like "Mary " isn't stripped to "Mary" when there
            // is already a "Mary" in the dmxml.
            //
            int uniqueNum = 0;
            while (recipsInDv.Contains(recipNameStrippedOfIllegalCharsAndGuaranteedUnique) ||
                   newRecipNamesThisRun.Contains(recipNameStrippedOfIllegalCharsAndGuaranteedUnique))
            {
                // Suffixes start at 1 and always append to the stripped base, e.g. "Mary" then
                // "Mary_1", "Mary_2".
                uniqueNum++;
                recipNameStrippedOfIllegalCharsAndGuaranteedUnique =
                    string.Format(CultureInfo.InvariantCulture, "{0}_{1}",
                                  recipNameStrippedOfIllegalChars,
                                  uniqueNum);
            }

            newRecipNamesThisRun.Add(recipNameStrippedOfIllegalCharsAndGuaranteedUnique);
            return recipNameStrippedOfIllegalCharsAndGuaranteedUnique;
        }

        private void RenameOperatorOrOperatorGroupInDmXml(XmlDocument docDMXml,
                                                          CypressRecipientCollection recipsInDv,
                                                          string xpath,
                                                          string nameAttr,
                                                          TextWriter context,
                                                          Collection<StringPair> recipsToRename)
        {
            // Get the operator(s) or operatorGroup(s)
            XmlNodeList recipNodes = docDMXml.DocumentElement.SelectNodes(xpath);

            // Loop through all and validate their name
            if (recipNodes != null)
            {
                foreach (XmlNode recipNode in recipNodes)
                {
                    // Each selected node must carry the name attribute or this throws and the
                    // whole upgrade stops.
                    string oldRecipName = recipNode.Attributes[nameAttr].Value;
                    if (!CypressRecipientCommon.IsRecipientNameValid(oldRecipName))
                    {
                        // If the recipient name is not valid - strip and ensure unique 
                        string newRecipOrOperGroupName = StripIllegalRecipientNameCharsAndEnsureUnique
                            (oldRecipName, recipsInDv);

                        // Let the user know that some renaming is taking place.
                        if (context != null)
                        {
                            context.WriteLine(string.Format(CultureInfo.CurrentCulture,
                                Resources.DMInstaller.msgRenamingRecipient, oldRecipName, newRecipOrOperGroupName));
                        }

                        // Add the old and new names to the collection used for renaming.
                        recipsToRename.Add(new StringPair(oldRecipName, newRecipOrOperGroupName));

                        // Rename the recip or oper group name in the dmxml file.
                        recipNode.Attributes[nameAttr].Value = newRecipOrOperGroupName;
                    }
                }
            }
        }

        #endregion
    }
}
