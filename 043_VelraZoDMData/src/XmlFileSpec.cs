using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Encapsulates the specification of an XML file on the server.
    /// </summary>
    public class XmlFileSpec : IXmlFileSpec
    {
        private string _category;
        private string _filename;

        #region constructors
        /// <summary>
        /// The private constructor forces every spec to be built with a category and file name.
        /// </summary>
        private XmlFileSpec()
        {
        }

        /// <summary>
        /// Creates a <see cref="XmlFileSpec"/> using the speficied category and filename.
        /// </summary>
        /// <param name="category">The server defined category (i.e., name of virtual folder where file resides).</param>
        /// <param name="filename">The filename.</param>
        public XmlFileSpec(string category, string filename)
        {
            // Neither value is checked for null; validation is left to the persist classes that
            // resolve the path.
            _category = category;
            _filename = filename;
        }
        #endregion

        /// <summary>
        /// Gets the XML file category.
        /// </summary>
        /// <remarks>
        /// A "category" defines an area on the server. The server code uses this name to map to a specific
        /// machine position.
        /// </remarks>
        virtual public string Category
        {
            get
            {
                return _category;
            }
        }

        /// <summary>
        /// Gets the filename portion.
        /// </summary>
        virtual public string FileName
        {
            get
            {
                return _filename;
            }
        }
    }
}
