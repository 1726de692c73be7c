/*
 * Holds a view name and section number, set once in the constructor, and returns them read-only
 * through both the current and the legacy list provider factory parameter interfaces.
 */
using Sage.AOF.Client.ListProviderFactory;

namespace Sage.Business.AOF.Services
{
    internal class ListProviderFactoryParams : IListProviderFactoryParams, IListProviderFactoryLegacyParams
    {
        private string         _viewName;
        private int            _sectionNumber;

        public ListProviderFactoryParams(string viewName, int sectionNumber)
        {
            _viewName           = viewName;
            _sectionNumber      = sectionNumber;
        }

        public string ViewName
        {
            get { return _viewName; }
        }

        public int SectionNumber
        {
            get { return _sectionNumber; }
        }
    }
}
