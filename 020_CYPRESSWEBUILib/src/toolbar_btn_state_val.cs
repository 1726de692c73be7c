/*
 * Three toolbar button states, where 0 is normal, 1 active and 2 disabled.
 */
namespace CYPRESSWEBUILib {
    public enum toolbar_btn_state_val {
        
        toolbar_btn_state_normal_v = 0,
        
        toolbar_btn_state_active_v = 1,
        
        toolbar_btn_state_disabled_v = 2,
    }
}
