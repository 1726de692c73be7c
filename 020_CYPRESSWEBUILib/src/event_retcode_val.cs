/*
 * Event outcome codes where 0 allows, 1 cancels and 2 signals an error.
 */
namespace CYPRESSWEBUILib {
    public enum event_retcode_val {
        
        event_allowed_v = 0,
        
        event_canceled_v = 1,
        
        event_error_v = 2,
    }
}
