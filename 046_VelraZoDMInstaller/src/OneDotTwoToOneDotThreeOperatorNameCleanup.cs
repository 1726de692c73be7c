using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMItemLists;
using VelraZo.DMCommon;
using Sage.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;

namespace VelraZo.DMInstaller
{
    /// <summary>
    /// Upgrader for SDK 1.2 to 1.3
    /// </summary>
    public class OneDotTwoToOneDotThreeOperatorNameCleanup : IUpgrader
    {
        private Collection<string> namesGiven = new Collection<string>();
        /// <summary>
        /// Code for upgrading from 1.2 to 1.3
        /// </summary>
        /// <param name="navDMXml">Navigator pointing to a "DocumentManagement" node in the DMItemLists.xml file (e.g. Solomon would pass /IntegrationConfigSettings/OCRDocumentManagementConfiguration/DocumentManagement"</param>
        /// <param name="upgradeFilePath">A file path to a context specific upgrade file (e.g. Solomon would pass Solomon.114.to.121.DMItemLists.xml</param>
        /// <param name="context">A text writer to log progress of the upgrade on.</param>
        public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            // The argument must not be null, and the cast below requires it to be an XmlDocument.
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "OneDotTwoToOneDotThreeOperatorNameCleanup.Upgrade");
            //Issue log msg
            if (context != null)
                context.WriteLine( Resources.DMInstaller.msgCheckingForInvalidRecipChars );

            //set up variables to reference the in memory DMItemLists.xml file
            XmlDocument docDMXml = (XmlDocument)navDMXml;
            namesGiven.Clear();
            // Holds old and new name pairs, collected while the XML is edited and applied to the
            // vault afterwards.
            Collection<StringPair> recipsToRename = new Collection<StringPair>();
            
            CypressDvaAdapterRecipients cypressAdapter = null;
            try
            {
                cypressAdapter = new CypressDvaAdapterRecipients();
                cypressAdapter.Connect("DocuVault", "127.0.0.1");

                CypressRecipientCollection recipsInDv = cypressAdapter.GetRecipientsFromDV();

                //Create a list of recips that need to be renamed
                RenameOperatorOrOperatorGroupInDmXml( docDMXml, recipsInDv, "//Operators/Operator", "Name", context, recipsToRename);
                // Groups are handled after operators, against the same vault list, so both kinds
                // of name share one uniqueness check.
                RenameOperatorOrOperatorGroupInDmXml( docDMXml, recipsInDv, "//OperatorGroups/Group", "GroupID", context, recipsToRename);
                // Pairs whose old name is not a recipient in the vault have nothing to rename
                // there, though their XML node has already been renamed.
                RemoveRecipientsFromListThatDontExistInDv( recipsInDv, recipsToRename );

                // The rename call is skipped when nothing needs renaming.
                if (recipsToRename.Count > 0)
                    cypressAdapter.RenameRecipientsInDV( recipsToRename );
            }
            finally
            {
                if (cypressAdapter != null)
                    cypressAdapter.Disconnect();
            }
        }

        /// <summary>
        /// Removes items in place; the index steps back after each removal so the next item is not
        /// skipped.
        /// </summary>
        private void RemoveRecipientsFromListThatDontExistInDv(CypressRecipientCollection recipsInDv, Collection<StringPair> recipsToRename)
        {
            for( int index = 0; index < recipsToRename.Count; index++ )
            {
                StringPair pair = recipsToRename[ index ];
                if( !recipsInDv.Contains( pair.StringOne ) )
                {
                    recipsToRename.RemoveAt( index );
                    index--;
                }
            }
        }

        /// <summary>
        /// Checks uniqueness against the vault's recipients and against names given earlier
        /// in this pass, so two operators that strip to the same name get different new
        /// names. For example, "ab" becomes "ab_1" when "ab" already exists.
        /// </summary>
        private string StripIllegalRecipientNameCharsAndEnsureUnique(string recipName, CypressRecipientCollection recipsInDv)
        {
            string strippedName = CypressRecipientCommon.StripIllegalRecipientNameChars(recipName);

            string newName = strippedName;
            int recipCount = 0;
            while( recipsInDv.Contains( newName ) || namesGiven.Contains( newName ) )
            {
                recipCount++;
                newName = String.Format( CultureInfo.InvariantCulture, "{0}_{1}", strippedName, recipCount );
            }
            namesGiven.Add( newName );

            return newName;
        }

        private void RenameOperatorOrOperatorGroupInDmXml(XmlDocument docDMXml, CypressRecipientCollection recipsInDv, string xpath, string nameAttr, TextWriter context, Collection<StringPair> recipsToRename  )
        {
            XmlNodeList dmRecipNodes = docDMXml.DocumentElement.SelectNodes( xpath );
            if( dmRecipNodes != null )
            {
                foreach( XmlNode recipNode in dmRecipNodes )
                {
                    string recipName = recipNode.Attributes[nameAttr].Value;
                    // Only invalid names are changed; valid names are left as they are even when
                    // they clash.
                    if( !CypressRecipientCommon.IsRecipientNameValid( recipName ) )
                    {
                        string newName = StripIllegalRecipientNameCharsAndEnsureUnique( recipName, recipsInDv );
                        if (context != null)
                            context.WriteLine(String.Format(
                                System.Threading.Thread.CurrentThread.CurrentCulture,
                                Resources.DMInstaller.msgRenamingRecipient, recipName, newName ));
                        //Adding name to recipeint so it can be replaced afterwards
                        recipsToRename.Add( new StringPair( recipName, newName ) );
                        // The new name is written after the pair is recorded, so the old name is
                        // kept for the vault rename.
                        recipNode.Attributes[nameAttr].Value = newName;
                    }
                }
            }
        }
    }// end class OneDotTwoToOneDotThreeOperatorNameCleanup
}
