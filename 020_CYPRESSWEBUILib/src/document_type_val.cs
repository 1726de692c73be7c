/*
 * Six document type codes numbered consecutively from 0 to 5; these members end in _m rather than
 * _v.
 */
namespace CYPRESSWEBUILib {
    public enum document_type_val {
        
        ddoc_ddoc_type_m = 0,
        
        ddoc_file_type_m = 1,
        
        ddoc_discrete_tbl_m = 2,
        
        ddoc_email_data_type_m = 3,
        
        ddoc_email_attach_type_m = 4,
        
        ddoc_transparent_type_m = 5,
    }
}
