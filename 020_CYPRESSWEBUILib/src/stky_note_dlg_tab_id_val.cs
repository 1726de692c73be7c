/*
 * Tab indexes 0 to 2 for the stky_note properties dialog.
 */
namespace CYPRESSWEBUILib {
    public enum stky_note_dlg_tab_id_val {
        
        stky_note_dlg_tab_id_note_v = 0,
        
        stky_note_dlg_tab_id_prop_v = 1,
        
        stky_note_dlg_tab_id_sec_v = 2,
    }
}
