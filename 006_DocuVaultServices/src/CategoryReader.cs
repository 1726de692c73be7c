/*
 * Builds XML message responses listing the files in each requested category folder, given either
 * as bare names, as a value read from each file by XPath, or as each file's full serialised info.
 * Both methods walk the categories in order and resolve each one to a local folder. They filter
 * that folder with a file pattern and add one SuccessResponse per category to a
 * MessageResponseCollection. A final shared response is appended last, and the collection's XML is
 * the return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using Sage.Messaging;

namespace DocuVaultServices
{
  /// <summary>
  /// Returns the names, or the contents of the files in a specified category.
  /// </summary>
  public class CategoryReader : ICategoryReader
  {
    #region ICategoryReader Members

    /// <summary>
    /// Get file names from the folders of the requested categories.
    /// </summary>
    /// <param name="fileSpec"></param>
    /// <param name="fileNameXPath"></param>
    /// <param name="categories"></param>
    /// <returns></returns>
    public string GetCategoryList(string fileSpec, string fileNameXPath, List<string> categories)
    {
      // Holds one SuccessResponse per category in the order of categories, then the shared failure
      // response last; an empty categories list yields only that last entry.
      MessageResponseCollection responseList = new MessageResponseCollection();
      // Shared across every category, so a failed file from any folder lands in this one trailing
      // response under the name "LoadFailures".
      SuccessResponse loadied = new SuccessResponse();

      foreach (string category in categories)
      {
        // Get the files in the current category.
        string cate_path = ServerLocator.BuildLocalFolderPath(category);
        // Only files directly in the folder that match fileSpec are listed; if the folder is
        // missing, Directory.GetFiles throws, and nothing here catches it, so the whole call
        // fails.
        string[] files = Directory.GetFiles(cate_path, fileSpec);

        // For each of the files found, extract the return parm information
        // add it to the current MessageResponse object.
        SuccessResponse successResponse = new SuccessResponse();
        // A null or empty fileNameXPath selects plain-name mode, in which the files are never
        // opened.
        if (fileNameXPath == null || fileNameXPath.Length == 0)
        {
          foreach (string file in files)
          {
            // Only return the file name, without the path and the extension.
            string fileName = Path.GetFileNameWithoutExtension(file);
            // Each param is keyed by its category, e.g. file "Invoices\a12.xml" in category
            // Invoices gives ("Invoices", "a12").
            successResponse.ReturnParams.Add(new ReturnParam(category, fileName, "xsd:string"));
          }
        }
        else
        {
          foreach (string file in files)
          {
            try
            {
              // Get a navigator to the files contents.
              XPathDocument xPathDocument = new XPathDocument(file);
              XPathNavigator xPathNavigator = xPathDocument.CreateNavigator();

              XPathNodeIterator xPathNodeIterator = xPathNavigator.Select(fileNameXPath);
              // Only the first matching node is used; a file with no match is skipped silently and
              // is not reported as a failure.
              if (xPathNodeIterator.MoveNext())
              {
                // Only return the value specified by the xpath.
                string name = xPathNodeIterator.Current.Value;
                successResponse.ReturnParams.Add(new ReturnParam(category, name, "xsd:string"));
              }
            }
            catch (Exception ex)
            {
              string fileName = Path.GetFileNameWithoutExtension(file);
              // Only XML parse errors delete the file; any other exception leaves it on disk, but
              // it is still reported below.
              if (ex is System.Xml.XmlException)
                File.Delete(file);
              // The failure is reported by base name only, whichever category the file came from.
              loadied.ReturnParams.Add(new ReturnParam("LoadFailures", fileName, "xsd:string"));
            }
          }
        }

        // Add the formatted return parms to the response list.
        responseList.Add(successResponse);
      }

      // Add the one containing the load failure info.
      responseList.Add(loadied);

      // Return all of the response collection.
      return responseList.Xml;
    }

    /// <summary>
    /// Get the contents of all the files in the requested categorys.
    /// </summary>
    /// <param name="fileSpec"></param>
    /// <param name="categories"></param>
    /// <returns></returns>
    public string GetCategoryContents(string fileSpec, List<string> categories)
    {
      // Same layout as GetCategoryList: one response per category, then a trailing response
      // appended after them.
      MessageResponseCollection responseList = new MessageResponseCollection();
      SuccessResponse loadFailures = new SuccessResponse();

      foreach (string category in categories)
      {
        // Get the files in the current category.
        string cate_path = ServerLocator.BuildLocalFolderPath(category);
        // As in GetCategoryList, a missing folder throws from Directory.GetFiles and ends the
        // call.
        string[] files = Directory.GetFiles(cate_path, fileSpec);

        // For each of the files found, extract the return parm information
        // add it to the current MessageResponse object.
        SuccessResponse successResponse = new SuccessResponse();
        // One LocalXmlPersist reads all the files of the current category.
        LocalXmlPersist localXmlPersist = new LocalXmlPersist();
        foreach (string file in files)
        {
          // Unlike the list method, the file name keeps its extension here.
          XmlFileSpec xmlFileSpec = new XmlFileSpec(category, Path.GetFileName(file));
          IXmlFileInfo xmlFileInfo = localXmlPersist.GetXmlFileInfo(xmlFileSpec);
          // The file's info is serialised to an XML string and carried as a string value keyed by
          // category; there is no try block, so a read or convert failure propagates out of the
          // method.
          string xml = XmlFileInfoConvert.ToXml(xmlFileInfo);
          ReturnParam returnParam = new ReturnParam(category, xml, "xsd:string");
          successResponse.ReturnParams.Add(returnParam);
        }

        // Add the formatted return parms to the response list.
        responseList.Add(successResponse);
      }

      // Add the one containing the load failure info.
      responseList.Add(loadFailures);

      return responseList.Xml;
    }
    #endregion
  }
}
