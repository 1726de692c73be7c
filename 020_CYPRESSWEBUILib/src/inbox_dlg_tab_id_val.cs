/*
 * Tab indexes 0 to 2 for the inbox properties dialog.
 */
namespace CYPRESSWEBUILib {
    public enum inbox_dlg_tab_id_val {
        
        inbox_dlg_tab_id_gen_v = 0,
        
        inbox_dlg_tab_id_subs_v = 1,
        
        inbox_dlg_tab_id_sec_v = 2,
    }
}
