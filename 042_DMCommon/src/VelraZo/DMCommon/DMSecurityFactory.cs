using System;

using System.IO;
using System.Xml;
using System.Xml.XPath;

using Sage.Activation;
using Sage.Diagnostics;


namespace VelraZo.DMCommon
{
   /// <summary>
   /// Builds the custom security check object described by an XML type configuration.
   /// </summary>
   public static class DMSecurityFactory
   {
      public static IDMSecurity CreateSecurityObject(string xml)
      {
         ArgumentValidator.ValidateNonEmptyString(xml, "xml", "DMSecurityFactory.CreateSecurityObject");
         
         //Try and create a security object - if we cannot then we should stop using this cache        
         IDMSecurity dmSecurityObject = DMSecurityFactory.CreateLateBoundSecurityObject(xml);
         // When the lookup is missing or the created object does not implement IDMSecurity, an
         // exception is thrown instead of returning null.
         if (dmSecurityObject == null)
         {
            throw new DMBaseException(Resources.DMCommon.msgCouldNotCreateSecurityObject);
         }
         return dmSecurityObject;
      }

      private static IDMSecurity CreateLateBoundSecurityObject(string xml)
      {
         IDMSecurity dmSecurityObject = null;

         // Create the security object described by the type configuration xml
         if (!string.IsNullOrEmpty(xml))
         {
            // DTDs are ignored and no resolver is set, so the configuration XML cannot pull in
            // external content while it is read.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;

            // Construct a TypeReader object to access the XML-based configuration schema
            TypeReader reader = new TypeReader((new XPathDocument(XmlReader.Create(new StringReader(xml), settings))).CreateNavigator());

            // Validate the object the caller wants to create
            if (reader.IsValidTypeLookup("CustomSecurityCheck"))
            {
               TypeFactory factory = new TypeFactory(reader);
               // The "as" cast gives null for a type that does not implement IDMSecurity, and
               // CreateSecurityObject turns that null into an exception.
               dmSecurityObject = factory.GetLocalObject("CustomSecurityCheck") as IDMSecurity;
            }
         }
         return dmSecurityObject;
      }
   }

   #region CypressQueryExprHelper
   public static class CypressQueryExprHelper
   {
      /// <summary>
      /// Builds a C6 Query expression to pass all docs with a page count greater than zero.
      /// </summary>
      /// <returns></returns>
      public static string AllDocs()
      {
         // Every document with at least one page matches, which is how "all documents" is
         // expressed as a query.
         return string.Format(
            System.Globalization.CultureInfo.InvariantCulture, 
            "[{0}] > 0",
            "Document Logical Page Count");
      }

      /// <summary>
      /// Constructs a the type system query expression for a dm doc id, e.g.
      /// [TS_DM_DocID]="32M0LKOJKBZOGRPJ34R1BDDHOK0VRCD3";
      /// </summary>
      /// <param name="dmDocId"></param>
      /// <returns></returns>
      public static string DocId(string dmDocId)
      {
         ArgumentValidator.ValidateNonEmptyString(dmDocId, "dmDocId", "CypressQueryExprHelper.DocId");
         
         return string.Format(
            System.Globalization.CultureInfo.InvariantCulture, 
            "[{0}]={1}", 
            "TS_DM_DocID",
            GetQuotedCypressExpression(dmDocId));
      }

      /// <summary>
      /// Constructs a the type system query expression for a dm doc type, e.g.
      /// [CP_DM_TYPE]="PayableInvoice";
      /// </summary>
      /// <param name="dmDocType"></param>
      /// <returns></returns>
      public static string DocType(string dmDocType)
      {
         ArgumentValidator.ValidateNonEmptyString(dmDocType, "docType", "CypressQueryExprHelper.DocType");

         return string.Format(
            System.Globalization.CultureInfo.InvariantCulture, 
            "[{0}]={1}",
            "CP_DM_TYPE",
            GetQuotedCypressExpression(dmDocType));
      }

      /// <summary>
      /// Gets a string quoted and prepared for a Cypress query - all instances of " are
      /// doubled up for proper escaping to support this common string data type passed
      /// around in query strings
      /// </summary>
      /// <param name="cypExprIn">the string expression to quote</param>
      /// <returns>a query value enclosed in double quotes.</returns>
      public static string GetQuotedCypressExpression(string cypExprIn)
      {
         // Empty values are rejected, so an empty quoted string "" is never produced.
         ArgumentValidator.ValidateNonEmptyString(cypExprIn, "cypExprIn", "CypressQueryExprHelper.GetQuotedCypressExpression");
         
         // Replace regular double quotes first
         string retExpr = cypExprIn.Replace("\"", "\"\"");
         
         // Replace a left double quote (“)
         retExpr = retExpr.Replace("“", "““");

         // Replace a right double quote (”)
         retExpr = retExpr.Replace("”", "””");

         // The result is always wrapped in straight double quotes, whatever kind of quote the
         // value contained.
         return ("\"" + retExpr + "\"");
      }
   }

   #endregion
}
