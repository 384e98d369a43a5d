/*
 * Settings for a table form object: label text and formatting, the Required and ShowOnVoucher
 * flags, plus a column list and a row count. Every property is a plain get/set with no checks, so
 * Columns can be null and Rows can hold any int, including zero or negative numbers.
 */
using System.Collections.Generic;
using System.Web;

namespace CourseRegistration.Models
{
    public class TableObjectProperties : IFormObjectProperties
    {
        private string labelText;
        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; }
        }

        private FormObjectLabelFormatting labelFormatting;
        public FormObjectLabelFormatting LabelFormatting
        {
            get { return labelFormatting; }
            set { labelFormatting = value; }
        }

        private bool required;
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        private bool showOnVoucher;
        public bool ShowOnVoucher
        {
            get { return showOnVoucher; }
            set { showOnVoucher = value; }
        }

        /// <summary>
        /// Column definitions for the table; nothing here ties their count to Rows.
        /// </summary>
        private List<TableObjectColumn> columns;
        public List<TableObjectColumn> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        private int rows;
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }
    }
}
