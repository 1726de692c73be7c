/*
 * Toolbar button identifiers fall into two groups: 0 through 23 run consecutively without gaps,
 * and a second group of three buttons is numbered separately from 101 to 103.
 */
namespace CYPRESSWEBUILib {
    public enum toolbar_btn_id_val {
        
        page_first_btn_id_v = 0,
        
        page_prev_btn_id_v = 1,
        
        page_next_btn_id_v = 2,
        
        page_last_btn_id_v = 3,
        
        zoom_in_btn_id_v = 4,
        
        zoom_out_btn_id_v = 5,
        
        zoom_btn_id_v = 6,
        
        to_hit_page_btn_id_v = 7,
        
        rotate_btn_id_v = 8,
        
        sticky_note_btn_id_v = 9,
        
        find_text_btn_id_v = 10,
        
        launch_app_btn_id_v = 11,
        
        monarch_btn_id_v = 12,
        
        print_btn_id_v = 13,
        
        email_btn_id_v = 14,
        
        fax_btn_id_v = 15,
        
        send_to_inbox_btn_id_v = 16,
        
        logon_btn_id_v = 17,
        
        help_btn_id_v = 18,
        
        zoom_to_rgn_btn_v = 19,
        
        disp_in_excel_btn_v = 20,
        
        save_as_excel_btn_v = 21,
        
        email_attach_btn_v = 22,
        
        doc_prop_btn_v = 23,
        
        /// <summary>
        /// The explicit value 101 starts the second group and leaves 24 to 100 unused, so a member
        /// appended at the end without a value would become 104.
        /// </summary>
        tbl_coding_btn_id_v = 101,
        
        tbl_delete_btn_id_v = 102,
        
        tbl_security_btn_id_v = 103,
    }
}
