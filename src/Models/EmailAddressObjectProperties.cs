/*
 * Holds the settings for an email address field: label text and formatting, whether it is
 * required, whether it shows on the voucher, and its width. Each property reads and writes its own
 * backing field. No value is checked or limited.
 */
namespace CourseRegistration.Models
{
  public class EmailAddressObjectProperties : IFormObjectProperties
  {
    #region Properties
    string _labelText;
    public string LabelText { get { return _labelText; } set { _labelText = value; } }
    FormObjectLabelFormatting _labelFormatting;
    public FormObjectLabelFormatting LabelFormatting { get { return _labelFormatting; } set { _labelFormatting = value; } }
    bool _required;
    public bool Required { get { return _required; } set { _required = value; } }
    bool _showOnVoucher;
    public bool ShowOnVoucher { get { return _showOnVoucher; } set { _showOnVoucher = value; } }
    int _width;
    public int Width { get { return _width; } set { _width = value; } }
    #endregion
  }
}
