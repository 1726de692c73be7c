/*
 * Reports which message-queue items still have a DM document in DocuVault linked to their vendor
 * and invoice. Each MsgQItem under the first MsgQItems element of the input XML becomes a query
 * for documents linked to its vendor, invoice and DataFolderID. Every item with at least one match
 * adds its MsgQItemName as an ItemAssociatedWithAP return parameter. Items without matches add
 * nothing, so a success response with no parameters means no item is linked.
 */
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using System.IO;


using Sage.Messaging;
using Sage.Xml;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using STO.LinkedSourceCodeFiles;

using Logger = Sage.Diagnostics.EventLogger;


namespace DocuVaultServices
{
    internal class DVAGetInvoicesLinkedWithDM : IDVAUpdate 
    {
        #region IDVAUpdate Members

        public string DoUpdate(DVImpersonator impersonator, CypressDvaAdapterDocuments adapter,
            MessageTypeDescriptorReader reader, object msgArg, ConfigurationMediatorLight configMed)
        {
            // Null or empty input yields an error response rather than an exception.
            string sourceXml = msgArg == null ? "" : msgArg.ToString();
            if (string.IsNullOrEmpty(sourceXml))
            {
                return new ErrorResponse(reader.MessageId,
                    new MessageTargetException(
                    Resources.msgInvalidInputParam)).Xml;
            }
            SuccessResponse successResponse = new SuccessResponse("GetInvoicesAssociatedWithDM");
            XPathDocument doc = new XPathDocument(new StringReader(sourceXml));
            XPathNavigator navigator = doc.CreateNavigator();

            string selectXPath = string.Format(CultureInfo.InvariantCulture,
                "//{0}",
                "MsgQItems");

            XPathNodeIterator itemNodes = navigator.Select(selectXPath);
            // Only the first MsgQItems element is read. Any further MsgQItems elements are
            // ignored.
            if (itemNodes != null && itemNodes.MoveNext())
            {
                XPathNodeIterator eachMsgQItem = itemNodes.Current.SelectChildren("MsgQItem", "");
                if (eachMsgQItem != null)
                {
                    while (eachMsgQItem.MoveNext())
                    {
                        string vendor = eachMsgQItem.Current.GetAttribute("Vendor", "");
                        string invoice = eachMsgQItem.Current.GetAttribute("Invoice", "");
                        string currentVendor = eachMsgQItem.Current.GetAttribute("OldVendor", "");
                        string currentInvoice = eachMsgQItem.Current.GetAttribute("OldInvoice", "");
                        string dvId = eachMsgQItem.Current.GetAttribute("DataFolderID", "");

                        // A non-empty OldVendor or OldInvoice replaces the new value in the query,
                        // so the search looks for documents linked under the previous values. For
                        // example, Vendor="V2" with OldVendor="V1" and no OldInvoice queries
                        // vendor V1 together with the item's Invoice value.
                        bool isVendorChange = !string.IsNullOrEmpty(currentVendor);
                        bool isInvoiceChanged = !string.IsNullOrEmpty(currentInvoice);

                        string vendorId = isVendorChange ? currentVendor : vendor;
                        string invoiceId = isInvoiceChanged ? currentInvoice : invoice;

                        string queryVendorAndInvoice = DMXmlQueryExprHelper.DocLinkedToVendorAndInvoice(vendorId, invoiceId, dvId);
                        //do a search to check in DV exist the document that assoicates with this invoice and vednor id.
                        DMQueryResultsCollection docsFromDM = adapter.DoQuery(
                               queryVendorAndInvoice,
                               CypressDocType.DMDocument,
                               configMed.IndexList);
                        // Only the count matters here; the matching documents themselves are not
                        // returned.
                        if (docsFromDM.Count > 0)
                        {
                            string msgName = eachMsgQItem.Current.GetAttribute("MsgQItemName", "");
                            ReturnParam param;

                            param = new ReturnParam("ItemAssociatedWithAP", msgName,
                                "xsd:string");
                            successResponse.ReturnParams.Add(param);
                        }
                    }
                }
            }
            return successResponse.Xml;
        }

        #endregion
    }

}
