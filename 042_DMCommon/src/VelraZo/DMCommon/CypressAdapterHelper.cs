using System;
using System.Globalization;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// A helper class to call into methods that take objects instead of known
   /// .NET types, i.e. these calls are used in the .NET Remoting-based code where
   /// method parameters need to be generic types. Since the call may come from
   /// old COP code and to support the demo we need to provide the capability
   /// to take COM SafeArray objects and marshal their values into the expected
   /// .NET types and then call into the adapter with the proper .NET types.
   /// </summary>
   public static class CypressAdapterHelper
   {
      #region Manage Documents methods
      /// <summary>
      /// Gets a CypressRoleNameCollection object from an object which should be
      /// an array of role names.
      /// </summary>
      /// <param name="objArraySrc"></param>
      /// <returns></returns>
      public static CypressRoleNameCollection GetRoleNameCollectionForObjectArray(object objArraySrc)
      {
         // A null input gives a null collection, not an empty one; callers must check for null.
         if (objArraySrc == null)
         {
            return null;
         }

         // Create a CypressRoleNameCollection object from the role names
         CypressRoleNameCollection roleNameValues = new CypressRoleNameCollection();

         // The cast throws InvalidCastException if the object is not an array, such as a COM
         // SafeArray marshalled to System.Array.
         Array arrayRoles = (Array)objArraySrc;
         foreach (Object objRole in arrayRoles)
         {
            // A null element in the array would throw a NullReferenceException here.
            roleNameValues.Add(objRole.ToString());
         }
         
         return roleNameValues;
      }

      /// <summary>
      /// Gets arrays of strings and objects from an index collection. The strings are the
      /// index names and the objects are the values.  This is used primarily for exposing
      /// .NET type marshalling for COM interop of the value types
      /// </summary>
      /// <param name="idxsSrc">index collection</param>
      /// <returns>Arrays for unique index names and values</returns>
      public static IndexNameValuePair GetIndexObjectsForDMIndexes(DMIndexesCollection idxsSrc)
      {
         // A null collection gives null, not an empty pair.
         if (idxsSrc == null)
         {
            return null;
         }
         
         int numberOfIndexes = idxsSrc.GetNumberOfValues();

         // Both arrays are sized from GetNumberOfValues; null values are skipped, so the trailing
         // slots can stay null. For example, 5 counted values with 1 null fill slots 0 to 3.
         object[] indexValues = new object[numberOfIndexes];
         object[] indexNames = new object[numberOfIndexes];

         int cnt = 0;
         // The two arrays run in parallel: an index name is repeated once for each of its non-null
         // values, so slot i of the names matches slot i of the values.
         foreach (object keyName in idxsSrc.Keys)
         {
            DMIndexValuesCollection valuesColl = (DMIndexValuesCollection)idxsSrc[keyName.ToString()];
            foreach (object value in valuesColl)
            {
               if (value != null)
               {
                  indexValues.SetValue(value, cnt);
                  indexNames.SetValue((string)keyName, cnt);
                  cnt++;
               }
            }
         }

         return new IndexNameValuePair(indexNames, indexValues);
      }


      /// <summary>
      /// Gets a DMIndexesCollection object from an index name and the values object which should be
      /// a SafeArray of values.  It could be an index name with a 1 element SafeArray value which
      /// is going to mean the index applies to one documnet.
      /// </summary>
      /// <param name="objIndexNamesSrc"></param>
      /// <param name="objIndexValuesSrc"></param>
      /// <returns></returns>
      public static DMIndexesCollection GetDMIndexesForObjects(object objIndexNamesSrc, object objIndexValuesSrc)
      {
         // Null comes back if either argument is null; the name array and the value array are
         // meant to be used together.
         if (objIndexNamesSrc == null || objIndexValuesSrc == null)
         {
            return null;
         }

         // Create a DMIndexesCollection object from the names and values
         DMIndexesCollection idxsSrc = new DMIndexesCollection();

         Array arrayNames = (Array)objIndexNamesSrc;
         Array arrayValues = (Array)objIndexValuesSrc;
         // The loop follows the length of the names array; if the values array is shorter,
         // GetValue throws IndexOutOfRangeException.
         for (int i = 0; i < arrayNames.Length; i++)
         {
            string strIndexName = arrayNames.GetValue(i).ToString();

            // Each value is added as one object, and it may itself be an array that applies to
            // several documents.
            object strIndexValues = arrayValues.GetValue(i);
            // Add the values to the Indexes collection
            idxsSrc.Add(strIndexName, strIndexValues);
         }
         return idxsSrc;
      }


      /// <summary>
      /// Gets a DMQueryResultsCollection from the result of a DoDocumentQuery call.  Unmarshall the results
      /// from type system's SafeArrays for the doc IDs and the parent label string DM_TSParents or the 
      /// extension files relationship field DM_ExtensionFileName
      /// </summary>
      /// <param name="objDocIDs"></param>
      /// <param name="objParentNames"></param>
      /// <returns></returns>
      public static DMQueryResultsCollection GetDMQueryResultsForObjects(object objDocIDs, object objParentNames, CypressDocType docType)
      {
         // Only the document id array is required; a null parent name array just means no parent
         // names are used.
         if (objDocIDs == null)
         {
            return null;
         }

         // Create the query results collection from the doc IDs and parent names
         DMQueryResultsCollection qryRes = new DMQueryResultsCollection();

         Array arrayDocIDs = (Array)objDocIDs;
         Array arrayParentNames = null;
         if (objParentNames != null)
         {
            arrayParentNames = (Array)objParentNames;
         }
         for (int i = 0; i < arrayDocIDs.Length; i++)
         {
            // The invariant culture keeps string ids from being parsed according to the machine's
            // locale settings.
            int docID = Convert.ToInt32(arrayDocIDs.GetValue(i), CultureInfo.InvariantCulture);

            // When a parent name array is supplied, it must be at least as long as the id array,
            // and it must have no null entries.
            string parentName = (arrayParentNames == null) ? null : arrayParentNames.GetValue(i).ToString();
            // An empty parent name is treated like a missing one, so the document id is built
            // without a parent.
            if (string.IsNullOrEmpty(parentName))
            {
               qryRes.Add(new CypressDocId(docID, docType));
            }
            else
            {
               qryRes.Add(new CypressDocId(docID, docType, parentName));
            }
         }
         return qryRes;
      }
      #endregion

      #region Connection methods
      /// <summary>
      /// Parses the DocuVault connection string of the form name@server
      /// </summary>
      /// <param name="fullDVConn">DocuVault connection</param>
      /// <returns>The contents of the DocuVault connection</returns>
      public static CypressConnectionInfo ParseConnectionString(string fullDVConn)
      {
         ArgumentValidator.ValidateNonEmptyString(fullDVConn, "fullDVConn", "CypressAdapterHelper.ParseConnectionString");
         
         // With no "@", IndexOf returns -1 and Substring(0, -1) throws
         // ArgumentOutOfRangeException. Otherwise the text splits at the first "@": "a@b@c" gives
         // the name "a" and the server "b@c".
         int atIndex = fullDVConn.IndexOf("@");
         
         string name = fullDVConn.Substring(0, atIndex);
         string server = fullDVConn.Substring(atIndex + 1);

         return new CypressConnectionInfo(name, server);
      }
      #endregion
   }

   /// <summary>
   /// Holds the DocuVault name and server parsed from a connection string.
   /// </summary>
   /// <seealso cref="CypressAdapterHelper.ParseConnectionString">CypressAdapterHelper.ParseConnectionString</seealso>
   public class CypressConnectionInfo
   {
      private string _dvName;
      public string DVName
      {
         get { return _dvName; }
         set { _dvName = value; }
      }

      private string _dvServer;
      public string DVServer
      {
         get { return _dvServer; }
         set { _dvServer = value; }
      }

      /// <summary>
      /// The parameterless constructor leaves both properties null.
      /// </summary>
      public CypressConnectionInfo() { }
      public CypressConnectionInfo(string dvName, string dvServer)
      {
         this.DVName = dvName;
         this.DVServer = dvServer;
      }
   }

   /// <summary>
   /// Index Name Value Pair
   /// </summary>
   /// <seealso cref="CypressAdapterHelper.GetIndexObjectsForDMIndexes">GetIndexObjectsForDMIndexes</seealso>
   public class IndexNameValuePair
   {
      private object _objIndexNames;
      public object IndexNames
      {
         get
         {
            return _objIndexNames;
         }
         set
         {
            // The placeholder object set here is replaced right away, so the setter simply stores
            // the value passed in, which can be null.
            if (_objIndexNames == null)
            {
               _objIndexNames = new object();
            }
            _objIndexNames = value;
         }
      }

      private object _objIndexValues;
      public object IndexValues
      {
         get { return _objIndexValues; }
         set
         {
            // As with IndexNames, the value passed in, including null, is what ends up stored.
            if (_objIndexValues == null)
            {
               _objIndexValues = new object();
            }
            _objIndexValues = value;
         }
      }

      public IndexNameValuePair() { }
      public IndexNameValuePair(object indexNames, object indexValues)
      {
         this.IndexNames = indexNames;
         this.IndexValues = indexValues;
      }
   }
}
