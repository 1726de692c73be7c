using System;
using System.Globalization;
using VelraZo.CypressUIAdapters;
using VelraZo.DMCommon;

namespace VelraZo.DMBusiness
{
    /// <summary>The viewer-control calls made for one open document (DMDocument.DocAdapter).</summary>
    public class DMDocAdapter
    {
        private static readonly StampTypes[] _stampTypes = { StampTypes.Received, StampTypes.Coding, StampTypes.Reviewed, StampTypes.Approved };
        private readonly CypressAdapter _adapter;
        private readonly DMDocument _doc;

        internal DMDocAdapter(CypressAdapter adapter, DMDocument doc)
        {
            _adapter = adapter;
            _doc = doc;
        }

        /// <summary>The document's title (TS_DM_Title), else the title the control shows.</summary>
        public string GetDocumentTitle()
        {
            string title = Convert.ToString(_doc.GetIndexValue(DMIndexNames.IndexDMTitle), CultureInfo.InvariantCulture);
            return title.Length > 0 ? title : _adapter.DocumentTitle;
        }

        /// <summary>Makes every stamp the document has inactive.</summary>
        public void DeActivateStamps(string dbName, int docId)
        {
            foreach (StampTypes stampType in _stampTypes)
            {
                if (_adapter.StampExists(dbName, docId, stampType))
                    _adapter.SetStampActive(dbName, docId, stampType, StampActiveVals.Inactive);
            }
        }
    }
}
