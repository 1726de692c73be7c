using System.Collections.Generic;
using System.ServiceModel;

namespace DocuVaultServices
{
    ///<summary>
    ///interface to get categories and contents of categories (for the category server)
    ///</summary>
    [ServiceContract]
    public interface ICategoryReader
    {
        ///<summary>
        ///get list of categories
        ///</summary>
        ///<param name="fileSpec">fileSpec</param>
        ///<param name="fileNameXPath">file name xpath</param>
        ///<param name="categories">retrieved categories are added to this list</param>
        ///<returns>returns file names of categories not found in the specified xml file</returns>
        [OperationContract]
        string GetCategoryList(string fileSpec, string fileNameXPath, List<string> categories);

        ///<summary>
        ///get contents of list of categories
        ///</summary>
        ///<param name="fileSpec">fileSpec</param>
        ///<param name="categories">retrieved categories are added to this list</param>
        ///<returns>returns file names of categories not found in the specified xml file</returns>
        [OperationContract]
        string GetCategoryContents(string fileSpec, List<string> categories);
    }

}
