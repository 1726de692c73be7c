namespace VelraZo.DMCommon
{
    /// <summary>
    /// A class that just holds a pair of strings.
    /// </summary>
    public class StringPair
    {
        #region Data members

        /// <summary>
        /// Both strings start null when the parameterless constructor is used.
        /// </summary>
        private string _str1;
        private string _str2;

        #endregion

        #region Public methods

        /// <summary>
        /// Creates an empty pair.
        /// </summary>
        public StringPair()
        {
        }

        /// <summary>
        /// Creates a pair from the two strings.
        /// </summary>
        /// <param name="str1">The first string.</param>
        /// <param name="str2">The second string.</param>
        public StringPair(string str1, string str2)
        {
            _str1 = str1;
            _str2 = str2;
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        /// The first string.
        /// </summary>
        public string StringOne
        {
            get
            {
                return _str1;
            }
            set
            {
                _str1 = value;
            }
        }

        /// <summary>
        /// The second string.
        /// </summary>
        public string StringTwo
        {
            get
            {
                return _str2;
            }
            set
            {
                _str2 = value;
            }
        }

        #endregion Public properties
    }
}
