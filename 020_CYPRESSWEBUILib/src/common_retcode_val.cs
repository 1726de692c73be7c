/*
 * Command return codes numbered consecutively from 0 to 11, where zero is the one success value
 * and each other value names a distinct failure, cancellation or timeout.
 */
namespace CYPRESSWEBUILib {
    public enum common_retcode_val {
        
        cmd_success_v = 0,
        
        cmd_not_allowed_v = 1,
        
        cmd_invalid_param_v = 2,
        
        cmd_invalid_ret_code_v = 3,
        
        cmd_canceled_v = 4,
        
        cmd_variant_conv_failed_v = 5,
        
        cmd_no_stamp_found_v = 6,
        
        cmd_database_error_v = 7,
        
        cmd_access_denied_v = 8,
        
        cmd_rec_not_found_v = 9,
        
        cmd_invalid_img_v = 10,
        
        cmd_timeout_v = 11,
    }
}
