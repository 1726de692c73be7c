namespace Sage.Data.MetaData
{
    /// <summary>Kinds of field values that get a formatting of their own.</summary>
    public enum FieldTypes
    {
        Text,
        Phone
    }

    /// <summary>One field (column) of a table as the data dictionary describes it.</summary>
    public interface IDataField
    {
        /// <summary>Field code of the custom list or sections the field takes; 0 for none.</summary>
        int CorrespondenceCode { get; }

        /// <summary>Whether the value is chosen from the custom list of CorrespondenceCode.</summary>
        bool AlphaChoice { get; }

        /// <summary>Whether the stored value is shown through the format procedures.</summary>
        bool Formatted { get; }

        FieldTypes FieldType { get; }

        /// <summary>Width of the formatted value.</summary>
        int DefaultWidth { get; }

        /// <summary>Width of the stored value.</summary>
        int ColumnSize { get; }

        /// <summary>Entity whose entity extensions (list providers) serve the field.</summary>
        System.Guid EntityId { get; }

        /// <summary>Section of the entity the field's list is taken from.</summary>
        int SectionNumber { get; }
    }

    /// <summary>A field description read from the dictionary.</summary>
    public class DataField : IDataField
    {
        public int CorrespondenceCode { get; set; }
        public bool AlphaChoice { get; set; }
        public bool Formatted { get; set; }
        public FieldTypes FieldType { get; set; }
        public int DefaultWidth { get; set; }
        public int ColumnSize { get; set; }
        public System.Guid EntityId { get; set; }
        public int SectionNumber { get; set; }
    }
}
