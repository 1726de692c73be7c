/*
 * Tab indexes for the document dialog, numbered consecutively from 0 to 4 with no gaps.
 */
namespace CYPRESSWEBUILib {
    public enum doc_dlg_tab_id_val {
        
        doc_dlg_tab_id_gen_v = 0,
        
        doc_dlg_tab_id_time_v = 1,
        
        doc_dlg_tab_id_res_v = 2,
        
        doc_dlg_tab_id_ext_v = 3,
        
        doc_dlg_tab_id_sec_v = 4,
    }
}
