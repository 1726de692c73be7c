/*
 * Identifiers 0 to 3, each selecting one of four property dialogs.
 */
namespace CYPRESSWEBUILib {
    public enum dlg_id_val {
        
        doc_prop_dlg_v = 0,
        
        inbox_prop_dlg_v = 1,
        
        dtic_prop_dlg_v = 2,
        
        stky_note_prop_dlg_v = 3,
    }
}
